using UnityEngine;
using System.Collections;

/// <summary>
/// Alert popup shown when the Facebook login fails (added to prefab/alertPopup by
/// h_FBLoadData.LoginFailed_Dailog, opened with OpenFbPopUp). Closing it clears
/// h_FBLoadData.isLoginFailedCalled, so a later failure shows it again and the back key reaches
/// the Facebook dialogs again.
/// </summary>
public class s_loginFailed : MonoBehaviour 
{
	private bool alllow_click;
	
	void Start () 
	{
		tk2dTextMesh TM_title_text = transform.FindChild ("title_text").GetComponent <tk2dTextMesh> ();
		TM_title_text.text = "Note!";
		TM_title_text.Commit ();
		
		tk2dTextMesh TM_message_text = transform.FindChild ("message_text").GetComponent <tk2dTextMesh> ();
		TM_message_text.text = "Facebook Login Has Failed.\nPlease Try Again.";
		TM_message_text.Spacing = 0.03f;
		TM_message_text.Commit ();
		
		tk2dSprite sprite_c=transform.FindChild("btn_ok").GetComponent<tk2dSprite>();
		sprite_c.spriteId=sprite_c.GetSpriteIdByName("buy-btn");
		tk2dTextMesh TM_btn_text=sprite_c.transform.GetChild(0).GetComponent<tk2dTextMesh>();
		TM_btn_text.text = "OK";
		TM_btn_text.Commit ();
		sprite_c=null;
		TM_btn_text=null;
		TM_title_text=null;
		TM_message_text=null;
		
		alllow_click=true;
	}
	
	void Update () 
	{
		if(Input.touchCount>0)
		{
			Touch touch=Input.GetTouch(0);
			if(touch.phase == TouchPhase.Ended)
			{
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
		}
		// OpenFbPopUp turned allow_backPress off, so the back key is taken here without it.
		if(Input.GetKeyUp(KeyCode.Escape) && alllow_click)
		{
			alllow_click=false;
			StartCoroutine(touch_handler());
		}
	}
	
	private IEnumerator touch_handler()
	{
		yield return new WaitForSeconds(.5f);
		// Over the login page the alert only slides away and leaves the page open as it was;
		// alone, it closes as a Facebook popup so the screen below takes touches and back again.
		if(GameObject.Find("FB_LoginPage") != null)
		{
			iTween.MoveTo(gameObject,iTween.Hash("x",-25,"easeType","linear","ignoretimescale",true,"time",0.25f));
		}
		else
		{
			s_touch_handler.closePopupTime = 0.5f;
			Camera.main.SendMessage("CloseFbPopUp",gameObject);
		}
		h_FBLoadData.isLoginFailedCalled = false;
		yield return new WaitForSeconds(0.5f);
		Destroy(gameObject);
	}
}
