#define GPGSACTIVE 

using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;

public class s_touch_handler : MonoBehaviour {

	AudioClip episod_select;
	AudioClip level_select;
	AudioClip pop_up_in;
	AudioClip tap_sound;
	GameObject black_back;
	GameObject FB_Black;
	GameObject go_inApp;
	GameObject menu;
	public static float openPopupTime = 0.7F;
	public static float closePopupTime = 0.7F;
	public static bool allow_backPress = true;
	// Set when the map has opened the daily spin wheel, once a run (not again after a reset).
	static bool dailySpinOpened;

	// Created with the component, not in Start: s_mainCamera adds this script and may send
	// goal_Complete (the game-load goal) in the same frame, before Start runs.
	List<int> goalToComplete = new List<int>();
	int currentGoal;


	IEnumerator Start ()
	{
		Camera.main.gameObject.AddComponent<fbModule>();
		fbModule.currentUserInfo = true;
		
		for (int i = 1; i <= 7; i++) {
			if (PlayerPrefs.GetInt ("episod_" + i + "_status", 0) == 0) {
				fbModule.currentLockedLab = i;
				break;
			}
		}
		
		if (s_mainCamera.isInternetAvailable() && fbModule.userLoggedIn())
			SendMessage ("initializeFacebook");

		if (PlayerPrefs.GetInt ("gameLoadCount", 0) <= 1) {
			PlayerPrefs.SetInt ("gameLoadCount", 2);
		}

		if (PlayerPrefs.GetInt ("gameLoadCount", 0) > 1) {
			
			menu = GameObject.Find ("menu");
			menu.name = "menu";
			GameObject main_Screen = menu.transform.FindChild ("main_screen").gameObject;
			
			s_SettingScreen.sound_status = PlayerPrefs.GetInt ("setSoundStatus", 1);
			s_SettingScreen.music_status = PlayerPrefs.GetInt ("setMusicStatus", 1);
			if(s_SettingScreen.music_status == 1) {
				menu.audio.enabled = true;
				menu.audio.clip = (AudioClip)Resources.Load("MainScreenBG");
				menu.audio.Play();
			}
			else if(s_SettingScreen.music_status == 0) {
				menu.audio.clip = (AudioClip)Resources.Load("MainScreenBG");
				menu.GetComponent<AudioSource>().enabled = false;
			}
			menu.audio.volume = PlayerPrefs.GetFloat ("setVolume", 1.0F);
			GameObject otherScreen = GameObject.Find ("otherScreen");
			black_back = otherScreen.transform.FindChild ("balck_back").gameObject;
			FB_Black = otherScreen.transform.FindChild ("FB_Black").gameObject;
			go_inApp = otherScreen.transform.FindChild ("inapp").gameObject;
			
			yield return new WaitForSeconds(1F);

			main_Screen.GetComponent<s_menu> ().enabled = true;
			main_Screen.transform.FindChild ("main_design").GetComponent<s_menu_scroll> ().enabled = true;
			
			int ticketAceepted = 0;
			if(fbModule.checkTicketsAcceptedCount(1))
			{
				fbModule.resetTicketCount();
				ticketAceepted = 1;
			}
			
			if (PlayerPrefs.GetInt("episodToUnlock",0) != 0 || ticketAceepted == 1) {
				int episod_to_unlock = 0;
				if(ticketAceepted == 1)
				{
					for (int i = 3; i <= 7; i++) {
						if (PlayerPrefs.GetInt ("episod_" + i + "_status", 0) == 0) {
							episod_to_unlock = i;
							break;
						}
					}
					
					if (episod_to_unlock != 0) {
						if (PlayerPrefs.GetInt ("last_played_level", 1) == ((episod_to_unlock - 1) * 20)) {
							main_Screen.GetComponent<s_menu> ().enabled = false;
							main_Screen.transform.FindChild ("main_design").GetComponent<s_menu_scroll> ().enabled = false;
							GameObject episodUnlock = (GameObject)Instantiate (Resources.Load ("prefab/episodUnlocked"));
							openPopupTime = 0.7F;
							StartCoroutine (OpenPopUps (episodUnlock));
						}
					}
				}
				else if (PlayerPrefs.GetInt ("episodToUnlock",0) == 2 || PlayerPrefs.GetInt("EpisodeInAppDone", 0) == 1) {
					main_Screen.GetComponent<s_menu> ().enabled = false;
					main_Screen.transform.FindChild ("main_design").GetComponent<s_menu_scroll> ().enabled = false;
					GameObject episodUnlock = (GameObject)Instantiate (Resources.Load ("prefab/episodUnlocked"));
					openPopupTime = 0.7F;
					StartCoroutine (OpenPopUps (episodUnlock));
				}
			} else if (!dailySpinOpened && s_mainCamera.isInternetAvailable () && (PlayerPrefs.GetInt ("totalSpin", 1) > 0 || (PlayerPrefs.GetInt ("spinUsed", 0) == 1 && (DateTime.UtcNow - new DateTime (1970, 1, 1)).TotalSeconds - double.Parse (PlayerPrefs.GetString ("DailySpinTime")) > 86400))) {
				// A spin is waiting (the first one, bought ones, or the free one a day after the
				// last free spin, which the wheel adds by the server time, so only online): the wheel
				// opens, a frame after the map has set its click flags up (s_menu.onActive), so the
				// wheel's hold on the map's taps (s_menu_scroll.pop_up_Flag) stays.
				yield return null;
				dailySpinOpened = true;
				GameObject dailySpin = (GameObject)Instantiate (Resources.Load ("prefab/DailySpin_Root"));
				openPopupTime = 0.7F;
				StartCoroutine (OpenPopUps (dailySpin));
			}
			
			main_Screen = null;
			
			episod_select = (AudioClip)Resources.Load ("EpisodeSelection");
			level_select = (AudioClip)Resources.Load ("LevelSelectionButton");
			pop_up_in = (AudioClip)Resources.Load ("PopupScreen");
			tap_sound = (AudioClip)Resources.Load ("MainButton");
		}
		
		if (PlayerPrefs.GetInt ("gameLoadCount", 0) == 1) {
			menu = GameObject.Find ("menu");
			GameObject main_Screen = menu.transform.FindChild ("main_screen").gameObject;
			s_menu.episod_no = 1;
			LevelEditor.EditLevel_ID = "1";
			ReadFullLevel.episod_id = 0;
			GameObject otherScreen = GameObject.Find ("otherScreen");
			black_back = otherScreen.transform.FindChild ("balck_back").gameObject;
			FB_Black = otherScreen.transform.FindChild ("FB_Black").gameObject;
			go_inApp = otherScreen.transform.FindChild ("inapp").gameObject;
			s_SettingScreen.sound_status = PlayerPrefs.GetInt ("setSoundStatus", 1);
			s_SettingScreen.music_status = PlayerPrefs.GetInt ("setMusicStatus", 1);

			GameObject main = (GameObject)Instantiate (Resources.Load ("main"));
			main.name = "main";
			
			episod_select = (AudioClip)Resources.Load ("EpisodeSelection");
			level_select = (AudioClip)Resources.Load ("LevelSelectionButton");
			pop_up_in = (AudioClip)Resources.Load ("PopupScreen");
			tap_sound = (AudioClip)Resources.Load ("MainButton");

			s_menu_scroll.do_click = 2;
			menu.SetActiveRecursively (false);
			menu.SetActive (true);
			menu.audio.enabled = true;
			menu.audio.volume = PlayerPrefs.GetFloat ("setVolume", 1.0F);
			menu.audio.clip = (AudioClip)Resources.Load("GameplayBG-ZR");
			menu.audio.Play ();
			GameObject.Find ("gameplay_top").SetActiveRecursively (true);
			Camera.main.SendMessage ("SetupLevel");
			Camera.main.SendMessage ("init_gameplay");
			Camera.main.SendMessage ("setBackGrounds");
			Camera.main.SendMessage ("scoreTimer", SendMessageOptions.RequireReceiver);
			scr_CannonMove.magnet_power = -1;
			scr_CannonMove.sticky_power = 10;
			scr_CannonMove.trj_power = -1;
			scr_CannonMove.ghost_power = -1;
			scr_CannonMove.skip_power = -1;
			scr_CannonMove.ttr_power = -1;
		}
		
		if (s_mainCamera.isInternetAvailable() && fbModule.userLoggedIn()
		    && PlayerPrefs.GetInt("authorize_session") == 3 && PlayerPrefs.GetInt("HavePermission") == 1) {
			yield return new WaitForSeconds(.3F);
			s_menu_scroll.pop_up_Flag = true;
			s_menu_scroll.do_click = 1;
			GameObject authorizePopUp = (GameObject)Instantiate (Resources.Load ("prefab/authorizePopUp"));
			authorizePopUp.AddComponent<s_authorize_popup>();
			openPopupTime = 0.7F;
			Camera.mainCamera.SendMessage ("OpenPopUps", authorizePopUp);
		}
	}

