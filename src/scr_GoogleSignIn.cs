/*
 * Shows a sign-in popup where a released touch on "Close" or "G+", or the Escape key, triggers one
 * action. Closing either returns to the in-app screen, when last_Screen is "power_screen", or
 * closes the popup and clears the menu scroll and goal flags. "G+" starts authentication when the
 * internet is available; otherwise it swaps this popup for a connection error alert.
 */
using UnityEngine;
using System.Collections;

public class scr_GoogleSignIn : MonoBehaviour
{
	/// <summary>
	/// Cleared by the first action and never restored here, so each popup instance handles one
	/// action.
	/// </summary>
	int allowClick = 1;
	private Ray ray;
	private RaycastHit hit;
	
	void Start ()
	{
	}
	
	void Update ()
	{
		if (Input.touchCount > 0)
		{
			Touch finger = Input.GetTouch(0);
			if (finger.phase == TouchPhase.Canceled || finger.phase == TouchPhase.Ended)
			{
				ray = Camera.main.ScreenPointToRay (finger.position);
				if (Physics.Raycast(ray,out hit))
				{
					if (allowClick == 1)
					{
						StartCoroutine(buttonTouch());
					}
				}
			}
		}
		
		
		if (Input.GetKeyUp(KeyCode.Escape))
		{
			// Escape also requires s_touch_handler.allow_backPress.
			if(allowClick == 1 && s_touch_handler.allow_backPress)
			{
				allowClick = 0;
				if(ShopDetails_Weapon.last_Screen == "power_screen")
				{
					GameObject.Find("otherScreen").transform.FindChild("inapp").gameObject.SetActive (true);
					GameObject.Find("otherScreen").transform.FindChild("inapp").gameObject.SendMessage ("OnBackPress",transform.gameObject);
					// Returning skips closing this popup; OnBackPress is sent to the in-app screen
					// with this popup as its argument.
					return;
				}
				
				s_touch_handler.closePopupTime = 0.5f;
				Camera.main.SendMessage("ClosePopUps", gameObject);
				s_menu_scroll.do_click = 0;
				s_menu_scroll.pop_up_Flag = false;
				s_goal.goal_active = false;
			}
		}
	}
	
	IEnumerator buttonTouch()
	{
		if(hit.transform.name == "Close")
		{
			allowClick = 0;
			iTween.PunchScale(hit.transform.gameObject,iTween.Hash("x",0.5f,"y",0.5f, "easeType","linear","time",0.5f));
			if(s_SettingScreen.sound_status == 1){ audio.Play (); }
			// The 0.6 s wait lets the punch-scale animation play before the popup reacts.
			yield return new WaitForSeconds(0.6f);
			
			if(ShopDetails_Weapon.last_Screen == "power_screen")
			{
                GameObject.Find("otherScreen").transform.FindChild("inapp").gameObject.SetActive(true);
                GameObject.Find("otherScreen").transform.FindChild("inapp").gameObject.SendMessage("OnBackPress", transform.gameObject);
				yield break;
			}
			s_touch_handler.closePopupTime = 0.5f;
			Camera.main.SendMessage("ClosePopUps", gameObject);
			s_menu_scroll.do_click = 0;
			s_menu_scroll.pop_up_Flag = false;
			s_goal.goal_active = false;
		}
		else if(hit.transform.name == "G+")
		{
			allowClick = 0;
			iTween.PunchScale(hit.transform.gameObject,iTween.Hash("x",0.5f,"y",0.5f, "easeType","linear","time",0.5f));
			if(s_SettingScreen.sound_status == 1){ audio.Play (); }
			yield return new WaitForSeconds(0.6f);

			if(s_mainCamera.isInternetAvailable())
			{
				// Authentication starts before the popup closes or hands back to the in-app
				// screen.
				PlayGameServices.authenticate();
				if(ShopDetails_Weapon.last_Screen == "power_screen")
				{
					GameObject.Find("otherScreen").transform.FindChild("inapp").gameObject.SetActive (true);
					GameObject.Find("otherScreen").transform.FindChild("inapp").gameObject.SendMessage ("OnBackPress",transform.gameObject);
				}
				else
				{
					s_touch_handler.closePopupTime = 0.5f;
					Camera.main.SendMessage("ClosePopUps", gameObject);
				}
			}
			else
			{
				if(ShopDetails_Weapon.last_Screen == string.Empty)
				{
					s_menu_scroll.do_click = 1;
                    ShopDetails_Weapon.last_Screen = string.Empty;
				}
                // The alert is built from a prefab with s_connectionError added, and opens 0.3 s
                // after this popup starts closing.
                GameObject connection_error = (GameObject)Instantiate(Resources.Load("prefab/alertPopup"));
				connection_error.AddComponent<s_connectionError>();
				s_touch_handler.closePopupTime = 0.3f;
				Camera.main.SendMessage("ClosePopUps", gameObject);
				
				yield return new WaitForSeconds(0.3f);
				s_touch_handler.openPopupTime = 0.3f;
				Camera.main.SendMessage("OpenPopUps", connection_error);
			}
			
			// Every "G+" path ends by clearing the scroll click, popup and goal flags.
			s_menu_scroll.do_click = 0;
			s_menu_scroll.pop_up_Flag = false;
			s_goal.goal_active = false;
		}
	}
}
