using UnityEngine;
using System.Collections;

/// <summary>
/// Lab pass popup (prefab/labPass_pop_up), opened for the next locked lab: btn_buy buys the lab pass
/// (lp1) through Google Play billing, whose answer reaches otherScreen/inapp; s_congratulations then
/// unlocks the lab by the "EpisodInApp" route. btn_ask asks Facebook friends for tickets
/// (h_FBLoadData), which sends setBool or UpdateAskTicket back here. btn_close or back return to the
/// lab map.
/// </summary>
public class s_labPass : MonoBehaviour {

	bool allow_click = true;

	void Start () {
		tk2dTextMesh message_text = transform.FindChild("message_text").GetComponent<tk2dTextMesh>();
		message_text.text = "Buy A Lab Pass Or Ask Your\nFriends For Tickets To Unlock\nLab " + fbModule.currentLockedLab + ".";
		message_text.Commit();
		UpdateAskTicket();
	}

	void Update () {
		if (Input.touchCount > 0) {
			Touch touch = Input.GetTouch(0);
			if (touch.phase == TouchPhase.Ended || touch.phase == TouchPhase.Canceled) {
				Ray ray = Camera.main.ScreenPointToRay(touch.position);
				RaycastHit hit;
				if (Physics.Raycast(ray, out hit) && hit.transform.tag == "GUI_Button")
					StartCoroutine(touch_handler(hit.transform.gameObject));
			}
		}
		if (Input.GetKeyUp(KeyCode.Escape) && allow_click && s_touch_handler.allow_backPress) {
			allow_click = false;
			StartCoroutine(OnClose());
		}
	}

	IEnumerator touch_handler (GameObject Btn) {
		if ((Btn.name == "btn_buy" || Btn.name == "btn_ask" || Btn.name == "btn_close") && allow_click) {
			allow_click = false;
			iTween.PunchScale(Btn, iTween.Hash("x", 0.8f, "y", -0.8f, "easeType", "linear", "time", 1f));
			if (s_SettingScreen.sound_status == 1)
				audio.Play();
			yield return new WaitForSeconds(0.5f);
			if (Btn.name == "btn_buy") {
				ShopDetails_Weapon.last_Screen = "EpisodInApp";
				s_touch_handler.closePopupTime = 0.3f;
				Camera.main.SendMessage("ClosePopUps", gameObject);
				if (s_mainCamera.isInternetAvailable()) {
					GoogleIAB.purchaseProduct("com.lannolin.zr.lp1", Payload.generatePayload());
					PlayerPrefs.SetString("GotInappResponce", "Clicked");
					Camera.main.SendMessage("INappTimeOut");
				} else {
					GameObject connection_error = (GameObject)Instantiate(Resources.Load("prefab/alertPopup"));
					connection_error.AddComponent<s_connectionError>();
					s_touch_handler.openPopupTime = 0.3f;
					Camera.main.SendMessage("OpenPopUps", connection_error);
				}
			} else if (Btn.name == "btn_ask") {
				h_FBLoadData.FB_lastScreen = "EpisodUnlock";
				GameObject.Find("menu").SendMessage("FB_Ticket_Req");
			} else {
				StartCoroutine(OnClose());
			}
		}
	}

	IEnumerator OnClose () {
		s_touch_handler.closePopupTime = 0.5f;
		Camera.main.SendMessage("ClosePopUps", gameObject);
		yield return new WaitForSeconds(0.3f);
		(GameObject.Find("menu").transform.FindChild("main_screen") as Transform).GetComponent<s_menu>().enabled = true;
		(GameObject.Find("menu").transform.FindChild("main_screen").FindChild("main_design") as Transform).GetComponent<s_menu_scroll>().enabled = true;
		s_menu_scroll.menu_flag = true;
		s_menu.episod_rays = true;
		s_menu_scroll.pop_up_Flag = false;
		s_menu_scroll.do_click = 0;
	}

	// Sent by h_FBLoadData when a Facebook answer for the ticket request comes back.
	void setBool () {
		allow_click = true;
	}

	// Sent by h_FBLoadData after a Facebook login: the ask button connects first, then asks.
	void UpdateAskTicket () {
		tk2dTextMesh ask_text = transform.FindChild("btn_ask").GetChild(0).GetComponent<tk2dTextMesh>();
		ask_text.text = fbModule.userLoggedIn() ? "Ask Friends" : "Connect";
		ask_text.Commit();
		allow_click = true;
	}
}
