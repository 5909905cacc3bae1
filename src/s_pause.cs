using UnityEngine;
using System.Collections;

/// <summary>
/// Pause popup of the gameplay, opened by the HUD's pause button, the app going to the background
/// (s_mainCamera.OnApplicationPause), the boost tutorials' back key and the settings closing back to
/// it (s_SettingScreen.callPause). It freezes the level under it; resume, retry, home and settings.
/// </summary>
public class s_pause : MonoBehaviour {
	
	/// <summary>
	/// 1 when an instruction popup was up as the pause opened; resume gives it its taps back.
	/// </summary>
	public static int InstructionsOnScreen = 0;
	
	bool allow_click = true;
	
	void Start () {
		// Freezes the level as s_notEnoughNote does, and a zombie's time runs no more; a body
		// already asleep (the pause reopened by the settings) keeps what was saved the first time.
		foreach (GameObject go in Object.FindObjectsOfType (typeof(GameObject)) as GameObject[]) {
			if (go.GetComponent<Rigidbody>() != null && !go.rigidbody.IsSleeping ()) {
				if (go.GetComponent<scr_Zombi>() != null) {
					go.GetComponent<scr_Zombi>().SleepVelocity = go.rigidbody.velocity;
					go.SendMessage ("stopZombieCoroutine");
				}
				go.rigidbody.Sleep ();
			}
		}
		scr_CannonMove.allowTouch = 0;
		scr_MC_Play.Pause_active = 1;
		// The settings opened from here show the kills so far.
		PlayerPrefs.SetInt ("TotalKilledZombie", scr_CannonMove.TOTALKILLEDZOMBIE);
	}
	
	void Update () {
		if (Input.touchCount > 0) {
			Touch touch = Input.GetTouch (0);
			if (touch.phase == TouchPhase.Ended || touch.phase == TouchPhase.Canceled) {
				Ray ray = Camera.main.ScreenPointToRay (touch.position);
				RaycastHit hit;
				// Only its own buttons: the HUD's buttons under it are GUI_Buttons too.
				if (Physics.Raycast (ray, out hit) && hit.transform.parent == transform && allow_click) {
					StartCoroutine (touch_handler (hit.transform.gameObject));
				}
			}
		}
		if (Input.GetKeyUp (KeyCode.Escape) && allow_click && s_touch_handler.allow_backPress) {
			allow_click = false;
			OnResume ();
		}
	}
	
	IEnumerator touch_handler (GameObject Btn) {
		allow_click = false;
		iTween.PunchScale (Btn, iTween.Hash ("x", 0.8f, "y", -0.8f, "easeType", "linear", "time", 1f));
		if (s_SettingScreen.sound_status == 1) {
			audio.Play ();
		}
		yield return new WaitForSeconds (0.5f);
		
		if (Btn.name == "btn_resume") {
			OnResume ();
		} else if (Btn.name == "btn_retry") {
			// Back to the boost screen, which builds the level again (s_levelPower, game_mode 1).
			InstructionsOnScreen = 0;
			clearLevel ();
			s_touch_handler.closePopupTime = 0.3f;
			Camera.main.SendMessage ("ClosePopUps", gameObject);
			yield return new WaitForSeconds (0.3f);
			GameObject power_screen = GameObject.Find ("menu").transform.FindChild ("power_screen").gameObject;
			power_screen.SetActiveRecursively (true);
			power_screen.SendMessage ("checkForPowerUnlock");
			s_touch_handler.openPopupTime = 0.3f;
			Camera.main.SendMessage ("OpenPopUps", power_screen);
		} else if (Btn.name == "btn_home") {
			// Back to the lab map, as the level-failed screen's home does.
			InstructionsOnScreen = 0;
			clearLevel ();
			s_menu.episod_no = Mathf.CeilToInt (float.Parse (LevelEditor.EditLevel_ID) / 20);
			s_menu_scroll.do_click = 0;
			scr_MC_Play.game_mode = 0;
			GameObject gameplay_top = GameObject.Find ("gameplay_top").gameObject;
			gameplay_top.SetActiveRecursively (false);
			gameplay_top.active = true;
			s_menu.episod_rays = true;
			s_menu_scroll.pop_up_Flag = false;
			GameObject menu = GameObject.Find ("menu").gameObject;
			menu.transform.FindChild ("buttons").gameObject.SetActiveRecursively (true);
			menu.transform.FindChild ("btn_energy").gameObject.SetActiveRecursively (true);
			GameObject main_Screen = menu.transform.FindChild ("main_screen").gameObject;
			main_Screen.SetActiveRecursively (true);
			main_Screen.GetComponent<s_menu>().enabled = true;
			main_Screen.transform.FindChild ("main_design").GetComponent<s_menu_scroll>().enabled = true;
			s_menu_scroll.menu_flag = true;
			s_touch_handler.closePopupTime = 0.5f;
			Camera.main.SendMessage ("ClosePopUps", gameObject);
		} else if (Btn.name == "btn_settings") {
			// The level stays frozen under the settings, whose closing opens the pause again.
			s_touch_handler.closePopupTime = 0.3f;
			Camera.main.SendMessage ("ClosePopUps", gameObject);
			yield return new WaitForSeconds (0.2f);
			GameObject settingScreen = (GameObject)Instantiate (Resources.Load ("prefab/SettingScreen"));
			s_touch_handler.openPopupTime = 0.3f;
			Camera.main.SendMessage ("OpenPopUps", settingScreen);
		}
	}
	
