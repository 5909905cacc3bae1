using UnityEngine;
using System.Collections;

/// <summary>
/// Popup shown when the energy runs out (prefab/energy_pop_up): btnRefill opens the gem refill
/// (prefab/WantMoreEnergy), btnAskFriends asks the Facebook friends for energy, btnClose and back
/// give the screen under it back.
/// </summary>
public class s_energy_pop_up : MonoBehaviour {
	
	/// <summary>
	/// The screen to return to ("MainScreen", "level_screen", "power_screen_Energy", "level_completed",
	/// "level_failed"); empty when none.
	/// </summary>
	public static string lastScreen = string.Empty;
	
	bool allow_click = true;
	
	void Update () {
		if (Input.touchCount > 0) {
			Touch touch = Input.GetTouch (0);
			RaycastHit hit;
			if (touch.phase == TouchPhase.Ended && Physics.Raycast (Camera.main.ScreenPointToRay (touch.position), out hit)) {
				if (hit.transform.tag == "GUI_Button") {
					StartCoroutine (touch_handler (hit.transform.gameObject));
				}
			}
		}
		if (Input.GetKeyUp (KeyCode.Escape) && allow_click && s_touch_handler.allow_backPress) {
			allow_click = false;
			StartCoroutine (OnClose ());
		}
	}
	
	IEnumerator touch_handler (GameObject Btn) {
		if (Btn.name == "btnRefill" && allow_click) {
			allow_click = false;
			iTween.PunchScale (Btn, iTween.Hash ("x", 0.8f, "y", -0.8f, "easeType", "linear", "time", 1f));
			yield return new WaitForSeconds (0.5f);
			// The gem refill takes this popup's place and returns to lastScreen itself.
			s_touch_handler.closePopupTime = 0.3f;
			Camera.main.SendMessage ("ClosePopUps", gameObject);
			yield return new WaitForSeconds (0.3f);
			GameObject want_energy = (GameObject)Instantiate (Resources.Load ("prefab/WantMoreEnergy"));
			s_touch_handler.openPopupTime = 0.3f;
			Camera.main.SendMessage ("OpenPopUps", want_energy);
		} else if (Btn.name == "btnAskFriends" && allow_click) {
			allow_click = false;
			iTween.PunchScale (Btn, iTween.Hash ("x", 0.8f, "y", -0.8f, "easeType", "linear", "time", 1f));
			yield return new WaitForSeconds (0.5f);
			// h_FBLoadData logs in if needed and asks the friends; when its screen closes it sends
			// DisplayAskFriend to this popup ("NoLeftEnergy").
			h_FBLoadData.FB_lastScreen = "NoLeftEnergy";
			GameObject.Find ("menu").SendMessage ("FB_Ask_For_Energy");
		} else if (Btn.name == "btnClose" && allow_click) {
			allow_click = false;
			iTween.PunchScale (Btn, iTween.Hash ("x", 0.8f, "y", -0.8f, "easeType", "linear", "time", 1f));
			yield return new WaitForSeconds (0.5f);
			StartCoroutine (OnClose ());
		}
	}
	
	// Back from Facebook's ask for energy: the popup takes taps again.
	void DisplayAskFriend () {
		allow_click = true;
	}
	
	IEnumerator OnClose () {
		s_touch_handler.closePopupTime = 0.5f;
		Camera.main.SendMessage ("ClosePopUps", gameObject);
		yield return new WaitForSeconds (0.3f);
		backToLastScreen ();
	}
	
	/// <summary>
	/// Gives the screen under a closing energy popup back. Opened in the menu (the map, the level
	/// list), it takes taps again; opened in play (lastScreen "level_completed" or "level_failed"),
	/// the level is left for the map, as k_WantMoreEnergyScript.OnClose does.
	/// </summary>
	public static void backToLastScreen () {
		if (scr_MC_Play.game_mode == 0) {
			s_menu_scroll.do_click = 0;
			s_menu_scroll.pop_up_Flag = false;
		} else {
			GameObject gameplay_top = GameObject.Find ("gameplay_top").gameObject;
			gameplay_top.SetActiveRecursively (false);
			gameplay_top.active = true;
			scr_MC_Play.game_mode = 0;
			s_level_lock.level_flag = true;
			s_menu_scroll.menu_flag = true;
			s_menu_scroll.do_click = 0;
			GameObject.Find ("menu").transform.FindChild ("buttons").gameObject.SetActiveRecursively (true);
			GameObject.Find ("menu").transform.FindChild ("btn_energy").gameObject.SetActiveRecursively (true);
			GameObject.Find ("menu").transform.FindChild ("main_screen").gameObject.SetActiveRecursively (true);
			GameObject.Find ("main_screen").GetComponent <s_menu> ().enabled = true;
			GameObject.Find ("main_screen").transform.FindChild ("main_design").GetComponent <s_menu_scroll> ().enabled = true;
		}
		lastScreen = string.Empty;
	}
}
