using UnityEngine;

/// <summary>
/// On the object tagged "gamemnu": the race clock, which BikeController starts on the first drive.
/// </summary>
public class SceneConrtoller : MonoBehaviour {

	public float startTime = -1;	// Time.time at the start of the race, -1 before it

	public void startTimer () {
		startTime = Time.time;
	}
}