	IEnumerator BuyPower ()
	{
		go_inApp.SetActive (true);
		s_menu_scroll.pop_up_Flag = true;
		int inAppValue = 2;
		yield return new WaitForSeconds(.5f);
		go_inApp.SendMessage ("LoadCoinData", inAppValue, SendMessageOptions.RequireReceiver);
	}
	
	IEnumerator OutOfCoins ()
	{
		go_inApp.SetActive (true);
		s_menu_scroll.pop_up_Flag = true;
		int inAppValue = 3;
		yield return new WaitForSeconds(.5f);
		go_inApp.SetActive (true);
		go_inApp.SendMessage ("LoadCoinData", inAppValue, SendMessageOptions.RequireReceiver);
	}
	
	IEnumerator OutOfGems ()
	{
		go_inApp.SetActive (true);
		s_menu_scroll.pop_up_Flag = true;
		int inAppValue = 4;
		yield return new WaitForSeconds(.5f);
		go_inApp.SetActive (true);
		go_inApp.SendMessage ("LoadCoinData", inAppValue, SendMessageOptions.RequireReceiver);
	}

	IEnumerator ClosePopUps (GameObject popup)
	{
		iTween.MoveTo (popup, iTween.Hash ("x", -20, "easeType", "linear", "ignoretimescale", true, "time", (closePopupTime - .1F)));
		
		if (scr_MC_Play.game_mode == 0)
			s_menu_scroll.pop_up_Flag = false;
		
		if (closePopupTime == 0.0F || closePopupTime == .5F) {
			black_back.SetActive (true);
			black_back.renderer.material.color = new Color (1.0F, 1.0F, 1.0F, 1.0F);
			black_back.transform.localPosition = new Vector3 (0.0F, 0.0F, -4.7F);
			iTween.FadeTo (black_back, iTween.Hash ("a", 0, "time", .5F, "ignoretimescale", true, "easeType", "linear"));
			
			yield return new WaitForSeconds(.55F);
			
			if (s_SettingScreen.music_status == 1) {
				menu.GetComponent<AudioSource>().enabled = true;
				if (scr_MC_Play.game_mode == 1 && !menu.audio.clip.name.Contains ("GameplayBG-ZR")) {
					menu.audio.clip = (AudioClip)Resources.Load("GameplayBG-ZR");
					menu.audio.Play ();
				}
				if (scr_MC_Play.game_mode == 0 && !menu.audio.clip.name.Contains ("MainScreenBG")) {
					menu.audio.clip = (AudioClip)Resources.Load ("MainScreenBG");
					menu.audio.Play ();
				}
				if (!menu.audio.isPlaying)
					menu.audio.Play ();
			}
			
			black_back.SetActive (false);
			if(popup.name != "power_screen")
				Resources.UnloadUnusedAssets ();
		} else {
			yield return new WaitForSeconds(.5F);
		}
				
		if (popup != null && popup.GetComponent<s_doNotDestroy>() != null) {
			if (popup.name == "power_screen")
				popup.transform.position = new Vector3 (20.0F, .15F, -5.0F);
			else
				popup.transform.position = new Vector3 (20.0F, 0.0F, -7.0F);
			iTween.Stop (popup);
			popup.SetActiveRecursively (false);
		} else if (popup != null) {
			if (popup.transform.parent)
			{
				if(popup.transform.parent.name == "inapp")
				{
					popup.transform.parent.gameObject.SetActive(false);
				}
			}
			try {
				iTween.Stop (popup);
			} catch {
			}
			Destroy (popup);
		}
		
		if (scr_MC_Play.game_mode == 1 && closePopupTime == .5F && s_SettingScreen.sound_status == 1) {
			AudioSource[] FindAllAudioSources = FindObjectsOfType(typeof(AudioSource)) as AudioSource[];
			foreach (AudioSource source in FindAllAudioSources) {
				if (source.name != "menu") {
					source.volume = 1.0F;
				}
			}
		}
		closePopupTime = .5F;
	}
	
	IEnumerator OpenPopUps (GameObject popup)
	{
		if (scr_MC_Play.game_mode == 0)
			s_menu_scroll.pop_up_Flag = true;
				
		popup.transform.position = new Vector3 (20.0F, 0.0F, popup.transform.position.z);
		iTween.MoveTo (popup, iTween.Hash ("x", 0, "easeType", "linear", "ignoretimescale", true, "time", (openPopupTime - .25F)));
		
		if (popup.name == "power_screen")
			s_levelPower.level_power_flag = true;
		
		if (s_SettingScreen.sound_status == 1) {
			audio.PlayOneShot (pop_up_in);
			Camera.main.audio.volume = 1.0F;
			
			yield return new WaitForSeconds(0.2F);
		}
		
		if (openPopupTime == 0.0F || openPopupTime == .7F) {
			black_back.SetActive (true);
			black_back.renderer.material.color = new Color (1.0F, 1.0F, 1.0F, 0.0F);
			iTween.FadeTo (black_back, iTween.Hash ("a", 1, "time", .7F, "ignoretimescale", true, "easeType", "linear"));
			
			if (s_SettingScreen.music_status == 1) {
				if (menu.GetComponent<AudioSource>().enabled) {
					if (scr_MC_Play.game_mode == 1 && !menu.audio.clip.name.Contains ("GameplayBG-ZR")) {
						menu.audio.clip = (AudioClip)Resources.Load("GameplayBG-ZR");
					}
					if (scr_MC_Play.game_mode == 0 && !menu.audio.clip.name.Contains ("MainScreenBG")) {
						menu.audio.clip = (AudioClip)Resources.Load ("MainScreenBG");
					}
				}
					menu.GetComponent<AudioSource>().enabled = false;
			}
		}
		yield return new WaitForSeconds(.2F);
		
		if (scr_MC_Play.game_mode == 1 && s_SettingScreen.sound_status == 1) {
			AudioSource[] FindAllAudioSources = FindObjectsOfType(typeof(AudioSource)) as AudioSource[];
			foreach (AudioSource source in FindAllAudioSources) {
				if (source.name != "menu" && source.tag != "popup" && source.tag != "MainCamera") {
					source.volume = 0.0F;
				}
			}
		}
		
		openPopupTime = .7F;	
	}


	void OpenFbPopUp (GameObject popup)
	{
		if (popup.transform.FindChild ("FB_Black_bg") != null) {
			iTween.FadeTo (popup.transform.FindChild ("FB_Black_bg").gameObject, 0.0F, 0.0F);
		}
				
		popup.transform.position = new Vector3 (20.0F, .15F, popup.transform.position.z);
		iTween.MoveTo (popup, iTween.Hash ("x", 0, "easeType", "linear", "ignoretimescale", true, "time", (openPopupTime - .25F)));
		
		allow_backPress = false;
		s_mainCamera.increase_count = 0;
		
		FB_Black.transform.localPosition = new Vector3 (0.0F, 0.0F, -6.7F);
		if (popup.name == "FB_LoginPage") {
			FB_Black.transform.localPosition = new Vector3 (0.0F, 0.0F, -8.8F);
		}
		
		if (s_SettingScreen.sound_status == 1) {
			audio.PlayOneShot (pop_up_in);
			Camera.main.audio.volume = 1.0F;
		}
		
		s_menu_scroll.pop_up_Flag = true;
		if (openPopupTime == 0.0F || openPopupTime == .7F) {
			if (scr_MC_Play.game_mode == 0)
				s_menu_scroll.do_click = 1;

			FB_Black.SetActive (true);
			FB_Black.renderer.material.color = new Color (1.0F, 1.0F, 1.0F, 0.0F);
			iTween.FadeTo (FB_Black, iTween.Hash ("a", 1, "time", .7F, "ignoretimescale", true, "easeType", "linear"));
		}
		
		if (s_SettingScreen.music_status == 1 && scr_MC_Play.game_mode == 0) {
			if (menu.GetComponent<AudioSource>().enabled)
				menu.GetComponent<AudioSource>().enabled = false;
		}
		
		openPopupTime = .7F;
		
		if (popup.transform.FindChild ("FB_Black_bg") != null) {
			iTween.FadeTo (popup.transform.FindChild ("FB_Black_bg").gameObject, 1.0F, .3F);
		}
	}

