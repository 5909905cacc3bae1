/*
 * Runs the tutorial overlay that introduces a power on particular levels. Start sets the shared
 * pause flag, fades in a dark backdrop, and picks a branch from the level number and that power's
 * stored unlock value. The branch sets the message, the arrow, and the overlay position, and some
 * branches write a new unlock value so the next visit takes a different branch. Update decides
 * whether the cannon may take touches, and on release closes the overlay through destroyObject,
 * which can spawn a follow-on instruction prefab. The back key instead opens the pause screen. The
 * allowClick flag gates all input in Update, and setBool and setBoolFalse toggle it.
 */
using UnityEngine;
using System.Collections;

public class s_powerInstructions : MonoBehaviour {
    /// <summary>
    /// Parsed once in Start. It selects the tutorial branch there and how a release is handled in
    /// Update.
    /// </summary>
    int level_no;
    /// <summary>
    /// goBlack is the shared dim backdrop that both destroyObject and the back-key path hide.
    /// </summary>
    GameObject power_Screen,goBlack;
    Ray ray;
	RaycastHit hit;
	/// <summary>
	/// The level 9 branch and the "free power" hint branches set this to false, which makes Update
	/// ignore touches and the back key for this overlay.
	/// </summary>
	bool allowClick=true;
	// Use this for initialization
	IEnumerator Start () {
        // A negative z offset of 2 pulls the second child toward the camera so it draws in front.
        transform.GetChild(1).localPosition += new Vector3(0f, 0f, -2f);

        scr_MC_Play.Pause_active = 1;
		goBlack = GameObject.Find("otherScreen").transform.FindChild("balck_back").gameObject;
		goBlack.SetActive(true);
		// The alpha is reset to 0 so the fade always starts from transparent. Because
		// ignoretimescale is set, the 0.1 s fade to 0.7 still runs when game time is scaled.
		goBlack.renderer.material.color=new Color(1,1,1,0);
		iTween.FadeTo(goBlack,iTween.Hash("a",0.7f,"time",0.1f,"ignoretimescale",true,"easeType","linear"));

		power_Screen = GameObject.Find("menu").transform.FindChild("power_screen").gameObject;
		tk2dTextMesh message_text = transform.GetChild(0).FindChild("message_text").GetComponent<tk2dTextMesh>();
		GameObject redArrow = transform.GetChild(0).FindChild("redArrow").gameObject;

		// int.Parse throws if EditLevel_ID is not a whole number.
		level_no = int.Parse(LevelEditor.EditLevel_ID);
		tk2dSprite sprite = transform.GetChild(0).GetComponent<tk2dSprite>();
		sprite.spriteId = sprite.GetSpriteIdByName("instructions");
        sprite = null;
		// Setting reduce_energy to 1 makes the energy message appear only on the first visit to
		// level 9.
		if(level_no==9  && PlayerPrefs.GetInt("reduce_energy", 0)==0){
            PlayerPrefs.SetInt("reduce_energy", 1);
			message_text.text="1 Energy Required To Play, Earn\nEnergy Back By Completing Level.";
			message_text.Commit();
			redArrow.transform.rotation = new Quaternion(0,0,0,0);
            redArrow.transform.localPosition = new Vector3(4f, 1.5f,-0.5f);
            // The x position shifts with PixelMultiplier. At a multiplier of 1 it is -1.3, and at
            // 1.5 it is -1.3 + 0.5 × 6.1 = 1.75.
            transform.localPosition = new Vector3(-1.3f+(PixelManager.PixelMultiplier-1f)*6.1f ,0.15f, -4.6f);
			allowClick=false;
		}
		else if(level_no==8){
			// For each power, a stored value of 1 shows the "free power" hint: the tap-to-continue
			// label is hidden and input is blocked. A value of 2 shows the activation message,
			// stops cannon touch and movement, and writes back 1, so a later visit shows the hint
			// instead.
			if(PlayerPrefs.GetInt("power_1_unlocked",0)==1){
				message_text.text="Free power to help beat level.";
					message_text.scale = new Vector3(0.5f,0.5f,1);
					message_text.Commit();
					redArrow.transform.localPosition = new Vector3(-3.84f , -2.3f ,0);
					transform.FindChild("taptoconti").gameObject.SetActive(false);
					allowClick=false;
			}
			else if(PlayerPrefs.GetInt("power_1_unlocked",0)==2){
				scr_CannonMove.allowTouch=0;
				scr_CannonMove.allowCannonMove=0;
				message_text.text="Trajectory Power Activated";
				message_text.Commit();
				transform.localPosition = new Vector3(-5.06f+ (PixelManager.PixelMultiplier-1f)*2 ,0.15f, -4.3f);
				PlayerPrefs.SetInt("power_1_unlocked",1);
				
				redArrow.transform.rotation = new Quaternion(0,0,0,0);
				redArrow.transform.localPosition = new Vector3(3.6f , 1.5f ,0);
				GameObject goPower = GameObject.Find("btnPowTRJ");
				// Moving the power button to z -3 brings it in front of the overlay so it can be
				// tapped. For levels 8 and 14, Update pushes it back by 2 on release, leaving it
				// at -1.
				goPower.transform.localPosition = new Vector3(goPower.transform.localPosition.x, goPower.transform.localPosition.y,-3);
				goPower = null;
			}
		}
		else if(level_no==14){
			if(PlayerPrefs.GetInt("power_2_unlocked",0)==1){
				message_text.text="Free power to help beat level.";
					message_text.scale = new Vector3(0.5f,0.5f,1);
                    message_text.LineSpacing = -0.25f;
					message_text.Commit();
					redArrow.transform.localPosition = new Vector3(-1.5f , -2.3f ,0);
					transform.FindChild("taptoconti").gameObject.SetActive(false);
					allowClick=false;
			}
			else if(PlayerPrefs.GetInt("power_2_unlocked",0)==2){
				scr_CannonMove.allowTouch=0;
				scr_CannonMove.allowCannonMove=0;
				message_text.text="Magnet Power Activated";
				message_text.Commit();
				transform.localPosition = new Vector3(-3.63f+ (PixelManager.PixelMultiplier-1f)*3.2f ,0.15f, -4.2f);
				PlayerPrefs.SetInt("power_2_unlocked",1);
				
				redArrow.transform.localPosition = new Vector3(3.47f , 1.5f ,0);
				redArrow.transform.rotation = new Quaternion(0,0,0,0);
				GameObject goPower = GameObject.Find("btnPowMgt");
				goPower.transform.localPosition = new Vector3(goPower.transform.localPosition.x, goPower.transform.localPosition.y,-3);
				goPower = null;
			}
		}
		else if(level_no==20){
			// Level 20 stores 3, which matches neither 1 nor 2, so this message appears once.
			if(PlayerPrefs.GetInt("power_6_unlocked",0)==1){
				message_text.text="Tap On Skip Power To Activate & Skip Level";
				message_text.Commit();
				transform.localPosition = new Vector3(-2.38f+ (PixelManager.PixelMultiplier-1f)*4.7f ,0.15f, -4.2f);
				PlayerPrefs.SetInt("power_6_unlocked",3);
				
				redArrow.transform.localPosition = new Vector3(3.5f , 1.5f ,0);
				redArrow.transform.rotation = new Quaternion(0,0,0,0);
				scr_CannonMove.allowTouch=0;
				scr_CannonMove.allowCannonMove=0;

				GameObject goPower = GameObject.Find("btnPowSKIP");
				// The skip button is found before the 0.3 s wait but is only brought forward after
				// it.
				yield return new WaitForSeconds(0.3f);
				goPower.transform.localPosition = new Vector3(goPower.transform.localPosition.x, goPower.transform.localPosition.y,-3);
				goPower = null;
			}
		}
		else if(level_no==32){
			if(PlayerPrefs.GetInt("power_4_unlocked",0)==1){
				message_text.text="Free power to help beat level.";
					message_text.scale = new Vector3(0.5f,0.5f,1);
					message_text.Commit();
					redArrow.transform.localPosition = new Vector3(0.82f , -2.3f ,0);
					transform.FindChild("taptoconti").gameObject.SetActive(false);
					allowClick=false;
			}
			else if(PlayerPrefs.GetInt("power_4_unlocked",0)==2){
				scr_CannonMove.allowTouch=0;
				scr_CannonMove.allowCannonMove=0;
				message_text.text="Tap To Activate FREE Ghost Power On Top";
				message_text.Commit();
				transform.localPosition = new Vector3(-1.08f+ (PixelManager.PixelMultiplier-1f)*6.1f ,0.15f, -4.2f);
				PlayerPrefs.SetInt("power_4_unlocked",1);
				
				redArrow.transform.localPosition = new Vector3(3.5f , 1.5f ,0);
				redArrow.transform.rotation = new Quaternion(0,0,0,0);
				GameObject goPower = GameObject.Find("btnPowGZ");
				goPower.transform.localPosition = new Vector3(goPower.transform.localPosition.x, goPower.transform.localPosition.y,-3);
				goPower = null;
			}
		}
		else if(level_no==40){
			if(PlayerPrefs.GetInt("power_5_unlocked",0)==1){
				message_text.text="Free power to help beat level.";
					message_text.scale = new Vector3(0.5f,0.5f,1);
					message_text.Commit();
					redArrow.transform.localPosition = new Vector3(3.16f , -2.3f ,0);
				PlayerPrefs.GetInt("power_5_unlocked",2);
					transform.FindChild("taptoconti").gameObject.SetActive(false);
					allowClick=false;
			}
			else if(PlayerPrefs.GetInt("power_5_unlocked",0)==2){
				scr_CannonMove.allowTouch=0;
				scr_CannonMove.allowCannonMove=0;
				message_text.text="Tap To Activate FREE 'Tap To Remove' Power On Top.";
				message_text.Commit();
				transform.localPosition = new Vector3(-0.22f+ (PixelManager.PixelMultiplier-1f)*7.5f ,0.15f, -4.2f);
				PlayerPrefs.SetInt("power_5_unlocked",1);
				
				redArrow.transform.localPosition = new Vector3(4f , 1.5f ,0);
				redArrow.transform.rotation = new Quaternion(0,0,0,0);
				GameObject goPower = GameObject.Find("btnPowTTR");
				goPower.transform.localPosition = new Vector3(goPower.transform.localPosition.x, goPower.transform.localPosition.y,-3);
				goPower = null;
			}
		}
		
		// After a 0.3 s delay the arrow bobs 0.4 down and back indefinitely. This happens on every
		// level, including levels that matched no branch.
		yield return new WaitForSeconds(0.3f);
		iTween.MoveBy(redArrow,iTween.Hash("y",-0.4f,"time",0.8f,"looptype","pingpong","easeType","linear"));
	}
	IEnumerator destroyObject(){
		// The coroutine acts only in game_mode 1. In any other mode it does nothing and the
		// overlay stays.
		if(scr_MC_Play.game_mode==1){
			scr_CannonMove.allowTouch=0;
			goBlack.SetActive(false);
			goBlack.renderer.material.color=new Color(1,1,1,0);
			// The code yields once before Destroy. Destroy takes effect at the end of the frame,
			// so the lines after it still run.
			yield return new WaitForSeconds(0);
			Destroy(transform.gameObject);
			// Every level except 20 chains to the p_GPPowerInst prefab.
			if(level_no!=20){
				Instantiate(Resources.Load("LC_Objects/Others/p_GPPowerInst"));
			}
			goBlack.tag="Untagged";
		}
	}
	// Update is called once per frame
	void Update () {
		
		if (Input.touchCount > 0 && allowClick) {
			
			Touch theTouch = Input.GetTouch(0);
			
			ray = Camera.main.ScreenPointToRay (Input.mousePosition);
			
			// Each new touch first disables cannon touch, then enables it only when the ray hits a
			// GUI button while zombiTarget is positive.
			if(theTouch.phase == TouchPhase.Began && scr_MC_Play.game_mode==1){
				scr_CannonMove.allowTouch=0;	
				if (Physics.Raycast(ray, out hit) && hit.transform.tag == "GUI_Button" && scr_MC_Play.zombiTarget>0) {
						scr_CannonMove.allowTouch=1;
				}
			}
			else if(theTouch.phase == TouchPhase.Moved){
                // While the finger moves, cannon touch follows whether the ray is over a GUI
                // button.
                if (Physics.Raycast(ray, out hit) && hit.transform.tag == "GUI_Button"){
					scr_CannonMove.allowTouch=1;
				}
                else
                {
                    scr_CannonMove.allowTouch=0;
				}
			}
			else if(theTouch.phase == TouchPhase.Ended || theTouch.phase == TouchPhase.Canceled){
                // Releases are ignored while the power screen is open.
                if (!power_Screen.activeSelf)
                {                    
                    // On levels 8 and 14 any release closes the overlay and moves the raised power
                    // button back by 2. On other levels the release must land on a GUI button,
                    // which is then set to z -1.
                    if (level_no == 8 || level_no == 14)
                    {
                        StartCoroutine(destroyObject());
                        if (level_no == 8)
                        {
                            GameObject.Find("btnPowTRJ").transform.position += new Vector3(0f, 0f, 2f);
                        }
                        else if (level_no == 14)
                        {
                            GameObject.Find("btnPowMgt").transform.position += new Vector3(0f, 0f, 2f);
                        }
                    }
                    else if (Physics.Raycast(ray, out hit) && hit.transform.tag == "GUI_Button")
                    {
                        StartCoroutine(destroyObject());
                        hit.transform.localPosition = new Vector3(hit.transform.localPosition.x, hit.transform.localPosition.y, -1);
                    }
                }
			}
		}

		// The back key blocks further input, hides the backdrop, and opens the pause prefab with a
		// 0.7 s popup time. It also marks that instructions are on screen and saves the kill count
		// to PlayerPrefs.
		if (Input.GetKeyUp(KeyCode.Escape) && allowClick) {
            allowClick=false;
			goBlack.SetActive(false);
			scr_MC_Play.Pause_active=1;
			scr_CannonMove.allowTouch=0;
			s_pause.InstructionsOnScreen=1;
			GameObject pauseScreen = (GameObject)Instantiate(Resources.Load("prefab/pause"));
			if(s_SettingScreen.sound_status==1){pauseScreen.audio.Play();}
				s_touch_handler.openPopupTime=0.7f;
				Camera.main.SendMessage("OpenPopUps",pauseScreen);
				PlayerPrefs.SetInt("TotalKilledZombie",scr_CannonMove.TOTALKILLEDZOMBIE);
			pauseScreen=null;
		}
		
	}
	void setBool(){
		allowClick=true;
	}
	void setBoolFalse(){
		allowClick=false;
	}

	void OnGUI() {
	}
	
	/// <summary>
	/// Drops the cached scene references when the overlay is destroyed.
	/// </summary>
	void OnDestroy() {
		power_Screen=null;
		goBlack=null;
	}
	
}
