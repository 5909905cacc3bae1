/*
 * Shows a popup announcing a power unlocked at a given level. Start waits 0.3 s and then checks
 * LevelEditor.EditLevel_ID against 8, 14, 20, 32 and 40. If that level's power is not yet recorded
 * in PlayerPrefs, it sets the message, records the unlock and starts startAnimation. The animation
 * slides the two halves of the disabled icon together, cross-fades to the active icon and its
 * rays, grants the power, then spins the rays and enables continue. Continue or back then closes
 * this popup and opens the menu's power screen. If no case matches, allow_click stays false and
 * neither input responds.
 */
using UnityEngine;
using System.Collections;

public class s_newPowerUnlocked : MonoBehaviour {

	/// <summary>
	/// Found in Start and used by startAnimation.
	/// </summary>
	GameObject activePower, inActivePower;
    /// <summary>
    /// Stays false until the animation ends, and is cleared on the first continue or back so
    /// onContinue starts only once.
    /// </summary>
    bool allow_click = false;
    public AudioClip powerUnlocked;
    /// <summary>
    /// Stays 0 when no power applies; 0 skips the AddPowerValues call.
    /// </summary>
    int powerToUnlock = 0;
	// Use this for initialization
	IEnumerator Start () {
		// Continue is shown at half alpha until the animation enables it.
		this.transform.FindChild("btn_continue").GetComponent<tk2dSprite>().color = new Color(1, 1, 1, 0.5f);
		activePower = this.transform.FindChild("activePower").gameObject;
		activePower.SetActive(false);
		inActivePower = this.transform.FindChild("inactivePower").gameObject;
		inActivePower.SetActive(false);
		tk2dTextMesh message = this.transform.FindChild("msg_text").GetComponent<tk2dTextMesh>();        
        yield return new WaitForSeconds(0.3f);
		// The level ID is parsed in each branch; the first matching level whose flag is still 0
		// wins.
		if(int.Parse(LevelEditor.EditLevel_ID) == 8 && PlayerPrefs.GetInt("power_1_unlocked", 0) == 0){
			powerToUnlock = 1;
			StartCoroutine(startAnimation(1));
			message.text = "Trajectory Power Helps\nTo Aim By Displaying Angle & Force.";
			message.Commit();
			// The flag is saved before the animation ends, so this popup does not repeat for the
			// power even if the animation is cut short.
			PlayerPrefs.SetInt("power_1_unlocked", 1);
		}else if(int.Parse(LevelEditor.EditLevel_ID) == 14 && PlayerPrefs.GetInt("power_2_unlocked", 0) == 0){
			powerToUnlock = 2;
			StartCoroutine(startAnimation(2));
			message.text = "Magnet Attracts Zombie Towards Weapon.";
			message.Commit();
			PlayerPrefs.SetInt("power_2_unlocked", 1);
		}else if(int.Parse(LevelEditor.EditLevel_ID) == 20 && PlayerPrefs.GetInt("power_6_unlocked", 0) == 0){
			powerToUnlock = 6;
			StartCoroutine(startAnimation(6));
			message.text = "Skip Power Helps To Beat The Level Easily.";
			message.Commit();
			PlayerPrefs.SetInt("power_6_unlocked", 1);
		}else if(int.Parse(LevelEditor.EditLevel_ID) == 32 && PlayerPrefs.GetInt("power_4_unlocked", 0) == 0){
			powerToUnlock = 4;
			StartCoroutine(startAnimation(4));
			message.text = "Ghost Zombie Passes Through All Obstacles,\nAim At Weapon.";
			message.Commit();
			PlayerPrefs.SetInt("power_4_unlocked", 1);
		}else if(int.Parse(LevelEditor.EditLevel_ID) == 40 && PlayerPrefs.GetInt("power_5_unlocked", 0) == 0){
			powerToUnlock = 5;
			StartCoroutine(startAnimation(5));
			message.text = "Tap On Any Hard To Shoot Weapon\nTo Remove It.";
			message.Commit();
			PlayerPrefs.SetInt("power_5_unlocked", 1);
		}
	}
	
