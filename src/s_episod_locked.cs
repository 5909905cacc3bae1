using UnityEngine;
using System.Collections;

/// <summary>
/// Popup shown on a tap on a locked lab (on the map) or a locked level (on the level list), added
/// to prefab/alertPopup. OK or the back key closes it and lets the screen under it take taps again.
/// </summary>
public class s_episod_locked : MonoBehaviour {

	/// <summary>
	/// Latched false on the first OK tap or back press, so the popup closes once.
	/// </summary>
	bool allow_click = true;

	void Start ()
	{
		// The level list is active only when a level was tapped.
		bool level = GameObject.Find ("level_screen") != null;
		tk2dTextMesh title_text = transform.FindChild ("title_text").GetComponent<tk2dTextMesh> ();
		title_text.text = level ? "Level Locked!" : "Lab Locked!";
		title_text.Commit ();
		
		tk2dTextMesh message_text = transform.FindChild ("message_text").GetComponent<tk2dTextMesh> ();
		message_text.text = level ? "Complete The Previous Level\n To Unlock This One." : "Complete The Previous Lab\n To Unlock This One.";
		message_text.Commit ();
		
		tk2dSprite btn_ok = transform.FindChild ("btn_ok").GetComponent<tk2dSprite> ();
		btn_ok.spriteId = btn_ok.GetSpriteIdByName ("buy-btn");
		tk2dTextMesh btn_text = btn_ok.transform.GetChild (0).GetComponent<tk2dTextMesh> ();
		btn_text.text = "OK";
		btn_text.Commit ();
		btn_ok = null;
		btn_text = null;
		title_text = null;
		message_text = null;
	}

	void Update ()
	{
		if (Input.touchCount > 0) {
			Touch touch = Input.GetTouch (0);
			Ray target = Camera.main.ScreenPointToRay (touch.position);
			RaycastHit info;
			if (Physics.Raycast (target, out info)) {
				if (info.transform.name == "btn_ok" && allow_click) {
					allow_click = false;
					iTween.PunchScale (info.transform.gameObject, iTween.Hash ("x", 0.8f, "y", -0.8f, "easeType", "linear", "time", 1f));
					if (s_SettingScreen.sound_status == 1) {
						audio.Play ();
					}
					StartCoroutine (touch_handler ());
				}
			}
		}
		if (Input.GetKeyUp (KeyCode.Escape) && allow_click && s_touch_handler.allow_backPress) {
			allow_click = false;
			StartCoroutine (touch_handler ());
		}
	}

	/// <summary>
	/// ClosePopUps clears pop_up_Flag on the menu; do_click is cleared once the popup is gone,
	/// so the map or the level list takes taps again.
	/// </summary>
	IEnumerator touch_handler ()
	{
		yield return new WaitForSeconds (0.5f);
		s_touch_handler.closePopupTime = 0.5f;
		Camera.main.SendMessage ("ClosePopUps", transform.gameObject);
		yield return new WaitForSeconds (0.5f);
		s_menu_scroll.do_click = 0;
	}
}
