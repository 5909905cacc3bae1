using UnityEngine;
using System.Collections;

/// <summary>
/// Popup of a lab that has opened (prefab/episodUnlocked), shown by the level-end screens, the
/// start and unlockNewEpisod (s_touch_handler). The lab is "episodToUnlock" when a level end or
/// the lab pass set it, otherwise the locked lab the tickets or the purchase opened
/// (fbModule.currentLockedLab). OK or back closes it; the map then plays that lab's unlock
/// (s_menu.onActive → unlockNextLevel), which opens its first level and its level list.
/// </summary>
public class s_episodUnlocked : MonoBehaviour {

	bool allow_click = true;
	int episod;

	void Start () {
		episod = PlayerPrefs.GetInt("episodToUnlock",0) != 0 ? PlayerPrefs.GetInt("episodToUnlock",0) : fbModule.currentLockedLab;
		tk2dTextMesh message_text = transform.FindChild("message_text").GetComponent<tk2dTextMesh>();
		message_text.text = "Lab " + episod + " Is Unlocked.";
		message_text.Commit();
	}

	void Update () {
		if (Input.touchCount > 0) {
			Touch touch = Input.GetTouch(0);
			RaycastHit hit;
			if (touch.phase == TouchPhase.Ended && Physics.Raycast(Camera.main.ScreenPointToRay(touch.position), out hit)) {
				if (hit.transform.name == "btn_ok" && allow_click) {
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

	/// <summary>
	/// The pending unlock is handed to the map (episod_unlocked, the lab as episod_no and
	/// active_episod) and "episodToUnlock" is cleared, so the next start does not show it again.
	/// </summary>
	IEnumerator OnClose () {
		yield return new WaitForSeconds(0.5f);
		PlayerPrefs.SetInt("episodToUnlock",0);
		PlayerPrefs.SetInt("active_episod",episod);
		s_menu.episod_no = episod;
		s_menu.episod_unlocked = true;
		s_touch_handler.closePopupTime = 0.5f;
		Camera.main.SendMessage("ClosePopUps", gameObject);
		yield return new WaitForSeconds(0.5f);
		GameObject main_Screen = GameObject.Find("menu").transform.FindChild("main_screen").gameObject;
		main_Screen.GetComponent<s_menu>().enabled = true;
		main_Screen.transform.FindChild("main_design").GetComponent<s_menu_scroll>().enabled = true;
		s_menu_scroll.pop_up_Flag = false;
		s_menu_scroll.do_click = 0;
		s_menu.episod_rays = true;
	}
}
