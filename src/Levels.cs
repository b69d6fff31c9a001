/*
 * Runs the paged level-select panel, where each child is one page placed a screen width apart and
 * each grandchild is a LevelItem numbered in order from 1. Start restores the saved page from
 * DataManager, moves the panel onto it and then hides the panel until Home shows it. Swipes or
 * Next/Previous start a slide that Update moves by speed each frame until it has travelled exactly
 * one screen width. A new slide cannot start before the last one ends.
 */
using UnityEngine;

public class Levels : MonoBehaviour {

	public Sprite[] bg;

	public  float speed;
	//最大可以滚动到第几页 从零开始
	public int totalPage ;
	//当前第几页
	public int curPage ;

	//是否正在移动
	private bool moving = false;
	private float moveStartPosx;



	private Vector3 startFingerPos;
	private bool moveEnd=true;
	// Use this for initialization
	void Start () {


		
		if (Screen.width >= Screen.height) {
			// Speed is tuned for a 1280-pixel long side and scaled to the screen, so 20 becomes 30
			// on a 1920-wide landscape screen.
			speed=speed*Screen.width/1280;
		}else{
			speed=speed*Screen.height/1280;
		}
		
		//加载页
		curPage = DataManager.Instance ().getCurPage ();       
		Debug.Log ("DataManager  curPage  ==" + curPage);
		
		//数据错误 回到第一页
		if (curPage < 0 || curPage > totalPage)
			curPage = 0;
		DataManager.Instance ().curPage = curPage;
		DataManager.Instance ().saveCurPage ();
		//生成items
		int childIndex = 0;
		int levelIndex = 1;
		foreach (Transform child in transform) {   
			
			Debug.Log (child.name);

			// Page i is centred at i screen widths plus half a screen.
			child.transform.position = new Vector3 (Screen.width * childIndex + Screen.width / 2, child.transform.position.y, child.transform.position.z);  
			
			foreach(Transform item in child)
				       {
				       
				item.GetComponent<LevelItem>().init(levelIndex ,bg[0]);
				
				
				levelIndex ++;
				       }
						 
			childIndex++;
		}
		
		
					
		Debug.Log ("curPage==" + curPage);
		// Shifting the parent left by curPage screen widths centres that page; page 2 puts the
		// parent at -1.5 widths.
		transform.position = new Vector3 (-Screen.width * curPage+Screen.width / 2, transform.position.y, transform.position.z);

		transform.gameObject.SetActive (false);
	}
	
	
	
	public void Next(){
		
		if (!moving&&moveEnd) {
			
			if(curPage<totalPage){
				moveStartPosx=transform.position.x;
				moving = true;
				curPage ++;
				DataManager.Instance().curPage=curPage;
				
				
				
				// The sign of speed sets the direction: positive slides the panel left to the next
				// page, negative slides it right.
				if (speed < 0)
					speed = -speed;
				
				
				
				
			}
			
			
			
			
		}
	}
	
	public void Previous(){
		if (!moving&&moveEnd){
			if(curPage>0){
				moveStartPosx=transform.position.x;
				moving = true;		
				
				curPage --;
				DataManager.Instance().curPage=curPage;
				
				
				if (speed > 0)
					speed = -speed;
				
				
				
			}
		}
	}	

	void judgeFinger(){
		if(!moving){
			if (Input.GetMouseButtonDown(0)) 
			{
				
				startFingerPos= Input.mousePosition ;
				
				
			}
			if(Input.GetMouseButtonUp(0))
			{
				
				
				Vector3 endPos=Input.mousePosition;
				
				float xmove=Mathf.Abs(endPos.x-startFingerPos.x);
				
				// A release more than 10 pixels from the press counts as a swipe; a move to the
				// right goes to the previous page and a move to the left goes to the next.
				if (xmove > 10) {
					
					if(endPos.x>startFingerPos.x)
					{
						Previous();
						
					}
					
					else if (endPos.x<startFingerPos.x) {
						Next();
					}
				}
			}
		}
	}
	// Update is called once per frame
	void Update () {

		judgeFinger ();
		if(moving){
			moveEnd=false;
			float newx=transform.position.x-speed;
			if(speed>0){
				// The last frame is clamped to exactly one screen width from the start, so pages
				// stay aligned whatever the per-frame step.
				if(newx<=moveStartPosx-Screen.width)
				{	newx=moveStartPosx-Screen.width  ; 
					moving = false;	
					moveEnd=true;
				}
			}else if(speed<0){
				if(newx>=moveStartPosx+Screen.width)
				{	newx=moveStartPosx+Screen.width  ;  
					moving = false;
				moveEnd=true;
				}
			}
			transform.position=new Vector3(newx,transform.position.y,transform.position.z);

		}
	
	}
}
