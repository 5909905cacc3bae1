using UnityEngine;
using System.Collections;

/// <summary>
/// Less-gore offer, added to prefab/alertPopup by s_level_completed once, on Next after level 12
/// while the blood is on (BloodStatus 1): YES switches the blood off as the settings' switch does
/// (setBloodOpecity 0), NO keeps it. Either, or back, closes it and opens the next level's boost
/// screen, where Next was going.
/// </summary>
public class s_lessgorePopup : MonoBehaviour {

	bool allow_click = true;

	void Start () {
		tk2dTextMesh title_text = transform.FindChild("title_text").GetComponent<tk2dTextMesh>();
		title_text.text = "Less Gore?";
		title_text.Commit();
		tk2dTextMesh message_text = transform.FindChild("message_text").GetComponent<tk2dTextMesh>();
		message_text.text = "Too Much Blood? Switch It Off Now,\nOr Later In The Settings.";
		message_text.Commit();
		// YES is the OK button renamed; NO is a clone of it, as s_notEnoughNote makes them.
		GameObject btn_yes = transform.FindChild("btn_ok").gameObject;
		btn_yes.name = "btn_yes";
		tk2dTextMesh btn_text = btn_yes.transform.GetChild(0).GetComponent<tk2dTextMesh>();
		btn_text.text = "YES";
		btn_text.Commit();
		GameObject btn_no = (GameObject)Object.Instantiate(btn_yes);
		btn_no.name = "btn_no";
		btn_no.transform.parent = transform;
		btn_text = btn_no.transform.GetChild(0).GetComponent<tk2dTextMesh>();
		btn_text.text = "NO";
		btn_text.Commit();
		btn_yes.transform.localPosition = new Vector3(1.78f, btn_yes.transform.localPosition.y, btn_yes.transform.localPosition.z);
		btn_no.transform.localPosition = new Vector3(-1.97f, btn_yes.transform.localPosition.y, -1);
	}

	void Update () {
		if (Input.touchCount > 0) {
			Touch touch = Input.GetTouch(0);
			RaycastHit hit;
			if (touch.phase == TouchPhase.Ended && Physics.Raycast(Camera.main.ScreenPointToRay(touch.position), out hit)) {
				if ((hit.transform.name == "btn_yes" || hit.transform.name == "btn_no") && allow_click) {
					allow_click = false;
					iTween.PunchScale(hit.transform.gameObject, iTween.Hash("x", 0.8f, "y", -0.8f, "easeType", "linear", "time", 1f));
					if (s_SettingScreen.sound_status == 1)
						audio.Play();
					StartCoroutine(OnClose(hit.transform.name == "btn_yes"));
				}
			}
		}
		if (Input.GetKeyUp(KeyCode.Escape) && allow_click && s_touch_handler.allow_backPress) {
			allow_click = false;
			StartCoroutine(OnClose(false));
		}
	}

	IEnumerator OnClose (bool lessGore) {
		if (lessGore) {
			int opecityvalue = 0;
			Camera.main.SendMessage("setBloodOpecity", opecityvalue);
		}
		yield return new WaitForSeconds(0.5f);
		s_touch_handler.closePopupTime = 0.3f;
		Camera.main.SendMessage("ClosePopUps", gameObject);
		yield return new WaitForSeconds(0.3f);
		GameObject power_screen = GameObject.Find("menu").transform.FindChild("power_screen").gameObject;
		power_screen.SetActiveRecursively(true);
		power_screen.SendMessage("checkForPowerUnlock");
		s_touch_handler.openPopupTime = 0.3f;
		Camera.main.SendMessage("OpenPopUps", power_screen);
	}
}
