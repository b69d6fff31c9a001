/*
 * Shows one bike slot in the selection menu: setHas hides its locked overlays, and setSelected
 * shows the tick object gou once the bike is owned.
 */
using UnityEngine;

public class BikeItem : MonoBehaviour
{

				public GameObject gou;
				public GameObject black;
				public GameObject mlock;
				public GameObject mtext;
				public GameObject watch;
				private bool isHas=false;

				void Start ()
				{
				}

				void Update ()
				{
				}

				public void setHas ()
				{
						isHas = true;
						black.SetActive (false);
						mlock.SetActive (false);
						mtext.SetActive (false);
						watch.SetActive(false);
				}

				/// <summary>
				/// Deselecting hides gou; selecting an unowned bike leaves it unchanged.
				/// </summary>
				public void setSelected (bool isSelected)
				{
						if (isSelected) {
								if (isHas) {
										gou.SetActive (true);
								}
						} else {
								gou.SetActive (false);
						}
				}
}
