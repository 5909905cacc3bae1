/*
 * Fills in a note popup's title, message and OK button text at start, then waits for the OK button
 * to be tapped or clicked, or for Escape. Each path clears allow_click first, so only one
 * dismissal runs. Touch and mouse releases also punch the button's scale and play its sound when
 * sound is on; Escape skips both. All three then reset the menu scroll, popup and goal flags
 * through OnOkClick and destroy the popup.
 */
using UnityEngine;
using System.Collections;

public class scr_GPGSLogInFail : MonoBehaviour 
{
	
	private bool allow_click=true;
	
	void Start()
	{
		tk2dTextMesh title_text =  transform.FindChild("title_text").GetComponent<tk2dTextMesh>();
		title_text.text = "Note";
		title_text.maxChars = 30;
		title_text.scale = new Vector3(0.6f,0.6f,1.0f);
		title_text.Commit();
		
		tk2dTextMesh message_text =  transform.FindChild("message_text").GetComponent<tk2dTextMesh>();
		message_text.text = "Facebook Login Has been Canceled";
		message_text.Spacing = 0.03f;
		message_text.LineSpacing = 0.2f;
		message_text.scale = new Vector3(0.55f,0.55f, 1.0f);
		message_text.Commit();
		
		tk2dSprite btnOKSprite =  transform.FindChild("btn_ok").GetComponent<tk2dSprite>();
		btnOKSprite.spriteId = btnOKSprite.GetSpriteIdByName("buy-btn");
		
		tk2dTextMesh spriteText =  btnOKSprite.transform.GetChild(0).GetComponent<tk2dTextMesh>();
		spriteText.text = "OK" ;
		spriteText.Commit();
		
		
		btnOKSprite = null;
		spriteText = null;
		title_text = null;
		message_text = null;
		
	}
	void Update()
	{
		// Touch here and mouse in OnGUI both raycast from the main camera; only a release over an
		// object named btn_ok counts.
		if(Input.touchCount>0)
		{
			Touch touch = Input.GetTouch(0);
			if(touch.phase == TouchPhase.Ended || touch.phase == TouchPhase.Canceled)
			{
				Ray		ray=Camera.main.ScreenPointToRay (touch.position);
				RaycastHit	hit;
				if(Physics.Raycast(ray,out hit))
				{
					if(hit.transform.name=="btn_ok"&&allow_click)
					{
						allow_click=false;
						iTween.PunchScale(hit.transform.gameObject,iTween.Hash("x",0.5f,"y",0.5f,"easeType","linear","time",0.5f));
						if(s_SettingScreen.sound_status==1)
						{
							audio.Play();
						}
						StartCoroutine(OnOkClick());
					}
				}
			}
		}
		
		if(Input.GetKeyUp(KeyCode.Escape)&&allow_click){
			allow_click=false;
			StartCoroutine(OnOkClick());
		}
	}
	void OnGUI()
	{
		if(Event.current.type == EventType.MouseUp)
		{	
			Ray		ray=Camera.main.ScreenPointToRay (Input.mousePosition);
			RaycastHit	hit;
			if(Physics.Raycast(ray,out hit))
			{
				if(hit.transform.name=="btn_ok"&&allow_click)
				{
					allow_click=false;
					iTween.PunchScale(hit.transform.gameObject,iTween.Hash("x",0.5f,"y",0.5f,"easeType","linear","time",0.5f));
					if(s_SettingScreen.sound_status==1)
					{
						audio.Play();
					}
					StartCoroutine(OnOkClick());
				}
			}
		}	
	}
	
	private IEnumerator OnOkClick()
	{
		s_menu_scroll.do_click = 0;
		s_menu_scroll.pop_up_Flag = false;
		s_goal.goal_active = false;
		// A zero-second wait still resumes on a later frame, so the flags above are reset before
		// the popup object is destroyed.
		yield return new WaitForSeconds(0.0f);
		Destroy(transform.gameObject);
	}
}