	IEnumerator CloseFbPopUp (GameObject popup)
	{
		if (popup.transform.FindChild ("FB_Black_bg") != null) {
			iTween.FadeTo (popup.transform.FindChild ("FB_Black_bg").gameObject, 0.0F, .3F);
		}
		iTween.MoveTo (popup, iTween.Hash ("x", -20, "easeType", "linear", "ignoretimescale", true, "time", (closePopupTime - .1F)));
		
		s_mainCamera.increase_count = 1;
		
		s_menu_scroll.pop_up_Flag = false;
		if (closePopupTime == 0.0F || closePopupTime == .5F) {
			if (scr_MC_Play.game_mode == 0)
				s_menu_scroll.do_click = 0;
			FB_Black.SetActive (true);
			FB_Black.renderer.material.color = new Color (1.0F, 1.0F, 1.0F, 1.0F);
			iTween.FadeTo (FB_Black, iTween.Hash ("a", 0, "time", .5F, "ignoretimescale", true, "easeType", "linear"));
			
			yield return new WaitForSeconds(.55F);
			
			FB_Black.SetActive (false);
			Resources.UnloadUnusedAssets ();
		}
		
		if (s_SettingScreen.music_status == 1 && scr_MC_Play.game_mode == 0) {
			if (!menu.GetComponent<AudioSource>().enabled)
				menu.GetComponent<AudioSource>().enabled = true;
		}
		
		allow_backPress = true;
		closePopupTime = .5F;
	}

	void update_Data ()
	{
		if (s_mainCamera.energy > s_mainCamera.FullEnergy) {
			s_mainCamera.energy = s_mainCamera.FullEnergy;
		}
		
		GameObject buttons = GameObject.Find ("menu").transform.FindChild ("buttons").gameObject;
		GameObject energy = GameObject.Find ("menu").transform.FindChild ("btn_energy").gameObject;
		if (scr_MC_Play.game_mode == 0) {
			buttons.SetActiveRecursively (true);
			energy.SetActive (true);
			for(int i =0; i <= energy.transform.GetChildCount() - 1;i++)
				energy.transform.GetChild (i).gameObject.SetActive (true);
		}
		tk2dTextMesh txt_coins = buttons.transform.FindChild ("btn_coins").FindChild ("text_coins").GetComponent<tk2dTextMesh> ();
		tk2dTextMesh txt_gems = buttons.transform.FindChild ("btn_gems").FindChild ("text_gems").GetComponent<tk2dTextMesh> ();
		
		tk2dTextMesh txt_energy = energy.transform.FindChild ("text_energy").GetComponent<tk2dTextMesh> ();
		
		txt_coins.text = s_mainCamera.Coins.ToString ("#,###0");
		txt_coins.Commit ();
		txt_coins = null;
		txt_gems.text = s_mainCamera.Gems.ToString ("#,###0");
		txt_gems.Commit ();
		txt_gems = null;
		txt_energy.text = s_mainCamera.energy.ToString ("#,###0");
		txt_energy.Commit ();
		txt_energy = null;
		
		tk2dSprite bg_energy = energy.GetComponent<tk2dSprite> ();
		tk2dSprite add_energy = energy.transform.GetChild (0).GetComponent<tk2dSprite> ();
		tk2dTextMesh txt_energy_time = energy.transform.FindChild ("text_energy_time").GetComponent<tk2dTextMesh> ();
		if (s_mainCamera.energy <= 2) {
			bg_energy.spriteId = bg_energy.GetSpriteIdByName ("energy-bg-2");
			add_energy.spriteId = add_energy.GetSpriteIdByName ("add-btn-1");
			if (menu.transform.FindChild ("main_screen").gameObject.active)
				menu.transform.FindChild ("main_screen").SendMessage ("SetTimer");
		} else {
			if (s_mainCamera.energy <= s_mainCamera.FullEnergy - 1)
				add_energy.spriteId = add_energy.GetSpriteIdByName ("add-btn-1");
			if (s_mainCamera.energy == s_mainCamera.FullEnergy) {
				add_energy.spriteId = add_energy.GetSpriteIdByName ("add-btn");
				txt_energy_time.text = string.Empty;
				txt_energy_time.Commit ();
			}
			bg_energy.spriteId = bg_energy.GetSpriteIdByName ("energy-bg-1");
		}
		PlayerPrefs.SetFloat ("totalGems", s_mainCamera.Gems);
		PlayerPrefs.SetFloat ("totalCoins", s_mainCamera.Coins);
		PlayerPrefs.SetInt ("UserEnergy", s_mainCamera.energy);
		
		bg_energy = null;
		add_energy = null;
		txt_energy_time = null;
		buttons = null;
	}
	