	/// <summary>
	/// Sprite names are built from the power number; for example, power 2 uses
	/// power-2-disable-left, power-2-disable-right and power-2-active.
	/// </summary>
	IEnumerator startAnimation(int power_no){
		tk2dSprite rays = activePower.transform.GetChild(0).GetComponent<tk2dSprite>();
		tk2dSprite inactive_left = inActivePower.transform.FindChild("power-left").GetComponent<tk2dSprite>();
		tk2dSprite inactive_right = inActivePower.transform.FindChild("power-right").GetComponent<tk2dSprite>();
		tk2dSprite active_sprite = activePower.GetComponent<tk2dSprite>();
		inactive_left.spriteId = inactive_left.GetSpriteIdByName("power-" + power_no +  "-disable-left");
		inactive_right.spriteId = inactive_right.GetSpriteIdByName("power-" + power_no + "-disable-right");
		active_sprite.spriteId = active_sprite.GetSpriteIdByName("power-" + power_no + "-active");
		
        yield return new WaitForSeconds(0.5f);
		// The halves start at local x -15 and 15, then both are tweened to x 0 over 0.7 s.
		inactive_left.transform.localPosition = new Vector3(-15, inactive_left.transform.localPosition.y, inactive_left.transform.localPosition.z);
		inactive_right.transform.localPosition = new Vector3(15, inactive_right.transform.localPosition.y, inactive_right.transform.localPosition.z);
		inActivePower.SetActive(true);
		if(s_SettingScreen.sound_status==1)
			this.audio.volume = 1;
		inactive_left.gameObject.SetActive(true);
		inactive_right.gameObject.SetActive(true);
		iTween.MoveTo(inactive_left.gameObject, iTween.Hash("x", 0, "time", 0.7f, "easeType", "easeInQuint"));
		iTween.MoveTo(inactive_right.gameObject, iTween.Hash("x", 0, "time", 0.7f, "easeType", "easeInQuint"));
		
        yield return new WaitForSeconds(0.7f);
		if(s_SettingScreen.sound_status==1)
			this.audio.PlayOneShot(powerUnlocked);
		this.transform.FindChild("unlocked_power").gameObject.SetActive(true);
		active_sprite.gameObject.SetActive(true);
		active_sprite.color = new Color(1, 1, 1, 0f);
		rays.color = new Color(1, 1, 1, 0f);
		// The cross-fade runs about 19 steps of 0.055, 0.05 s apart, so the last alpha is about
		// 0.99.
		for (float i = 0f; i <= 1; i += 0.055f) {
			inactive_left.color = new Color(1, 1, 1, 1- i);
			inactive_right.color = new Color(1, 1, 1, 1 - i);
			active_sprite.color = new Color(1, 1, 1, i);
			rays.color = new Color(1, 1, 1, i);
			yield return new WaitForSeconds(0.05f);
		}

		// The power is granted only after the fade completes.
		if(powerToUnlock != 0)Camera.main.SendMessage("AddPowerValues", powerToUnlock);
		
		yield return new WaitForSeconds(0.5f);
		
		// The rays spin one full turn every 3 s, looping.
		iTween.RotateBy(activePower.transform.GetChild(0).gameObject, iTween.Hash("x", 0, "y", 0, "z", -1, "time", 3f, "loopType", "loop", "easeType", "linear"));
        allow_click = true;
		this.transform.FindChild("btn_continue").GetComponent<tk2dSprite>().color = new Color(1, 1, 1, 1);
	}
	
	// Update is called once per frame
    void Update()
    {
        if (Input.touchCount > 0)
        {
            Touch touch = Input.GetTouch(0);
            if (touch.phase == TouchPhase.Ended || touch.phase == TouchPhase.Canceled)
            {
                Ray ray = Camera.main.ScreenPointToRay(touch.position);
                RaycastHit hit;
                if (Physics.Raycast(ray, out hit))
                {
                    if (hit.transform.name == "btn_continue" && allow_click)
                    {
                        // Clearing allow_click at once stops repeat taps from starting the handler
                        // again during the 0.5 s punch.
                        StartCoroutine(touch_handler(hit.transform.gameObject));
                        allow_click = false;
                    }
                }
            }
        }
		if (Input.GetKeyUp (KeyCode.Escape)) {
			if(allow_click && s_touch_handler.allow_backPress)
			{
				allow_click = false;
				StartCoroutine(onContinue());
			}
	    }
    }
	
	/// <summary>
	/// Plays the click sound when sound is on, punches the button and waits 0.5 s before
	/// continuing.
	/// </summary>
	IEnumerator touch_handler(GameObject Btn)
    {
        if (Btn.name == "btn_continue")
        {
			if(s_SettingScreen.sound_status==1)
				this.audio.Play();
            iTween.PunchScale(Btn, new Hashtable() { { "x", 0.8f }, { "y", -0.8f }, { "easeType", "linear" }, { "time", 1.0f } });
            yield return new WaitForSeconds(0.5f);
            StartCoroutine(onContinue());
        }
    }
	
	/// <summary>
	/// Closes this popup over 0.3 s and waits the same time, then activates the power screen, asks
	/// it to check unlocks, and opens it as a popup.
	/// </summary>
	IEnumerator onContinue(){
		s_touch_handler.closePopupTime = 0.3f;
		Camera.main.SendMessage("ClosePopUps", (this.gameObject));
		yield return new WaitForSeconds(0.3f);
		GameObject powerScreen = GameObject.Find("menu").transform.FindChild("power_screen").gameObject;
		powerScreen.SetActiveRecursively(true);
		powerScreen.SendMessage("checkForPowerUnlock");
		s_touch_handler.openPopupTime = 0.3f;
		Camera.main.SendMessage("OpenPopUps", powerScreen);
		powerScreen = null;
	}
}
