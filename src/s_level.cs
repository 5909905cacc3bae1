using UnityEngine;
using System.Collections;

/// <summary>
/// Input of the level-select page (on level_select); the screens switch it on and off.
/// A tap on a button goes to the camera's Btn_Clicked, as on the map (s_menu_scroll); the page
/// buttons slide the list between its two halves; the back key leaves as btn_back_level does.
/// </summary>
public class s_level : MonoBehaviour {

	void Update ()
	{
		// Touches are ignored while a goal or popup is showing, as on the map.
		if (Input.touchCount > 0 && !s_goal.goal_active && !s_menu_scroll.pop_up_Flag) {
			Touch touch = Input.GetTouch (0);
			if (touch.phase == TouchPhase.Ended || touch.phase == TouchPhase.Canceled) {
				Ray ray = Camera.main.ScreenPointToRay (touch.position);
				RaycastHit hit;
				if (Physics.Raycast (ray, out hit) && hit.transform.tag == "GUI_Button" && s_menu_scroll.do_click == 0) {
					if (hit.transform.name == "btn_next_bottomRight") {
						showPage (2);
					} else if (hit.transform.name == "btn_next_bottomLeft") {
						showPage (1);
					} else {
						// do_click blocks repeat taps until the list or the closed popup resets it.
						s_menu_scroll.do_click = 1;
						Camera.main.SendMessage ("Btn_Clicked", hit.transform.gameObject);
					}
				}
			}
		}
		
		if (Input.GetKeyUp (KeyCode.Escape) && s_menu_scroll.do_click == 0 && !s_menu_scroll.pop_up_Flag && s_touch_handler.allow_backPress) {
			s_menu_scroll.do_click = 1;
			Camera.main.SendMessage ("Btn_Clicked", transform.parent.FindChild ("btn_back_level").gameObject);
		}
	}

	/// <summary>
	/// Page 1 shows levels 1 to 10, page 2 levels 11 to 20, placed as s_level_lock.OnEnable places
	/// them; the hint arrows go once a page button is used.
	/// </summary>
	void showPage (int page)
	{
		GameObject straightButton = transform.FindChild ("btn_next_bottomRight").gameObject;
		GameObject leftButton = transform.FindChild ("btn_next_bottomLeft").gameObject;
		iTween.Stop (straightButton.transform.GetChild (0).gameObject);
		straightButton.transform.GetChild (0).gameObject.SetActive (false);
		iTween.Stop (leftButton.transform.GetChild (0).gameObject);
		leftButton.transform.GetChild (0).gameObject.SetActive (false);
		
		iTween.MoveTo (transform.FindChild ("level_container").gameObject, iTween.Hash ("x", page == 1 ? 0 : -18.0f * PixelManager.PixelMultiplier, "time", 0.3f, "easeType", "easeOutBack"));
		tk2dSprite paging1 = transform.parent.FindChild ("paging_1").GetComponent<tk2dSprite> ();
		tk2dSprite paging2 = transform.parent.FindChild ("paging_2").GetComponent<tk2dSprite> ();
		paging1.spriteId = paging1.GetSpriteIdByName (page == 1 ? "paging-1" : "paging");
		paging2.spriteId = paging2.GetSpriteIdByName (page == 1 ? "paging" : "paging-1");
		straightButton.SetActive (page == 1);
		leftButton.SetActive (page == 2);
	}
}
