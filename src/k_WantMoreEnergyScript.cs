/*
 * Runs the "Want More Energy" popup. While energy is below FullEnergy, start_timer shows the
 * current count and a mm:ss countdown to the next point. A tap on the refill button spends gems to
 * fill energy to full. Taps found in Update start touch_handler, and the Escape key starts
 * OnClose; both animate, wait, then ask the main camera through SendMessage to close this popup
 * and open the next one. OnClose picks that next screen from s_energy_pop_up.lastScreen.
 */
using UnityEngine;

public class k_WantMoreEnergyScript : MonoBehaviour
{
	private tk2dTextMesh TM_EnergyCount;

	private tk2dTextMesh TM_EnergyTime;

	private string txtDisplayTime;

	private tk2dTextMesh energy_gems;

	/// <summary>
	/// The first accepted button press in touch_handler clears this flag and nothing sets it back.
	/// After that, taps and Escape are ignored, so an instance handles at most one refill or close.
	/// </summary>
	private bool allow_click = true;

	private void OnEnable()
	{
		StartCoroutine(start_timer());
	}

	private void Start()
	{
		energy_gems = transform.FindChild("txtEnergyCost").GetComponent<tk2dTextMesh>();
		energy_gems.text = "Refill For            " + PlayerPrefs.GetInt("energyGems", 9);
		energy_gems.anchor = TextAnchor.LowerCenter;
		energy_gems.Commit();
	}

	/// <summary>
	/// Refreshes the count and timer once a second while energy is below FullEnergy; once it is full
	/// it clears the timer, dims the refill button, tells the camera to refresh its data and stops.
	/// </summary>
	private System.Collections.IEnumerator start_timer ()
	{
		// The text meshes are looked up here, not in Start, because OnEnable runs before Start and
		// this coroutine runs up to its first yield at once.
		TM_EnergyCount = gameObject.transform.FindChild("txtEnergyCount").GetComponent<tk2dTextMesh>();
		TM_EnergyTime = gameObject.transform.FindChild("txtEnergyRefilltime").GetComponent<tk2dTextMesh>();
		while (true) {
			if (s_mainCamera.energy < s_mainCamera.FullEnergy) {
				TM_EnergyCount.text = s_mainCamera.energy.ToString();
				TM_EnergyCount.Commit();
				yield return new WaitForSeconds(1f);
				// StartTime is cast to int before dividing, so whole seconds split into minutes
				// and seconds: 125.7 becomes 125, giving 2 and 5 and the text "02:05".
				txtDisplayTime = string.Format("{0:00}:{1:00}", (int)s_mainCamera.StartTime / 60, (int)s_mainCamera.StartTime % 60);
				TM_EnergyTime.anchor = TextAnchor.LowerCenter;
				TM_EnergyTime.text = "+1 in " + txtDisplayTime;
				TM_EnergyTime.Commit();
			} else {
				TM_EnergyCount.text = s_mainCamera.energy.ToString();
				TM_EnergyCount.Commit();
				TM_EnergyTime.text = " ";
				TM_EnergyTime.Commit();
				// Half alpha only greys the button; the click is blocked by the energy check in
				// touch_handler.
				transform.FindChild("btnReffil").GetComponent<tk2dSprite>().color = new Color(1, 1, 1, 0.5f);
				// Which refresh message is sent depends on the mode: update_Data when game_mode is
				// 0, updateData otherwise. A paid refill uses the same split.
				if (scr_MC_Play.game_mode == 0) {
					Camera.main.SendMessage("update_Data");
				} else {
					Camera.main.SendMessage("updateData");
				}
				break;
			}
		}
	}