	IEnumerator Btn_Clicked (GameObject Btn)
	{
		if (Btn.name == "btn_coins") {
			iTween.PunchScale (Btn, iTween.Hash ("x", .8F, "y", -.8F, "easeType", "linear", "time", 1F));
			
			if (s_SettingScreen.sound_status == 1) {
				audio.PlayOneShot (tap_sound);
			}
			yield return new WaitForSeconds (0.6F);
			if (s_mainCamera.isInternetAvailable ()) {
				s_menu_scroll.pop_up_Flag = true;
				go_inApp.SetActive (true);
				int inAppValue = 1;
				yield return new WaitForSeconds (.5f);
				ShopDetails_Weapon.last_Screen = string.Empty;
				openPopupTime = 0.7F;
				go_inApp.SendMessage ("LoadCoinData",
									  inAppValue,
				                      SendMessageOptions.RequireReceiver);
				
				PlayerPrefs.SetString ("coinIAPLocation", "Main Menu");
			} else {
				GameObject connection_error = (GameObject)Instantiate (Resources.Load ("prefab/alertPopup"));
				connection_error.AddComponent<s_connectionError> ();
				ShopDetails_Weapon.last_Screen = string.Empty;
				openPopupTime = 0.7F;
				Camera.main.SendMessage ("OpenPopUps", connection_error);
			}
		} else if (Btn.name == "btn_gems") {
			iTween.PunchScale (Btn, iTween.Hash ("x", .8F, "y", -.8F, "easeType", "linear", "time", 1F));
			
			if (s_SettingScreen.sound_status == 1) {
				audio.PlayOneShot (tap_sound);
			}
			yield return new WaitForSeconds (0.6F);
			if (s_mainCamera.isInternetAvailable ()) {
				s_menu_scroll.pop_up_Flag = true;
				go_inApp.SetActive (true);
				int inAppValue = 2;
				yield return new WaitForSeconds (.5f);
				ShopDetails_Weapon.last_Screen = string.Empty;
				openPopupTime = 0.7F;
				go_inApp.SendMessage ("LoadCoinData",
									  inAppValue,
				                      SendMessageOptions.RequireReceiver);
				
				PlayerPrefs.SetString ("gemsIAPLocation", "Main Menu");
			} else {
				GameObject connection_error = (GameObject)Instantiate (Resources.Load ("prefab/alertPopup"));
				connection_error.AddComponent<s_connectionError> ();
				ShopDetails_Weapon.last_Screen = string.Empty;
				openPopupTime = 0.7F;
				Camera.main.SendMessage ("OpenPopUps", connection_error);
			}
		} else if (Btn.name == "btn_energy") {
			if (s_mainCamera.energy <= s_mainCamera.FullEnergy - 1) {
				s_menu_scroll.pop_up_Flag = true;
				iTween.PunchScale (Btn, iTween.Hash ("x", .8F, "y", -.8F, "easeType", "linear", "time", 1F));
				if (s_SettingScreen.sound_status == 1) {
					audio.PlayOneShot (tap_sound);
				}
				if (s_mainCamera.energy == 0) {
					if (PlayerPrefs.GetString ("ReloadEnergy") == null || PlayerPrefs.GetString ("ReloadEnergy") == string.Empty) {
						k_ReloadFreeEnergyScript.lastScreen = "mainScreen";
						GameObject reload = (GameObject)Instantiate (Resources.Load ("prefab/ReloadFreeEnergy"));
						Camera.main.SendMessage ("OpenPopUps", reload);
						PlayerPrefs.SetString ("ReloadEnergy", "true");
					} else {
						GameObject energyPopUp = (GameObject)Instantiate (Resources.Load ("prefab/energy_pop_up"));
						s_energy_pop_up.lastScreen = "MainScreen";
						openPopupTime = 0.7F;
						PlayerPrefs.SetString ("energyIAPLocation", "Main Menu");
						StartCoroutine (OpenPopUps (energyPopUp));
					}
				} else {
					GameObject want_energy = (GameObject)Instantiate (Resources.Load ("prefab/WantMoreEnergy"));
					s_energy_pop_up.lastScreen = "MainScreen";
					openPopupTime = 0.7F;
					PlayerPrefs.SetString ("energyIAPLocation", "Main Menu");
					yield return new WaitForSeconds(.5F);
					StartCoroutine (OpenPopUps (want_energy));
				}
			} else {
				s_menu_scroll.do_click = 0;
			}
		} else if (Btn.name.Contains ("episod")) {
			iTween.PunchScale (Btn, iTween.Hash ("x", .8F, "y", -.8F, "easeType", "linear", "time", 1F));
			if (s_SettingScreen.sound_status == 1) {
				audio.PlayOneShot (episod_select);
			}
			string number = Regex.Replace (Btn.name, "[^0-9]", string.Empty);
			int episodStatus = PlayerPrefs.GetInt ("episod_" + int.Parse (number) + "_status");
			
			s_menu_scroll.pop_up_Flag = true;
			if (episodStatus == 1) {
				yield return new WaitForSeconds(.6F);
				
				GameObject mainScreen = menu.transform.FindChild ("main_screen").gameObject;
				mainScreen.SetActiveRecursively (false);
				mainScreen.GetComponent<s_menu> ().enabled = false;
				mainScreen.transform.FindChild ("main_design").GetComponent<s_menu_scroll> ().enabled = false;
				
				s_levelPower.levelPower_Active = false;
				s_menu_scroll.pop_up_Flag = false;
				s_menu.episod_no = int.Parse (number);
				GameObject levelScreen = menu.transform.FindChild ("level_screen").gameObject;
				
				levelScreen.transform.FindChild ("level_select").GetComponent<s_level> ().enabled = true;
				levelScreen.transform.FindChild ("level_select").FindChild ("level_container").GetComponent<s_level_lock> ().enabled = true;
				
				
				levelScreen.SetActiveRecursively (true);
				s_level_lock.level_flag = true;
				
				PlayerPrefs.SetInt ("active_episod", int.Parse (number));
				s_menu.newGoal = 0;
				mainScreen = null;
				levelScreen = null;
			} else if (episodStatus == 0) {
				yield return new WaitForSeconds(.6F);
				int lastUnlockedLevel = PlayerPrefs.GetInt ("last_level_reached", 1);
				int nextEpisodNo = Mathf.CeilToInt (lastUnlockedLevel / 20) + 1;
				if (int.Parse (number) == nextEpisodNo && ((nextEpisodNo * 20) - 20) == lastUnlockedLevel) {
					if(nextEpisodNo != 2)
					{
						openPopupTime = 0.7F;
						GameObject labPassPopUp = (GameObject)Instantiate (Resources.Load ("prefab/labPass_pop_up"));
						Camera.main.SendMessage ("OpenPopUps", labPassPopUp);
					}
					else
					{
						s_menu_scroll.pop_up_Flag = true;
						openPopupTime = .7F;
						GameObject episod_locked = (GameObject)Instantiate (Resources.Load ("prefab/alertPopup"));
						episod_locked.AddComponent<s_episod_locked> ();
						StartCoroutine (OpenPopUps (episod_locked));
					}
				} else {
					s_menu_scroll.pop_up_Flag = true;
					openPopupTime = .7F;
					GameObject episod_locked = (GameObject)Instantiate (Resources.Load ("prefab/alertPopup"));
					episod_locked.AddComponent<s_episod_locked> ();
					StartCoroutine (OpenPopUps (episod_locked));
				}
			}
		} else if (Btn.name == "btn_shop_main") {
			iTween.PunchScale (Btn, iTween.Hash ("x", .8F, "y", -.8F, "easeType", "linear", "time", 1F));
			if (PlayerPrefs.GetInt ("ZPReload", 0) > 0) {
				if (s_SettingScreen.sound_status == 1) {
					audio.PlayOneShot (tap_sound);
				}
				if (s_mainCamera.isInternetAvailable ()) {
					yield return new WaitForSeconds(.3F);
					
					GameObject zombieShop = (GameObject)Instantiate (Resources.Load ("prefab/zombie_shop"));
					openPopupTime = 0.7F;
					Camera.main.SendMessage ("OpenPopUps", zombieShop);
					ShopDetails_Weapon.last_Screen = string.Empty;
				} else {
					GameObject connection_error = (GameObject)Instantiate (Resources.Load ("prefab/alertPopup"));
					connection_error.AddComponent<s_closeZombieShop> ();
					openPopupTime = 0.7F;
					ShopDetails_Weapon.last_Screen = string.Empty;
					Camera.main.SendMessage ("OpenPopUps", connection_error);
				}
			} else {
				GameObject alert = (GameObject)Instantiate (Resources.Load ("prefab/alertPopup"));
				alert.AddComponent<s_closeZombieShop> ();
				openPopupTime = 0.7F;
				ShopDetails_Weapon.last_Screen = string.Empty;
				Camera.main.SendMessage ("OpenPopUps", alert);
			}
		} else if (Btn.name == "btn_settings") {
			iTween.PunchScale (Btn, iTween.Hash ("x", .8F, "y", -.8F, "easeType", "linear", "time", 1F));
			if (s_SettingScreen.sound_status == 1) {
				audio.PlayOneShot (tap_sound);
			}
			yield return new WaitForSeconds(.5F);
			
			GameObject settingScreen = (GameObject)Instantiate (Resources.Load ("prefab/SettingScreen"));
			settingScreen.SetActiveRecursively (true);
			s_menu_scroll.pop_up_Flag = true;
			
			openPopupTime = 0.7F;
			StartCoroutine (OpenPopUps (settingScreen));
		} else if (Btn.name == "btn_tw") {
			iTween.PunchScale (Btn, iTween.Hash ("x", .8F, "y", -.8F, "easeType", "linear", "time", 1F));
			if (s_SettingScreen.sound_status == 1) {
				audio.PlayOneShot (tap_sound);
			}
			yield return new WaitForSeconds(.5F);
			
			if (s_mainCamera.isInternetAvailable ()) {
				GameObject.Find ("SocialHandler").SendMessage ("PostMessageOnTwitter");
				s_mainCamera.increase_count = 0;
			} else {
				s_menu_scroll.do_click = 1;
				GameObject connection_error = (GameObject)Instantiate (Resources.Load ("prefab/alertPopup"));
				connection_error.AddComponent<s_connectionError> ();
				ShopDetails_Weapon.last_Screen = string.Empty;
				openPopupTime = 0.7F;
				Camera.main.SendMessage ("OpenPopUps", connection_error);
			}
		} else if (Btn.name == "btn_rateMain") {
			iTween.PunchScale (Btn, iTween.Hash ("x", .8F, "y", -.8F, "easeType", "linear", "time", 1F));
			if (s_SettingScreen.sound_status == 1) {
				audio.PlayOneShot (tap_sound);
			}
			yield return new WaitForSeconds(.5F);
			
			if (s_mainCamera.isInternetAvailable () && PlayerPrefs.GetInt ("DoneReview", 0) == 0) {
				SocialHandler.FLURRYHALPER("Rate Us" , "03_Rate_Us_Location", "Main Menu");
				s_mainCamera.increase_count = 0;
				Application.OpenURL ("market://details?id=com.lannolin.zombieragdoll");
				PlayerPrefs.SetInt ("DoneReview", 1);
				yield return new WaitForSeconds(1F);
                s_menu_scroll.do_click = 0;
			}else if(s_mainCamera.isInternetAvailable() && PlayerPrefs.GetInt ("DoneReview", 0) == 1){
                s_menu_scroll.do_click = 0;
            } else {
				s_menu_scroll.do_click = 1;
				GameObject connection_error = (GameObject)Instantiate (Resources.Load ("prefab/alertPopup"));
				connection_error.AddComponent<s_connectionError> ();
				ShopDetails_Weapon.last_Screen = string.Empty;
				openPopupTime = 0.7F;
				Camera.main.SendMessage ("OpenPopUps", connection_error);
			}
		} else if (Btn.name == "btn_more") {
			iTween.PunchScale (Btn, iTween.Hash ("x", .8F, "y", -.8F, "easeType", "linear", "time", 1F));
			if (s_SettingScreen.sound_status == 1) {
				audio.PlayOneShot (tap_sound);
			}
			yield return new WaitForSeconds(.5F);
			
			if (s_mainCamera.isInternetAvailable ()) {
				Application.OpenURL ("https://play.google.com/store/apps/developer?id=RV+AppStudios");
				s_mainCamera.increase_count = 0;
				yield return new WaitForSeconds(1F);
				s_menu_scroll.do_click = 0;
			} else {
				s_menu_scroll.do_click = 1;
				GameObject connection_error = (GameObject)Instantiate (Resources.Load ("prefab/alertPopup"));
				connection_error.AddComponent<s_connectionError> ();
				ShopDetails_Weapon.last_Screen = "dailySpinConnection";
				openPopupTime = 0.7F;
				Camera.main.SendMessage ("OpenPopUps", connection_error);
			}
		} else if (Btn.name == "btn_fbmail") {
			iTween.PunchScale (Btn, iTween.Hash ("x", .8F, "y", -.8F, "easeType", "linear", "time", 1F));
			if (s_SettingScreen.sound_status == 1) {
				audio.PlayOneShot (tap_sound);
			}
			yield return new WaitForSeconds(.5F);
			if (s_mainCamera.isInternetAvailable ()) {
				menu.SendMessage ("MainPage_Email");
			} else {
				s_menu_scroll.do_click = 1;
				GameObject connection_error = (GameObject)Instantiate (Resources.Load ("prefab/alertPopup"));
				connection_error.AddComponent<s_connectionError> ();
				ShopDetails_Weapon.last_Screen = string.Empty;
				openPopupTime = 0.7F;
				Camera.main.SendMessage ("OpenPopUps", connection_error);
			}
		} else if (Btn.name == "btn_back_level" && !s_levelPower.levelPower_Active) {
			iTween.PunchScale (Btn, iTween.Hash ("x", .8F, "y", -.8F, "easeType", "linear", "time", 1F));
			if (s_SettingScreen.sound_status == 1) {
				audio.PlayOneShot (tap_sound);
			}
			yield return new WaitForSeconds(.6F);
			
			if (s_menu.episod_unlocked) {
				GameObject levelScreen = menu.transform.FindChild ("level_screen").gameObject;
				levelScreen.SetActiveRecursively (false);
				s_menu_scroll.menu_flag = true;
				s_menu.episod_rays = true;
				s_levelPower.levelPower_Active = false;
				GameObject mainScreen = menu.transform.FindChild ("main_screen").gameObject; 
				
				mainScreen.SetActiveRecursively (true);
				s_menu_scroll.pop_up_Flag = false;
				
				mainScreen.GetComponent<s_menu> ().enabled = false;
				mainScreen.transform.FindChild ("main_design").GetComponent<s_menu_scroll> ().enabled = false;
				
				levelScreen.transform.FindChild ("level_select").GetComponent<s_level> ().enabled = false;
				levelScreen.transform.FindChild ("level_select").FindChild ("level_container").GetComponent<s_level_lock> ().enabled = false;
				
				levelScreen = null;
				mainScreen = null;
				
				GameObject episodUnlock = (GameObject)Instantiate (Resources.Load ("prefab/episodUnlocked"));
				openPopupTime = 0.7F;
				StartCoroutine (OpenPopUps (episodUnlock));
			} else {
				GameObject levelScreen = menu.transform.FindChild ("level_screen").gameObject;
				levelScreen.SetActiveRecursively (false);
				s_menu_scroll.menu_flag = true;
				s_menu.episod_rays = true;
				s_levelPower.levelPower_Active = false;
				
				GameObject mainScreen = menu.transform.FindChild ("main_screen").gameObject;
				
				mainScreen.SetActiveRecursively (true);
				s_menu_scroll.pop_up_Flag = false;
				
				mainScreen.GetComponent<s_menu> ().enabled = true;
				mainScreen.transform.FindChild ("main_design").GetComponent<s_menu_scroll> ().enabled = true;
				
				levelScreen.transform.FindChild ("level_select").GetComponent<s_level> ().enabled = false;
				levelScreen.transform.FindChild ("level_select").FindChild ("level_container").GetComponent<s_level_lock> ().enabled = false;
				
				s_menu_scroll.do_click = 0;
				
				levelScreen = null;
				mainScreen = null;
			}
		} else if (Btn.name.Contains ("level_")) {
			iTween.PunchScale (Btn, iTween.Hash ("x", .8F, "y", -.8F, "easeType", "linear", "time", 1F));
			if (s_SettingScreen.sound_status == 1) {
				audio.PlayOneShot (level_select);
			}
			yield return new WaitForSeconds(.5F);
			
			string number = Regex.Replace (Btn.name, "[^0-9]", string.Empty);
			tk2dSprite level_locked = Btn.transform.GetChild (1).GetComponent<tk2dSprite> ();
			if (level_locked.spriteId == 2 ) {
				s_menu_scroll.pop_up_Flag = true;
				GameObject episod_locked = (GameObject)Instantiate (Resources.Load ("prefab/alertPopup"));
				episod_locked.AddComponent<s_episod_locked> ();
				StartCoroutine (OpenPopUps (episod_locked));
			} else if (s_mainCamera.energy > 0) {
				s_menu_scroll.do_click = 1;
				
				LevelEditor.EditLevel_ID = (s_level_lock.level_end - 20 + int.Parse (number)).ToString();
				s_levelPower.mlist_power = null;
				scr_MC_Play.game_mode = 0;
				GameObject levelScreen = menu.transform.FindChild ("level_screen").gameObject;
				levelScreen.transform.FindChild ("level_select").GetComponent<s_level> ().enabled = false;
				levelScreen.transform.FindChild ("level_select").FindChild ("level_container").GetComponent<s_level_lock> ().enabled = false;
				levelScreen = null;
			
				GameObject powerScreen;
				if (GameObject.Find ("menu").transform.FindChild ("power_screen") == null) {
					powerScreen = (GameObject)Instantiate (Resources.Load ("power_screen"));
					powerScreen.transform.parent = GameObject.Find ("menu").transform;
					powerScreen.name = "power_screen";
					Destroy (powerScreen.GetComponent<PoolObject> ());
				} else {
					powerScreen = GameObject.Find ("menu").transform.FindChild ("power_screen").gameObject;
				}
				powerScreen.SetActiveRecursively (true);
				s_levelPower.levelPower_Active = true;
				powerScreen.SendMessage ("checkForPowerUnlock");
				openPopupTime = 0.7F;
				StartCoroutine (OpenPopUps (powerScreen));
			} else {
				LevelEditor.EditLevel_ID = (s_level_lock.level_end - 20 + int.Parse (number)).ToString();
				if (PlayerPrefs.GetString ("ReloadEnergy") == null || PlayerPrefs.GetString ("ReloadEnergy") == string.Empty) {
					GameObject reload = (GameObject)Instantiate (Resources.Load ("prefab/ReloadFreeEnergy"));
					openPopupTime = 0.7F;
					StartCoroutine (OpenPopUps (reload));
					PlayerPrefs.SetString ("ReloadEnergy", "true");
				} else {
					GameObject energy_pop_up = (GameObject)Instantiate (Resources.Load ("prefab/energy_pop_up"));
					s_energy_pop_up.lastScreen = "level_screen";
					openPopupTime = 0.7F;
					PlayerPrefs.SetString ("energyIAPLocation", "Level Selection");
					StartCoroutine (OpenPopUps (energy_pop_up));
				}
			}
		} else if (Btn.name == "btn_G+") {
			if (s_mainCamera.isInternetAvailable () && PlayerPrefs.GetInt ("GoogleSignIn",0) == 0) {
				iTween.PunchScale (Btn, iTween.Hash ("x", .8F, "y", -.8F, "easeType", "linear", "time", 1F));
				if (s_SettingScreen.sound_status == 1) {
					audio.PlayOneShot (tap_sound);
				}
				yield return new WaitForSeconds(.5F);
				s_mainCamera.increase_count = 0;
	#if GPGSACTIVE
				PlayGameServices.authenticate ();
	#endif
			} else if (!s_mainCamera.isInternetAvailable ()) {
				
				iTween.PunchScale (Btn, iTween.Hash ("x", .8F, "y", -.8F, "easeType", "linear", "time", 1F));
				if (s_SettingScreen.sound_status == 1) {
					audio.PlayOneShot (tap_sound);
				}
				yield return new WaitForSeconds(.5F);
				s_menu_scroll.do_click = 1;
				GameObject connection_error = (GameObject)Instantiate (Resources.Load ("prefab/alertPopup"));
				connection_error.AddComponent<s_connectionError> ();
				ShopDetails_Weapon.last_Screen = string.Empty;
				openPopupTime = 0.7F;
				Camera.main.SendMessage ("OpenPopUps", connection_error);
			}
			StartCoroutine(resetClickVar());
		} else if (Btn.name == "btn_leaderboad") {
			iTween.PunchScale (Btn, iTween.Hash ("x", .8F, "y", -.8F, "easeType", "linear", "time", 1F));
			if (s_SettingScreen.sound_status == 1) {
				audio.PlayOneShot (tap_sound);
			}
			yield return new WaitForSeconds(.5F);
			
			if (PlayerPrefs.GetInt ("GoogleSignIn", 0) == 1 && s_mainCamera.isInternetAvailable ()) {
				s_mainCamera.increase_count = 0;
	#if GPGSACTIVE
				PlayGameServices.showLeaderboards ();
	#endif
				s_menu_scroll.do_click = 0;
				s_menu_scroll.pop_up_Flag = false;
				s_goal.goal_active = false;
			} else if (PlayerPrefs.GetInt ("GoogleSignIn", 0) == 0 && s_mainCamera.isInternetAvailable ()) {
				s_mainCamera.increase_count = 0;
	#if GPGSACTIVE
				PlayGameServices.authenticate ();
	#endif
				StartCoroutine(resetClickVar());
			} else {
				s_menu_scroll.do_click = 1;
				GameObject connection_error = (GameObject)Instantiate (Resources.Load ("prefab/alertPopup"));
				connection_error.AddComponent<s_connectionError> ();
				ShopDetails_Weapon.last_Screen = string.Empty;
				openPopupTime = 0.7F;
				Camera.main.SendMessage ("OpenPopUps", connection_error);
			}
		} else if (Btn.name == "btn_goal") {
			iTween.PunchScale (Btn, iTween.Hash ("x", .8F, "y", -.8F, "easeType", "linear", "time", 1F));
			if (s_SettingScreen.sound_status == 1) {
				audio.PlayOneShot (tap_sound);
			}
			yield return new WaitForSeconds(.6F);
			
			if (PlayerPrefs.GetInt ("GoogleSignIn", 0) == 1 && s_mainCamera.isInternetAvailable ()) {
				s_mainCamera.increase_count = 0;
	#if GPGSACTIVE
				PlayGameServices.showAchievements ();
	#endif	
				s_menu_scroll.do_click = 0;
				s_menu_scroll.pop_up_Flag = false;
				s_goal.goal_active = false;
			} else if (PlayerPrefs.GetInt ("GoogleSignIn", 0) == 0 && s_mainCamera.isInternetAvailable ()) {
				s_mainCamera.increase_count = 0;
	#if GPGSACTIVE
				PlayGameServices.authenticate ();
	#endif
				StartCoroutine(resetClickVar());
			} else {
				s_menu_scroll.do_click = 1;
				GameObject connection_error = (GameObject)Instantiate (Resources.Load ("prefab/alertPopup"));
				connection_error.AddComponent<s_connectionError> ();
				ShopDetails_Weapon.last_Screen = string.Empty;
				openPopupTime = 0.7F;
				Camera.main.SendMessage ("OpenPopUps", connection_error);
			}
		} 
		else {
			s_menu_scroll.do_click = 0;
		}
	}
	
