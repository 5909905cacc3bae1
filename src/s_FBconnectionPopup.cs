/*
 * Shows the same connection error text and OK button. When dismissed by a tap or Escape, it slides
 * itself off, sends OnConnectionError to the menu object and destroys itself, rather than opening
 * another popup.
 */
using UnityEngine;
using System.Collections;
public class s_FBconnectionPopup : MonoBehaviour 
{	
	public string FB_Name = string.Empty;
	
	private bool alllow_click;
	// Use this for initialization
	void Start () 
	{
		tk2dSprite sprite_c;
		
	
		tk2dTextMesh TM_title_text = transform.FindChild ("title_text").GetComponent <tk2dTextMesh> ();
		TM_title_text.text = "Connection Error!";
		TM_title_text.Commit ();
		
		tk2dTextMesh TM_message_text = transform.FindChild ("message_text").GetComponent <tk2dTextMesh> ();
		TM_message_text.text = "There Is A Problem Connecting\n To The Internet.";
		TM_message_text.Spacing = 0.03f;
		TM_message_text.Commit ();
		
		sprite_c=transform.FindChild("btn_ok").GetComponent<tk2dSprite>();
		sprite_c.spriteId=sprite_c.GetSpriteIdByName("buy-btn");
		tk2dTextMesh TM_btn_text=sprite_c.transform.GetChild(0).GetComponent<tk2dTextMesh>();
		TM_btn_text.text = "OK";
		TM_btn_text.Commit ();
		sprite_c=null;
		TM_btn_text=null;
		TM_title_text=null;
		TM_message_text=null;

		
		// Clicks stay off until the texts are set. After that, the flag works as a one-shot latch.
		alllow_click=true;
		
	}
	
	// Update is called once per frame
	void Update () 
	{
		if(Input.touchCount>0)
		{
			Touch touch=Input.GetTouch(0);	
			Ray ray = Camera.main.ScreenPointToRay(touch.position);
			RaycastHit hit;
			if(Physics.Raycast(ray,out hit))
			{
				if(hit.transform.name=="btn_ok" && alllow_click)
				{
					alllow_click=false;
					iTween.PunchScale(hit.transform.gameObject,iTween.Hash("x",0.8f,"y",-0.8f,"easeType","linear","time",1f));
					if(s_SettingScreen.sound_status==1)
					{
						audio.Play();
					}
					StartCoroutine(touch_handler());
				}
			}
		}
		if(Input.GetKeyUp(KeyCode.Escape) && alllow_click && s_touch_handler.allow_backPress)
		{
			alllow_click=false;
			StartCoroutine(touch_handler());
		}
	}
	
	private IEnumerator touch_handler()
	{
		yield return new WaitForSeconds(.5f);
		
		// ignoretimescale keeps the slide to x = -25 running even when Time.timeScale is 0. The
		// 0.5 s destroy delay outlasts the 0.25 s slide.
		iTween.MoveTo(gameObject,iTween.Hash("x",-25,"easeType","linear","ignoretimescale",true,"time",0.25f));
		GameObject.Find("menu").SendMessage("OnConnectionError");
		Destroy(transform.gameObject,0.5f);
	}
}
