using UnityEngine;
using System.Collections;

/// <summary>
/// Goal screen (prefab/goalScreen), opened through OpenPopUps by the boost screen's back, the
/// energy popups and the store when they were called from it: rows goal_1 to goal_4 show the open
/// goals of s_mainCamera.mlist_notCompletedGoals, their progress and reward. btn_close or back
/// closes it.
/// </summary>
public class s_goal : MonoBehaviour {
	
	/// <summary>
	/// True while the goal screen is up; the map takes no swipes meanwhile.
	/// </summary>
	public static bool goal_active = false;
	bool allow_click = true;

	void Start () {
		goal_active = true;
		for (int i = 0; i < s_mainCamera.mlist_notCompletedGoals.Count; i++) {
			goals goal = s_mainCamera.mlist_notCompletedGoals[i];
			Transform row = transform.FindChild("goal_" + (i + 1));
			tk2dTextMesh goal_text = row.FindChild("goal_text").GetComponent<tk2dTextMesh>();
			goal_text.text = goal.name;
			goal_text.Commit();
			tk2dTextMesh value_text = row.FindChild("value_text").GetComponent<tk2dTextMesh>();
			value_text.text = goal.currentValue + "/" + goal.limit;
			value_text.Commit();
			tk2dTextMesh reward_text = row.FindChild("reward_text").GetComponent<tk2dTextMesh>();
			if (goal.rewardUnit == 1)
				reward_text.text = goal.rewardQty + " Coins";
			else if (goal.rewardUnit == 2)
				reward_text.text = goal.rewardQty + " Gems";
			else
				reward_text.text = goal.rewardQty + " Energy";
			reward_text.Commit();
		}
	}

	void Update () {
		if (Input.touchCount > 0) {
			Touch touch = Input.GetTouch(0);
			RaycastHit hit;
			if (touch.phase == TouchPhase.Ended && Physics.Raycast(Camera.main.ScreenPointToRay(touch.position), out hit)) {
				if (hit.transform.name == "btn_close" && allow_click) {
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
		s_touch_handler.closePopupTime = 0.5f;
		Camera.main.SendMessage("ClosePopUps", gameObject);
		goal_active = false;
		s_menu_scroll.do_click = 0;
	}
}