	IEnumerator resetClickVar()
	{
		yield return new WaitForSeconds(3F);
		s_goal.goal_active = false;
		// A repeat sign-in shows no sync note, the only other thing that frees the map's taps.
		s_menu_scroll.do_click = 0;
	}
	      
	void GoogleServicesStuff (int check)
	{
		s_goal.goal_active = false;
		PlayerPrefs.SetInt ("GoogleSignIn", check);
		if (check == 1) {
			GameObject btn_GP = GameObject.Find ("btn_G+");
			if (btn_GP != null)
				btn_GP.SetActive (false);
			
			try {
				GameObject settingScreen = GameObject.Find ("SettingScreen(Clone)");
				if (settingScreen != null) {
					tk2dTextMesh txt = GameObject.Find ("btn_google").transform.FindChild ("google_text").GetComponent<tk2dTextMesh> ();
					txt.text = "Log Out";
					txt.Commit ();
					txt = null;
					s_menu_scroll.pop_up_Flag = true;
				}
				settingScreen = null;
			} catch {
			}
			
			if (ShopDetails_Weapon.last_Screen == "GoogleSignInGP") {
				ShopDetails_Weapon.last_Screen = string.Empty;
				if (PlayerPrefs.GetInt ("GoogleSignInGP", 0) == 0) {
					s_mainCamera.Coins = s_mainCamera.Coins + 30.0F;
					s_mainCamera.Gems = s_mainCamera.Gems + 2.0F;
					PlayerPrefs.SetFloat ("TotalCoins", s_mainCamera.Coins);
					PlayerPrefs.SetFloat ("TotalGems", s_mainCamera.Gems);
					PlayerPrefs.SetInt ("GoogleSignInGP", 1);
				}
				
				GameObject socialConnect = GameObject.Find ("SocialConnect(Clone)");
				if (socialConnect != null) {
					socialConnect.SendMessage ("onNoClick");
				}
				socialConnect = null;
			} else if(PlayerPrefs.GetInt("ActualGPGSSignIn",1) == 1){
				GameObject load = (GameObject)GameObject.Instantiate (Resources.Load ("FB_Prefeb/FB_Loading"));
				GameObject fb = GameObject.Find("otherScreen").transform.FindChild("FB_Black").gameObject;
				fb.transform.localPosition = new Vector3(0.0f,0.0f,-9.0f);
				load.transform.FindChild("FB_Load1").gameObject.SetActive(false);
				tk2dTextMesh txt = load.transform.FindChild("txt_Loading").GetComponent<tk2dTextMesh>();
				txt.text = "Loading...";
				txt.Commit();
				fb.SetActive(true);
				iTween.FadeTo(fb,1.0f,0.2f);
				load = null;
				fb = null;
				txt = null;
			}
			
			if (PlayerPrefs.GetString ("GPGS_status", string.Empty) == "energy_refill") {
				s_mainCamera.energy = s_mainCamera.FullEnergy;
				PlayerPrefs.SetString ("GPGS_status", "logged_in");
			} else {
				PlayerPrefs.SetString ("GPGS_status", "logged_in");
			}
		} else {
			try {
				GameObject.Find ("menu").transform.FindChild ("main_screen").FindChild ("btn_G+").gameObject.SetActive (true);
			} catch {
			}

			GameObject settingScreen = GameObject.Find ("SettingScreen(Clone)");
			if (settingScreen != null) {
				s_menu_scroll.pop_up_Flag = true;
			}
			settingScreen = null;
			
			if (ShopDetails_Weapon.last_Screen == "GoogleSignInGP") {
				ShopDetails_Weapon.last_Screen = string.Empty;
				
				GameObject socialConnect = GameObject.Find ("SocialConnect(Clone)");
				if (socialConnect != null) {
					socialConnect.SendMessage ("onNoClick");
				}
				socialConnect = null;
			} else {
				
				GameObject goAlert = (GameObject)Instantiate (Resources.Load ("prefab/alertPopup"));
				goAlert.AddComponent<s_notEnoughNote> ().unit = "GPGSError";
				goAlert.GetComponent<s_notEnoughNote>().location = string.Empty;
				openPopupTime = 0.7F;
				goAlert = null;
				
				s_menu_scroll.do_click = 1;
				s_menu_scroll.pop_up_Flag = true;
			}
			
			if (PlayerPrefs.GetString ("GPGS_status", string.Empty) == "energy_refill") {
				PlayerPrefs.SetString ("GPGS_status", string.Empty);
			}
		}
	}       
	
