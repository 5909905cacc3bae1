using UnityEngine;
using System.Collections;

/// <summary>
/// Popup showing the daily spin's reward. DailySpinHandler.callReward adds it when the wheel stops
/// on DailySpinHandler.CurrentObject, the drawn slot: Power_0 wins nothing, Power_1 2 gems, Power_2
/// 50 coins and Power_3 2 energy (up to FullEnergy). OK gives the wheel back.
/// </summary>
public class s_dailySpinReward : MonoBehaviour {
	
	bool allow_click = true;
	
	void Start () {
		tk2dTextMesh title_text = transform.FindChild ("title_text").GetComponent<tk2dTextMesh> ();
		tk2dTextMesh message_text = transform.FindChild ("message_text").GetComponent<tk2dTextMesh> ();
		title_text.text = "Congratulations!";
		if (DailySpinHandler.CurrentObject == "Power_1") {
			s_mainCamera.Gems += 2;
			PlayerPrefs.SetFloat ("TotalGems", s_mainCamera.Gems);
			message_text.text = "You Won 2 Gems!";
		} else if (DailySpinHandler.CurrentObject == "Power_2") {
			s_mainCamera.Coins += 50;
			PlayerPrefs.SetFloat ("TotalCoins", s_mainCamera.Coins);
			Camera.main.SendMessage ("collectCoins", 50);
			message_text.text = "You Won 50 Coins!";
		} else if (DailySpinHandler.CurrentObject == "Power_3") {
			s_mainCamera.energy = Mathf.Clamp (s_mainCamera.energy + 2, 0, s_mainCamera.FullEnergy);
			PlayerPrefs.SetInt ("TotalEnergy", s_mainCamera.energy);
			message_text.text = "You Won 2 Energy!";
		} else {
			title_text.text = "Oops!";
			message_text.text = "Better Luck Next Time!";
		}
		title_text.Commit ();
		message_text.Commit ();
		Camera.main.SendMessage ("update_Data");
	}
	
	void Update () {
		if (Input.touchCount > 0) {
			Touch touch = Input.GetTouch (0);
			RaycastHit hit;
			if (touch.phase == TouchPhase.Ended && Physics.Raycast (Camera.main.ScreenPointToRay (touch.position), out hit)) {
				if (hit.transform.name == "btn_ok" && allow_click) {
					allow_click = false;
					iTween.PunchScale (hit.transform.gameObject, iTween.Hash ("x", 0.8f, "y", -0.8f, "easeType", "linear", "time", 1f));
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
	/// Closes the popup; the wheel's handler, disabled under it, is enabled again: its OnEnable
	/// shows btn_Close and the spins left and draws the next prize.
	/// </summary>
	IEnumerator touch_handler () {
		yield return new WaitForSeconds (0.5f);
		s_touch_handler.closePopupTime = 0.3f;
		Camera.main.SendMessage ("ClosePopUps", gameObject);
		GameObject.Find ("DailySpin_Root(Clone)").GetComponent<DailySpinHandler> ().enabled = true;
	}
}
