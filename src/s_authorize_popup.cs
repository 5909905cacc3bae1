using UnityEngine;
using System.Collections;

/// <summary>
/// Popup asking the Facebook player to authorize the session again. s_touch_handler opens it at
/// start when the player is logged in without publish permission (HavePermission 1) on the third
/// counted session (authorize_session 3). YES asks Facebook for publish permission; NO or back
/// only closes it.
/// </summary>
public class s_authorize_popup : MonoBehaviour {
	
	bool allow_click;
	
	void Start () {
		tk2dTextMesh titleText = transform.FindChild ("title_text").GetComponent<tk2dTextMesh>();
		titleText.text = "Facebook";
		titleText.Commit ();
		
		tk2dTextMesh message = transform.FindChild ("message_text").GetComponent<tk2dTextMesh>();
		message.text = "Allow Posting Your Progress\nTo Facebook And Brag To Your Friends?";
		message.Spacing = 0.03f;
		message.Commit ();
		
		tk2dTextMesh btn_text = transform.FindChild ("btn_yes").GetChild (0).GetComponent<tk2dTextMesh>();
		btn_text.text = "YES";
		btn_text.Commit ();
		btn_text = transform.FindChild ("btn_no").GetChild (0).GetComponent<tk2dTextMesh>();
		btn_text.text = "NO";
		btn_text.Commit ();
		btn_text = null;
		titleText = null;
		message = null;
		
		allow_click = true;
	}
	
	void Update () {
		if (Input.touchCount > 0)
		{
			Touch tempTouch = Input.GetTouch (0);
			if(tempTouch.phase == TouchPhase.Ended)
			{
				Ray ray = Camera.main.ScreenPointToRay (tempTouch.position); 
				RaycastHit hit;
				if (Physics.Raycast(ray, out hit))
				{
					if((hit.transform.name == "btn_yes" || hit.transform.name == "btn_no") && allow_click)
					{
						allow_click = false;
						iTween.PunchScale(hit.transform.gameObject, iTween.Hash("x", 0.8f, "y", -0.8f, "easeType", "linear", "time", 1f));
						if(s_SettingScreen.sound_status == 1)
						{ audio.Play(); }
						StartCoroutine(touch_handler (hit.transform.name == "btn_yes"));
					}
				}
			}
		}
		if(Input.GetKeyUp(KeyCode.Escape) && allow_click && s_touch_handler.allow_backPress)
		{
			allow_click = false;
			StartCoroutine(touch_handler (false));
		}
	}
	
	IEnumerator touch_handler (bool authorize)
	{
		yield return new WaitForSeconds(.5f);
		if(authorize)
		{
			fbModule.askPublishPermissions();
		}
		s_touch_handler.closePopupTime = 0.5f;
		Camera.main.SendMessage("ClosePopUps", gameObject);
		yield return new WaitForSeconds(.5f);
		s_menu_scroll.do_click = 0;
	}
}