	IEnumerator callGPGSPopUp()
	{
		
		if (PlayerPrefs.GetInt("ActualGPGSSignIn",1)== 1)
		{
			if(scr_MC_Play.game_mode == 0 && GameObject.Find("menu").transform.FindChild("main_screen").gameObject.activeSelf)
			{
				s_menu_scroll.menu_flag = true;
				s_menu.episod_rays = true;
			}
			yield return new WaitForSeconds(0.5F);
			s_menu_scroll.pop_up_Flag = true;
			if(GameObject.Find("FB_Loading(Clone)") != null)
			{
				Destroy(GameObject.Find("FB_Loading(Clone)"));
				if(GameObject.Find("otherScreen").transform.FindChild("FB_Black").gameObject.activeSelf)
				{
					GameObject.Find("otherScreen").transform.FindChild("FB_Black").localPosition = new Vector3(0.0f,0.0f,-8.8f);
					GameObject.Find("otherScreen").transform.FindChild("FB_Black").gameObject.SetActive(false);
				}
			}
			PlayerPrefs.SetInt("ActualGPGSSignIn",0);
			GameObject goAlert = (GameObject)Instantiate (Resources.Load ("prefab/alertPopup"));
			goAlert.AddComponent<s_notEnoughNote> ().unit = "GPGSSignIn";
			goAlert.GetComponent<s_notEnoughNote>().location = string.Empty;
			openPopupTime = 0.7F;
			goAlert = null;
			
			s_menu_scroll.do_click = 1;
			s_menu_scroll.pop_up_Flag = true;
		}
	}
	
