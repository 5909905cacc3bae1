/*
 * Shows a modal note popup whose text and buttons depend on unit. For Coins or Gems it asks
 * whether to buy more and offers YES and NO; for the other known values it shows a fixed message
 * with a single OK. Start fills in the texts, pauses physics, slides the popup in and fades in the
 * FB_Black overlay. Update turns a released touch on a button into touch_handler, and Escape into
 * OnNoClick. YES leads to a store screen, while NO, OK and Escape go through OnNoClick, which
 * dismisses the popup and gives control back to the screen that is showing.
 */
using UnityEngine;
using System.Collections;

public class s_notEnoughNote : MonoBehaviour {
	
	/// <summary>
	/// Both fields are first read in Start, so they must be set before it runs. A non-empty
	/// location sends YES and closing to the inapp screen instead of the power screen.
	/// </summary>
	public string unit = string.Empty;
	public string location = string.Empty;
	
	bool allow_click;
	GameObject btn_no;
	GameObject btn_yes;
	GameObject FB_Black;

	void Start () {	
		
		// In game mode 1 the cannon is stopped while the note is up; OnNoClick sets
		// allowCannonMove back to 1.
		if(scr_MC_Play.game_mode == 1)
		{scr_CannonMove.allowCannonMove = 0;}
		
		FB_Black = (GameObject.Find("otherScreen").transform.FindChild("FB_Black")).gameObject;
		tk2dSprite btnOk;
		tk2dTextMesh titleText = transform.FindChild ("title_text").GetComponent<tk2dTextMesh>();
		tk2dTextMesh message = transform.FindChild ("message_text").GetComponent<tk2dTextMesh>();
		tk2dTextMesh ok_text;
		
		// The test is against null, so the empty default also enters this branch. Every rigidbody
		// is put to sleep. A zombie's velocity is first saved into SleepVelocity, before Sleep
		// stops the body.
		if(location != null)
		{
			foreach (GameObject go in UnityEngine.Object.FindObjectsOfType (typeof(GameObject)) as GameObject[]) {
				if (go.GetComponent<Rigidbody>() != null){
					if(go.GetComponent<scr_Zombi>() != null)
					{
						go.GetComponent<scr_Zombi>().SleepVelocity = go.rigidbody.velocity;
						}
					go.rigidbody.Sleep ();
				}
			}
			
			scr_CannonMove.allowTouch = 0;
			scr_MC_Play.Pause_active = 1;
		}

		if (unit == "Coins" || unit == "Gems") {
			
			titleText.text = "Note!";
			titleText.Commit ();	
			
			message.text = "You Don't Have Enough " + unit + "!\nDo You Want To Buy More " + unit + "\nFrom Our Shop?";
			message.LineSpacing = -0.05f;
			message.Commit ();
			
			// btn_ok is found anywhere in the scene, renamed btn_yes and relabelled YES before it
			// is cloned. The clone therefore starts as a YES button with the buy sprite and only
			// needs a new name and label.
			btn_yes = GameObject.Find ("btn_ok");
			btnOk = btn_yes.GetComponent<tk2dSprite> ();
			btnOk.name = "btn_yes";
			btnOk.spriteId = btnOk.GetSpriteIdByName ("buy-btn");
			ok_text = (btnOk.transform.GetChild (0)).GetComponent<tk2dTextMesh>(); 
			ok_text.text = "YES";
			ok_text.Commit ();

			btn_no = (GameObject)Object.Instantiate (btn_yes.gameObject);
			btn_no.name = "btn_no";
			btn_no.transform.parent = this.transform;
			
			ok_text = (btn_no.transform.GetChild (0)).GetComponent<tk2dTextMesh>();
			ok_text.text = "NO";
			ok_text.Commit ();

			// YES sits at x 1.78 and NO at x -1.97 on the same row, and NO also gets z -1.
			btnOk.transform.localPosition = new Vector3(1.78f, btnOk.transform.localPosition.y, btnOk.transform.localPosition.z);
			btn_no.transform.localPosition = new Vector3(-1.97f, btnOk.transform.localPosition.y, -1);

		} else {
			
				// An unknown unit keeps the prefab's own title and message but still gets the OK
				// button below.
				if(unit == "lockedPower")
				{
					titleText.text = "Oops!";
					titleText.Commit ();	
					
					message.text = "Please Beat Additional Levels\nTo Unlock Boosts.";
					message.Spacing = 0.03f;
					message.Commit ();

				} else if(unit == "zombiePack"){
					titleText.text = "Oops!";
					titleText.Commit ();	
					
					message.text = "Please Beat Additional Levels\nTo Unlock Zombie Pack.";
					message.Spacing = 0.03f;
					message.Commit ();

				} else if(unit == "TTRAlert")
				{
					titleText.text = "Alert!";
					titleText.Commit ();	
					
					message.text = " You've Already Killed One Zombie\nInto This Weapon. So You Can't Use\n'Tap To Remove' Power For It.";
					message.Spacing = 0.03f;
					message.Commit ();

				} else if(unit == "GPGSError")
				{
					titleText.text = "Note!";
					titleText.Commit ();	
					
					message.text = "If you can't connect after a few minutes.\nPlease check if Google Play Service is installed\nin your device by clicking on 'Settings' & 'App'!";
					// Only this message changes scale, to 0.45 on x and y.
					message.scale = new Vector3(.45f, .45f, 1);
					message.Spacing = 0.03f;
					message.Commit ();		

				} else if(unit == "GPGSSignIn")
				{
					titleText.text = "Sync Successful!";
					titleText.Commit ();	
					
					message.text = "You've connected to G+ and game progress\nwill now be synced with your account.";
					message.Spacing = 0.03f;
					message.Commit ();	

				} else if(unit == "GPGSSignOut")
				{
					titleText.text = "Logged Out";
					titleText.Commit ();	
					
					message.text = "Log back in to G+ at any time to\nsync game progress again.";
					message.Spacing = 0.03f;
					message.Commit ();	

				} else if(unit == "Help")
				{
					titleText.text = "Oops!";
					titleText.Commit ();	
					
					message.text = "Once Boost Powers Unlocked, Come Back\nFor Additional Helpful Information.";
					message.Spacing = 0.03f;
					message.Commit ();	
				}
				
			// In this branch btn_ok is looked up under this popup, keeps its name and becomes the
			// single OK button.
			btnOk = (transform.FindChild ("btn_ok")).GetComponent<tk2dSprite>();
			btnOk.spriteId = btnOk.GetSpriteIdByName ("buy-btn");
			ok_text = (btnOk.transform.GetChild (0)).GetComponent<tk2dTextMesh>();
			ok_text.text = "OK";
			ok_text.Commit ();
		}
		
		btnOk = null;
		ok_text = null;
		titleText = null;
		message = null;
		
		// The popup starts 20 units to the right at z -9 and slides to x 0 in 0.25 s.
		// ignoretimescale lets iTween run its tweens regardless of Time.timeScale.
		transform.position = new Vector3(20, .15f, -7);
		iTween.MoveTo (this.gameObject, iTween.Hash ("x", 0, "easeType", "linear", "ignoretimescale", true, "time", .25f));
		audio.clip = (AudioClip)Resources.Load("PopupScreen");
		if (s_SettingScreen.sound_status == 1)
		{	audio.Play ();}
		
		// The overlay is turned on at alpha 0 and fades to 1 in 0.3 s, at z -8.75 next to the
		// popup's -9.
		FB_Black.SetActive (true);
		FB_Black.renderer.material.color = new Color (1, 1, 1, 0);
		FB_Black.transform.localPosition = new Vector3(FB_Black.transform.localPosition.x, FB_Black.transform.localPosition.y, -8.75f);
		transform.position = new Vector3(transform.position.x, transform.position.y, -9);
		iTween.FadeTo (FB_Black, iTween.Hash ("a", 1, "time", .3f, "ignoretimescale", true, "easeType", "linear"));
		
		// Clicks are accepted only after all of the setup above.
		allow_click = true;
	}
	
