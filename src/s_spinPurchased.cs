using UnityEngine;
using System.Collections;

/// <summary>
/// Popup confirming a bought daily spin: DailySpinHandler's Btn_Buy, or s_congratulations after
/// gems were bought for spins (the wheel closed for the store). OK gives the wheel back.
/// </summary>
public class s_spinPurchased : MonoBehaviour {
	
	bool allow_click = true;
	
	void Start () {
		tk2dTextMesh title_text = transform.FindChild ("title_text").GetComponent<tk2dTextMesh> ();
		title_text.text = "Congratulations!";
		title_text.Commit ();
		tk2dTextMesh message_text = transform.FindChild ("message_text").GetComponent<tk2dTextMesh> ();
		message_text.text = "You Have Successfully Purchased\n" + DailySpinHandler.SpinbuySlot + " Spins.";
		message_text.Commit ();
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
	/// Closes the popup. The wheel under it has its handler enabled again (OnEnable shows the new
	/// spin count and btn_Close); after the store there is no wheel, so it opens again.
	/// </summary>
	IEnumerator touch_handler () {
		yield return new WaitForSeconds (0.5f);
		s_touch_handler.closePopupTime = 0.3f;
		Camera.main.SendMessage ("ClosePopUps", gameObject);
		GameObject dailySpin = GameObject.Find ("DailySpin_Root(Clone)");
		if (dailySpin != null) {
			dailySpin.GetComponent<DailySpinHandler> ().enabled = true;
		} else {
			yield return new WaitForSeconds (0.3f);
			dailySpin = (GameObject)Instantiate (Resources.Load ("prefab/DailySpin_Root"));
			s_touch_handler.openPopupTime = 0.3f;
			Camera.main.SendMessage ("OpenPopUps", dailySpin);
		}
	}
}
