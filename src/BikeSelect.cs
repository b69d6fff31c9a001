/*
 * Runs the bike selection panel and keeps ownership and the chosen bike in PlayerPrefs. Bike 1
 * always counts as owned, and bikes 2 and 3 count once their key is 1. Picking an owned bike ticks
 * only that item and saves selectedBike, which BikeController reads on its next Start. Picking an
 * unowned one asks SDKInterface for a video ad, and watchEnd with "2" or "3" then grants and
 * selects that bike.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class BikeSelect : MonoBehaviour
{
				public GameObject wbg;
				public GameObject backbtn;
				private bool isShow=false;
	private bool isHasBike2=false;
	private bool isHasBike3=false;
				public BikeItem bikeItem1;
				public BikeItem bikeItem2;
				public BikeItem bikeItem3;
	public AudioClip btnClip;

				void Start ()
				{
						bikeItem1.setHas ();

		if(PlayerPrefs.GetInt("bike2",0)==1){
						isHasBike2=true;
						bikeItem2.setHas ();
		}
		if(PlayerPrefs.GetInt("bike3",0)==1){
			isHasBike3=true;
			bikeItem3.setHas ();
		}
						// A missing or out-of-range saved value ticks no item.
						int selectedItem = PlayerPrefs.GetInt ("selectedBike");
						if (selectedItem == 1) {
								bikeItem1.setSelected (true);
						} else if (selectedItem == 2) {
								bikeItem2.setSelected (true);
						} else if (selectedItem == 3) {
								bikeItem3.setSelected (true);
						}						

				}

				void Update ()
				{
				}

				public void back ()
				{SoundManager.PlaySfx( btnClip);
						wbg.SetActive (false);
						this.transform.gameObject.SetActive (false);
						backbtn.SetActive (false);
				}

				public void shopClick ()
				{SoundManager.PlaySfx( btnClip);
						wbg.SetActive (true);
						this.transform.gameObject.SetActive (true);
						backbtn.SetActive (true);
				}

				public void bike1 ()
				{
						bikeItem2.setSelected (false);
						bikeItem1.setSelected (true);
						bikeItem3.setSelected (false);
						PlayerPrefs.SetInt ("selectedBike", 1);
				}
	/// <summary>
	/// Receives the bike number as a string, and any other value is ignored; ownership is set
	/// before selection so setSelected can show the tick.
	/// </summary>
	public void watchEnd(string s){
		if(s=="2"){
			bikeItem2.setHas ();
			isHasBike2=true;
			PlayerPrefs.SetInt ("bike2", 1);
			bikeItem2.setSelected (true);
			bikeItem1.setSelected (false);
			bikeItem3.setSelected (false);
			
			PlayerPrefs.SetInt ("selectedBike", 2);
		}else if(s=="3"){
			bikeItem3.setHas ();
			isHasBike3=true;
			PlayerPrefs.SetInt ("bike3", 1);
			bikeItem2.setSelected (false);
			bikeItem1.setSelected (false);
			bikeItem3.setSelected (true);
			
			PlayerPrefs.SetInt ("selectedBike", 3);
		}
	}
	
				public void bike2 ()
				{
						if (isHasBike2) {
								bikeItem2.setSelected (true);
								bikeItem1.setSelected (false);
								bikeItem3.setSelected (false);
								PlayerPrefs.SetInt ("selectedBike", 2);
						} else {
								SDKInterface.Instance ().ShowVideoAd (2);
						}
				}

				public void bike3 ()
				{
			if(isHasBike3){
						bikeItem2.setSelected (false);
						bikeItem1.setSelected (false);
						bikeItem3.setSelected (true);
						PlayerPrefs.SetInt ("selectedBike", 3);
			}else{
						SDKInterface.Instance ().ShowVideoAd (3);
			}
				}
}