	void Update () {
		 
		if (Input.touchCount > 0)
		{
			Touch tempTouch = Input.GetTouch (0);
			if(tempTouch.phase == TouchPhase.Ended || tempTouch.phase == TouchPhase.Canceled)
			{
				Ray ray = Camera.main.ScreenPointToRay (tempTouch.position); 
				RaycastHit hit;
				
				// Only a collider hit named btn_yes, btn_no or btn_ok counts. This method does not
				// clear allow_click; touch_handler clears it for each of those buttons.
				if (Physics.Raycast(ray, out hit))
				{
					if(hit.transform.name == "btn_yes" || hit.transform.name == "btn_no" || hit.transform.name == "btn_ok")
					{
						if(allow_click)
						{
							StartCoroutine(touch_handler (hit.transform.gameObject));
						}
					}
				}
			}
		}
		
		// Escape acts like NO or OK, but it also needs the global allow_backPress flag.
		if((Input.GetKeyUp(KeyCode.Escape))&&allow_click && s_touch_handler.allow_backPress){
			
			allow_click = false;
			StartCoroutine(OnNoClick());
		}
	}
	
	IEnumerator touch_handler(GameObject Btn)
	{
		// transform.audio and audio are the same AudioSource here, so both lines load MainButton
		// into it.
		transform.audio.clip = (AudioClip)Resources.Load("MainButton");
		audio.clip = (AudioClip)Resources.Load("MainButton");
		
		// The YES branch and the NO/OK branch both clear allow_click, punch the button, play the
		// click if sound is on and wait 0.5 s before acting.
		if(Btn.name == "btn_yes")
		{
			allow_click = false;
			
			iTween.PunchScale(Btn, iTween.Hash("x", 0.8f, "y", -0.8f, "easeType", "linear", "time", 1f));     
			
			if(s_SettingScreen.sound_status == 1)
			{ audio.Play(); } 
			yield return new WaitForSeconds(.5f);
			
			// YES hides the popup itself, sliding it 20 units left and fading the overlay from 1
			// to 0, instead of going through OnNoClick.
			iTween.MoveTo (this.gameObject, iTween.Hash ("x", -20, "easeType", "linear", "ignoretimescale", true, "time", .25f));
			FB_Black.SetActive (true);
			FB_Black.renderer.material.color = new Color (1, 1, 1, 1);
			iTween.FadeTo (FB_Black, iTween.Hash ("a", 0, "time", .3f, "ignoretimescale", true, "easeType", "linear"));
			
			// With a location, the inapp screen is opened directly. Without one, the power screen
			// slides out and the camera gets OutOfCoins, which must have a receiver. Counting the
			// last 0.7 s, the popup is destroyed 1.2 s after this point with a location and 1.0 s
			// after it without one.
			if(unit == "Coins")
			{
				if(location != string.Empty)
				{
					// Coins from gameplay open the coins store (value 1) with "coinIAPLocation".
					int inAppValue = 1;
					GameObject inapp = (GameObject.Find("otherScreen").transform.FindChild("inapp")).gameObject;
					inapp.SetActive(true);
					PlayerPrefs.SetString ("coinIAPLocation", "GamePlay Powers");
					ShopDetails_Weapon.last_Screen = string.Empty;
					s_touch_handler.openPopupTime = 0.7f;
					inapp.SendMessage("LoadCoinData", inAppValue);
					yield return new WaitForSeconds(.5f);
					
				} else {
					
					PlayerPrefs.SetString ("coinIAPLocation", "Power Screen");
					ShopDetails_Weapon.last_Screen = "power_screen";
					iTween.MoveTo(GameObject.Find("power_screen"), iTween.Hash ("name", "power_itween", "x", -20, "easeType", "linear", "time", .3f));
					s_touch_handler.openPopupTime = 0.3f;
					Camera.main.SendMessage("OutOfCoins", SendMessageOptions.RequireReceiver);
					yield return new WaitForSeconds(.3f);
				}	
				
				yield return new WaitForSeconds(.7f);
				FB_Black.SetActive (false);
				Destroy(this.gameObject);
				
			} else if (unit == "Gems") {
				
				if(location != string.Empty)
				{
					// Gems load the same store method with value 2.
					int inAppValue = 2;
					GameObject inapp = (GameObject.Find("otherScreen").transform.FindChild("inapp")).gameObject;
					inapp.SetActive(true);
					PlayerPrefs.SetString ("gemsIAPLocation", "GamePlay Powers");
					ShopDetails_Weapon.last_Screen = string.Empty;
					s_touch_handler.openPopupTime = 0.7f;
					inapp.SendMessage("LoadCoinData", inAppValue);
					yield return new WaitForSeconds(.5f);
					
				} else {
					
					ShopDetails_Weapon.last_Screen = "power_screen";
					PlayerPrefs.SetString ("gemsIAPLocation", "Power Screen");
					iTween.MoveTo(this.gameObject, iTween.Hash ("x", -20, "easeType", "linear", "time", .3f));
					iTween.MoveTo(GameObject.Find("power_screen"), iTween.Hash ("name", "power_itween", "x", -20, "easeType", "linear", "time", .3f));
					s_touch_handler.openPopupTime = 0.3f;
					Camera.main.SendMessage("OutOfGems", SendMessageOptions.RequireReceiver);
					yield return new WaitForSeconds(.3f);
				}	
				
				yield return new WaitForSeconds(.7f);
				FB_Black.SetActive (false);
				Destroy(this.gameObject);
			} 
		} else if (Btn.name == "btn_no" || Btn.name == "btn_ok") {
			
			allow_click = false;
			
			iTween.PunchScale(Btn, iTween.Hash("x", 0.8f, "y", -0.8f, "easeType", "linear", "time", 1f));     
			
			if(s_SettingScreen.sound_status == 1)
			{ audio.Play(); } 
			yield return new WaitForSeconds(.5f);
			
			// OnNoClick runs as its own coroutine, so this one ends here.
			StartCoroutine(OnNoClick());
		}
	}
	
