/*
 * Survives scene loads and sends each Escape key press to SDKInterface's exit-game ad.
 */
using UnityEngine;

public class BackNode : MonoBehaviour {

	// Use this for initialization
	void Start () {
		DontDestroyOnLoad (this.gameObject);
		 
	}


	void Update () {



		if (Input.GetKeyDown (KeyCode.Escape))
		{

			SDKInterface.Instance().ExitGameAd();
		}

	}
}
