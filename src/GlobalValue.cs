/*
 * Shared static values: star and score totals, sound flags, PlayerPrefs key names and the numeric
 * effect IDs passed to SoundManager.PlayEffect.
 */
using UnityEngine;

public class GlobalValue : MonoBehaviour {

	public static int totalStarGot = 0;
	public static int totalScoreGot = 0;


	//音乐
	public static bool isSound = true;
	public static  bool isMusic=true;

	public static string levelReached = "levelReached";
	public static string totalScore="totalScore";
	public static string perfectLevel="perfectLevel";

	public static int SOUND_SHUAICHE=1;
	public static int SOUND_CRASH=2;

}
