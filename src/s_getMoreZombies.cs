using UnityEngine;
using System.Collections;

/// <summary>
/// Zombie pack offer (prefab/getMoreZombies), opened by s_level_failed.CheckNumberOfRetry on the
/// third failed retry of a level with no zombies left, while packs are on sale (ZPReload). Each
/// showing is counted in GetMoreZombiesShowed, which stops the offer after three. btn_yes opens
/// the zombie shop as the failed screen's shop button does, with last_Screen "getMoreZombies",
/// whose close or purchase gives the failed screen its taps back (setBool); btn_no or back closes
/// the offer and does the same at once.
/// </summary>
public class s_getMoreZombies : MonoBehaviour {

	bool allow_click = true;

	void Start () {
		PlayerPrefs.SetInt("GetMoreZombiesShowed", PlayerPrefs.GetInt("GetMoreZombiesShowed", 0) + 1);
		tk2dTextMesh title_text = transform.FindChild("title_text").GetComponent<tk2dTextMesh>();
		title_text.text = "Out Of Zombies?";
		title_text.Commit();
		tk2dTextMesh message_text = transform.FindChild("message_text").GetComponent<tk2dTextMesh>();
		message_text.text = "Get More Zombies For Your Cannon\nWith A Zombie Pack From The Shop!";
		message_text.Commit();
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
					StartCoroutine(touch_handler(hit.transform.name == "btn_yes"));
				}
			}
		}
		if (Input.GetKeyUp(KeyCode.Escape) && allow_click && s_touch_handler.allow_backPress) {
			allow_click = false;
			StartCoroutine(touch_handler(false));
		}
	}

	IEnumerator touch_handler (bool shop) {
		yield return new WaitForSeconds(0.5f);
		s_touch_handler.closePopupTime = 0.3f;
		Camera.main.SendMessage("ClosePopUps", gameObject);
		yield return new WaitForSeconds(0.3f);
		if (shop) {
			ShopDetails_Weapon.last_Screen = "getMoreZombies";
			s_touch_handler.openPopupTime = 0.3f;
			if (s_mainCamera.isInternetAvailable()) {
				GameObject zombie_shop = (GameObject)Instantiate(Resources.Load("prefab/zombie_shop"));
				Camera.main.SendMessage("OpenPopUps", zombie_shop);
			} else {
				GameObject connection_error = (GameObject)Instantiate(Resources.Load("prefab/alertPopup"));
				connection_error.AddComponent<s_closeZombieShop>();
				Camera.main.SendMessage("OpenPopUps", connection_error);
			}
		} else if (GameObject.Find("level_failed(Clone)") != null) {
			GameObject.Find("level_failed(Clone)").SendMessage("setBool");
		}
	}
}
