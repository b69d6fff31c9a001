// Stand-in for the game's bridge to its ad and analytics SDK, an ad service that can't be had here.
// Each call prints what it was asked; it shows no ad and grants nothing. A watched video's reward
// reaches the game as the SDK hands it over, a call of BikeSelect.watchEnd (the host's `send`).
using UnityEngine;

public class SDKInterface {

	static SDKInterface instance = new SDKInterface ();

	public static SDKInterface Instance () {
		return instance;
	}

	public void ExitGameAd () {
		Debug.Log ("SDK: exit ad");
	}

	public void ShowVideoAd (int id) {
		Debug.Log ("SDK: video ad " + id);
	}

	public void ShowNativeAd (int id) {
		Debug.Log ("SDK: native ad " + id);
	}

	public void startLevel (int level) {
		Debug.Log ("SDK: level " + level + " started");
	}
}
