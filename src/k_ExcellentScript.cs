using UnityEngine;
using System.Collections;

/// <summary>
/// Popup shown when the energy has been refilled with gems: k_WantMoreEnergyScript puts it on
/// prefab/ReloadFreeEnergy in place of k_ReloadFreeEnergyScript. Its button (OK) or back closes it
/// and gives back the screen the refill came from (s_energy_pop_up.lastScreen).
/// </summary>
public class k_ExcellentScript : MonoBehaviour {
	
	bool allow_click = true;
	
	void Start () {
		tk2dTextMesh title_text = transform.FindChild ("title_text").GetComponent<tk2dTextMesh> ();
		title_text.text = "Excellent!";
		title_text.Commit ();
		tk2dTextMesh message_text = transform.FindChild ("message_text").GetComponent<tk2dTextMesh> ();
		message_text.text = "Your Energy Is Full Again.";
		message_text.Commit ();
		tk2dTextMesh btn_text = transform.FindChild ("btnReload").GetChild (0).GetComponent<tk2dTextMesh> ();
		btn_text.text = "OK";
		btn_text.Commit ();
		transform.FindChild ("btnClose").gameObject.SetActive (false);
	}
	
	void Update () {
		if (Input.touchCount > 0) {
			Touch touch = Input.GetTouch (0);
			RaycastHit hit;
			if (touch.phase == TouchPhase.Ended && Physics.Raycast (Camera.main.ScreenPointToRay (touch.position), out hit)) {
				if (hit.transform.name == "btnReload" && allow_click) {
					allow_click = false;
					iTween.PunchScale (hit.transform.gameObject, iTween.Hash ("x", 0.8f, "y", -0.8f, "easeType", "linear", "time", 1f));
					StartCoroutine (OnClose ());
				}
			}
		}
		if (Input.GetKeyUp (KeyCode.Escape) && allow_click && s_touch_handler.allow_backPress) {
			allow_click = false;
			StartCoroutine (OnClose ());
		}
	}
	
	/// <summary>
	/// The boost screen, parked aside while the refill was open, comes back as in
	/// k_WantMoreEnergyScript.OnClose; any other screen as s_energy_pop_up gives it back.
	/// </summary>
	IEnumerator OnClose () {
		yield return new WaitForSeconds (0.5f);
		s_touch_handler.closePopupTime = 0.3f;
		Camera.main.SendMessage ("ClosePopUps", gameObject);
		yield return new WaitForSeconds (0.3f);
		if (s_energy_pop_up.lastScreen == "power_screen" || s_energy_pop_up.lastScreen == "power_screen_Energy") {
			s_touch_handler.openPopupTime = 0.3f;
			Camera.main.SendMessage ("OpenPopUps", GameObject.Find ("menu").transform.FindChild ("power_screen").gameObject);
			s_energy_pop_up.lastScreen = string.Empty;
		} else {
			s_energy_pop_up.backToLastScreen ();
		}
	}
}