	void continueGameplay()
	{
		GameObject mainScreen = GameObject.Find ("menu").transform.FindChild ("main_screen").gameObject;
		if(!mainScreen.GetComponent<s_menu>().enabled)
		{
			mainScreen.GetComponent<s_menu> ().enabled = true;
			mainScreen.transform.FindChild ("main_design").GetComponent<s_menu_scroll> ().enabled = true;
			s_menu.episod_no =  PlayerPrefs.GetInt("active_episod",1);
			s_menu_scroll.menu_flag = true;
			s_menu.episod_rays = true;
			s_menu_scroll.pop_up_Flag = false;
			s_menu_scroll.do_click = 0;
		}
		mainScreen = null;
	}
	
	void unlockNewEpisod()
	{
		int episod_to_unlock = 0;
		for (int i = 3; i <= 7; i++) {
			if (PlayerPrefs.GetInt ("episod_" + i + "_status", 0) == 0) {
				episod_to_unlock = i;
				break;
			}
		}
		if (episod_to_unlock != 0) {
			if(PlayerPrefs.GetInt ("last_level_reached", 1) == ((episod_to_unlock - 1) * 20)){
				GameObject.Find ("menu").transform.FindChild ("main_screen").GetComponent<s_menu> ().enabled = false;
				GameObject.Find ("menu").transform.FindChild ("main_screen").FindChild ("main_design").GetComponent<s_menu_scroll> ().enabled = false;
				fbModule.currentLockedLab = episod_to_unlock;
				GameObject episodUnlock = (GameObject)Instantiate (Resources.Load ("prefab/episodUnlocked"));
				openPopupTime = 0.7F;
				StartCoroutine (OpenPopUps (episodUnlock));
			}
			else
			{
				GameObject.Find ("menu").transform.FindChild ("main_screen").GetComponent<s_menu> ().enabled = true;
				GameObject.Find ("menu").transform.FindChild ("main_screen").FindChild ("main_design").GetComponent<s_menu_scroll> ().enabled = true;
				if(GameObject.Find("otherScreen").transform.FindChild("balck_back").gameObject.activeSelf)
				{
					GameObject.Find("otherScreen").transform.FindChild("balck_back").gameObject.SetActive(false);
				}
				s_menu_scroll.do_click = 0;
				s_menu_scroll.pop_up_Flag = false;
				s_menu.episod_rays = true;
			}
		}
		else
		{
			GameObject.Find ("menu").transform.FindChild ("main_screen").GetComponent<s_menu> ().enabled = true;
			GameObject.Find ("menu").transform.FindChild ("main_screen").FindChild ("main_design").GetComponent<s_menu_scroll> ().enabled = true;
			if(GameObject.Find("otherScreen").transform.FindChild("balck_back").gameObject.activeSelf)
			{
				GameObject.Find("otherScreen").transform.FindChild("balck_back").gameObject.SetActive(false);
			}
			s_menu_scroll.do_click = 0;
			s_menu_scroll.pop_up_Flag = false;
			s_menu.episod_rays = true;
		}
	}
	
	IEnumerator goalAnimation()
	{
		GameObject goal_achieved = null;
		if (!GameObject.Find ("otherScreen").transform.FindChild ("goal_achieved").gameObject.activeSelf) {
			goal_achieved = GameObject.Find ("otherScreen").transform.FindChild ("goal_achieved").gameObject;
			goal_achieved.AddComponent<s_goal_prefab> ();
			goal_achieved.SetActive (true);
			goal_achieved.SendMessage ("updateData");
			currentGoal = 0;
			yield return new WaitForSeconds(1.5F);
		} else {
			goal_achieved = GameObject.Find ("otherScreen").transform.FindChild ("goal_achieved").gameObject;
			if (goal_achieved.GetComponent<s_goal_prefab> () == null)
				goal_achieved.AddComponent<s_goal_prefab> ();
			goal_achieved.SendMessage ("updateData");
			yield return new WaitForSeconds(1F);
		}
		yield return new WaitForSeconds(1F);
		yield return new WaitForSeconds(1.8F);
		if (goalToComplete.Count > (currentGoal+1)) {
			s_goal_prefab.goal_completed = goalToComplete[(currentGoal+1)];
			goal_achieved = null;
			currentGoal++;
			yield return new WaitForSeconds(.2f);
			StartCoroutine (goalAnimation ());
		} else {
			fillNewData();
			Destroy (goal_achieved.GetComponent<s_goal_prefab> ());
			goal_achieved.SetActive (false);
			goal_achieved = null;
		}
		update_Data ();
	}
	
	void goal_Complete(int index)
	{
		if(goalToComplete.Count > 0)
		{
			goalToComplete.Add(index);
		}
		else
		{
			goalToComplete.Add(index);
			s_goal_prefab.goal_completed = index;
			StartCoroutine (goalAnimation ());
		}
	}
	
	void fillNewData()
	{
		for(int i=0;i<=s_mainCamera.mlist_notCompletedGoals.Count-1;i++)
		{
			PlayerPrefs.SetInt("goalPrefs_"+(i+1),0);
		}
		string SQL = "SELECT * FROM goalInfo where status = 0 ORDER BY priority ASC LIMIT 4";
		System.Data.IDbCommand dbcmd;
		dbcmd = s_mainCamera.dbcon.CreateCommand();
		dbcmd.CommandText = SQL;
		
		System.Data.IDataReader reader = dbcmd.ExecuteReader();
		int j=0;
		while (reader.Read()) {
				      
			if(s_mainCamera.mlist_notCompletedGoals.Any(p => p.id == reader.GetInt32(0)))
			{
				continue;
			}
			else
			{
			    if(s_mainCamera.mlist_notCompletedGoals[goalToComplete[j]]!=null)
				{
							s_mainCamera.mlist_notCompletedGoals.RemoveAt(goalToComplete[j]);
				}
				s_mainCamera.mlist_notCompletedGoals.Insert(goalToComplete[j], new goals (reader.GetInt32(0),
			                                                                          reader.GetString(1),
			                                                                          reader.GetString(2),
			                                                                          reader.GetInt32(3),
			                                                                          reader.GetInt32(4),
			                                                                          reader.GetInt32(5),
			                                                                          reader.GetString(6),
			                                                                          reader.GetInt32(7),
			                                                                          reader.GetInt32(8),
			                                                                          0,
			                                                                          reader.GetString(9),
			                                                                          reader.GetString(10)));
					j++;
			}
		}
		reader.Close();
		reader = null;
		dbcmd.Dispose();
		dbcmd = null;
		if(j<goalToComplete.Count)
		{
			// Marked first and removed together, so no removal shifts the goals still to remove.
			for(int k=j;k<goalToComplete.Count;k++)
			{
				s_mainCamera.mlist_notCompletedGoals[goalToComplete[k]] = null;
			}
			s_mainCamera.mlist_notCompletedGoals.RemoveAll(g => g == null);
		}
		
		s_mainCamera.mlist_notCompletedGoals.Sort((G1,G2) => G1.priority.CompareTo(G2.priority));
		
		for(int n=0;n<=s_mainCamera.mlist_notCompletedGoals.Count-1;n++)
		{
			PlayerPrefs.SetInt("goalPrefs_"+(n+1),s_mainCamera.mlist_notCompletedGoals[n].currentValue);
		}
		goalToComplete.Clear();
	}
	
