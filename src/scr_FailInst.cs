using UnityEngine;
using System.Collections;

/// <summary>
/// Fail tutorial on LC_Objects/Others/p_LevalFailInst and p_BeakerFailInst, shown instead of the
/// level-failed screen the first three times a weapon is lost off screen (scr_landmine) or something
/// lands in an acid beaker (scr_barrel_top_collider), over the weapon its caller brings in front of
/// it. Its OK button (or back) closes it and opens the level-failed screen.
/// </summary>
public class scr_FailInst : MonoBehaviour {
	
	bool allow_click = true;
	
	void Start () {
		scr_CannonMove.allowTouch = 0;
	}
	
	void Update () {
		if (Input.touchCount > 0) {
			Touch touch = Input.GetTouch (0);
			if (touch.phase == TouchPhase.Ended || touch.phase == TouchPhase.Canceled) {
				RaycastHit hit;
				if (Physics.Raycast (Camera.main.ScreenPointToRay (touch.position), out hit) && hit.transform.name == "btn_ok" && allow_click) {
					allow_click = false;
					iTween.PunchScale (hit.transform.gameObject, iTween.Hash ("x", 0.8f, "y", -0.8f, "easeType", "linear", "time", 1f));
					if (s_SettingScreen.sound_status == 1) {
						audio.Play ();
					}
					StartCoroutine (OnClose ());
				}
			}
		}
		if (Input.GetKeyUp (KeyCode.Escape) && allow_click && s_touch_handler.allow_backPress) {
			allow_click = false;
			StartCoroutine (OnClose ());
		}
	}
	
	IEnumerator OnClose () {
		yield return new WaitForSeconds (0.5f);
		// The weapon the caller put under this tutorial goes with it.
		Destroy (gameObject);
		Instantiate (Resources.Load ("prefab/level_failed"));
	}
}
