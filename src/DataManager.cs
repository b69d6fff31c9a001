/*
 * Holds progress data and wraps the PlayerPrefs keys for level progress, best times, attempt
 * counts and the sound setting. Awake keeps the object alive across scenes and publishes it
 * through the static Instance, which other classes read. gameLevel carries the chosen level from
 * the menu into the level scene.
 */
using UnityEngine;


public class DataManager : MonoBehaviour
{

				private static DataManager instance;

				public AudioClip crashClip;
	public AudioClip shuaicheClip;

				public int gameLevel;
				public int curPage;
				public bool isSoundOn = true;

				public static DataManager Instance ()
				{
						return instance;
				}
				
				void Awake ()
				{
						DontDestroyOnLoad (gameObject);
						gameLevel = 0;
						instance = this;
				}

				// Use this for initialization

				void Start ()
				{
						instance = this;
				}

				public void saveCurPage ()
				{
						PlayerPrefs.SetInt ("curpage", curPage);
						Debug.Log ("get curpaget ==" + getCurPage ());
				}

				public int getCurPage ()
				{
						return PlayerPrefs.GetInt ("curpage", 0);
				}

				public int getLevelReached ()
				{
						return PlayerPrefs.GetInt (GlobalValue.levelReached, 1); 
				}

				public void saveLevel ()
				{
						// Progress advances only when the finished level is the highest one
						// reached: finishing 3 with 3 reached stores 4, and replaying older levels
						// changes nothing.
						if (gameLevel == getLevelReached ()) {		
								PlayerPrefs.SetInt (GlobalValue.levelReached, gameLevel + 1); 
						}
				}

				public float getCostTime (int level)
				{

						return PlayerPrefs.GetFloat ("time" + level + "level", 0);
				}

				public void saveCostTime (int level, float time)
				{
						float  savedTime = getCostTime (level);
						// A stored 0 means no time yet, so the first finish is always saved; after
						// that, only faster times replace it.
						if (time < savedTime || savedTime==0) {
								PlayerPrefs.SetFloat ("time" + level + "level", time);
						}
				}

				public void saveGameTimes (int level)
				{
						// Attempts are counted per level and read back as 0 when none are stored.
						PlayerPrefs.SetInt ("gametimes" + level + "times", getGameTime (level) + 1);
				}

				public int getGameTime (int level)
				{
						return PlayerPrefs.GetInt ("gametimes" + level + "times", 0);
				}

				public bool getIsSoundOn ()
				{
						int soundOn = PlayerPrefs.GetInt ("issoundon", 1);
						if (soundOn == 1) {
								return true;
						} else {
								return false;
						}
				}

				public void setIsSoundOn (bool ison)
				{
						if (ison) {
								PlayerPrefs.SetInt ("issoundon", 1);
						} else {
								PlayerPrefs.SetInt ("issoundon", 0);
						}
				}

}
