/*
 * Picks the alert's title and message once in Start, then waits for a single OK tap or back press.
 * OnClose clears ShopDetails_Weapon's purchaseFailed and last_Screen, then uses a local copy of
 * last_Screen to decide which screen to reopen or whether play resumes. allow_click turns false on
 * the first close and never returns to true, so the punch animation and delays cannot start a
 * second close.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// Alert popup shown when the zombie shop cannot open (locked while ZPReload is 0, or offline), when
/// a zombie purchase fails, and for the result screens' offline notices. OK or the back key close it
/// and return by ShopDetails_Weapon.last_Screen, as s_zombieShop's own close does.
/// </summary>
public class s_closeZombieShop : MonoBehaviour {

	bool allow_click = true;

	void Start () {
		tk2dTextMesh title_text = transform.FindChild("title_text").GetComponent<tk2dTextMesh>();
		tk2dTextMesh message_text = transform.FindChild("message_text").GetComponent<tk2dTextMesh>();
		// The order sets the priority: a failed purchase wins even when offline, and the lock
		// message appears only online with no failed purchase.
		if(ShopDetails_Weapon.purchaseFailed)
		{
			title_text.text = "Purchase Failed!";
			message_text.text = "Please Try Again Later.";
		}
		else if(!s_mainCamera.isInternetAvailable())
		{
			title_text.text = "Connection Error!";
			message_text.text = "There Is A Problem Connecting\n To The Internet.";
		}
		else
		{
			title_text.text = "Oops!";
			message_text.text = "Please Beat Additional Levels\nTo Unlock Zombie Pack.";
		}
		title_text.Commit();
		message_text.Spacing = 0.03f;
		message_text.Commit();

		tk2dSprite btn_ok = transform.FindChild("btn_ok").GetComponent<tk2dSprite>();
		btn_ok.spriteId = btn_ok.GetSpriteIdByName("buy-btn");
		tk2dTextMesh btn_text = btn_ok.transform.GetChild(0).GetComponent<tk2dTextMesh>();
		btn_text.text = "OK";
		btn_text.Commit();
	}

	void Update () {
		if (Input.touchCount > 0) {
			Touch touch = Input.GetTouch(0);
			// A canceled touch counts as a release too, so a touch the system interrupts can still
			// press OK.
			if (touch.phase == TouchPhase.Ended || touch.phase == TouchPhase.Canceled) {
				Ray ray = Camera.main.ScreenPointToRay(touch.position);
				RaycastHit hit;
				if (Physics.Raycast(ray, out hit) && hit.transform.name == "btn_ok" && allow_click) {
					allow_click = false;
					iTween.PunchScale(hit.transform.gameObject, iTween.Hash("x", 0.8f, "y", -0.8f, "easeType", "linear", "time", 1f));
					if (s_SettingScreen.sound_status == 1)
						audio.Play();
					StartCoroutine(OnClose());
				}
			}
		}
		if (Input.GetKeyUp(KeyCode.Escape) && allow_click && s_touch_handler.allow_backPress) {
			allow_click = false;
			StartCoroutine(OnClose());
		}
	}

	IEnumerator OnClose () {
		yield return new WaitForSeconds(0.5f);
		// Cleared here so the next time this alert opens it falls through to the offline or lock
		// checks instead of repeating the failure.
		ShopDetails_Weapon.purchaseFailed = false;
		string last_Screen = ShopDetails_Weapon.last_Screen;
		ShopDetails_Weapon.last_Screen = string.Empty;
		// In the menu with no screen to return to, the popup just closes and the menu takes taps
		// again; nothing is reopened.
		if (scr_MC_Play.game_mode == 0 && last_Screen == string.Empty) {
			s_touch_handler.closePopupTime = 0.5f;
			Camera.main.SendMessage("ClosePopUps", gameObject);
			s_menu_scroll.do_click = 0;
			yield break;
		}
		s_touch_handler.closePopupTime = 0.3f;
		Camera.main.SendMessage("ClosePopUps", gameObject);
		yield return new WaitForSeconds(0.3f);
		s_touch_handler.openPopupTime = 0.3f;
		// Each result screen is moved to (20, 0, -5) before OpenPopUps is sent; the failed screens
		// also get setBool.
		if (last_Screen == "zombie_Completed" || last_Screen == "FB_zombie_Completed") {
			GameObject levelComplete = GameObject.Find("level_completed");
			levelComplete.transform.position = new Vector3(20f, 0f, -5f);
			Camera.main.SendMessage("OpenPopUps", levelComplete);
			levelComplete.SendMessage("reassignData");
		} else if (last_Screen == "zombie_Failed" || last_Screen == "FB_zombie_Failed") {
			GameObject levelFailed = GameObject.Find("level_failed(Clone)");
			levelFailed.SendMessage("setBool");
			levelFailed.transform.position = new Vector3(20f, 0f, -5f);
			Camera.main.SendMessage("OpenPopUps", levelFailed);
		} else if (last_Screen == "allLevelComplete") {
			Camera.main.SendMessage("OpenPopUps", GameObject.Find("allLevelComplete(Clone)"));
			GameObject.Find("allLevelComplete(Clone)").SendMessage("setBool");
		} else if (last_Screen == "getMoreZombies") {
			GameObject.Find("otherScreen").transform.FindChild("FB_Black").gameObject.SetActive(false);
			if (GameObject.Find("level_failed(Clone)") != null)
				GameObject.Find("level_failed(Clone)").SendMessage("setBool");
		} else if (last_Screen == "active_gameplay" && scr_MC_Play.zombiTarget == 0) {
			scr_MC_Play.Pause_active = 0;
			GameObject levelComplete = GameObject.Find("menu").transform.FindChild("level_completed").gameObject;
			levelComplete.SetActiveRecursively(true);
			levelComplete.transform.GetComponent<s_level_completed>().enabled = true;
			levelComplete.SendMessage("init_levelComplete");
		} else if (last_Screen == "secondChance" || (last_Screen == "active_gameplay" && (scr_MC_Play.zombiTarget < 0 || scr_CannonMove.TotalZombies == 0))) {
			// No zombies left to play on: the level fails.
			scr_MC_Play.Pause_active = 0;
			Instantiate(Resources.Load("prefab/level_failed"));
		} else if (last_Screen == "active_gameplay") {
			scr_MC_Play.Pause_active = 0;
			scr_CannonMove.allowTouch = 1;
		}
	}
}
