/*
 * Splash screen that shrinks the title to fit and loads the Home scene after two seconds.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.SceneManagement;
public class JiangKang : MonoBehaviour {

	public GameObject title;

	// Use this for initialization
	void Start () {
		Vector2 size = title.GetComponent<RectTransform> ().sizeDelta;

		// A title taller than the screen is scaled to 90% of the screen height, so 1200 high on a
		// 1000 screen gives scale 0.75.
		if (size.y > Screen.height) {
			float scaleY =Screen.height/size.y*0.9f;
			title.GetComponent<RectTransform> ().localScale=new Vector3(scaleY,scaleY,scaleY);
				}

		StartCoroutine (ShowMainScene (2f));

	}
	
	// Update is called once per frame
	void Update () {
	
	}

	IEnumerator ShowMainScene(float time)
	{ 
		
		yield return new WaitForSeconds(time);        
		SceneManager.LoadScene("Home");
	}


}
