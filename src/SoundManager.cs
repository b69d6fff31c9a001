using UnityEngine;

/// <summary>
/// Plays button clicks and effects once, at the volume that the sound setting gives.
/// </summary>
public class SoundManager : MonoBehaviour {

	public static float SoundVolume = 1;

	public static void PlaySfx (AudioClip clip) {
		AudioSource.PlayClipAtPoint (clip, Vector3.zero, SoundVolume);
	}

	public static void PlayEffect (int id) {
		if (id == GlobalValue.SOUND_SHUAICHE) {
			PlaySfx (DataManager.Instance ().shuaicheClip);
		} else if (id == GlobalValue.SOUND_CRASH) {
			PlaySfx (DataManager.Instance ().crashClip);
		}
	}
}