	/// <summary>
	/// Closes the popup the same way YES does, then notifies what opened it: the inapp screen when
	/// location is set, otherwise power_screen. GameObject.Find sees only active objects, so an
	/// inactive power_screen is skipped.
	/// </summary>
	IEnumerator OnNoClick () {
		
		iTween.MoveTo (this.gameObject, iTween.Hash ("x", -20, "easeType", "linear", "ignoretimescale", true, "time", .25f));
		FB_Black.SetActive (true);
		FB_Black.renderer.material.color = new Color (1, 1, 1, 1);
		iTween.FadeTo (FB_Black, iTween.Hash ("a", 0, "time", .3f, "ignoretimescale", true, "easeType", "linear"));
		
		if(location != string.Empty)
		{
			GameObject inapp = (GameObject.Find("otherScreen").transform.FindChild("inapp")).gameObject;
			inapp.SetActive(true);
			inapp.SendMessage("OnBackPress", this.gameObject);
			
		} else {
			
			if(GameObject.Find("power_screen") != null){	
				GameObject.Find("power_screen").SendMessage ("showData");
			}
		}
		
		yield return new WaitForSeconds(.3f);
		
		FB_Black.SetActive (false);
		scr_CannonMove.allowCannonMove=1;
		// The object stays 0.7 s longer, but the screen flags below are restored in this same
		// frame.
		Destroy(this.gameObject, .7f);
		
		// Only one screen is restored, checked in this order: an open settings clone, then the
		// main screen, then the level screen while the power screen is hidden. If none match, no
		// menu flag changes.
		GameObject goSetting = GameObject.Find("SettingScreen(Clone)");
		if(goSetting != null)
		{	goSetting.SendMessage("setBool");
			goSetting = null;} 
		
		else if((GameObject.Find("menu").transform.FindChild("main_screen")).gameObject.activeSelf)
		{
			s_menu_scroll.menu_flag = true;
			s_menu.episod_rays = true;
			s_menu_scroll.do_click = 0;
			s_menu_scroll.pop_up_Flag=false;
		} else if((GameObject.Find("menu").transform.FindChild("level_screen")).gameObject.activeSelf && !(GameObject.Find("menu").transform.FindChild("power_screen")).gameObject.activeSelf)
		{
			s_level_lock.level_flag=true;
			s_menu_scroll.pop_up_Flag=false;
			s_menu_scroll.do_click = 0;
		} 
	}	
	
	void OnDestroy () {
		btn_no = null;
		btn_yes = null;
		FB_Black = null;
	}
}