	/// <summary>
	/// Closes the pause. A level won or lost under it now opens its result screen (as
	/// ShopDetails_Weapon does); otherwise the bodies fly on with their saved velocity and the
	/// cannon, or the tutorial popup that was up, takes the taps again.
	/// </summary>
	void OnResume () {
		int instructions = InstructionsOnScreen;
		InstructionsOnScreen = 0;
		scr_MC_Play.Pause_active = 0;
		if (scr_MC_Play.zombiTarget == 0) {
			s_touch_handler.closePopupTime = 0.5f;
			Camera.main.SendMessage ("ClosePopUps", gameObject);
			GameObject levelComplete = (GameObject.Find ("menu").transform.FindChild ("level_completed") as Transform).gameObject;
			levelComplete.SetActiveRecursively (true);
			levelComplete.transform.GetComponent<s_level_completed>().enabled = true;
			levelComplete.SendMessage ("init_levelComplete");
		} else if (scr_MC_Play.zombiTarget < 0) {
			s_touch_handler.closePopupTime = 0.3f;
			Camera.main.SendMessage ("ClosePopUps", gameObject);
			Instantiate (Resources.Load ("prefab/level_failed"));
		} else {
			s_touch_handler.closePopupTime = 0.5f;
			Camera.main.SendMessage ("ClosePopUps", gameObject);
			foreach (GameObject GPO in Object.FindObjectsOfType (typeof(GameObject)) as GameObject[]) {
				if (GPO.GetComponent<Rigidbody>() != null) {
					if (GPO.GetComponent<scr_Zombi>() != null && !GPO.rigidbody.isKinematic) {
						GPO.SendMessage ("startZombieCoroutine");
						Vector3 SleepVelocity = GPO.GetComponent<scr_Zombi>().SleepVelocity;
						GPO.rigidbody.velocity = SleepVelocity;
						foreach (Transform t in GPO.transform) {
							if (t.GetComponent<Rigidbody>() != null) {
								t.rigidbody.velocity = SleepVelocity;
							}
						}
					}
					GPO.rigidbody.WakeUp ();
				}
			}
			scr_CannonMove.allowCannonMove = 1;
			if (instructions == 1) {
				// The tutorial lets the cannon fire when it is done; the boost tutorials keep the
				// level paused and the cannon still until then (s_powerInstructions.Start,
				// scr_GPPowerInst.Start).
				GameObject tutorial = GameObject.Find ("p_GPPowerInst(Clone)");
				if (tutorial == null) {
					tutorial = GameObject.Find ("0_energy_popup(Clone)0");
				}
				tutorial.SendMessage ("setBool");
				if (tutorial.GetComponent<scr_Instructions>() == null) {
					scr_MC_Play.Pause_active = 1;
					scr_CannonMove.allowCannonMove = 0;
				}
			} else {
				scr_CannonMove.allowTouch = 1;
			}
		}
	}
	
	// The level's objects go, as the result screens remove them (s_level_failed.GC_Collect).
	void clearLevel () {
		scr_MC_Play.zombiTarget = 0;
		scr_MC_Play.newScore = 0;
		scr_MC_Play.maxScore = 0;
		foreach (GamePlayObject card in Object.FindObjectsOfType (typeof(GamePlayObject)) as GamePlayObject[]) {
			Destroy (card.gameObject);
		}
	}
}
