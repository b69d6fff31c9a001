/*
 * Drives the home screen. The play and back buttons show or hide the level panel, its backdrop and
 * the back button, doing the opposite to the shop button. The sound button flips the saved sound
 * preference.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
public class Home : MonoBehaviour {

	public GameObject wbg;
	public GameObject back;
	public Levels level;
	public Image SoundBut;
	public Sprite SoundOn;
	public Sprite SoundOff;
	public AudioClip btnClip;
	public GameObject shopBtn;
	// Use this for initialization
	void Start () {

		// Sets the button icon and SoundManager.SoundVolume from the saved preference.
		if (DataManager.Instance ().getIsSoundOn ()) {
			SoundBut.sprite=SoundOn;
			SoundManager.SoundVolume=1;
		} else {
			SoundBut.sprite=SoundOff;
			SoundManager.SoundVolume=0;
		}
	}
	
	// Update is called once per frame
	void Update () {

	}

	public void playClick()
	{

		SoundManager.PlaySfx( btnClip);
		wbg.SetActive (true);
		back.SetActive (true);
		level.transform.gameObject.SetActive (true);
		shopBtn.SetActive (false);
	}

	public void backClick()
	{
		SoundManager.PlaySfx( btnClip);
		wbg.SetActive (false);
		back.SetActive (false);
		level.transform.gameObject.SetActive (false);
		shopBtn.SetActive (true);
	}

	public void soundClick()
	{
		// The preference is toggled through DataManager and then read back, so the icon and
		// SoundManager.SoundVolume (1 or 0) match what was saved.
		bool isOn = DataManager.Instance().getIsSoundOn();
		DataManager.Instance().setIsSoundOn(!isOn);
		
		if(DataManager.Instance().getIsSoundOn()){
			SoundBut.sprite=SoundOn;
			SoundManager.SoundVolume=1;
		}else{
			SoundBut.sprite=SoundOff;
			SoundManager.SoundVolume=0;
		}
	}




}
