using UnityEngine;

/// <summary>
/// On the bike's ground checker, a trigger: the bike is on the ground while it touches a collider.
/// </summary>
public class CheckForGround : MonoBehaviour {

	int contacts;

	public bool isOnGroundCheck () {
		return contacts > 0;
	}

	void OnTriggerEnter2D (Collider2D other) {
		contacts++;
	}

	void OnTriggerExit2D (Collider2D other) {
		contacts--;
	}
}