	void OnDestroy()
	{
		menu = null;
		go_inApp = null;
	}

	IEnumerator INappTimeOut()
	{
		yield return new WaitForSeconds(5f);
		if(PlayerPrefs.GetString("GotInappResponce", string.Empty) == "Clicked")
		{
			GameObject inapp = GameObject.Find("otherScreen").transform.FindChild("inapp").gameObject;
			if(inapp.activeSelf && inapp.transform.childCount>0)
			{
				inapp.SendMessage("setBool");
				PlayerPrefs.SetString("GotInappResponce", "inappTimeOut");
			}
			else if(GameObject.Find("zombie_shop(Clone)")!=null)
			{
				GameObject.Find("zombie_shop(Clone)").SendMessage("setBool");
				PlayerPrefs.SetString("GotInappResponce", "inappTimeOut");
			}
			else if(ShopDetails_Weapon.last_Screen == "EpisodInApp")
			{
				if(inapp.transform.parent.FindChild("balck_back").gameObject.activeSelf)
				{
					inapp.transform.parent.FindChild("balck_back").gameObject.SetActive(false);
				}
				GameObject.Find("menu").transform.FindChild("main_screen").GetComponent<s_menu>().enabled = true;
				GameObject.Find("menu").transform.FindChild("main_screen").FindChild("main_design").GetComponent<s_menu_scroll>().enabled = true;
				s_menu_scroll.menu_flag = true;
				s_menu.episod_rays = true;
				s_menu_scroll.pop_up_Flag = false;
				s_menu_scroll.do_click = 0;
				PlayerPrefs.SetString("GotInappResponce", "inappTimeOut");
			}
		}	
	}
	
	void checkPowerValues()
	{
		for (int i = 1; i <= 6; i++) {
			if (PlayerPrefs.GetInt ("power_" + i + "_unlocked", 0) > 0) {
				AddPowerValues (i);
			}
		}
	}

	void AddPowerValues(int unlockedPower){
		if (unlockedPower == 1) {
			System.Data.IDbCommand dbcmd;
			dbcmd = s_mainCamera.dbcon.CreateCommand ();
			string SQL1 = string.Empty;
			if (checkForEntries (1)) {
				for (int i = 1; i < 8; i++) {
					SQL1 = "INSERT INTO levelPowers(leveId,powerId,qty,price,unit,gamePrice,gameUnit)VALUES(" + i + "," + unlockedPower + ",1,250,1,3,2);";
					dbcmd.CommandText = SQL1;
					dbcmd.ExecuteNonQuery ();
				}
			}
			dbcmd.Dispose();
			dbcmd = null;
			SQL1 = null;
		} 
		else if (unlockedPower == 2) {
				System.Data.IDbCommand dbcmd;

				dbcmd = s_mainCamera.dbcon.CreateCommand ();
				string SQL1 = string.Empty;
				if (checkForEntries (2)) {
						
						for (int i = 1; i < 14; i++) {
							   SQL1 = "INSERT INTO levelPowers(leveId,powerId,qty,price,unit,gamePrice,gameUnit)VALUES(" + i + "," + unlockedPower + ",1,5,2,7,2);";
								dbcmd.CommandText = SQL1;
								dbcmd.ExecuteNonQuery ();
						}
					}
				dbcmd.Dispose();
				dbcmd = null;
				SQL1 = null;
		} 
		else if (unlockedPower == 6) {
			System.Data.IDbCommand dbcmd;
			dbcmd = s_mainCamera.dbcon.CreateCommand ();
			
			string SQL1 = string.Empty;
			UnityEngine.MonoBehaviour.print("in unlock power 6 code");
			if (checkForEntries (7)) { 
				UnityEngine.MonoBehaviour.print("in unlock power for 6:::::::::::::::::::::");
				for (int i = 1; i < 20; i++) {
					SQL1 = "INSERT INTO levelPowers(leveId,powerId,qty,price,unit,gamePrice,gameUnit)VALUES(" + i + ",7,1,8,2,10,2);";
					dbcmd.CommandText = SQL1;
					dbcmd.ExecuteNonQuery ();
				}
			}
			dbcmd.Dispose();
			dbcmd = null;
			SQL1 = null;
		} 
		else if (unlockedPower == 4) {
				System.Data.IDbCommand dbcmd;
				dbcmd = s_mainCamera.dbcon.CreateCommand ();
				string SQL1 = string.Empty;
				int price = 300;
				int gamePrice = 3;
				int laterPrice = 320;
				int laterGamePrice = 4;
				if (checkForEntries (4)) { 
				for (int i = 1; i < 32; i++) {
						if(i <= 25)
					   SQL1 = "INSERT INTO levelPowers(leveId,powerId,qty,price,unit,gamePrice,gameUnit)VALUES(" + i + "," + unlockedPower + ",1,"+price+",1,"+gamePrice+",2);";
						else
					    SQL1 = "INSERT INTO levelPowers(leveId,powerId,qty,price,unit,gamePrice,gameUnit)VALUES(" + i + "," + unlockedPower + ",1,"+laterPrice+",1,"+laterGamePrice+",2);";
						dbcmd.CommandText = SQL1;
						dbcmd.ExecuteNonQuery ();
				}
			}
			dbcmd.Dispose();
			dbcmd = null;
			SQL1 = null;
		} 
		else if (unlockedPower == 5) {
				System.Data.IDbCommand dbcmd;
				dbcmd = s_mainCamera.dbcon.CreateCommand ();
				string SQL1 = string.Empty;
				int price = 350;
				int gamePrice = 4;
				int laterPrice = 370;
				int laterGamePrice = 5;
				if (checkForEntries (5)) { 
				for (int i = 1; i < 40; i++) {
						if(i <= 25)
					   SQL1 = "INSERT INTO levelPowers(leveId,powerId,qty,price,unit,gamePrice,gameUnit)VALUES(" + i + "," + unlockedPower + ",1,"+price+",1,"+gamePrice+",2);";
						else
					    SQL1 = "INSERT INTO levelPowers(leveId,powerId,qty,price,unit,gamePrice,gameUnit)VALUES(" + i + "," + unlockedPower + ",1,"+laterPrice+",1,"+laterGamePrice+",2);";
						dbcmd.CommandText = SQL1;
						dbcmd.ExecuteNonQuery ();
				}
			}
			dbcmd.Dispose();
			dbcmd = null;
			SQL1 = null;
		}
	}

	bool checkForEntries(int powerToCheck)
	{
		System.Data.IDbCommand dbcmd;
		int isEntryPresent = 1;
		dbcmd = s_mainCamera.dbcon.CreateCommand ();
		string SQL1 = "select id from levelPowers where leveId = 1 AND powerId = " + powerToCheck + string.Empty;
		dbcmd.CommandText = SQL1;
		System.Data.IDataReader upReader = dbcmd.ExecuteReader ();
		// No row for level 1 means the power's rows are not there yet.
		if (!upReader.Read ()) {
			isEntryPresent = 0;
		}
		upReader.Close ();
		dbcmd.Dispose ();
		dbcmd = null;
		upReader = null;
		SQL1 = null;
		
		if (isEntryPresent == 0) {
			return true;
		} else {
			return false;
		}
	}

}
