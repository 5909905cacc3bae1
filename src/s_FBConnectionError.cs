/*
 * Shows a connection error popup with an OK button and slides it to x = 0 over 0.3 s. A tap on OK
 * or the Escape key clears alllow_click and starts touch_handler. Half a second later,
 * touch_handler returns to the popup named by the static lastPopUp: a new energy popup for
 * "FBoutOfEnergy", or the existing allLevelComplete clone for "allLevelComplete".
 */
using UnityEngine;
using System.Collections;

public class s_FBConnectionError : MonoBehaviour 
{	
	public static string lastPopUp;
	
	private bool alllow_click=true;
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

		iTween.MoveTo(gameObject,iTween.Hash("x",0,"time",0.3f,"easeType","linear"));
	}
	
	// Update is called once per frame
	void Update () 
	{
		// Any touch phase counts, not only a lift, and the ray has no distance limit. alllow_click
		// stops a held finger from firing again on later frames.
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
		// Escape takes the same path without the press animation or sound, and only while
		// s_touch_handler.allow_backPress is set.
		if(Input.GetKeyUp(KeyCode.Escape) && alllow_click && s_touch_handler.allow_backPress)
		{
			alllow_click=false;
			StartCoroutine(touch_handler());
		}
	}
	
	private IEnumerator touch_handler()
	{
		yield return new WaitForSeconds(.5f);
		
		// Only the two values below have a branch; for any other lastPopUp nothing is closed or
		// opened.
		if(lastPopUp == "FBoutOfEnergy")
		{
			s_touch_handler.closePopupTime = 0.3f;
			Camera.main.SendMessage("ClosePopUps",gameObject);
			yield return new WaitForSeconds(0.3f);
			s_touch_handler.openPopupTime = 0.3f;
			GameObject energyPopup = Instantiate(Resources.Load("prefab/energy_pop_up")) as GameObject;
			Camera.main.SendMessage("OpenPopUps",energyPopup);
			energyPopup = null;
		}
		else if(lastPopUp == "allLevelComplete")
		{
			s_touch_handler.closePopupTime = 0.3f;
			Camera.main.SendMessage("ClosePopUps",gameObject);
			yield return new WaitForSeconds(0.3f);
			// The popup is found by its clone name, reopened and then sent setBool.
			Camera.main.SendMessage("OpenPopUps",GameObject.Find("allLevelComplete(Clone)"));
			GameObject.Find("allLevelComplete(Clone)").SendMessage("setBool");
		}
		
	}
}
