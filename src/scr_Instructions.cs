using UnityEngine;
using System.Collections;

/// <summary>
/// Instruction popup of a level, added to a pooled 0_energy_popup by ReadFullLevel: it shows the
/// step's text where the step places it, with the red arrow and the hand, and a tap (tap to
/// continue) closes it and lets the cannon fire.
/// </summary>
public class scr_Instructions : MonoBehaviour {
	
	// False while the pause is over the popup (s_mainCamera sends setBoolFalse, s_pause setBool).
	private bool allowClick = false;
	
	void getDataList (Instructions step)
	{
		transform.position = step._Position;
		Transform sprite = transform.GetChild(0);
		sprite.GetComponent<tk2dSprite>().spriteId = sprite.GetComponent<tk2dSprite>().GetSpriteIdByName("instructions");
		tk2dTextMesh message_text = sprite.FindChild("message_text").GetComponent<tk2dTextMesh>();
		message_text.text = step._objectDis;
		message_text.Commit();
		Transform redArrow = sprite.FindChild("redArrow");
		redArrow.position = step._arrowPosition;
		redArrow.localEulerAngles = new Vector3(0, 0, step._arrowRotation);
		transform.FindChild("hand").position = step._handPosition;
		// The aim tutorial leaves a half-transparent aim where the hand points, as scr_GPPowerInst
		// does; the landmine removes it when it is hit (scr_landmine.OnCollisionEnter).
		if (step._levelno == 28) {
			GameObject aim = GameObject.Find("main").transform.FindChild("gameplay_top").FindChild("p_aim").gameObject;
			GameObject guideAim = (GameObject)Instantiate(aim);
			guideAim.GetComponent<tk2dSprite>().color = new Color(1, 1, 1, 0.5f);
			guideAim.transform.position = new Vector3(step._handPosition.x, step._handPosition.y, aim.transform.position.z);
			guideAim.name = "GuideAim";
			guideAim.AddComponent<GamePlayObject>();
		}
		allowClick = true;
	}
	
	void setBool ()
	{
		allowClick = true;
	}
	
	void setBoolFalse ()
	{
		allowClick = false;
	}
	
	void Update ()
	{
		// The back key opens the pause over the step, as the boost tutorials do
		// (s_powerInstructions, scr_GPPowerInst); the resume gives the step its taps back.
		if (Input.GetKeyUp(KeyCode.Escape) && allowClick) {
			allowClick = false;
			scr_MC_Play.Pause_active = 1;
			scr_CannonMove.allowTouch = 0;
			s_pause.InstructionsOnScreen = 1;
			GameObject pauseScreen = (GameObject)Instantiate(Resources.Load("prefab/pause"));
			if (s_SettingScreen.sound_status == 1) {
				pauseScreen.audio.Play();
			}
			s_touch_handler.openPopupTime = 0.7f;
			Camera.main.SendMessage("OpenPopUps", pauseScreen);
			PlayerPrefs.SetInt("TotalKilledZombie", scr_CannonMove.TOTALKILLEDZOMBIE);
		}
		if (!allowClick || Input.touchCount == 0) {
			return;
		}
		Touch touch = Input.GetTouch(0);
		if (touch.phase == TouchPhase.Ended || touch.phase == TouchPhase.Canceled) {
			allowClick = false;
			scr_CannonMove.allowTouch = 1;
			Camera.main.SendMessage("StopBlinking");
			Object.Destroy(gameObject);
		}
	}
}
