/*
 * Plays the popup shown when a new zombie is unlocked. Start caches the child sprites, blocks
 * cannon touches and starts startAnim. startAnim records the unlock in PlayerPrefs for certain
 * levels, swaps in that zombie's sprite, slides and fades the pieces in, and then enables input.
 * Update waits for a released touch or an Escape press and starts touch_handler once, which closes
 * this popup and opens the power screen.
 */
using UnityEngine;
using System.Collections;

public class s_newZombieUnlock : MonoBehaviour {
	
	tk2dSprite circle;
	tk2dSprite rays;
	tk2dSprite zombie;
	tk2dSprite zombie_text;
	tk2dSprite tap_to_continue;
	bool allow_click;
	public AudioClip zombieUnlocked;

	// Use this for initialization
	void Start () {	
		
		circle = transform.FindChild ("circle").GetComponent<tk2dSprite>();
		rays = transform.FindChild ("rays").GetComponent<tk2dSprite>();
		zombie = transform.FindChild ("zombie").GetComponent<tk2dSprite>();
		zombie_text = transform.FindChild ("zombie_text").GetComponent<tk2dSprite>();
		tap_to_continue = transform.FindChild ("tapToContinue").GetComponent<tk2dSprite>();
		
		scr_CannonMove.allowTouch = 0;
		// The circle's first child stays hidden until the fade-in ends, when startAnim enables it
		// again.
		circle.transform.GetChild(0).renderer.enabled = false;
		StartCoroutine (startAnim ());
		checkGoal ();
	}

	void checkGoal () {
		
	}
	
	IEnumerator startAnim () {
		// Only levels 10, 22, 36, 49, 62 and 75 unlock a zombie, storing 1 through 6 and showing
		// zombie-2 through zombie-7; any other level leaves both unchanged. int.Parse throws if
		// EditLevel_ID is not a number.
		int level_no = int.Parse (LevelEditor.EditLevel_ID);
		if (level_no == 10) {
			PlayerPrefs.SetInt ("zombie_unlocked", 1);
			zombie.spriteId = zombie.GetSpriteIdByName ("zombie-2");		
		} else if (level_no == 22) {
			PlayerPrefs.SetInt ("zombie_unlocked", 2);
			zombie.spriteId = zombie.GetSpriteIdByName ("zombie-3");		
		} else if (level_no == 36) {
			PlayerPrefs.SetInt ("zombie_unlocked", 3);
			zombie.spriteId = zombie.GetSpriteIdByName ("zombie-4");		
		} else if (level_no == 49) {
			PlayerPrefs.SetInt ("zombie_unlocked", 4);
			zombie.spriteId = zombie.GetSpriteIdByName ("zombie-5");		
		} else if (level_no == 62) {
			PlayerPrefs.SetInt ("zombie_unlocked", 5);
			zombie.spriteId = zombie.GetSpriteIdByName ("zombie-6");		
		} else if (level_no == 75) {
			PlayerPrefs.SetInt ("zombie_unlocked", 6);
			zombie.spriteId = zombie.GetSpriteIdByName ("zombie-7");		
		} 
		
		yield return new WaitForSeconds(0.3f);
		if (s_SettingScreen.sound_status == 1) {
			audio.PlayOneShot (zombieUnlocked);
		}

		zombie.gameObject.SetActive (true);
		zombie_text.gameObject.SetActive (true);
		iTween.MoveTo (zombie.gameObject, iTween.Hash ("x", 0.22f, "time", 0.7f));
		iTween.MoveTo (zombie_text.gameObject, iTween.Hash ("x", 0.22, "time", 0.7f));
		circle.gameObject.SetActive(true);
		rays.gameObject.SetActive(true);
		circle.color = new Color (1, 1, 1, 0);
		rays.color = new Color (1, 1, 1, 0);
		
		yield return new WaitForSeconds(0.2f);
		// Steps of 0.065 give 16 passes, from i = 0 up to about 0.975, each 0.07 s apart, so the
		// fade lasts roughly 1.1 s.
		for(float i=0;i<=1;i+=0.065f)
		{
			circle.color = new Color(i, i, i, i);
			rays.color = new Color(i, i, i, i);
			yield return new WaitForSeconds(0.07f);
		}
		circle.transform.GetChild(0).renderer.enabled = true;
		// RotateBy counts whole turns, so this is one turn on z every 6 s, repeating.
		iTween.RotateBy(rays.gameObject, iTween.Hash("x", 0, "y", 0, "z", -1, "time", 6f, "loopType", "loop", "easeType", "linear"));	
		
		// Input is accepted only from here on. The sprite references are dropped afterwards
		// because nothing below reads them.
		allow_click = true;
		tap_to_continue.gameObject.SetActive (true);
		
		circle = null;
		rays = null;
		zombie = null;
		zombie_text = null;
		tap_to_continue = null;
	}

	void Update () {	
		if (Input.touchCount > 0)
		{
			Touch tempTouch = Input.GetTouch (0);
			if(tempTouch.phase == TouchPhase.Ended || tempTouch.phase == TouchPhase.Canceled)
			{
				// Clearing the flag first keeps later touches from starting a second
				// touch_handler.
				if(allow_click)
				{
					allow_click = false;
					StartCoroutine(touch_handler());
					if(s_SettingScreen.sound_status == 1)
					{ audio.Play();}
				}
			}
		}
		
		if((Input.GetKeyUp(KeyCode.Escape))&&allow_click && s_touch_handler.allow_backPress){
			allow_click = false;
			StartCoroutine(touch_handler());
		}
	}
	
	IEnumerator touch_handler (){
		
		// The popup stays 0.5 s after the tap. closePopupTime is set just before ClosePopUps is
		// sent, and the following 0.3 s wait matches it.
		yield return new WaitForSeconds(0.5f); 	
     		 	
		s_touch_handler.closePopupTime = 0.3f;
		Camera.main.SendMessage("ClosePopUps", this.gameObject);
		yield return new WaitForSeconds(.3f);
		
		// power_screen is reached through the menu's children, so it can be found while inactive.
		// It is activated with all its children before OpenPopUps and checkForPowerUnlock are
		// sent.
		GameObject powerScreen = (GameObject.Find("menu").transform.FindChild("power_screen")).gameObject;
		powerScreen.SetActiveRecursively(true);
		s_touch_handler.openPopupTime = 0.3f;
		Camera.main.SendMessage("OpenPopUps", powerScreen);
		powerScreen.SendMessage("checkForPowerUnlock");
		powerScreen = null;
	}
}
