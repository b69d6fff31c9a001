/*
 * Fills one level button from saved progress and starts that level when tapped. Levels above
 * levelReached are locked and show only the lock background. Reached levels show their attempt
 * count, and levels below levelReached count as cleared and also show the tick and best time.
 * clickItem saves the current page, records the level in DataManager, notifies SDKInterface and
 * loads the scene named "level" plus the number.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
public class LevelItem : MonoBehaviour {
	
	public int levelNum;

	public Text  levelText;
	public Text timeText;
	//解锁游戏次数
	public Text gameTimesText;
	public GameObject lockBg;
	private bool isLock = false;
	public GameObject gou;
	public AudioClip btnClip;
	public Image bg;
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	public void init(int num,Sprite sp){
			
		levelNum = num;

		levelText.text = ""+num;
		bg.sprite = sp;

		int maxLevel = PlayerPrefs.GetInt (GlobalValue.levelReached,1) ;
		if (levelNum > maxLevel) {
			isLock=true;
			timeText.transform.gameObject.SetActive( false);
			gameTimesText.transform.gameObject.SetActive( false);
			gou.SetActive(false);
				} else {
			isLock=false;
			lockBg.SetActive (false);
			gou.SetActive(false);
			gameTimesText.transform.gameObject.SetActive( true);
			int gameTimes=DataManager.Instance ().getGameTime(levelNum);
			gameTimesText.text="尝试 "+gameTimes+" 次";
						
		} 
		// With levelReached 5, levels 1 to 4 show a tick and time, level 5 shows attempts only,
		// and levels 6 and up stay locked.
		if (levelNum <= maxLevel - 1) {//解锁要破的关卡
			gou.SetActive(true);
			timeText.transform.gameObject.SetActive( true);
			float costTime=DataManager.Instance ().getCostTime (levelNum);

			// costTime is in seconds and is shown as minutes:seconds:hundredths, so 75.5 shows as
			// 01:15:50.
			int minutes = (int)costTime / 60;

			int seconds = (int)costTime % 60;
			
			int hundredths = (int)(costTime * 100) % 100;
			
			timeText.text = string.Format ("{0:00}:{1:00}:{2:00}", minutes, seconds, hundredths);
		} 

	}

	
	public void clickItem(){

		// Taps on locked items are ignored.
		if (!isLock) {

			SoundManager.PlaySfx( btnClip);
			DataManager.Instance().saveCurPage();
			DataManager.Instance().gameLevel = levelNum;

			SDKInterface.Instance().startLevel(levelNum);

			SceneManager.LoadScene ("level"+levelNum);

			SDKInterface.Instance().ShowNativeAd(2);

		}
		
	}

}
