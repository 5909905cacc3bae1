using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Free boost popup: prefab/powerUnlocked with this script in place of s_newPowerUnlocked, opened
/// by s_levelPower.startGamePlay when Play is tapped on a retry while a free boost waits
/// (gotFreePower, given by s_level_failed after five failed retries). It shows one of the boosts
/// the level offers that was not bought; btn_continue (or back) gives it for this play, with the
/// values of an introduced boost (s_levelPower.checkForIntroducedPower), and starts the level as
/// the boost screen does in play mode.
/// </summary>
public class k_BonusPopupScreenScript : MonoBehaviour {

	bool allow_click = false;
	int powerId = 0;

	IEnumerator Start () {
		transform.FindChild("inactivePower").gameObject.SetActive(false);
		// The boosts with a button on the boost screen (1 trajectory, 2 magnet, 4 ghost, 5 tap to
		// remove) that the level offers and that are still 0 (offered, not bought).
		List<int> offered = new List<int>();
		foreach (Power p in s_levelPower.mlist_power) {
			if ((p.power_id == 1 && scr_CannonMove.trj_power == 0) || (p.power_id == 2 && scr_CannonMove.magnet_power == 0) ||
			    (p.power_id == 4 && scr_CannonMove.ghost_power == 0) || (p.power_id == 5 && scr_CannonMove.ttr_power == 0))
				offered.Add(p.power_id);
		}
		tk2dTextMesh message = transform.FindChild("msg_text").GetComponent<tk2dTextMesh>();
		if (offered.Count > 0) {
			powerId = offered[Random.Range(0, offered.Count)];
			tk2dSprite active_sprite = transform.FindChild("activePower").GetComponent<tk2dSprite>();
			active_sprite.spriteId = active_sprite.GetSpriteIdByName("power-" + powerId + "-active");
			message.text = "Here Is A Free Power Boost\nTo Help You Beat This Level.";
		} else {
			message.text = "Good Luck!";
		}
		message.Commit();
		yield return new WaitForSeconds(0.3f);
		allow_click = true;
	}

	void Update () {
		if (Input.touchCount > 0) {
			Touch touch = Input.GetTouch(0);
			RaycastHit hit;
			if (touch.phase == TouchPhase.Ended && Physics.Raycast(Camera.main.ScreenPointToRay(touch.position), out hit)) {
				if (hit.transform.name == "btn_continue" && allow_click) {
					allow_click = false;
					iTween.PunchScale(hit.transform.gameObject, iTween.Hash("x", 0.8f, "y", -0.8f, "easeType", "linear", "time", 1f));
					if (s_SettingScreen.sound_status == 1)
						audio.Play();
					StartCoroutine(onContinue());
				}
			}
		}
		if (Input.GetKeyUp(KeyCode.Escape) && allow_click && s_touch_handler.allow_backPress) {
			allow_click = false;
			StartCoroutine(onContinue());
		}
	}

	IEnumerator onContinue () {
		yield return new WaitForSeconds(0.5f);
		if (powerId == 1) {
			scr_CannonMove.trj_power = -3;
		} else if (powerId == 2) {
			scr_CannonMove.magnet_power = -3;
		} else if (powerId == 4) {
			scr_CannonMove.ghost_power = 1;
			scr_CannonMove.flurry_Ghost = -3;
		} else if (powerId == 5) {
			scr_CannonMove.ttr_power = 1;
			scr_CannonMove.flurry_TTR = -3;
		}
		s_touch_handler.closePopupTime = 0.3f;
		Camera.main.SendMessage("ClosePopUps", gameObject);
		s_menu_scroll.do_click = 3;
		scr_MC_Play.Pause_active = 0;
		Camera.main.SendMessage("SetupLevel");
		Camera.main.SendMessage("setBackGrounds");
		yield return new WaitForSeconds(0.2f);
		if (s_SettingScreen.music_status == 1) {
			GameObject menu = GameObject.Find("menu");
			menu.audio.clip = (AudioClip)Resources.Load("GameplayBG-ZR");
			menu.audio.enabled = true;
			menu.audio.Play();
		}
		Camera.main.SendMessage("scoreTimer", SendMessageOptions.RequireReceiver);
	}
}
