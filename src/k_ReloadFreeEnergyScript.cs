using UnityEngine;
using System.Collections;

/// <summary>
/// Popup of the free energy reload (prefab/ReloadFreeEnergy), offered once (flag "ReloadEnergy")
/// at 0 energy: btnReload fills the energy up for free, btnClose and back leave it. Either way the
/// screen under it comes back. Nothing acts in Awake or OnEnable: k_WantMoreEnergyScript swaps this
/// script for k_ExcellentScript right after Instantiate.
/// </summary>
public class k_ReloadFreeEnergyScript : MonoBehaviour {
	
	/// <summary>
	/// The screen to return to ("mainScreen", "level_completed", "level_failed"); empty when none.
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
		if ((Btn.name == "btnReload" || Btn.name == "btnClose") && allow_click) {
			allow_click = false;
			iTween.PunchScale (Btn, iTween.Hash ("x", 0.8f, "y", -0.8f, "easeType", "linear", "time", 1f));
			yield return new WaitForSeconds (0.5f);
			if (Btn.name == "btnReload") {
				s_mainCamera.energy = s_mainCamera.FullEnergy;
				PlayerPrefs.SetInt ("TotalEnergy", s_mainCamera.energy);
				if (scr_MC_Play.game_mode == 0) {
					Camera.main.SendMessage ("update_Data");
				} else {
					Camera.main.SendMessage ("updateData");
				}
			}
			StartCoroutine (OnClose ());
		}
	}
	
	IEnumerator OnClose () {
		s_touch_handler.closePopupTime = 0.5f;
		Camera.main.SendMessage ("ClosePopUps", gameObject);
		yield return new WaitForSeconds (0.3f);
		s_energy_pop_up.backToLastScreen ();
		lastScreen = string.Empty;
	}
}