	private void Update()
	{
		if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.OSXPlayer || Application.platform == RuntimePlatform.IPhonePlayer) {
			if (Input.touchCount > 0) {
				Ray ray;
				RaycastHit hit;
				Touch touch = Input.GetTouch(0);
				// A tap counts only when the finger lifts or the touch is cancelled. The ray
				// reaches 10 units, and only a hit tagged GUI_Button starts touch_handler.
				if (touch.phase == TouchPhase.Ended || touch.phase == TouchPhase.Canceled) {
					ray = Camera.main.ScreenPointToRay(touch.position);
					if (Physics.Raycast(ray, out hit, 10)) {
						if (hit.transform.tag == "GUI_Button") {
							StartCoroutine(touch_handler(hit.transform.gameObject));
						}
					}
				}
			}
		}
		// Escape goes straight to OnClose without clearing allow_click. It is ignored while
		// s_touch_handler.allow_backPress is false.
		if (Input.GetKeyUp(KeyCode.Escape) && allow_click && s_touch_handler.allow_backPress) {
			StartCoroutine(OnClose());
		}
	}

	private System.Collections.IEnumerator touch_handler (GameObject Btn)
	{
		if (Btn.name == "btnReffil" && allow_click && s_mainCamera.energy < s_mainCamera.FullEnergy) {
			allow_click = false;
			if (s_SettingScreen.sound_status == 1) {
				audio.Play();
			}
			iTween.PunchScale(Btn, iTween.Hash("x", 0.8f, "y", -0.8f, "easeType", "linear", "time", 1f));
			yield return new WaitForSeconds(0.6f);
			// Gems held in s_levelPower.totalGems are kept back from the balance. With 20 gems, 5
			// held and a cost of 9, 15 remain and the refill goes ahead. With 12 gems and the same
			// 5 held, 7 is too few and the shop branch runs.
			if (s_mainCamera.Gems - s_levelPower.totalGems >= PlayerPrefs.GetInt("energyGems", 9)) {
				s_mainCamera.Gems -= PlayerPrefs.GetInt("energyGems", 9);
				PlayerPrefs.SetFloat("TotalGems", s_mainCamera.Gems);
				s_mainCamera.energy = s_mainCamera.FullEnergy;
				PlayerPrefs.SetInt("TotalEnergy", s_mainCamera.energy);
				s_menu_scroll.do_click = 0;
				s_menu.episod_rays = true;
				s_touch_handler.closePopupTime = 0.3f;
				Camera.main.SendMessage("ClosePopUps", transform.gameObject);
				if (scr_MC_Play.game_mode == 0) {
					Camera.main.SendMessage("update_Data", SendMessageOptions.RequireReceiver);
				} else {
					Camera.main.SendMessage("updateData");
				}
				Camera.main.SendMessage("spendGems", PlayerPrefs.GetInt("energyGems", 9));
				
				yield return new WaitForSeconds(0.3f);
				s_touch_handler.openPopupTime = 0.3f;
				// The confirmation reuses the ReloadFreeEnergy prefab, but with k_ExcellentScript
				// in place of its own k_ReloadFreeEnergyScript.
				GameObject energy_refilled = Instantiate(Resources.Load("prefab/ReloadFreeEnergy")) as GameObject;
				Destroy(energy_refilled.GetComponent<k_ReloadFreeEnergyScript>());
				energy_refilled.AddComponent<k_ExcellentScript>();
				Camera.main.SendMessage("OpenPopUps", energy_refilled);
				energy_refilled = null;
				SocialHandler.FLURRYHALPER("Energy", "Energy_Refilled_Using", "Gems Balance");
				// A non-empty saved energyIAPLocation, such as the one stored before OutOfGems
				// below, is reported once as the refill source and then cleared. When it is empty,
				// this popup is reported instead.
				if (PlayerPrefs.GetString("energyIAPLocation", string.Empty) != null && PlayerPrefs.GetString("energyIAPLocation", string.Empty) != string.Empty) {
					SocialHandler.FLURRYHALPER("Energy", "Energy_Refill_From", PlayerPrefs.GetString("energyIAPLocation", string.Empty));
					PlayerPrefs.SetString("energyIAPLocation", string.Empty);
				} else {
					SocialHandler.FLURRYHALPER("Energy", "Energy_Refill_From", "Want More Energy");
				}
				Camera.main.SendMessage("checkEnergyGoal");
			} else {
				ShopDetails_Weapon.RemainingGems = PlayerPrefs.GetInt("energyGems", 9) - s_mainCamera.Gems;
				s_touch_handler.closePopupTime = 0.3f;
				Camera.main.SendMessage("ClosePopUps", transform.gameObject);
				yield return new WaitForSeconds(0.3f);
				// Saving this location means the next paid refill through this script reports this
				// popup as its source.
				ShopDetails_Weapon.last_Screen = s_energy_pop_up.lastScreen;
				PlayerPrefs.SetString("energyIAPLocation", "Want More Energy");
				Camera.main.SendMessage("OutOfGems", SendMessageOptions.RequireReceiver);
			}
		}
		if (Btn.name == "btnClose" && allow_click) {
			PlayerPrefs.SetString("energyIAPLocation",string.Empty);
			if (s_SettingScreen.sound_status == 1) {
				audio.Play();
			}
			iTween.PunchScale(Btn, iTween.Hash("x", 0.8f, "y", -0.8f, "easeType", "linear", "time", 1f));
			allow_click = false;
			yield return new WaitForSeconds(0.5f);
			StartCoroutine(OnClose());
		}
	}

	private System.Collections.IEnumerator OnClose ()
	{
		// Each branch closes this popup first. The goal screen is instantiated before the 0.3 s
		// wait and opened after it.
		if (s_energy_pop_up.lastScreen == "goalScreen") {
			s_touch_handler.closePopupTime = 0.3f;
			Camera.main.SendMessage("ClosePopUps", transform.gameObject);
			GameObject goal = Instantiate(Resources.Load("prefab/goalScreen")) as GameObject;
			yield return new WaitForSeconds(0.3f);
			s_touch_handler.openPopupTime = 0.3f;
			Camera.main.SendMessage("OpenPopUps", goal);
			goal = null;
			s_energy_pop_up.lastScreen = string.Empty;
		} else if (s_energy_pop_up.lastScreen == "power_screen" || s_energy_pop_up.lastScreen == "power_screen_Energy") {
			s_touch_handler.closePopupTime = 0.3f;
			Camera.main.SendMessage("ClosePopUps", transform.gameObject);
			yield return new WaitForSeconds(0.3f);
			s_touch_handler.openPopupTime = 0.3f;
			GameObject power = GameObject.Find("menu").transform.FindChild("power_screen").gameObject;
			Camera.main.SendMessage("OpenPopUps", power);
			power = null;
			s_energy_pop_up.lastScreen = string.Empty;
		} else if (s_energy_pop_up.lastScreen == "MainScreen") {
			s_touch_handler.closePopupTime = 0.5f;
			Camera.main.SendMessage("ClosePopUps", transform.gameObject);
			yield return new WaitForSeconds(0.3f);
			s_menu_scroll.do_click = 0;
			s_menu_scroll.pop_up_Flag = false;
		} else {
			s_touch_handler.closePopupTime = 0.5f;
			Camera.main.SendMessage("ClosePopUps", transform.gameObject);
			yield return new WaitForSeconds(0.3f);
			if (scr_MC_Play.game_mode == 0) {
				s_menu_scroll.do_click = 0;
				s_menu_scroll.pop_up_Flag = false;
			} else {
				// Turning gameplay_top off with all its children and then turning only the root
				// back on leaves the children hidden while the root stays active.
				GameObject gameplay_top = GameObject.Find("gameplay_top");
				gameplay_top.SetActiveRecursively(false);
				gameplay_top.active = true;
				// Leaving gameplay resets game_mode to 0, turns the menu's buttons, energy button
				// and main screen back on, and enables s_menu and s_menu_scroll.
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
		}
		
	}

	private void OnDestroy()
	{
		TM_EnergyTime = null;
		txtDisplayTime = null;
		TM_EnergyCount = null;
	}
}
