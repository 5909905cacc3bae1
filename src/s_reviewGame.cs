using UnityEngine;
using System.Collections;

/// <summary>
/// Review prompt (prefab/review_Game), opened on the map by s_mainCamera's session count and after
/// a level by s_level_completed. btn_rate opens the store page and sets DoneReview, so the prompt
/// stops; btn_later or back only closes it. Opened after a level, closing goes on to the power
/// screen, as the level's other prompts do.
/// </summary>
public class s_reviewGame : MonoBehaviour
{
	int allowClick = 1;
	private Ray ray;
	private RaycastHit hit;

	void Update ()
	{
		if (Input.touchCount > 0)
		{
			Touch finger = Input.GetTouch(0);
			if (finger.phase == TouchPhase.Ended || finger.phase == TouchPhase.Canceled)
			{
				ray = Camera.main.ScreenPointToRay(finger.position);
				if (Physics.Raycast(ray, out hit) && allowClick == 1)
				{
					StartCoroutine(buttonClick());
				}
			}
		}

		if (Input.GetKeyUp(KeyCode.Escape) && allowClick == 1)
		{
			allowClick = 0;
			StartCoroutine(onNoClick());
		}
	}

	IEnumerator buttonClick()
	{
		if (hit.transform.name == "btn_rate")
		{
			allowClick = 0;
			if (s_SettingScreen.sound_status == 1)
			{
				audio.Play();
			}
			iTween.PunchScale(hit.transform.gameObject, iTween.Hash("x", 0.5f, "y", 0.5f, "easeType", "linear", "time", 0.5f));
			yield return new WaitForSeconds(0.5f);

			SocialHandler.FLURRYHALPER("Rate Us", "03_Rate_Us_Location", scr_MC_Play.game_mode == 1 ? "Level Complete" : "Main Menu");
			s_mainCamera.increase_count = 0;
			Application.OpenURL("market://details?id=com.lannolin.zombieragdoll");
			PlayerPrefs.SetInt("DoneReview", 1);
			StartCoroutine(onNoClick());
		}
		else if (hit.transform.name == "btn_later")
		{
			allowClick = 0;
			if (s_SettingScreen.sound_status == 1)
			{
				audio.Play();
			}
			iTween.PunchScale(hit.transform.gameObject, iTween.Hash("x", 0.5f, "y", 0.5f, "easeType", "linear", "time", 0.5f));
			yield return new WaitForSeconds(0.5f);
			StartCoroutine(onNoClick());
		}
	}

	IEnumerator onNoClick()
	{
		s_touch_handler.closePopupTime = 0.3f;
		Camera.main.SendMessage("ClosePopUps", gameObject);
		yield return new WaitForSeconds(0.3f);

		if (scr_MC_Play.game_mode == 1)
		{
			GameObject power_screen = GameObject.Find("menu").transform.FindChild("power_screen").gameObject;
			power_screen.SetActiveRecursively(true);
			power_screen.SendMessage("checkForPowerUnlock");
			s_touch_handler.openPopupTime = 0.3f;
			Camera.main.SendMessage("OpenPopUps", power_screen);
		}
	}
}
