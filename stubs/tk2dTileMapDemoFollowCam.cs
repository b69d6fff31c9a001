// Stand-in for 2D Toolkit's follow camera (outside code): its object moves to its target's x and y.
using UnityEngine;

public class tk2dTileMapDemoFollowCam : MonoBehaviour {

	public Transform target;

	void LateUpdate () {
		if (target != null)
			transform.position = new Vector3 (target.position.x, target.position.y, transform.position.z);
	}
}
