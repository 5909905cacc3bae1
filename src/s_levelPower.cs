/*
 * Runs the power screen shown before a level. When a level is chosen, it reads that level's
 * buyable powers from the levelPowers table and puts a button for each into numbered power_N
 * slots. The player toggles powers on and off, and the top bar shows the coin and gem balance left
 * after the picks. Play charges the running totals, applies the picks to static fields on
 * scr_CannonMove, spends energy and updates goals, then starts the level through camera messages
 * or opens a bonus popup; back, home and escape leave instead. The setup order is
 * checkForPowerUnlock, then onstartUp raising level_power_flag, then Update starting get_data,
 * which ends in power_init; a Facebook side panel shows friend ranking, request count and login or
 * invite buttons.
 */
using UnityEngine;
using System.Collections;
using Mono.Data.Sqlite;
using System.Data;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;

public class s_levelPower : MonoBehaviour
{
	/// <summary>
	/// dbcmd and reader are shared by get_data and updateRetryCount. Each of them sets both, reads,
	/// then closes and nulls them before returning.
	/// </summary>
	private System.Data.IDbCommand dbcmd;
	private System.Data.IDataReader reader;
	private tk2dTextMesh energy_text; 
	private tk2dTextMesh energy_value;
	/// <summary>
	/// Level number parsed from LevelEditor.EditLevel_ID in onstartUp and Update. get_data queries
	/// with it, and startGamePlay writes it back into EditLevel_ID before the level starts.
	/// </summary>
	private int current_level;
	/// <summary>
	/// Raised by onstartUp and power_init. Lowered when back, home or unlockEpisod leave the
	/// screen.
	/// </summary>
	public static bool levelPower_Active;
	/// <summary>
	/// Rows for the current level, ordered by powerId and rebuilt by every get_data call. Slot N
	/// reads row N-1 in touch_handler and setVisible, so this order also decides which row a slot
	/// buys.
	/// </summary>
	public static List<Power> mlist_power = null; 
	/// <summary>
	/// One-shot trigger: onstartUp sets it and the next Update clears it and starts the load, so
	/// the load runs once per opening.
	/// </summary>
	public static bool level_power_flag;
	/// <summary>
	/// Current instruction or energy popup spawned by showPopUp. Most actions destroy it or scale
	/// it out before they go on.
	/// </summary>
	private GameObject popup;
	/// <summary>
	/// The otherScreen FB_Black overlay while an intro power or the energy popup dims the screen,
	/// and null otherwise. startGamePlay and OnClose test it for null to decide whether positions
	/// must be restored.
	/// </summary>
	private GameObject powerBlackImage;
	/// <summary>
	/// Button objects indexed by power_id - 1, so the six entries cover ids 1 to 6. power_init
	/// moves them into slots, and resetAllValue moves them back under this transform.
	/// </summary>
	public GameObject[] power = new GameObject[6];
	public AudioClip power_Select;
	/// <summary>
	/// The plus button whose pick fell short of funds. setVisible selects it once
	/// changeSpriteAfterPurchase is raised.
	/// </summary>
	private GameObject go_hitObject;
	/// <summary>
	/// The player's level as worked out in setFBScreen from the friend record and
	/// last_unlocked_level. It is shown on the single ranking card.
	/// </summary>
	private int MeLevelNumber = 1;
	
	/// <summary>
	/// Loading card shown by FB_UpdateDetail during its five-second refresh. Several methods
	/// destroy it and also search for any child named FBLoading left under facebook_panel.
	/// </summary>
	private GameObject FBLoading;
	/// <summary>
	/// Root of the ranking panel content. setFBScreen builds it only while it is null, so callers
	/// null it to force a rebuild.
	/// </summary>
	private GameObject FB_FR_Ranking;
	
	/// <summary>
	/// Mail button, looked up when first needed in OnEnable or UpdateFB_Msg. Its txt_back and
	/// text_social_media children form the request badge.
	/// </summary>
	private GameObject FB_Mail;
	/// <summary>
	/// Running cost of the coin powers picked on this screen. It is not taken from
	/// s_mainCamera.Coins until startGamePlay; until then the top bar shows Coins minus this value.
	/// </summary>
	public static float totalCoins;
	/// <summary>
	/// Running cost of the gem powers picked, handled the same way as totalCoins against
	/// s_mainCamera.Gems.
	/// </summary>
	public static float totalGems;
	/// <summary>
	/// Throttles the selection sound: a tap clears it and soundcheck sets it back after half a
	/// second, so quick repeated taps play the sound once.
	/// </summary>
	private bool allowSound = true;
	#region device dependent size init
	/// <summary>
	/// Scales each button's local x by PixelManager.PixelMultiplier and keeps y and z; with x 3 and
	/// a multiplier of 1.2 the button moves to 3.6. Start runs once per component, so the scaling
	/// is not applied again when the screen reopens.
	/// </summary>
	void Start()
	{
		Transform temp = transform.FindChild("buttons");
		for(int i =0;i <= temp.childCount-1;i++)
		{
			temp.GetChild(i).localPosition = new Vector3(temp.GetChild(i).localPosition.x * PixelManager.PixelMultiplier,temp.GetChild(i).localPosition.y,temp.GetChild(i).localPosition.z);
		}
		temp = null;
		// btn_goal_power is not under buttons, so it is scaled on its own.
		temp = transform.FindChild("btn_goal_power");
		temp.localPosition = new Vector3(temp.localPosition.x * PixelManager.PixelMultiplier , temp.localPosition.y,temp.localPosition.z);
		temp = null;
	}
	#endregion device dependent size init
	
	//************ code for check which power need to check,uncheck or disply *************
	#region init power Setup
	void checkForPowerUnlock()
	{
		// Prepares the screen each time it opens: hides the play arrow, lays out the Facebook
		// panel from the fb_opend preference and sets the Google button. Then it either hands off
		// to an unlock popup or calls onstartUp. Only onstartUp raises level_power_flag, so the
		// power load starts only when no popup was due.
		transform. FindChild ("mainContainer"). FindChild ("arrowOnPlay"). gameObject.SetActive(false);
		
		// In game_mode 1 the screen opens over gameplay, so the pause, powers and label controls
		// of gameplay_top are hidden under it.
		if (scr_MC_Play.game_mode == 1) 
		{
			GameObject gameplay_top = GameObject.Find ("main").transform.FindChild ("gameplay_top").gameObject;
			gameplay_top.transform.FindChild ("pause").gameObject.SetActive (false);
			gameplay_top.transform.FindChild ("BtnPowers").gameObject.SetActive (false);
			gameplay_top.transform.FindChild ("p_Lables").gameObject.SetActive (false);
			gameplay_top = null;
		}
	   
		// Clears the slot index of an earlier intro power, so startGamePlay and OnClose do not
		// move a stale slot.
		powerContainer = 0;
		// A loader with no ranking panel means an FB_UpdateDetail refresh is still in its wait.
		// The coroutine is stopped by name and the loader removed, so the refresh does not finish
		// later.
		if(FB_FR_Ranking == null && FBLoading != null)
		{
			StopCoroutine("FB_UpdateDetail");
			Destroy(FBLoading);
			FBLoading = null;
		}
		if(FBLoading == null && transform.FindChild("facebook_panel").FindChild("FBLoading") != null)
		{
			Destroy(transform.FindChild("facebook_panel").FindChild("FBLoading").gameObject);
		}
		// fb_opend defaults to 1, so the panel starts open. These positions are the same end
		// points FB_OpenCLose animates between.
		if(PlayerPrefs.GetInt("fb_opend", 1) == 0)
		{
			transform.FindChild("mainContainer").localPosition = new Vector3(0,0,0);
			transform.FindChild("facebook_panel").localPosition = new Vector3(-2f,0,transform.FindChild("facebook_panel").localPosition.z);
			transform.FindChild("facebook_panel").gameObject.SetActive(false);
			transform.FindChild("mainContainer").FindChild("fb_open").gameObject.SetActive(true);
		}
		else
		{
			transform.FindChild("mainContainer").localPosition = new Vector3(-1.8f,0,0);
			transform.FindChild("facebook_panel").localPosition = new Vector3(0.22f,0,transform.FindChild("facebook_panel").localPosition.z);
			transform.FindChild("facebook_panel").gameObject.SetActive(true);
			transform.FindChild("mainContainer").FindChild("fb_open").gameObject.SetActive(false);
		}
		
		GameObject googlePlus = transform.FindChild("btn_goal_power").gameObject;
		// The Google button shows its two children and the active sprite only when GoogleSignIn is
		// 1.
		if(PlayerPrefs.GetInt("GoogleSignIn",0) == 1)
		{
			googlePlus.transform.GetChild(0).gameObject.SetActive(true);
			googlePlus.transform.GetChild(1).gameObject.SetActive(true);
			tk2dSprite btn_image = googlePlus.GetComponent<tk2dSprite>();
			btn_image.spriteId = btn_image.GetSpriteIdByName("google-plus-active");
		}
		else
		{
			googlePlus.transform.GetChild(0).gameObject.SetActive(false);
			googlePlus.transform.GetChild(1).gameObject.SetActive(false);
			tk2dSprite btn_image = googlePlus.GetComponent<tk2dSprite>();
			btn_image.spriteId = btn_image.GetSpriteIdByName("google-plus-disable");
		}
		googlePlus = null;

		
		
		// Forces btn_energy back to z 0 when its z is positive; a negative z is left as it is.
		if(transform.FindChild ("buttons").FindChild("btn_energy").localPosition.z > 0.0f)
		{
			transform.FindChild ("buttons").FindChild("btn_energy").localPosition = new Vector3(transform.FindChild ("buttons").FindChild("btn_energy").localPosition.x,transform.FindChild ("buttons").FindChild("btn_energy").localPosition.y,0);
		}
		
		// In menu mode the menu music is turned off while this screen is up. startGamePlay and
		// OnClose turn it back on.
		if(scr_MC_Play.game_mode == 0)	
			GameObject.Find("menu").audio.enabled = false;
		
		// Levels below 9 cost no energy, so the play button's energy icon is hidden. Level 9
		// itself leaves reduce_energy at 0, which lets showPopUp show the energy popup there. Any
		// later level sets it to 1, and startGamePlay needs that value before it counts energy
		// goals.
		if(int.Parse(LevelEditor.EditLevel_ID) < 9)	
			 transform. FindChild ("mainContainer").FindChild("btn_play").FindChild("energy_image").gameObject.SetActive(false);
		else if(PlayerPrefs.GetInt("reduce_energy",0) == 0 &&  int.Parse(LevelEditor.EditLevel_ID) > 9)
			PlayerPrefs.SetInt("reduce_energy",1);
		
		// The unlock popups are tried in order and at most one fires. Power popups need that
		// power's unlocked key still at 0. Zombie popups read zombie_unlocked as a step value:
		// level 10 needs 0, level 22 needs 1, and so on up to level 75 needing 5.
		if(int.Parse(LevelEditor.EditLevel_ID) == 8 && PlayerPrefs.GetInt("power_1_unlocked",0) == 0)
		{
			// call to "powerUnlocked" popup
			callPowerUnlocked();
		}else if(int.Parse(LevelEditor.EditLevel_ID) == 14 && PlayerPrefs.GetInt("power_2_unlocked",0) == 0)
		{
			// popup
			callPowerUnlocked();
		}
		else if(int.Parse(LevelEditor.EditLevel_ID) == 20 && PlayerPrefs.GetInt("power_6_unlocked",0) == 0)
		{
			// pop up 
			callPowerUnlocked();
		}
		else if(int.Parse(LevelEditor.EditLevel_ID) == 32 && PlayerPrefs.GetInt("power_4_unlocked",0) == 0)
		{
			// pop up 
			callPowerUnlocked();
		}
		else if(int.Parse(LevelEditor.EditLevel_ID) == 40 && PlayerPrefs.GetInt("power_5_unlocked",0) == 0)
		{
			// popup 
			callPowerUnlocked();

		}
		else if(int.Parse(LevelEditor.EditLevel_ID) == 10 && PlayerPrefs.GetInt("zombie_unlocked",0) == 0)
		{
			// pop up 
			callZombieUnlocked();

		}
		else if(int.Parse(LevelEditor.EditLevel_ID) == 22 && PlayerPrefs.GetInt("zombie_unlocked",0) == 1)
		{
			// pop up 
			callZombieUnlocked();
		}
		else if(int.Parse(LevelEditor.EditLevel_ID) == 36 && PlayerPrefs.GetInt("zombie_unlocked",0) == 2)
		{
			// pop up 
			callZombieUnlocked();
		}
		else if(int.Parse(LevelEditor.EditLevel_ID) == 49 && PlayerPrefs.GetInt("zombie_unlocked",0) == 3)
		{
			// pop up 
			callZombieUnlocked();
		}
		else if(int.Parse(LevelEditor.EditLevel_ID) == 62 && PlayerPrefs.GetInt("zombie_unlocked",0) == 4)
		{
			// pop up 
			callZombieUnlocked();
		}
		else if(int.Parse(LevelEditor.EditLevel_ID) == 75 && PlayerPrefs.GetInt("zombie_unlocked",0) == 5)
		{
			// pop up 
			callZombieUnlocked();
		}
		else
		{
			// No popup is due, so the normal power setup starts.
			onstartUp();
		}
	}
	
	// call to powerunloecked script
	private void callPowerUnlocked()
	{
		// Stops this screen's tweens and deactivates it, then slides the powerUnlocked prefab to x
		// 0 in 0.45 seconds. ignoretimescale lets the slide run even when Time.timeScale is 0.
		iTween.Stop(gameObject);
		gameObject.SetActiveRecursively(false);
		GameObject enter = (GameObject)Instantiate(Resources.Load("prefab/powerUnlocked"));
		iTween.MoveTo(enter,iTween.Hash("x",0,"easeType","linear","ignoretimescale",true,"time",0.45f));
		enter = null;
	}
	
	// call to newzombiunloc
	private void callZombieUnlocked()
	{
		// Same as callPowerUnlocked, but the newZombieUnlock prefab is opened through the camera's
		// OpenPopUps handler instead of a tween.
		iTween.Stop(gameObject);
		gameObject.SetActiveRecursively(false);
		GameObject enter = (GameObject)Instantiate(Resources.Load("prefab/newZombieUnlock"));
		Camera.main.SendMessage("OpenPopUps",enter);
		enter = null;
	}
	
	private void onstartUp()
	{
		// Clears the totals and pick flags left from an earlier visit, so a reopened screen starts
		// with nothing charged.
		totalCoins = totalGems = 0;
		magnetPower = stickyPower = trajectoryPower = ghostPower = ttbPower = ttrPower = false;
		levelPower_Active = true;
		Transform buttons = transform.FindChild("buttons");
		// Puts the top buttons at x 0 and z -0.3, keeping their y.
		buttons.localPosition = new Vector3(0,buttons.localPosition.y,-0.3f);
		buttons = null;
		current_level = int.Parse(LevelEditor.EditLevel_ID);
		// Arms the one-shot load in the next Update.
		level_power_flag = true;
		allow_click = true;
		// A do_click of 3, which startGamePlay and OnClose set in game_mode 1, becomes 2. So does
		// a value of 0 or 1 in game_mode 1. In game_mode 0 a value below 3 is left as it is.
		if(s_menu_scroll.do_click == 3)
		{
			// it is called from home and retry buttons
			s_menu_scroll.do_click = 2;
		}
		else if(s_menu_scroll.do_click <= 1 && scr_MC_Play.game_mode == 1)
		{
			//it is called when play episod and retry button directly 
			s_menu_scroll.do_click = 2;
 		}
	}
	#endregion init power Setup

	#region power Setup
	//code for Called once
	void power_init()
	{
		// Runs once per opening at the end of get_data, after mlist_power is filled. It rebuilds
		// the Facebook panel if needed, sets the help sprite, starts showPopUp and refreshes the
		// top bar. Then it moves each shown power button into its slot.
		if(FBLoading != null)
		{
			StopCoroutine("FB_UpdateDetail");
			Destroy(FBLoading);
			FBLoading = null;	
		}
		if(FBLoading == null && transform.FindChild("facebook_panel").FindChild("FBLoading") != null)
		{
			Destroy(transform.FindChild("facebook_panel").FindChild("FBLoading").gameObject);
		}
		if(FB_FR_Ranking == null)
		{
			setFBScreen();
		}
		// Help is enabled when any key from power_0_unlocked to power_5_unlocked is exactly 1.
		// startGamePlay writes 2 for a used intro power, and 2 does not count here.
		int anyUnlocked = 0;
		for(int i = 0;i <= 5;i++)
		{
			if(PlayerPrefs.GetInt("power_"+i+"_unlocked",0) == 1)
			{
				anyUnlocked = 1;
				break;
			}
		}
		
		tk2dSprite btn_help_Sprite = transform.FindChild("mainContainer").FindChild("btn_help" ).GetComponent<tk2dSprite>();
		if(anyUnlocked == 0)
		{
			btn_help_Sprite.spriteId = btn_help_Sprite.GetSpriteIdByName("help-disable");
			btn_help_Sprite = null;
		}
		else
		{
			btn_help_Sprite.spriteId = btn_help_Sprite.GetSpriteIdByName("help-updated");
			btn_help_Sprite = null;
		}
		
		// StartCoroutine runs showPopUp up to its first yield at once. So introducePowerId for
		// levels 8, 14, 32 and 40 is already set when the slot loop below compares against it.
		StartCoroutine( showPopUp());
		
		// In menu mode the menu's own top buttons and energy button are hidden while this screen
		// shows its own.
		if(scr_MC_Play.game_mode == 0)
		{
			GameObject.Find("menu").transform.FindChild("buttons").gameObject.SetActiveRecursively(false);
			GameObject.Find("menu").transform.FindChild("btn_energy").gameObject.SetActiveRecursively(false);				
		}
		
		showData();
		allow_click = true;
		play_clicked = false;
		GameObject power_Click;
		tk2dSprite sprite;
		tk2dTextMesh sprite_text;
		int slotNumber = 0;
		// Example: rows with ids 1, 2, 4 and 7 fill slots power_1, power_2 and power_3 with
		// buttons power[0], power[1] and power[3]. The id 7 row only sets skip_power to 0.
		for(int i=0;i <= mlist_power.Count-1;i++)
		{
			// Ids 6 and 7 get no button slot. slotNumber counts only the shown rows, so it numbers
			// the "power_N" slots 1, 2, 3 and so on with no gaps.
			if(mlist_power[i].power_id != 7 && mlist_power[i].power_id != 6)// remove gem removeal power
			{
				slotNumber++;
				// power_id picks the button, so a shown row needs an id from 1 to 6 to stay inside
				// the array.
				power_Click = power[mlist_power[i].power_id-1];
				power_Click.SetActiveRecursively(true);
				tk2dSprite power_back_Sprite = power_Click.transform.FindChild("power_bg").GetComponent<tk2dSprite>();
				power_back_Sprite.spriteId = power_back_Sprite.GetSpriteIdByName("boost-bg");
				// Activates the slot and hides its lock cover. Any exception from these two
				// lookups is swallowed.
				try{
				GameObject.Find("power_"+slotNumber).SetActiveRecursively(true);
				GameObject.Find("power_"+slotNumber).transform.FindChild("btn_Locked").gameObject.SetActiveRecursively(false);
				}
				catch{}
				// The button becomes a child of the slot and sits 1 unit lower in z than the
				// slot's world position.
				power_Click.transform.parent = GameObject.Find("power_"+slotNumber).transform;
				Vector3 tempPosition = GameObject.Find("power_"+slotNumber).transform.position;
				power_Click.transform.position = new Vector3(tempPosition.x,tempPosition.y,tempPosition.z-1);
				// The button's third child holds the price icon and the price text.
				sprite = power_Click.transform.GetChild(2).GetChild(0).GetComponent<tk2dSprite>();
				sprite_text = power_Click.transform.GetChild(2).GetChild(1).GetComponent<tk2dTextMesh>();
				// power_unit 1 shows the coins icon, and any other value shows gems. touch_handler
				// charges only units 1 and 2.
				if(mlist_power[i].power_unit == 1)
				{
					sprite.spriteId = sprite.GetSpriteIdByName("coin");
				}else
				{
					sprite.spriteId = sprite.GetSpriteIdByName("gems");
				}
				// The intro power is free, so it shows Free instead of a price. The overlay comes
				// up and play is blocked until the player selects this power.
				if(introducePowerId == mlist_power[i].power_id)
				{
					//set free powerup text for intropower
					sprite_text.text = "Free";
					Vector3 tempScrPos  = power_Click.transform.parent.localPosition;
					// Remembered so startGamePlay and OnClose can put this slot back at z 0.
					powerContainer = slotNumber;
					powerBlackImage = GameObject.Find("otherScreen").transform.FindChild("FB_Black").gameObject;
					powerBlackImage.SetActive(true);
					powerBlackImage.transform.localPosition = new Vector3(0,0,-7.34f);
					power_Click.transform.parent.localPosition = new Vector3(tempScrPos.x,tempScrPos.y,-2);
					
					// intro power active so play diable
					GameObject playBtn = transform.FindChild("mainContainer").FindChild("btn_play").gameObject;
					// Play is dimmed to alpha 0.4 and its collider turned off. ChangeSpriteId
					// turns both back on when the intro power is selected.
					GameObject.Find("btn_play").GetComponent<tk2dSprite>().color = new Color(1,1,1,0.4f);
					GameObject.Find("btn_play").GetComponent<BoxCollider>().collider.enabled = false;
					
					// If the energy popup instance exists, its redArrow fades in while play is
					// blocked.
					if(GameObject.Find("0_energy_popup(Clone)0") != null)
					{
						tk2dSprite sprite0 = GameObject.Find("0_energy_popup(Clone)0").transform.FindChild("sprite").FindChild("redArrow").GetComponent<tk2dSprite>();
						StartCoroutine(changeAlphaToOne(sprite0));
						sprite0 = null;
					}
					
					iTween.Stop(transform.FindChild("mainContainer").FindChild("arrowOnPlay").gameObject);
					transform.FindChild("mainContainer").FindChild("arrowOnPlay").gameObject.SetActive(false);
					
					// Play and back move to z -3; startGamePlay and OnClose later return them to
					// -1.
					playBtn.transform.localPosition = new Vector3(playBtn.transform.localPosition.x,playBtn.transform.localPosition.y,-3);
					tk2dSprite arrow = transform.FindChild("mainContainer").FindChild("arrowOnPlay").GetComponent<tk2dSprite>();
					
					StartCoroutine(changeAlphatoZero(arrow));
					arrow = null;
					
					// intro power active so back active
					GameObject BackButton = transform.FindChild("mainContainer").FindChild("btn_back_power").gameObject;
					BackButton.transform.localPosition = new Vector3(BackButton.transform.localPosition.x,BackButton.transform.localPosition.y,-3);
					BackButton = null;
					playBtn = null;
					powerBlackImage.renderer.material.color = new Color(1,1,1,0.8f);
				}else
				{
					// Example: a price of 1500 shows as 1,500 with this format, and 0 shows as 0.
					sprite_text.text = mlist_power[i].power_price.ToString("#,###0");
				}
				sprite_text.Commit();
				// Sets the matching scr_CannonMove field to 0 for each power offered on this
				// level. Fields of powers not offered keep the values reset_data gave them.
				if(power_Click.transform.name == "btn_ghost") {scr_CannonMove.ghost_power = 0;}
				else if(power_Click.transform.name == "btn_magnet"){ scr_CannonMove.magnet_power = 0;}
				else if(power_Click.transform.name == "btn_ttr"){ scr_CannonMove.ttr_power = 0;}
				else if(power_Click.transform.name == "btn_trejectory"){ scr_CannonMove.trj_power = 0;}
				else if(power_Click.transform.name == "btn_sticky"){ scr_CannonMove.sticky_power = 0;}
			}
			else if(mlist_power[i].power_id == 7)
			{
				// Id 7 has no button, but its skip_power field is also set to 0.
				scr_CannonMove.skip_power = 0;
			}
				
		}
		
		levelPower_Active = true;
		
		power_Click = null;
		sprite = null;
		sprite_text = null;
	}
	
	#endregion power Setup
	
	// Disable list of power the unlock every time same when pressed the play button first time
	void resetAllValue()
	{
		// Returns the screen to its state before setup, after play or leaving. It stops any
		// Facebook refresh, drops the ranking panel so setFBScreen rebuilds it next time, moves
		// every power button back under this transform, restores play and its arrow, and clears
		// introducePowerId.
		GameObject FacebookPanel = transform.FindChild("facebook_panel").gameObject;
		
		if(FBLoading != null)
		{
			StopCoroutine("FB_UpdateDetail");
			Destroy(FBLoading);
			FBLoading = null;	
		}
		if(FBLoading == null && transform.FindChild("facebook_panel").FindChild("FBLoading") != null)
		{
			Destroy(transform.FindChild("facebook_panel").FindChild("FBLoading").gameObject);
		}
		if(FB_FR_Ranking != null)
		{
			GameObject.Destroy(FB_FR_Ranking);
			FB_FR_Ranking = null;
		}
		
		GameObject gameContainer;
		tk2dSprite sprite;
		try{
			if(mlist_power != null && mlist_power.Count > 0)
			{
				for(int i=0;i <= mlist_power.Count-1;i++)
				{
					if(mlist_power[i].power_id != 7 && mlist_power[i].power_id != 6)
					{
						// This uses i+1 for the slot name. It matches the slotNumber numbering in
						// power_init only while every id 6 and 7 row sorts after the shown ones.
						gameContainer = GameObject.Find("power_"+(i+1));
						if(gameContainer != null)
						{
							// Each slot holds its btn_Locked cover and the power button. The cover
							// is shown again, and the button gets its unselected sprites, is
							// deactivated and is reparented here so power_init can place it again.
							foreach(Transform child in gameContainer.transform)
							{
								if(child.name == "btn_Locked"){ child.gameObject.SetActiveRecursively(true);}
								else
								{
									sprite = child.GetChild(0).GetComponent<tk2dSprite>();
									sprite.spriteId = sprite.GetSpriteIdByName("green-add-btn");
									sprite = child.GetChild(1).GetComponent<tk2dSprite>();
									sprite.spriteId = sprite.GetSpriteIdByName("power");
									child.gameObject.SetActiveRecursively(false);
									child.transform.parent = transform;
								}
								
							}
						}
					}
				}
			}
		}
		catch{}
		
		GameObject mainContainer = transform.FindChild("mainContainer").gameObject ;
		// Play gets full alpha and a working collider again, undoing the intro-power block.
		mainContainer.transform.FindChild("btn_play").GetComponent<tk2dSprite>().color = new Color(1,1,1,1);
		mainContainer.transform.FindChild("btn_play").GetComponent<BoxCollider>().collider.enabled = true;
		transform. FindChild ("mainContainer"). FindChild ("arrowOnPlay"). gameObject.SetActive(true);
		// The arrow restarts at this position and bobs 0.4 to the left and back every 0.8 seconds.
		transform. FindChild ("mainContainer"). FindChild ("arrowOnPlay").localPosition = new Vector3(-2.84f,-3.5f,-2.8f);
		tk2dSprite arrowImage = transform.FindChild("mainContainer").FindChild("arrowOnPlay").GetComponent<tk2dSprite>();
		StartCoroutine(changeAlphatoZero(arrowImage));
		arrowImage = null;
		iTween.MoveBy(GameObject.Find("arrowOnPlay"),iTween.Hash("x",-0.4f,"time",0.8f,"looptype","pingpong","easeType","linear"));
		
		
		
		
		gameContainer = null;
		sprite = null;
		
		// Cleared last, so the next opening does not treat any power as free.
		introducePowerId = 0;
	}
	#region update
	void Update ()
	{	
		// First frame after onstartUp. It starts get_data and resets the scr_CannonMove fields
		// now, so power_init, run later by get_data, can set the offered ones to 0. All power
		// buttons stay hidden until power_init shows the offered ones.
		if(level_power_flag)
		{
			//code for get Data from database and also called once
			level_power_flag = false;
			current_level = int.Parse(LevelEditor.EditLevel_ID);
			StartCoroutine(get_data());
			reset_data();
			
			foreach(GameObject powerObject in power)
			{
				powerObject.SetActiveRecursively(false);
			}
		}
		// Only the first touch is read. Began puts the pressed sprite on the achievements or
		// leaderboard button; Ended or Canceled restores both and then dispatches the tap.
		if (Input.touchCount > 0) 
		{
			var touch = Input.GetTouch(0);
			if(touch.phase == TouchPhase.Began )
			{
				Ray ray = Camera.main.ScreenPointToRay(touch.position);
				RaycastHit hit;
				if(Physics.Raycast(ray,out hit))
				{
					if(hit.transform.name == "btn_achievements")
					{
						tk2dSprite btn_image = hit.transform.GetComponent<tk2dSprite>();
						btn_image.spriteId = btn_image.GetSpriteIdByName("power_achievements-1");
					}
					else if(hit.transform.name == "btn_leaderBoard")
					{
						tk2dSprite btn_image = hit.transform.GetComponent<tk2dSprite>();
						btn_image.spriteId = btn_image.GetSpriteIdByName("leaderboards-1");
					}
				}
			}
			else if(touch.phase == TouchPhase.Ended || touch.phase == TouchPhase.Canceled)
			{
				Ray ray = Camera.main.ScreenPointToRay(touch.position);
				RaycastHit hit;
				// Any hit restores both Google service buttons, whether or not either was the
				// target.
				if(Physics.Raycast(ray,out hit))
				{
					tk2dSprite btn_image = transform.FindChild("btn_goal_power").FindChild("btn_achievements").GetComponent<tk2dSprite>();
					btn_image.spriteId = btn_image.GetSpriteIdByName("power_achievements");
					
					btn_image = null;
					
					btn_image = transform.FindChild("btn_goal_power").FindChild("btn_leaderBoard").GetComponent<tk2dSprite>();
					btn_image.spriteId = btn_image.GetSpriteIdByName("leaderboards");
					
					btn_image = null;
					
					// While the level-9 energy popup is up, a tap on the overlay closes it and
					// returns btn_energy and the overlay to their normal z.
					if(hit.transform.name == "FB_Black" && energyPopUp)
					{
						if(powerBlackImage != null)
						{
							if(popup != null) Destroy(popup);
							GameObject energy = transform.FindChild("buttons").FindChild("btn_energy").gameObject;
							energy.transform.localPosition = new Vector3(energy.transform.localPosition.x,energy.transform.localPosition.y,0);
							powerBlackImage.transform.localPosition = new Vector3(0,0,-5.3f);
							powerBlackImage.SetActive(false);
							energyPopUp = false;	
						}
					}
					else if(hit.transform.tag == "GUI_Button" && allow_click)
					{
						StartCoroutine(touch_handler(hit.transform.gameObject)); 
					}
				}
			}
		}
		// Escape acts as back only when no play is under way, taps are allowed and s_touch_handler
		// permits back presses.
		if(Input.GetKeyUp(KeyCode.Escape) && play_clicked == false && allow_click && s_touch_handler.allow_backPress)
		{
			StartCoroutine(OnClose(null));
		}
	}
	#endregion update
	
	// power reset blue print
	void reset_data()
	{
		// Baseline values before power_init runs: -1 for most fields and 10 for sticky_power.
		// power_init then writes 0 to the offered powers, and startGamePlay or
		// checkForIntroducedPower set the picked ones.
		scr_CannonMove.magnet_power = -1;
		scr_CannonMove.sticky_power = 10;
		scr_CannonMove.trj_power = -1;
		scr_CannonMove.ghost_power = -1;
		scr_CannonMove.skip_power = -1;
		scr_CannonMove.ttr_power = -1;
	}
	#region load db and call power
	System.Collections.IEnumerator get_data()
	{
		// Shows the level number, waits 0.2 seconds, then loads this level's rows from levelPowers
		// ordered by powerId and calls power_init. Columns 2 to 7 feed the Power constructor in
		// order, so the table's column order must match.
		tk2dTextMesh temp_level = GameObject.Find("level_text").GetComponent<tk2dTextMesh>();
		temp_level.text = "Level "+LevelEditor.EditLevel_ID;
		temp_level.Commit();
		temp_level = null;
		yield return new WaitForSeconds(0.2f);
		// A new list each time, so rows from an earlier level never remain.
		mlist_power = null;
		mlist_power = new List<Power>();
		
		dbcmd = s_mainCamera.dbcon. 	CreateCommand();
		// Example: level 14 gives a query for leveId = 14 ordered by powerId.
		string sql = "select * from levelPowers where leveId = " + current_level + " ORDER BY powerId";
        dbcmd.CommandText = sql;
        reader = dbcmd.ExecuteReader();
        while (reader.Read())
        {
			mlist_power.Add(new Power(reader.GetInt32(2),
                                          reader.GetInt32(3),
                                          reader.GetFloat(4),
                                          reader.GetInt32(5),
                                          reader.GetInt32(6),
										  reader.GetInt32(7)
                                      )
                               );
		}
		reader.Close();
		reader = null;
		dbcmd.Dispose();
		dbcmd = null;
		sql = null;
		power_init();
	}
	
	private void OnGUI()
	{
		if(Application.platform != RuntimePlatform.IPhonePlayer && Application.platform == RuntimePlatform.OSXEditor)
		{
		}
	}
	
	/// <summary>
	/// Paired with the tap sound in touch_handler: after 0.5 seconds allowSound is true again. If
	/// allowSound is already true it does nothing.
	/// </summary>
	IEnumerator soundcheck()
	{
		if(allowSound == false)
		{
			yield return new WaitForSeconds(0.5f);
			allowSound = true;
		}
	
	}
	#endregion load db and call power
	// intro power arrow
	IEnumerator changeAlphatoZero(tk2dSprite arrow)
	{
		// Fades a sprite from opaque to clear in steps of 0.1 every 0.05 seconds, about half a
		// second in all. The alpha is set once more after the loop, so the float steps do not
		// decide the final value.
		arrow.color = new Color(1,1,1,1);
		for(float i=1;i >= 0; i -= 0.1f)
		{
			arrow.color = new Color(1,1,1,i);
			yield return new WaitForSeconds(0.05f);
		}
		arrow.color = new Color(1,1,1,0);
	}
	
	IEnumerator changeAlphaToOne(tk2dSprite arrow)
	{
		// Mirror of changeAlphatoZero: fades a sprite from clear to opaque in the same steps and
		// ends at alpha 1.
		arrow.color = new Color(1,1,1,0);
		for(float i=0;i <= 1; i += 0.1f)
		{
			arrow.color = new Color(1,1,1,i);
			yield return new WaitForSeconds(0.05f);
		}
		arrow.color = new Color(1,1,1,1);
	}
	
	/// <summary>
	/// Scratch references shared by ChangeSpriteId and setVisible.
	/// </summary>
	tk2dSprite tempSprite;
	tk2dSprite tempSpritePowerBg;
	
	/// <summary>
	/// Pick flags set by ChangeSpriteId and, for intro powers, by showPopUp. startGamePlay reads
	/// them when it charges.
	/// </summary>
	bool magnetPower = false;
	bool stickyPower = false;
	bool trajectoryPower = false;
	bool ghostPower = false;
	bool ttbPower = false;
	bool ttrPower = false;

	/// <summary>
	/// Blocks taps while an action runs; most touch_handler branches clear it first. OnEnable,
	/// OnDisable, power_init, FB_OpenCLose and some branches set it back.
	/// </summary>
	private bool allow_click;
	/// <summary>
	/// Set once play, back or home starts leaving the screen. Every touch_handler branch and the
	/// escape check then ignore input until power_init clears it.
	/// </summary>
	private bool play_clicked;
	/// <summary>
	/// Raised when a pick fails for lack of funds. setVisible completes that pick once it sees the
	/// flag.
	/// </summary>
	public static bool changeSpriteAfterPurchase;
	
	#region SpriteChange
	void ChangeSpriteId(Transform hitObject,int tempPowerId)
	{
		// Toggles one power button. done-img means selected, so a tap swaps it back to
		// green-add-btn and clears the pick flag; otherwise the button is selected. tempPowerId
		// indexes mlist_power. Afterwards the top bar shows each balance minus its running total.
		tempSprite = hitObject.gameObject.GetComponent<tk2dSprite>();
		tempSpritePowerBg = hitObject.parent.GetChild(1).GetComponent<tk2dSprite>();
		if(tempSprite.spriteId == tempSprite.GetSpriteIdByName("done-img"))
		{
			tempSprite.spriteId = tempSprite.GetSpriteIdByName("green-add-btn");
			tempSpritePowerBg.spriteId = tempSpritePowerBg.GetSpriteIdByName("boost-bg");
			// Power ids map to flags as 1 trajectoryPower, 2 magnetPower, 3 ttbPower, 4
			// ghostPower, 5 ttrPower and 6 stickyPower.
			if(mlist_power[tempPowerId].power_id == 1)
			{
				trajectoryPower = false;
			}else if(mlist_power[tempPowerId].power_id == 2)
			{
				magnetPower = false;
			}else if(mlist_power[tempPowerId].power_id == 3)
			{
				ttbPower = false;
			}else if(mlist_power[tempPowerId].power_id == 4)
			{
				ghostPower = false;
			}else if(mlist_power[tempPowerId].power_id == 5)
			{
				ttrPower = false;
			}else if(mlist_power[tempPowerId].power_id == 6)
			{
				stickyPower = false;
			}
			
			// Unselecting the intro power blocks play again, but only while play is enabled, so
			// repeated toggles do not restart the fades.
			if(mlist_power[tempPowerId].power_id == introducePowerId  && GameObject.Find("btn_play").transform.collider.enabled)
			{
				GameObject.Find("btn_play").GetComponent<tk2dSprite>().color = new Color(1,1,1,0.4f);
				GameObject.Find("btn_play").GetComponent<BoxCollider>().collider.enabled = false;
				
				iTween.Stop(GameObject.Find("arrowOnPlay"));
				transform.FindChild("mainContainer").FindChild("arrowOnPlay").gameObject.SetActive(false);
				tk2dSprite arrow = transform.FindChild("mainContainer").FindChild("arrowOnPlay").GetComponent<tk2dSprite>();
				StartCoroutine(changeAlphatoZero(arrow));
				arrow = null;

				if(GameObject.Find("0_energy_popup(Clone)0") != null)
				{
					tk2dSprite sprite0 = GameObject.Find("0_energy_popup(Clone)0").transform.FindChild("sprite").FindChild("redArrow").GetComponent<tk2dSprite>();
					StartCoroutine(changeAlphaToOne(sprite0));
					sprite0 = null;
				}
			}
		}else
		{
			tempSprite.spriteId = tempSprite.GetSpriteIdByName("done-img");
			tempSpritePowerBg.spriteId = tempSpritePowerBg.GetSpriteIdByName("power-1");
			if(mlist_power[tempPowerId].power_id == 1)
			{
				trajectoryPower = true;
			}else if(mlist_power[tempPowerId].power_id == 2)
			{
				magnetPower = true;
			}else if(mlist_power[tempPowerId].power_id == 3)
			{
				ttbPower = true;
			}else if(mlist_power[tempPowerId].power_id == 4)
			{
				ghostPower = true;
			}else if(mlist_power[tempPowerId].power_id == 5)
			{
				ttrPower = true;
			}else if(mlist_power[tempPowerId].power_id == 6)
			{
				stickyPower = true;
			}
			// Selecting the intro power while play is blocked unblocks it, fades the popup arrow
			// out and brings back the bobbing play arrow.
			if(mlist_power[tempPowerId].power_id == introducePowerId && GameObject.Find("btn_play").transform.collider.enabled == false)
			{
				GameObject.Find("btn_play").GetComponent<tk2dSprite>().color = new Color(1,1,1,1);
				GameObject.Find("btn_play").GetComponent<BoxCollider>().collider.enabled = true;
				if(GameObject.Find("0_energy_popup(Clone)0") != null)
				{
					tk2dSprite sprite0 = GameObject.Find("0_energy_popup(Clone)0").transform.FindChild("sprite").FindChild("redArrow").GetComponent<tk2dSprite>();
					StartCoroutine(changeAlphatoZero(sprite0));
					sprite0 = null;
				}

				transform.FindChild("mainContainer").FindChild("arrowOnPlay").gameObject.SetActive(true);
				tk2dSprite arrow = transform.FindChild("mainContainer").FindChild("arrowOnPlay").GetComponent<tk2dSprite>();
				StartCoroutine(changeAlphaToOne(arrow));
				arrow = null;
				transform.FindChild("mainContainer").FindChild("arrowOnPlay").localPosition = new Vector3(-2.84f,-3.5f,-2.8f);
				iTween.MoveBy(GameObject.Find("arrowOnPlay"),iTween.Hash("x",-0.4f,"time",0.8f,"looptype","pingpong","easeType","linear"));
			}
		}
		GameObject toptotalcoin = transform.FindChild("buttons").FindChild("btn_coins").gameObject;
		GameObject toptotalgem = transform.FindChild("buttons").FindChild("btn_gems").gameObject;
		tk2dTextMesh TopTotalCoin = toptotalcoin.transform.FindChild("text_coins").GetComponent<tk2dTextMesh>();
		tk2dTextMesh TopTotalGem = toptotalgem.transform.FindChild("text_gems").GetComponent<tk2dTextMesh>();
		// Example: Coins 500 and totalCoins 200 show 300.
		TopTotalCoin.text = (s_mainCamera.Coins - totalCoins).ToString("#,###0");
		TopTotalCoin.Commit();
		TopTotalGem.text = (s_mainCamera.Gems - totalGems).ToString("#,###0");
		TopTotalGem.Commit();
		toptotalcoin = null;
		toptotalgem = null;
		TopTotalCoin = null;
		TopTotalGem = null;
	}
	#endregion SpriteChange
	
	void checkForIntroducedPower()
	{
		// Writes the scr_CannonMove values for the free intro power. It runs after the charging
		// blocks in startGamePlay, so these values replace any set there. A level-8 player who
		// also bought coin powers gets trj_power -2 from the coin block and then -3 here.
		if(introducePowerId == 1)
		{
			scr_CannonMove.trj_power = -3;
		}else if(introducePowerId == 2)
		{
			scr_CannonMove.magnet_power = -3;
		}else if(introducePowerId == 4)
		{
			// Ids 4 and 5 set the power field to 1 and a separate flurry_ field to -3.
			scr_CannonMove.ghost_power = 1;
			scr_CannonMove.flurry_Ghost =-3;
		}else if(introducePowerId == 5)
		{
			scr_CannonMove.ttr_power = 1;
			scr_CannonMove.flurry_TTR = -3;
		}else if(introducePowerId == 6)
		{
			scr_CannonMove.sticky_power = -3;
		}else if(introducePowerId == 7)
		{
			scr_CannonMove.skip_power = 1;
		}
	}
	/// <summary>
	/// Id of the free power offered on this level, set by showPopUp at levels 8, 14, 32 and 40 and
	/// cleared by resetAllValue; 0 means none.
	/// </summary>
	private int introducePowerId = 0;
	/// <summary>
	/// Slot number of the intro power, or 0 when there is none.
	/// </summary>
	private int powerContainer = 0;
	
	int totalPurchasedCoins = 0, totalPurchasedGems = 0;
	
	//****************gameplay touch call to gameplay screen *****************
	#region StarGamePlay
	IEnumerator startGamePlay()
	{
		// Runs after the play tap. It charges coins and gems, applies the picked powers, spends
		// energy and updates goals. Then it either shows the free-power bonus popup or starts the
		// level for the current game_mode, and finally resets the screen.
		int powerCount = 0;
		// The coin charge is saved to TotalCoins and added to coinsSpend. The flags are not split
		// by unit, so this block applies every pick, coin or gem, when any coin cost exists.
		if(totalCoins > 0)
		{
			s_mainCamera.Coins -= totalCoins;
			PlayerPrefs.SetFloat("TotalCoins",s_mainCamera.Coins);
			int totalCoinSpend = PlayerPrefs.GetInt("coinsSpend",0);
			// totalCoins must hold a whole number here, since its text form is parsed as an int.
			PlayerPrefs.SetInt("coinsSpend",totalCoinSpend + int.Parse(totalCoins.ToString()));
			Camera.main.SendMessage("spendCoins",(int)totalCoins);
			if(magnetPower)
			{
				SocialHandler.FLURRYHALPER("Power Boosts","01_Boost_Selected_Boost_Screen","Magnet");
				scr_CannonMove.magnet_power = -2;
				powerCount += 1;
			}
			if(stickyPower)
			{
				SocialHandler.FLURRYHALPER("Power Boosts","01_Boost_Selected_Boost_Screen","Sticky");
				scr_CannonMove.sticky_power = -2;
				powerCount += 1;
			}
			if(ghostPower)
			{
				SocialHandler.FLURRYHALPER("Power Boosts","01_Boost_Selected_Boost_Screen","Ghost");
				scr_CannonMove.ghost_power = 1;
				powerCount += 1;
			}
			if(trajectoryPower)
			{
				SocialHandler.FLURRYHALPER("Power Boosts","01_Boost_Selected_Boost_Screen","Trajectory");
				scr_CannonMove.trj_power = -2;
				powerCount += 1;
			}
			if(ttrPower)
			{
				SocialHandler.FLURRYHALPER("Power Boosts","01_Boost_Selected_Boost_Screen","Tap To Remove");
				scr_CannonMove.ttr_power = 1;
				powerCount += 1;
			}
		}
		if(totalGems > 0)
		{
			s_mainCamera.Gems -= totalGems;
			PlayerPrefs.SetFloat("TotalGems",s_mainCamera.Gems);
			int totalGemSpend = PlayerPrefs.GetInt("gemsSpend",0);
			PlayerPrefs.SetInt("gemsSpend",totalGemSpend + int.Parse(totalGems.ToString()));
			// The spend is also reported to the camera's spendGems handler, which takes an int.
			Camera.main.SendMessage("spendGems",(int)totalGems);
			// When coins were charged too, the coins branch has already applied and counted the
			// selected powers.
			if(magnetPower && totalCoins <= 0)
			{
				SocialHandler.FLURRYHALPER("Power Boosts","01_Boost_Selected_Boost_Screen","Magnet");
				scr_CannonMove.magnet_power = -2;
				powerCount += 1;
			}
			if(stickyPower && totalCoins <= 0)
			{
				SocialHandler.FLURRYHALPER("Power Boosts","01_Boost_Selected_Boost_Screen","Sticky");
				scr_CannonMove.sticky_power = -2;
				powerCount += 1;
			}
			if(ghostPower && totalCoins <= 0)
			{
				SocialHandler.FLURRYHALPER("Power Boosts","01_Boost_Selected_Boost_Screen","Ghost");
				scr_CannonMove.ghost_power = 1;
				powerCount += 1;
			}
			if(trajectoryPower && totalCoins <= 0)
			{
				SocialHandler.FLURRYHALPER("Power Boosts","01_Boost_Selected_Boost_Screen","Trajectory");
				scr_CannonMove.trj_power = -2;
				powerCount += 1;
			}
			if(ttrPower && totalCoins <= 0)
			{
				SocialHandler.FLURRYHALPER("Power Boosts","01_Boost_Selected_Boost_Screen","Tap To Remove");
				scr_CannonMove.ttr_power = 1;
				powerCount += 1;
			}
		}
		// Runs after both charging blocks, so the intro power's values win.
		if(introducePowerId != 0)
		{
			checkForIntroducedPower();
		}
		
		// Nothing is deducted at 0 energy, and energy only drops from level 9 on. When energy now
		// equals FullEnergy - 1, ReadSavedTime is called; with FullEnergy 5 that is a drop from 5
		// to 4.
		if(s_mainCamera.energy > 0)
		{
			if(int.Parse(LevelEditor.EditLevel_ID) >= 9)
			{
				s_mainCamera.energy -= 1;
				// Energy deduction ------------------
				PlayerPrefs.SetInt("TotalEnergy",s_mainCamera.energy);
				
				
			}
			
			if(s_mainCamera.energy == s_mainCamera.FullEnergy -1)
			{
				s_mainCamera.ReadSavedTime();	
			}	
			
			        
			// Energy goals count only when reduce_energy is 1 and the level is 9 or more. Each
			// unfinished energyuse20 or energyuse50 goal with status 0 gains 1. The first goal to
			// reach its limit is reported by list index and the loop stops, so goals after it are
			// not counted this play.
			if(PlayerPrefs.GetInt("reduce_energy",0) == 1 &&  int.Parse(LevelEditor.EditLevel_ID) >= 9)
			{
				if(s_mainCamera.mlist_notCompletedGoals != null)
					foreach(goals G in s_mainCamera.mlist_notCompletedGoals)
					{
						if((G.shortName == "energyuse20" && G.currentValue < G.limit ))
						{
							if(G.status == 0)
							{
								G.currentValue = G.currentValue+1;
								if(G.currentValue >= G.limit)
								{
									Camera.main.SendMessage("goal_Complete",s_mainCamera.mlist_notCompletedGoals.IndexOf(G));
									break;
								}
							}
						}
						else if((G.shortName == "energyuse50" && G.currentValue < G.limit))
						{
							if(G.status == 0)
							{
								G.currentValue = G.currentValue+1;
								if(G.currentValue >= G.limit)
								{
									Camera.main.SendMessage("goal_Complete",s_mainCamera.mlist_notCompletedGoals.IndexOf(G));
									break;
								}
							}
						}
					}
			}
		}
		// Marks that the coin and gem balances changed.
		PlayerPrefs.SetInt("UpdateCoinsGems",1);
		LevelEditor.EditLevel_ID = current_level.ToString();
		// powerCount reaches 5 only when all five charged flags were set: magnet, sticky, ghost,
		// trajectory and ttr. Then the first open selectAllPower goal with status 0 is completed
		// at once.
		if(powerCount == 5 && s_mainCamera.mlist_notCompletedGoals != null)
		{
			foreach(goals G in s_mainCamera.mlist_notCompletedGoals)
			{
				if(G.shortName == "selectAllPower" && G.currentValue < G.limit)
				{
					if(G.status == 0)
					{
						G.currentValue = G.limit;
						Camera.main.SendMessage("goal_Complete",s_mainCamera.mlist_notCompletedGoals.IndexOf(G));
						break;
					}
				}
			}
		}
		// The popup shrinks for 0.3 seconds before it is destroyed.
		if(popup != null)
		{
			iTween.ScaleTo(popup,iTween.Hash("x",0,"y",0,"easeType","easeInBack","time",0.3f));
			yield return new WaitForSeconds(0.3f);
			Destroy(popup);
			yield return new WaitForSeconds(0.2f);
		}
		
		// A pending free power in game_mode 1 replaces the normal start. This screen closes and
		// powerUnlocked opens with its script swapped for k_BonusPopupScreenScript; the flag is
		// cleared so the popup shows once.
		if(PlayerPrefs.GetInt("gotFreePower",0) == 1 && scr_MC_Play.game_mode == 1)
		{
			Resources.UnloadUnusedAssets();
			s_touch_handler.closePopupTime = 0.3f;
			s_touch_handler.openPopupTime = 0.3f;
			Camera.main.SendMessage("ClosePopUps",transform.gameObject);
			PlayerPrefs.SetInt("gotFreePower",0);
			yield return new WaitForSeconds(0.3f);
			GameObject bonus = (GameObject)Instantiate(Resources.Load("prefab/powerUnlocked"));
			Destroy(bonus.GetComponent<s_newPowerUnlocked>());
			bonus.AddComponent<k_BonusPopupScreenScript>();
			s_touch_handler.openPopupTime = 0.3f;
			Camera.main.SendMessage("OpenPopUps",bonus);
			bonus = null;	
			
		}
		else
		{
			// The intro power's unlocked key is set to 2, and the choice is reported for the
			// matching level.
			if(introducePowerId != 0)
			{
				PlayerPrefs.SetInt("power_"+introducePowerId+"_unlocked", 2);
				if(int.Parse(LevelEditor.EditLevel_ID) == 8)
				{
					SocialHandler.FLURRYHALPER("Free_Power_Boost_Instruction_Screen", "01_Trajectory_Boost_Inst_Level_8", "Boost Selected");
				}
				else if(int.Parse(LevelEditor.EditLevel_ID) == 14)
				{
					SocialHandler.FLURRYHALPER("Free_Power_Boost_Instruction_Screen", "02_Magnet_Boost_Inst_Level_14", "Boost Selected");
				}
				else if(int.Parse(LevelEditor.EditLevel_ID) == 24)
				{
					SocialHandler.FLURRYHALPER("Free_Power_Boost_Instruction_Screen", "04_TrippleBlast_Boost_Inst_Level_24", "Boost Selected");
				}
				else if(int.Parse(LevelEditor.EditLevel_ID) == 32)
				{
					SocialHandler.FLURRYHALPER("Free_Power_Boost_Instruction_Screen", "05_Ghost_Boost_Inst_Level_32", "Boost Selected");
				}
				else if(int.Parse(LevelEditor.EditLevel_ID) == 40)
				{
					SocialHandler.FLURRYHALPER("Free_Power_Boost_Instruction_Screen", "06_TapToRemove_Boost_Inst_Level_40", "Boost Selected");
				}
			}
			// At level 20 with power_6_unlocked at 1, skip_power is set to 1.
			if(int.Parse(LevelEditor.EditLevel_ID) == 20  && PlayerPrefs.GetInt("power_6_unlocked",0) == 1)
			{
				scr_CannonMove.skip_power = 1;
			}
			
			// An intro overlay that is still shown is removed, and play, back and the intro slot
			// go back to their normal z.
			if(powerBlackImage != null)
			{
				GameObject playBtn = transform.FindChild("mainContainer").FindChild("btn_play").gameObject;
				playBtn.transform.localPosition = new Vector3(playBtn.transform.localPosition.x,playBtn.transform.localPosition.y,-1);
				
				if(GameObject.Find("0_energy_popup(Clone)0") != null)
				{
					tk2dSprite sprite0 = GameObject.Find("0_energy_popup(Clone)0").transform.FindChild("sprite").FindChild("redArrow").GetComponent<tk2dSprite>();
					StartCoroutine(changeAlphaToOne(sprite0));
					sprite0 = null;
				}
				iTween.Stop(transform.FindChild("mainContainer").FindChild("arrowOnPlay").gameObject);
				transform.FindChild("mainContainer").FindChild("arrowOnPlay").gameObject.SetActive(false);
				tk2dSprite arrow = transform.FindChild("mainContainer").FindChild("arrowOnPlay").GetComponent<tk2dSprite>();
				StartCoroutine(changeAlphatoZero(arrow));
				arrow = null;
				GameObject BackButton = transform.FindChild("mainContainer").FindChild("btn_back_power").gameObject;
				BackButton.transform.localPosition = new Vector3(BackButton.transform.localPosition.x,BackButton.transform.localPosition.y,-1);
				BackButton = null;
				if(powerContainer != 0)
				{
					Vector3 findPos = GameObject.Find("power_"+powerContainer).transform.localPosition;
					GameObject.Find("power_"+powerContainer).transform.localPosition = new Vector3(findPos.x,findPos.y,0);
				}
				powerBlackImage.transform.localPosition = new Vector3(0,0,-5.3f);
				powerBlackImage.SetActive(false);
				powerBlackImage = null;
				powerContainer = 0;
			}
			GameObject menu = GameObject.Find("menu");
			
			// Menu mode: every other menu child is hidden and the main gameplay prefab is created
			// if absent. After 0.5 seconds the camera is told to set up the level, start gameplay
			// and set backgrounds, in that order.
			if(scr_MC_Play.game_mode == 0)
			{
				for(int i = 0;i <= menu.transform.childCount-1;i++)
				{
					if(menu.transform.GetChild(i).name != transform.name){
					menu.transform.GetChild(i).gameObject.SetActiveRecursively(false);}
				}
				if(GameObject.Find("main") == null)
				{
					GameObject main = (GameObject)Instantiate(Resources.Load("main"));
					main.name = "main";
				}
				yield return new WaitForSeconds(0.5f);
				GameObject.Find("main").transform.FindChild("gameplay_top").gameObject.SetActiveRecursively(true);
				Camera.main.SendMessage("SetupLevel");
				Camera.main.SendMessage("init_gameplay");
				Camera.main.SendMessage("setBackGrounds");
				yield return new WaitForSeconds(0.2f);
				// && binds tighter than ||, so the short 0.3 close time applies when there is an
				// intro power, or at level 20 with power_6_unlocked at 1; otherwise it is 0.5.
				if(introducePowerId > 0 || LevelEditor.EditLevel_ID == "20" && PlayerPrefs.GetInt("power_6_unlocked",0) == 1){
				s_touch_handler.closePopupTime = 0.3f;}else{
				s_touch_handler.closePopupTime = 0.5f;}
				Resources.UnloadUnusedAssets();
				Camera.main.SendMessage("ClosePopUps",transform.gameObject);
				menu.SetActive(true);
				if(s_SettingScreen.music_status == 1)
				{
					menu.audio.clip = (AudioClip)Resources.Load("GameplayBG-ZR");
					menu.audio.enabled = true;
				}
				scr_MC_Play.Pause_active = 0;
				s_menu_scroll.do_click = 2;
				Camera.main.SendMessage("scoreTimer",SendMessageOptions.RequireReceiver);
			}
			else if(scr_MC_Play.game_mode == 1)
			{
				// Game_mode 1 sends SetupLevel and setBackGrounds but not init_gameplay. It sets
				// do_click to 3, which onstartUp turns back to 2.
				s_menu_scroll.do_click = 3;
				scr_MC_Play.Pause_active = 0;
				Camera.main.SendMessage("SetupLevel");
				Camera.main.SendMessage("setBackGrounds");
				yield return new WaitForSeconds(0.2f);
				menu.SetActive(true);
				if(s_SettingScreen.music_status == 1)
				{
					menu.audio.clip = (AudioClip)Resources.Load("GameplayBG-ZR");
					menu.audio.enabled = true;
					menu.audio.Play();
				}
				if(introducePowerId > 0 ||int.Parse(LevelEditor.EditLevel_ID) == 20  && PlayerPrefs.GetInt("power_6_unlocked",0) == 1)
				{
				s_touch_handler.closePopupTime = 0.3f;
				} else {
				s_touch_handler.closePopupTime = 0.5f;
				}		
				Resources.UnloadUnusedAssets();
				Camera.main.SendMessage("ClosePopUps",transform.gameObject);
				Camera.main.SendMessage("scoreTimer",SendMessageOptions.RequireReceiver);
			}
		// The retry count is raised in both modes, but not on the bonus-popup path.
		updateRetryCount();
		}
		// resetAllValue waits 0.3 seconds, so the close animation starts before the buttons are
		// moved back.
		yield return new WaitForSeconds(0.3f);
		resetAllValue();
	}
	
	void updateRetryCount()
	{
		// Adds 1 to levelInfo.totalRetry for the current level, so 3 becomes 4. A missing row
		// means no change, and any exception is swallowed.
		try{
			dbcmd = s_mainCamera.dbcon.CreateCommand();
			string sql = "SELECT totalRetry FROM levelInfo WHERE id = "+int.Parse(LevelEditor.EditLevel_ID)+"";
			dbcmd.CommandText = sql;
	        reader = dbcmd.ExecuteReader();
	        while (reader.Read())
	        {
				System.Data.IDbCommand dbcmd_save = s_mainCamera.dbcon.CreateCommand();
				string sql_save = "UPDATE levelInfo set totalRetry = "+(reader.GetInt32(0)+1)+" WHERE id = "+int.Parse(LevelEditor.EditLevel_ID);
		        dbcmd_save.CommandText = sql_save;
				// This runs the update and disposes the command for each matching row.
				dbcmd_save.ExecuteNonQuery();
				dbcmd_save.Dispose();
				dbcmd_save = null;
				sql_save = null;
			}
			dbcmd.Dispose();
			dbcmd = null;
			sql = null;
	        reader.Close();
			reader = null;
		}
		catch{}	
	}
	#endregion StarGamePlay
	
	//*************************** Back Button click function ************************
	#region OnClose
	IEnumerator OnClose(GameObject Btn)
	{
		// Back action; escape also uses it, with Btn null. It reports a declined intro power and
		// restores play and any overlay. Then it takes one of three routes: to the goal screen
		// when opened from it, back to the level list in menu mode, or out of gameplay to the
		// level list in game_mode 1. Any popup is destroyed at the end.
		if(popup != null)
		{
			iTween.ScaleTo(popup,iTween.Hash("x",0,"y",0,"easeType","easeInBack","time",0.3f));
		}
		// Reports, for the matching level, that the free power was not selected.
		if(introducePowerId != 0)
		{
			if(int.Parse(LevelEditor.EditLevel_ID) == 8)
			{
				SocialHandler.FLURRYHALPER("Free_Power_Boost_Instruction_Screen", "01_Trajectory_Boost_Inst_Level_8", "Boost NOT Selected");	
			}
			else if(int.Parse(LevelEditor.EditLevel_ID) == 14)
			{
				SocialHandler.FLURRYHALPER("Free_Power_Boost_Instruction_Screen", "02_Magnet_Boost_Inst_Level_14", "Boost NOT Selected");
			}
			else if(int.Parse(LevelEditor.EditLevel_ID) == 24)
			{
				SocialHandler.FLURRYHALPER("Free_Power_Boost_Instruction_Screen", "04_TrippleBlast_Boost_Inst_Level_24", "Boost NOT Selected");
			}
			else if(int.Parse(LevelEditor.EditLevel_ID) == 32)
			{
				SocialHandler.FLURRYHALPER("Free_Power_Boost_Instruction_Screen", "05_Ghost_Boost_Inst_Level_32", "Boost NOT Selected");
			}
			else if(int.Parse(LevelEditor.EditLevel_ID) == 40)
			{
				SocialHandler.FLURRYHALPER("Free_Power_Boost_Instruction_Screen", "06_TapToRemove_Boost_Inst_Level_40", "Boost NOT Selected");
			}
		}
		GameObject playButton = GameObject.Find("mainContainer").transform.FindChild("btn_play").gameObject;
		playButton.GetComponent<tk2dSprite>().color = new Color(1,1,1,1);
		playButton.GetComponent<BoxCollider>().collider.enabled = true;
		if(powerBlackImage != null)
		{
			GameObject playBtn = transform.FindChild("mainContainer").FindChild("btn_play").gameObject;
			playBtn.transform.localPosition = new Vector3(playBtn.transform.localPosition.x,playBtn.transform.localPosition.y,-1);
			
			GameObject BackButton = transform.FindChild("mainContainer").FindChild("btn_back_power").gameObject;
			BackButton.transform.localPosition = new Vector3(BackButton.transform.localPosition.x,BackButton.transform.localPosition.y,-1);
			BackButton = null;
			if(powerContainer != 0)
			{
				Vector3 findPos = GameObject.Find("power_"+powerContainer).transform.localPosition;
				GameObject.Find("power_"+powerContainer).transform.localPosition = new Vector3(findPos.x,findPos.y,0);
			}
			powerBlackImage.transform.localPosition = new Vector3(0,0,-5.3f);
			powerBlackImage.SetActive(false);
			powerBlackImage = null;
			powerContainer = 0;
		}
		
		// ScreenCalled is cleared when main_screen is inactive, so the goal-screen route below
		// needs main_screen active.
		if(GameObject.Find("menu").transform.FindChild("main_screen").gameObject.activeSelf == false)
		{
			Scroller.ScreenCalled = string.Empty;
		}
		// Opened from the goal screen: this screen closes and a new goalScreen prefab opens 0.3
		// seconds later.
		if(Scroller.ScreenCalled == "powerScreen")
		{
			play_clicked = true;	
			s_menu_scroll.do_click = 2;
			Scroller.ScreenCalled = string.Empty;
			if(Btn != null)
				iTween.PunchScale(Btn,iTween.Hash("x",0.8f,"y",-0.8f,"easeType","linear","time",1f));
			yield return new WaitForSeconds(0.5f);
 			s_touch_handler.closePopupTime = 0.3f;
			Camera.main.SendMessage("ClosePopUps",transform.gameObject);
			yield return new WaitForSeconds(0.3f);
			s_touch_handler.openPopupTime = 0.3f;
			GameObject goalScreen = (GameObject)Instantiate(Resources.Load("prefab/goalScreen"));
			Camera.main.SendMessage("OpenPopUps",goalScreen);
			goalScreen = null;
		}
		else if(scr_MC_Play.game_mode == 0)
		{
			play_clicked = true;
			s_menu_scroll.do_click = 2;
			if(Btn != null)
				iTween.PunchScale(Btn,iTween.Hash("x",0.8f,"y",-0.8f,"easeType","linear","time",1f));
			yield return new WaitForSeconds(0.5f);
			// Menu music is reloaded only if another clip is set, then it is enabled and played.
			if(scr_MC_Play.game_mode == 0 && s_SettingScreen.music_status == 1)
			{
				if(GameObject.Find("menu").audio.clip.name != "MainScreenBG")
					GameObject.Find("menu").audio.clip = (AudioClip)Resources.Load("MainScreenBG");
				GameObject.Find("menu").audio.enabled = true;
				GameObject.Find("menu").audio.Play();
			}
			s_level_lock.level_flag = true;
		 	levelPower_Active = false;
			s_menu_scroll.pop_up_Flag = false;
			GameObject.Find("menu").transform.FindChild("buttons").gameObject.SetActiveRecursively(true);
			GameObject.Find("menu").transform.FindChild("btn_energy").gameObject.SetActiveRecursively(true);
			GameObject levelScreen = GameObject.Find("menu").transform.FindChild("level_screen").gameObject;
			s_touch_handler.closePopupTime = 0.5f;
			Camera.main.SendMessage("update_Data");
			Camera.main.SendMessage("ClosePopUps",transform.gameObject);
			// do_click ends at 0 so the level list takes taps again.
			s_menu_scroll.do_click = 0;
			levelScreen.transform.FindChild("level_select").GetComponent<s_level>().enabled = true;
			levelScreen.transform.FindChild("level_select").FindChild("level_container").GetComponent<s_level_lock>().enabled = true;
			
			resetAllValue();
		}
		else if(scr_MC_Play.game_mode == 1)
		{
			play_clicked = true;
			s_menu_scroll.do_click = 3;
			s_goal.goal_active = false;
			if(Btn != null)
				iTween.PunchScale(Btn,iTween.Hash("x",0.8f,"y",-0.8f,"easeType","linear","time",1f));
			yield return new WaitForSeconds(0.5f);
			// With a free power pending, FreeRetryTime stores the current time in DateTime binary
			// form.
			if(PlayerPrefs.GetInt("gotFreePower") == 1)
			{
				PlayerPrefs.SetString("FreeRetryTime" ,System.DateTime.Now.ToBinary().ToString());
			}
			levelPower_Active = false;
			// The episode number is the level over 20, rounded up: level 20 gives 1 and level 21
			// gives 2.
			s_menu.episod_no = Mathf.CeilToInt(float.Parse(LevelEditor.EditLevel_ID)/20);
			s_touch_handler.closePopupTime = 0.5f;
			Camera.main.SendMessage("ClosePopUps",transform.gameObject);
			scr_MC_Play.game_mode = 0;
			// All of gameplay_top's children are deactivated, but the object itself stays active.
			GameObject gameplay_top = GameObject.Find("gameplay_top");
			gameplay_top.SetActiveRecursively(false);
			gameplay_top.active = true;
			s_level_lock.level_flag = true;
			
			GameObject menu = GameObject.Find("menu");
			menu.transform.FindChild("buttons").gameObject.SetActiveRecursively(true);
			menu.transform.FindChild("btn_energy").gameObject.SetActiveRecursively(true);
			GameObject level_Screen = menu.transform.FindChild("level_screen").gameObject;
			level_Screen.SetActiveRecursively(true);
			s_menu_scroll.pop_up_Flag = false;
			s_menu_scroll.do_click = 0;
			level_Screen.transform.FindChild("level_select").GetComponent<s_level>().enabled = true;
			level_Screen.transform.FindChild("level_select").FindChild("level_container").GetComponent<s_level_lock>().enabled = true;
			resetAllValue();
			
			level_Screen = null;
			menu = null;
			gameplay_top = null;
		}
		if(popup != null)
		{
			Destroy(popup);
		}
	}
	#endregion OnClose

	//*************set voltage text *********** //
	IEnumerator SetTimer()
	{
		// Shows energy and, while it is below full, refreshes the countdown every second with no
		// end. Unity stops the coroutine when the object is deactivated, and OnEnable starts a new
		// one. The clamp after the loop runs only when the timer started at or above full.
		tk2dTextMesh temp_energy = transform.FindChild("buttons").FindChild("btn_energy").FindChild("text_energy").GetComponent<tk2dTextMesh>();
		temp_energy.text = s_mainCamera.energy.ToString() ;
		temp_energy.Commit();
		tk2dTextMesh temp_energy_time = transform.FindChild("buttons").FindChild("btn_energy").FindChild("text_energy_time").GetComponent<tk2dTextMesh>();
		string txtDisplayTime;
		
		if(s_mainCamera.energy < s_mainCamera.FullEnergy)
		{
			while(true)
			{
				yield return new WaitForSeconds(1.0f);
				// StartTime seconds shown as minutes and seconds: 125 gives 02:05.
				txtDisplayTime = string.Format("{0:00}:{1:00}",((int)s_mainCamera.StartTime)/60,((int)s_mainCamera.StartTime)%60);
				if(s_mainCamera.energy == s_mainCamera.FullEnergy)
				{
					temp_energy_time.text = "";
					temp_energy_time.Commit();
				}
				else
				{
					temp_energy_time.text = "+1 in "+txtDisplayTime;
					temp_energy_time.Commit();
				}
				temp_energy.text = s_mainCamera.energy.ToString() ;
				temp_energy.Commit();
			}
		}
		if(s_mainCamera.energy >= s_mainCamera.FullEnergy)
		{			
			// Energy above full is clamped to FullEnergy and saved.
			s_mainCamera.energy = s_mainCamera.FullEnergy;
			PlayerPrefs.SetInt("TotalEnergy",s_mainCamera.energy);
			temp_energy_time.text = "";
			temp_energy_time.Commit();
		}
		temp_energy_time = null;
		txtDisplayTime = null;
		temp_energy = null;
	}
	//-------------------------------------------
	
	private void showData()
	{
		// Fills the top bar from the saved balances minus the running totals and styles the energy
		// button by level. Then it sets the menu's do_click and pop_up_Flag for the mode.
		allow_click = true;
		GameObject TopTotalCoin  = transform.FindChild("buttons").FindChild("btn_coins").gameObject;
		GameObject TopTotalGem = transform.FindChild("buttons").FindChild("btn_gems").gameObject;
		GameObject TopTotalEnergy = transform.FindChild("buttons").FindChild("btn_energy").gameObject;
		tk2dTextMesh Coin = TopTotalCoin.transform.FindChild("text_coins").GetComponent<tk2dTextMesh>();
		tk2dTextMesh Gem = TopTotalGem.transform.FindChild("text_gems").GetComponent<tk2dTextMesh>();
		tk2dTextMesh Energy = TopTotalEnergy.transform.FindChild("text_energy").GetComponent<tk2dTextMesh>();
		Coin.text = (s_mainCamera.Coins - totalCoins).ToString("#,###0");
		Coin.Commit();
		Gem.text = (s_mainCamera.Gems - totalGems).ToString("#,###0");
		Gem.Commit();
		Energy.text = s_mainCamera.energy.ToString("#,###0");
		Energy.Commit();
		tk2dSprite btn_image = TopTotalEnergy.GetComponent<tk2dSprite>();
		tk2dSprite btn_plus = TopTotalEnergy.transform.FindChild("plus_energy").GetComponent<tk2dSprite>();
		tk2dTextMesh energyTime = TopTotalEnergy.transform.FindChild("text_energy_time").GetComponent<tk2dTextMesh>();
		// Energy of 2 or less uses energy-bg-2; more uses energy-bg-1. The plus sprite is
		// add-btn-1 below full and add-btn at full, where the timer text is also cleared. With
		// FullEnergy 5: 2 gives energy-bg-2, 4 gives energy-bg-1 with add-btn-1, and 5 gives
		// add-btn.
		if(s_mainCamera.energy <= 2)
		{
			btn_image.spriteId = btn_image.GetSpriteIdByName("energy-bg-2");
			btn_plus.spriteId = btn_plus.GetSpriteIdByName("add-btn-1");
		}
		else
		{
			if(s_mainCamera.energy <= s_mainCamera.FullEnergy -1)
			{
				btn_plus.spriteId = btn_plus.GetSpriteIdByName("add-btn-1");
			}
			if(s_mainCamera.energy == s_mainCamera.FullEnergy)
			{
				btn_plus.spriteId = btn_plus.GetSpriteIdByName("add-btn");
				energyTime.text = "";
				energyTime.Commit();
			}
			btn_image.spriteId = btn_image.GetSpriteIdByName("energy-bg-1");
		}
		
		TopTotalCoin = null;
		TopTotalGem = null;
		TopTotalEnergy = null;
		btn_image = null;
		btn_plus = null;
		energyTime = null;
		Coin = null;
		Gem = null;
		Energy = null;
		if(scr_MC_Play.game_mode == 0)
		{
			s_menu_scroll.do_click  = 0;
			s_menu_scroll.pop_up_Flag = true;
		}
		else if(scr_MC_Play.game_mode == 1)
		{
			s_menu_scroll.do_click  = 2;
		}
	}
	
	//******popup open up for energy level and power *******
	#region show popup for energy level
	IEnumerator showPopUp()
	{
		// Chooses the popup for the level. At level 9 while reduce_energy is still 0 it shows the
		// energy popup over the overlay. Levels 8, 14, 32 and 40 set introducePowerId, mark the
		// power unlocked, preselect its flag and show the instruction popup. Work before the first
		// yield runs inside power_init.
		if(PlayerPrefs.GetInt("reduce_energy",0) == 0 &&  int.Parse(LevelEditor.EditLevel_ID) == 9)
		{
			yield return new WaitForSeconds(0.3f);
			
			// energyPopUp lets a tap on the overlay close this popup in Update.
			energyPopUp = true;
			popup = PoolManager.Spawn("0_energy_popup");
			popup.AddComponent<s_powerInstructions>();
			iTween.ScaleFrom(popup,iTween.Hash("x",0,"y",0,"time",0.3f,"easeType","easeOutBack"));
			powerBlackImage = GameObject.Find("otherScreen").transform.FindChild("FB_Black").gameObject;
			powerBlackImage.SetActive(true);
			powerBlackImage.transform.localPosition = new Vector3(0,0,-7.5f);
			powerBlackImage.renderer.material.color = new Color(1,1,1,0.8f);
			GameObject energyButton = transform.FindChild("buttons").FindChild("btn_energy").gameObject;
			energyButton.transform.localPosition = new Vector3(energyButton.transform.localPosition.x,energyButton.transform.localPosition.y,-2.3f);
			energyButton = null;
		}
		else if(int.Parse(LevelEditor.EditLevel_ID) == 8)
		{
			// Set before the yield, so power_init's slot loop already sees it.
			introducePowerId = 1;
			PlayerPrefs.SetInt("power_1_unlocked",1);
			yield return new WaitForSeconds(0.3f);
			trajectoryPower = true;
			popup = PoolManager.Spawn("0_energy_popup");
			tk2dSprite _sprite = popup.transform.GetChild(0).GetComponent<tk2dSprite>();
			_sprite.spriteId = _sprite.GetSpriteIdByName("instructions");
			_sprite = null;
			popup.AddComponent<s_powerInstructions>();
			iTween.ScaleFrom(popup,iTween.Hash("x",0,"y",0,"time",0.3f,"easeType","easeOutBack"));
			// The popup's x follows the Facebook panel: -2.91 when closed and -4.7 when open,
			// about the 1.8 that mainContainer moves by.
			if(PlayerPrefs.GetInt("fb_opend", 1) == 0)
			{
				popup.transform.position = new Vector3(-2.91f,1.13f,-5);
			}
			else
			{
				popup.transform.position = new Vector3(-4.7f,1.13f,-5);
			}
			
		}
		else if(int.Parse(LevelEditor.EditLevel_ID) == 14)
		{
			introducePowerId = 2;
			PlayerPrefs.SetInt("power_2_unlocked",1);
			yield return new WaitForSeconds(0.3f);
			popup = PoolManager.Spawn("0_energy_popup");
			tk2dSprite _sprite = popup.transform.GetChild(0).GetComponent<tk2dSprite>();
			_sprite.spriteId = _sprite.GetSpriteIdByName("instructions");
			_sprite = null;
			popup.AddComponent<s_powerInstructions>();
			iTween.ScaleFrom(popup,iTween.Hash("x",0,"y",0,"time",0.3f,"easeType","easeOutBack"));
			if(PlayerPrefs.GetInt("fb_opend", 1) == 0)
			{
				popup.transform.position = new Vector3(-2.91f,1.13f,-5);
			}
			else
			{
				popup.transform.position = new Vector3(-4.7f,1.13f,-5);
			}
			magnetPower = true;
		}
		else if(int.Parse(LevelEditor.EditLevel_ID) == 32)
		{
			introducePowerId = 4;
			PlayerPrefs.SetInt("power_4_unlocked",1);
			yield return new WaitForSeconds(0.3f);
			popup = PoolManager.Spawn("0_energy_popup");
			popup.AddComponent<s_powerInstructions>();
			iTween.ScaleFrom(popup,iTween.Hash("x",0,"y",0,"time",0.3f,"easeType","easeOutBack"));
			if(PlayerPrefs.GetInt("fb_opend", 1) == 0)
			{
				popup.transform.position = new Vector3(-2.91f,1.13f,-5);
			}
			else
			{
				popup.transform.position = new Vector3(-4.7f,1.13f,-5);
			}
			ghostPower = true;
			
		}
		else if(int.Parse(LevelEditor.EditLevel_ID) == 40)
		{
			introducePowerId = 5;
			PlayerPrefs.SetInt("power_5_unlocked",1);
			yield return new WaitForSeconds(0.3f);
			PlayerPrefs.GetInt("power_5_unlocked",1);
			popup = PoolManager.Spawn("0_energy_popup");
			tk2dSprite _sprite = popup.transform.GetChild(0).GetComponent<tk2dSprite>();
			_sprite.spriteId = _sprite.GetSpriteIdByName("instructions");
			_sprite = null;
			popup.AddComponent<s_powerInstructions>();
			iTween.ScaleFrom(popup,iTween.Hash("x",0,"y",0,"time",0.3f,"easeType","easeOutBack"));
			if(PlayerPrefs.GetInt("fb_opend", 1) == 0)
			{
				popup.transform.position = new Vector3(-2.91f,1.13f,-5);
			}
			else
			{
				popup.transform.position = new Vector3(-4.7f,1.13f,-5);
			}
			ttrPower = true;
		}
		// If power_init found the intro power among the rows, the overlay exists and is dimmed to
		// alpha 0.8.
		if(powerBlackImage != null && introducePowerId != 0)
		{
			powerBlackImage.renderer.material.color = new Color(1,1,1,0.8f);	
		}
	}
	
	/// <summary>
	/// True only while the level-9 energy popup is shown. Update clears it when the overlay is
	/// tapped.
	/// </summary>
	bool energyPopUp = false;
	#endregion show popup for energy level
	#region facebook code integration
	
	//-------------------------------------------
	void OnDestroy()
	{
		// Drops the references held in fields when the component is destroyed.
		energy_text = null;
		go_hitObject = null;
		tempSprite = null;
		tempSpritePowerBg = null;
	}
	
	void graphRequestEvent(bool isStatus, string msg)
	{
		// Subscribed in OnEnable. It refreshes the mail badge only when the power screen is
		// active, the request succeeded, the message is appRequest and requests are waiting.
		if(GameObject.Find("menu").transform.FindChild("power_screen").gameObject.activeSelf && isStatus && msg.Equals("appRequest") && fbModule.appRequestsData.Count > 0)
		{
			UpdateFB_Msg();
		}
	}
	#region facebook
	void OnEnable()
	{
		// Added here and removed in OnDisable, so each activation holds exactly one handler.
		fbModule.graphRequestEvent += graphRequestEvent;
		
		if(FB_Mail == null)
		{
			FB_Mail = transform.FindChild("mainContainer").FindChild("btn_fbmail_power").gameObject;
		}
		// The badge starts hidden; UpdateFB_Msg shows it when requests exist.
		FB_Mail.transform.FindChild("txt_back").gameObject.SetActive(false);
		FB_Mail.transform.FindChild("text_social_media").gameObject.SetActive(false);
		allow_click = true;
		// The countdown runs only while energy is below full.
		if(s_mainCamera.energy < s_mainCamera.FullEnergy)
		{
			StartCoroutine(SetTimer());
		}
		
	}
	void OnDisable()
	{
		fbModule.graphRequestEvent -= graphRequestEvent;
		allow_click =true;
	}
	//-----------------Facebook Code start from here ------
	#region setFBData
	IEnumerator setVisible()
	{
		// One second after it starts, it completes a pick that failed for funds if
		// changeSpriteAfterPurchase is set. The slot number comes from the digits of the button's
		// grandparent name, the price is added to the total again, and the button is selected.
		// Example: grandparent power_2 gives id 2 and row 1.
		yield return new WaitForSeconds(1.0f);
		if(changeSpriteAfterPurchase == true)
		{
			changeSpriteAfterPurchase = false;
			string temp = Regex.Replace(go_hitObject.transform.parent.transform.parent.name, @"[^0-9]", "");
			int id = int.Parse(temp);
			if(mlist_power[id-1].power_unit == 1 )
			{
				totalCoins += mlist_power[id-1].power_price;
			}else
			{
				totalGems += mlist_power[id-1].power_price;
			}
			// Selected as a tap selects it, which also sets the power's flag for play.
			ChangeSpriteId(go_hitObject.transform,id-1);
			
			tempSprite = go_hitObject.gameObject.GetComponent<tk2dSprite>();
			tempSpritePowerBg = go_hitObject.transform.parent.GetChild(1).GetComponent<tk2dSprite>();
			// The selected sprites are set again directly after ChangeSpriteId.
			tempSprite.spriteId = tempSprite.GetSpriteIdByName("done-img");
			tempSpritePowerBg.spriteId = tempSpritePowerBg.GetSpriteIdByName("power-1");
		}
	}
	#endregion setFBData
	IEnumerator touch_handler(GameObject Btn)
	{
		
		//__________touch function start_______________
		if(Btn.name == "btn_goal_power" && play_clicked == false && allow_click)
		{
			allow_click = false;
			if(s_SettingScreen.sound_status == 1){		
				audio.Play();}
			if(popup != null)
			{		
				Destroy(popup);
				yield return new WaitForSeconds(0.2f);
			}
			// Toggles only the button's look between active and disabled; GoogleSignIn is not
			// changed.
			int Spriteid = Btn.GetComponent<tk2dSprite>().spriteId;
			if(Btn.GetComponent<tk2dSprite>().GetSpriteIdByName("google-plus-disable") == Spriteid){
				Btn.transform.GetChild(0).gameObject.SetActive(true);
				Btn.transform.GetChild(1).gameObject.SetActive(true);
				tk2dSprite btn_image = Btn.GetComponent<tk2dSprite>();
				btn_image.spriteId = btn_image.GetSpriteIdByName("google-plus-active");
			}else if(Btn.GetComponent<tk2dSprite>().GetSpriteIdByName("google-plus-active") == Spriteid){
				Btn.transform.GetChild(0).gameObject.SetActive(false);
				Btn.transform.GetChild(1).gameObject.SetActive(false);
				tk2dSprite btn_image = Btn.GetComponent<tk2dSprite>();
				btn_image.spriteId = btn_image.GetSpriteIdByName("google-plus-disable");
			}
			allow_click = true;
		}
		else if(Btn.name == "btn_achievements" && play_clicked == false && allow_click)
		{
			allow_click = false;
			if(s_SettingScreen.sound_status == 1){		
				audio.Play();}
			if(popup != null)
			{		
				Destroy(popup);
				yield return new WaitForSeconds(0.2f);
			}
			// Signed in and online opens achievements. Online but not signed in starts
			// authentication. Offline slides this screen away and opens a connection error. The
			// last two leave allow_click false until OnEnable or another path sets it.
			if(PlayerPrefs.GetInt("GoogleSignIn",0) == 1 && s_mainCamera.isInternetAvailable() == true) 
			{
				s_mainCamera.increase_count = 0;
				PlayGameServices.showAchievements();
				allow_click = true;
			}
			else if(PlayerPrefs.GetInt("GoogleSignIn",0) == 0 && s_mainCamera.isInternetAvailable() == true) 
			{
				s_mainCamera.increase_count = 0;
				PlayGameServices.authenticate();		
			}
			else
			{
				ShopDetails_Weapon.last_Screen = "power_screen";
				iTween.MoveTo(transform.gameObject,iTween.Hash("x",-20,"easeType","easeInBack","time",0.3f));
				yield return new WaitForSeconds(0.3f);
				GameObject connection_error = (GameObject)Instantiate(Resources.Load("prefab/alertpopup"));
				connection_error.AddComponent<s_connectionError>();
				s_touch_handler.openPopupTime = 0.3f;
				Camera.main.SendMessage("OpenPopUps",connection_error);
				connection_error = null;
			}
		}
		else if(Btn.name == "btn_leaderBoard" && play_clicked == false && allow_click)
		{
			allow_click = false;
			if(s_SettingScreen.sound_status == 1){		
				audio.Play();}
			if(popup != null)
			{		
				Destroy(popup);
				yield return new WaitForSeconds(0.2f);
			}
			// Same three cases as achievements, for leaderboards.
			if(PlayerPrefs.GetInt("GoogleSignIn",0) == 1 && s_mainCamera.isInternetAvailable() == true) 
			{
				s_mainCamera.increase_count = 0;
				PlayGameServices.showLeaderboards();
				allow_click = true;
			}
			else if(PlayerPrefs.GetInt("GoogleSignIn",0) == 0 && s_mainCamera.isInternetAvailable() == true) 
			{
				s_mainCamera.increase_count = 0;
				PlayGameServices.authenticate();		
			}
			else
			{
				ShopDetails_Weapon.last_Screen = "power_screen";
				iTween.MoveTo(transform.gameObject,iTween.Hash("x",-20,"easeType","easeInBack","time",0.3f));
				yield return new WaitForSeconds(0.3f);
				GameObject connection_error = (GameObject)Instantiate(Resources.Load("prefab/alertpopup"));
				connection_error.AddComponent<s_connectionError>();
				s_touch_handler.openPopupTime = 0.3f;
				Camera.main.SendMessage("OpenPopUps",connection_error);
				connection_error = null;
			}
		}
		else if(Btn.name.Contains("btn_plus") && play_clicked == false && allow_click)
		{
			tempSprite = Btn.transform.gameObject.GetComponent<tk2dSprite>();
			string temp = Regex.Replace(Btn.transform.parent.transform.parent.name, @"[^0-9]", "");
			int id = int.Parse(temp);
			if(mlist_power[id-1].power_unit == 1)
			{
				if(s_mainCamera.Coins >= 0)
				{
					// The intro power costs nothing, so its taps only toggle. Otherwise an
					// unselected button adds its price and a selected one takes it off. Example
					// with 500 coins: picking 200 then 400 gives 600, which is more than 500, so
					// the second pick is refused and the total goes back to 200.
					if(mlist_power[id-1].power_id != introducePowerId){
						if(totalCoins > 0)
						{
							if(tempSprite.spriteId != tempSprite.GetSpriteIdByName("done-img")){
								totalCoins += mlist_power[id-1].power_price;
							}else{
								totalCoins -= mlist_power[id-1].power_price;
							}
						}
						else
						{
							totalCoins = mlist_power[id-1].power_price;
						}
					}
					
					// Enough coins: the button toggles, and the sound plays at most once per half
					// second.
					if(s_mainCamera.Coins >= totalCoins)
					{
						ChangeSpriteId(Btn.transform,id-1);
						if(s_SettingScreen.sound_status == 1 && allowSound == true)
						{
							allowSound = false;
							StartCoroutine(soundcheck());
							audio.PlayOneShot(power_Select);
						}
					}
					else
					{
						// Short of coins: RemainingCoins is the gap (100 in the example) and the
						// price comes back off the total. go_hitObject and
						// changeSpriteAfterPurchase let setVisible finish the pick later, and an
						// alert for Coins opens.
						allow_click = false;
						go_hitObject = Btn.transform.gameObject;
						changeSpriteAfterPurchase = true;
						ShopDetails_Weapon.RemainingCoins = totalCoins - s_mainCamera.Coins;
						totalCoins -= mlist_power[id-1].power_price;
						if(popup!= null)
						{
							Destroy(popup);
							yield return new WaitForSeconds(0.2f);
						}
						GameObject alertPopUp = (GameObject )Instantiate(Resources.Load("prefab/alertPopup"));
						alertPopUp.AddComponent<s_notEnoughNote>();
						alertPopUp.GetComponent<s_notEnoughNote>().unit = "Coins";
					}
				}
				else
				{
					
					// Negative balance: the whole price is recorded as remaining, and the total is
					// left as it is.
					allow_click = false;
					go_hitObject = Btn.transform.gameObject;
					changeSpriteAfterPurchase = true;
					ShopDetails_Weapon.RemainingCoins = (int)mlist_power[id-1].power_price;
					
					GameObject alertPopUp = (GameObject )Instantiate(Resources.Load("prefab/alertPopup"));
					alertPopUp.AddComponent<s_notEnoughNote>();
					alertPopUp.GetComponent<s_notEnoughNote>().unit = "Coins";
				}
			}
			else if(mlist_power[id-1].power_unit == 2)
			{
				// Gems follow the same steps as coins, with RemainingGems and an alert for Gems.
				if(s_mainCamera.Gems >= 0)
				{
					
					if(mlist_power[id-1].power_id != introducePowerId){
						if(totalGems != 0)
						{
							if(tempSprite.spriteId != tempSprite.GetSpriteIdByName("done-img")){
								totalGems += mlist_power[id-1].power_price;
							}else{
								totalGems -= mlist_power[id-1].power_price;
							}
						}
						else
						{
							totalGems = mlist_power[id-1].power_price;
						}
						allow_click = true;
					}
					if(s_mainCamera.Gems >= totalGems)
					{
						ChangeSpriteId(Btn.transform,id-1);
						if(s_SettingScreen.sound_status == 1 && allowSound == true)
						{
							allowSound = false;
							StartCoroutine(soundcheck());
							audio.PlayOneShot(power_Select);
						}
						allow_click = true;
					}
					else
					{
						allow_click = false;
						go_hitObject = Btn.transform.gameObject;
						changeSpriteAfterPurchase = true;
						ShopDetails_Weapon.RemainingGems = totalGems - s_mainCamera.Gems;
						totalGems -= mlist_power[id-1].power_price;
						if(popup!= null)
						{
							Destroy(popup);
							yield return new WaitForSeconds(0.2f);
						}
						GameObject alertPopUp = (GameObject )Instantiate(Resources.Load("prefab/alertPopup"));
						alertPopUp.AddComponent<s_notEnoughNote>();
						alertPopUp.GetComponent<s_notEnoughNote>().unit = "Gems";
					}
				}
				else
				{
					allow_click = false;
					go_hitObject = Btn.transform.gameObject;
					changeSpriteAfterPurchase = true;
					ShopDetails_Weapon.RemainingGems = (int)mlist_power[id-1].power_price;
					if(popup!= null)
					{
						Destroy(popup);
						yield return new WaitForSeconds(0.2f);
					}
					GameObject alertPopUp = (GameObject )Instantiate(Resources.Load("prefab/alertPopup"));
					alertPopUp.AddComponent<s_notEnoughNote>();
					alertPopUp.GetComponent<s_notEnoughNote>().unit = "Gems";
				}
			}
		}
		else if(Btn.name == "btn_back_power" && play_clicked == false && allow_click)
		{
			allow_click = false;
			if(s_SettingScreen.sound_status == 1){		
				audio.Play();}
			iTween.PunchScale(Btn,iTween.Hash("x",0.8f,"y",-0.8f,"easeType","linear","time",1f));
			StartCoroutine(OnClose(Btn));
		}
		else if(Btn.name == "btn_home" && play_clicked == false && allow_click)
		{
			allow_click = false;
			if(s_SettingScreen.sound_status == 1){		
				audio.Play();}
			if(popup != null)
			{
				iTween.ScaleTo(popup,iTween.Hash("x",0,"y",0,"easeType","easeInBack","time",0.3f));
				yield return new WaitForSeconds(0.3f);
				Destroy(popup);
			}
			// Menu mode: closes the screen and shows main_screen instead of the level list,
			// enabling s_menu and s_menu_scroll there.
			if(scr_MC_Play.game_mode == 0)
			{
				play_clicked = true;
				s_menu_scroll.do_click = 2;
				iTween.PunchScale(Btn,iTween.Hash("x",0.8f,"y",-0.8f,"easeType","linear","time",1f));
				yield return new WaitForSeconds(0.5f);
				s_touch_handler.closePopupTime = 0.5f;
				Camera.main.SendMessage("ClosePopUps",transform.gameObject);
				GameObject menu = GameObject.Find("menu");
				GameObject levelScreen = menu.transform.FindChild("level_screen").gameObject;
				levelScreen.SetActiveRecursively(false);
				s_menu_scroll.menu_flag =false;
				s_menu.episod_rays = true;
				levelPower_Active = false;
				GameObject mainScreen = menu.transform.FindChild("main_screen").gameObject;
				mainScreen.SetActiveRecursively(true);
				levelScreen.transform.FindChild("level_select").GetComponent<s_level>().enabled = false;
				levelScreen.transform.FindChild("level_select").FindChild("level_container").GetComponent<s_level_lock>().enabled = false;
				mainScreen.GetComponent<s_menu>().enabled = true;
				mainScreen.transform.FindChild("main_design").GetComponent<s_menu_scroll>().enabled = true;
				s_menu_scroll.menu_flag = true;
				s_menu_scroll.pop_up_Flag = false;
				levelScreen = null;
				mainScreen = null;
				yield return new WaitForSeconds(0.3f);
				s_menu_scroll.do_click = 0;
				resetAllValue();
			
			}
			// Game_mode 1: leaves gameplay for the main screen and stores FreeRetryTime when a
			// free power is pending, as OnClose does.
			if(scr_MC_Play.game_mode == 1)
			{
				play_clicked = true;
				s_menu_scroll.do_click = 3;
				s_goal.goal_active = false;
				iTween.PunchScale(Btn,iTween.Hash("x",0.8f,"y",-0.8f,"easeType","linear","time",1f));
				yield return new WaitForSeconds(0.5f);
				if(PlayerPrefs.GetInt("gotFreePower") == 1)
				{
					PlayerPrefs.SetString("FreeRetryTime" ,System.DateTime.Now.ToBinary().ToString());
				}
				levelPower_Active = false;
				s_menu.episod_no = Mathf.CeilToInt(float.Parse(LevelEditor.EditLevel_ID)/20);
				s_menu_scroll.do_click = 0;
				s_menu_scroll.menu_flag = true;
				s_menu_scroll.pop_up_Flag = false;
				yield return new WaitForSeconds(0.5f);
				s_touch_handler.closePopupTime = 0.5f;
				Camera.main.SendMessage("ClosePopUps",transform.gameObject);
				scr_MC_Play.game_mode = 0;
				GameObject gameplay_top = GameObject.Find("gameplay_top");
				gameplay_top.SetActiveRecursively(false);
				gameplay_top.active = true;
				s_menu.episod_rays = true;
				GameObject menu = GameObject.Find("menu");
				menu.transform.FindChild("buttons").gameObject.SetActiveRecursively(true);
				menu.transform.FindChild("btn_energy").gameObject.SetActiveRecursively(true);
				GameObject main_Screen = menu.transform.FindChild("main_screen").gameObject;
				main_Screen.SetActiveRecursively(true);
				main_Screen.GetComponent<s_menu>().enabled = true;
				main_Screen.transform.FindChild("main_design").GetComponent<s_menu_scroll>().enabled = true;
				s_menu_scroll.do_click = 0;
			}
		}
		else if(Btn.name == "btn_play" && play_clicked == false && allow_click)
		{
			// play_clicked is set at once so no other button acts. DataUpdateTimeOut is stopped by
			// name, which works because setFBScreen started it by name.
			play_clicked = true;
			iTween.PunchScale(Btn,iTween.Hash("x",0.8f,"y",-0.8f,"easeType","linear","time",1f));
			if(s_SettingScreen.sound_status == 1){		
				audio.Play();}
			StopCoroutine("DataUpdateTimeOut");
			yield return new WaitForSeconds(0.5f);
			StartCoroutine(startGamePlay());
			
			iTween.Stop(transform.FindChild("mainContainer").FindChild("arrowOnPlay").gameObject);
			transform.FindChild("mainContainer").FindChild("arrowOnPlay").gameObject.SetActive(false);
		}
		else if(Btn.name == "btn_energy" && play_clicked == false && allow_click)
		{
			// Works only below full energy: it opens WantMoreEnergy, slides this screen to x -20,
			// then parks it at x 20.
			if(s_mainCamera.energy < s_mainCamera.FullEnergy)
			{
				allow_click = false;
				iTween.PunchScale(Btn,iTween.Hash("x",0.8f,"y",-0.8f,"easeType","linear","time",1f));
				if(s_SettingScreen.sound_status == 1){
					audio.Play();}
				GameObject wantMoreEnergy = (GameObject)Instantiate(Resources.Load("prefab/WantMoreEnergy"));
				yield return new WaitForSeconds(0.5f);
				iTween.MoveTo(transform.gameObject,iTween.Hash("x",-20,"easeType","easeInBack","time",0.3f));
				yield return new WaitForSeconds(0.3f);
				s_energy_pop_up.lastScreen = "power_screen_Energy";
				s_touch_handler.openPopupTime = 0.3f;
				Camera.main.SendMessage("OpenPopUps",wantMoreEnergy);
				wantMoreEnergy = null;
				yield return new WaitForSeconds(0.3f);
				transform.position = new Vector3(20,transform.position.y,transform.position.z);
				if(popup != null)
				{
					Destroy(popup);
				}
			}
		}
		else if(Btn.name == "btn_coins" && play_clicked == false && allow_click)
		{
			allow_click = false;
			iTween.PunchScale(Btn,iTween.Hash("x",0.8f,"y",-0.8f,"easeType","linear","time",1f));
			if(s_SettingScreen.sound_status == 1){		
				audio.Play();}
			yield return new WaitForSeconds(0.3f);
			if(popup != null)
			{
				Destroy(popup);
				yield return new WaitForSeconds(0.2f);
			}
			ShopDetails_Weapon.last_Screen = "power_screen";
			iTween.MoveTo(transform.gameObject,iTween.Hash("x",-20,"easeType","easeInBack","time",0.5f));
			yield return new WaitForSeconds(0.3f);
			PlayerPrefs.SetString("coinIAPLocation","Power Screen");
			GameObject go_inApp = GameObject.Find("otherScreen").transform.FindChild("inapp").gameObject;
			go_inApp.SetActiveRecursively(true);
			s_touch_handler.openPopupTime = 0.3f;
			// Asks the in-app screen for coin data; the gems branch passes 2.
			go_inApp.SendMessage("LoadCoinData",1,SendMessageOptions.RequireReceiver);
			go_inApp = null;
			yield return new WaitForSeconds(0.3f);
			transform.position = new Vector3(20,transform.position.y,transform.position.z);
		}
		else if(Btn.name == "btn_gems" && play_clicked == false && allow_click)
		{
			allow_click = false;
			iTween.PunchScale(Btn,iTween.Hash("x",0.8f,"y",-0.8f,"easeType","linear","time",1f));
			if(s_SettingScreen.sound_status == 1){		
				audio.Play();}
			yield return new WaitForSeconds(0.3f);
			if(popup != null)
			{
				Destroy(popup);
				yield return new WaitForSeconds(0.2f);
			}
			ShopDetails_Weapon.last_Screen = "power_screen";
			iTween.MoveTo(transform.gameObject,iTween.Hash("x",-20,"easeType","easeInBack","time",0.3f));
			yield return new WaitForSeconds(0.3f);
			PlayerPrefs.SetString("gemsIAPLocation","Power Screen");
			GameObject go_inApp = GameObject.Find("otherScreen").transform.FindChild("inapp").gameObject;
			go_inApp.SetActiveRecursively(true);
			s_touch_handler.openPopupTime = 0.3f;
			go_inApp.SendMessage("LoadCoinData",2,SendMessageOptions.RequireReceiver);
			go_inApp = null;
			yield return new WaitForSeconds(0.3f);
			transform.position = new Vector3(20,transform.position.y,transform.position.z);
		}
		else if(Btn.name == "btn_help" && play_clicked == false && allow_click)
		{
			allow_click = false;
			iTween.PunchScale(Btn,iTween.Hash("x",0.8f,"y",-0.8f,"easeType","linear","time",1f));
			if(s_SettingScreen.sound_status == 1){		
				audio.Play();}
			yield return new WaitForSeconds(0.3f);
			if(popup != null)
			{
				Destroy(popup);
				yield return new WaitForSeconds(0.2f);
			}
			// Same unlock test as power_init's help sprite. When no key is at 1, an alert with
			// unit Help opens instead.
			int anyUnlocked = 0;
			for(int i = 0;i <= 5;i++)
			{
				if(PlayerPrefs.GetInt("power_"+i+"_unlocked",0) == 1)
				{
					anyUnlocked = 1;
					break;
				}
			}
			if(anyUnlocked == 1)
			{
				iTween.MoveTo(transform.gameObject,iTween.Hash("x",-20,"easeType","easeInBack","time",0.3f));
				yield return new WaitForSeconds(0.3f);
				s_touch_handler.openPopupTime = 0.3f;
				GameObject help = (GameObject)Instantiate(Resources.Load("prefab/powerBoost_Help"));
				Camera.main.SendMessage("OpenPopUps",help);
				help = null;
			}else
			{
				GameObject alert = (GameObject)Instantiate(Resources.Load("prefab/alertpopup"));
				alert.AddComponent<s_notEnoughNote>();
				alert.GetComponent<s_notEnoughNote>().unit = "Help";
				alert = null;
			}
		}
		#region facebook content
		else if(Btn.name == "fb_open" && play_clicked == false && allow_click)
		{
			allow_click = false;
			iTween.PunchScale(Btn,iTween.Hash("x",0.8f,"y",-0.8f,"easeType","linear","time",1f));
			yield return new WaitForSeconds(0.5f);
			if(s_SettingScreen.sound_status == 1){		
				audio.Play();}
			// The button fades out while FB_OpenCLose(0) slides the panel in.
			tk2dSprite sprite = Btn.GetComponent<tk2dSprite>();
			StartCoroutine(FB_OpenCLose(0));
			for(float i =1; i >= 0; i -= 0.1f)
			{
				sprite.color = new Color(1,1,1,i);
				yield return new WaitForSeconds(0.05f);
			}
			Btn.SetActive(false);
			// Opaque again for when closing the panel shows the button.
			sprite.color = new Color(1,1,1,1);
			sprite = null;
		}
		else if(Btn.name == "fb_close" && allow_click && play_clicked == false)
		{
			allow_click = false;
			iTween.PunchScale(Btn,iTween.Hash("x",0.8f,"y",-0.8f,"easeType","linear","time",1f));
			yield return new WaitForSeconds(0.5f);
			if(s_SettingScreen.sound_status == 1){		
				audio.Play();}
			// FB_OpenCLose(1) shows fb_open again after the panel slides out.
			StartCoroutine(FB_OpenCLose(1));
		}
		else if(Btn.name == "FB_FR_ViewAll" && play_clicked == false && allow_click)
		{
			allow_click = false;
			iTween.PunchScale(Btn,iTween.Hash("x",0.8f,"y",-0.8f,"easeType","linear","time",1f));
			if(s_SettingScreen.sound_status == 1){		
				audio.volume = 1;
				audio.Play();}
			yield return new WaitForSeconds(0.5f);
			if(s_mainCamera.isInternetAvailable() == true)
			{
				// Online: the menu object shows all friends. Offline: the connection error opens.
				GameObject.Find("menu").SendMessage("Facebook_Who_Friend_ViewAll");
			}
			else
			{
				ShopDetails_Weapon.last_Screen = "power_screen";
				iTween.MoveTo(transform.gameObject,iTween.Hash("x",-20,"easeType","easeInBack","time",0.3f));
				yield return new WaitForSeconds(0.3f);
				GameObject connection_error = (GameObject)Instantiate(Resources.Load("prefab/alertpopup"));
				connection_error.AddComponent<s_connectionError>();
				s_touch_handler.openPopupTime = 0.3f;
				Camera.main.SendMessage("OpenPopUps",connection_error);
				connection_error = null;
			}
		}
		else if(Btn.name == "FB_FR_Power_Invite" && play_clicked == false && allow_click)
		{
			allow_click = false;
			iTween.PunchScale(Btn,iTween.Hash("x",0.4f,"y",-0.4f,"easeType","linear","time",0.5f));
			if(s_SettingScreen.sound_status == 1){		
				audio.Play();}
			yield return new WaitForSeconds(0.5f);
			if(s_mainCamera.isInternetAvailable() == true)
			{
				GameObject.Find("menu").SendMessage("Facebook_BtnInvite");
			}
			else
			{
				ShopDetails_Weapon.last_Screen = "power_screen";
				iTween.MoveTo(transform.gameObject,iTween.Hash("x",-20,"easeType","easeInBack","time",0.3f));
				yield return new WaitForSeconds(0.3f);
				GameObject connection_error = (GameObject)Instantiate(Resources.Load("prefab/alertpopup"));
				connection_error.AddComponent<s_connectionError>();
				s_touch_handler.openPopupTime = 0.3f;
				Camera.main.SendMessage("OpenPopUps",connection_error);
				connection_error = null;
			}
		}
		else if(Btn.name == "FB_FR_Power_Login" && play_clicked == false && allow_click)
		{
			allow_click = false;
			iTween.PunchScale(Btn,iTween.Hash("x",0.4f,"y",-0.4f,"easeType","linear","time",0.5f));
			if(s_SettingScreen.sound_status == 1){		
				audio.Play();}
			yield return new WaitForSeconds(0.5f);
			if(s_mainCamera.isInternetAvailable() == true)
			{
				GameObject.Find("menu").SendMessage("FacebookLogin");
			}
			else
			{
				ShopDetails_Weapon.last_Screen = "power_screen";
				iTween.MoveTo(transform.gameObject,iTween.Hash("x",-20,"easeType","easeInBack","time",0.3f));
				yield return new WaitForSeconds(0.3f);
				GameObject connection_error = (GameObject)Instantiate(Resources.Load("prefab/alertpopup"));
				connection_error.AddComponent<s_connectionError>();
				s_touch_handler.openPopupTime = 0.3f;
				Camera.main.SendMessage("OpenPopUps",connection_error);
				connection_error = null;
			}
		}
		else if(Btn.name == "btn_fbmail_power" && play_clicked == false && allow_click)
		{
			allow_click = false;
			if(s_SettingScreen.sound_status == 1){		
				audio.Play();}
			iTween.PunchScale(Btn,iTween.Hash("x",0.8f,"y",-0.8f,"easeType","linear","time",1f));
			// Logged in and online opens the request mail page. Online but logged out starts
			// Facebook login. Offline shows the connection error.
			if(s_mainCamera.isInternetAvailable() == true && fbModule.userLoggedIn() == true)
			{
				GameObject.Find("menu").SendMessage("MainPage_Email");
			}else if(s_mainCamera.isInternetAvailable() == true)
			{
				GameObject.Find("menu").SendMessage("FacebookLogin");
			}
			else
			{
				ShopDetails_Weapon.last_Screen = "power_screen";
				iTween.MoveTo(transform.gameObject,iTween.Hash("x",-20,"easeType","easeInBack","time",0.3f));
				yield return new WaitForSeconds(0.3f);
				GameObject connection_error = (GameObject)Instantiate(Resources.Load("prefab/alertpopup"));
				connection_error.AddComponent<s_connectionError>();
				s_touch_handler.openPopupTime = 0.3f;
				Camera.main.SendMessage("OpenPopUps",connection_error);
				connection_error = null;
			}
		}
		#endregion facebook content
		
	}

	IEnumerator FB_OpenCLose(int i)
	{
		// 0 slides mainContainer to x -1.8 and the panel to 0.22; 1 slides them to 0 and -2. Both
		// take 0.3 seconds, and fb_opend saves the state for checkForPowerUnlock. allow_click is
		// restored after the slide.
		if(i == 0)
		{
			transform.FindChild("facebook_panel").gameObject.SetActive(true);
			iTween.MoveTo(transform.FindChild("mainContainer").gameObject,iTween.Hash("x",-1.8f,"time",0.3f,"easeType","linear"));
			iTween.MoveTo(transform.FindChild("facebook_panel").gameObject,iTween.Hash("x",0.22,"time",0.3f,"easeType","linear"));
			PlayerPrefs.SetInt("fb_opend",1);
			yield return new WaitForSeconds(0.3f);
			allow_click = true;
		}
		else if(i == 1)
		{
			iTween.MoveTo(transform.FindChild("mainContainer").gameObject,iTween.Hash("x",0,"time",0.3f,"easeType","linear"));
			iTween.MoveTo(transform.FindChild("facebook_panel").gameObject,iTween.Hash("x",-2,"time",0.3f,"easeType","linear"));
			PlayerPrefs.SetInt("fb_opend",0);
			yield return new WaitForSeconds(0.3f);
			// Closing deactivates the panel only after the slide ends.
			transform.FindChild("facebook_panel").gameObject.SetActive(false);
			transform.FindChild("mainContainer").FindChild("fb_open").gameObject.SetActive(true);
			allow_click = true;
		}
	}
	#endregion facebook
	
	//-----------------Facebook Code End Here ---------- 
	
	void setFBScreen()
	{
		// Clears the shared h_FBLoadData text, updates the badge and removes any stray loader. It
		// then builds the ranking panel if it is missing: a friend list when logged in with at
		// least two ranked records, a single invite card with fewer, or a login card when offline
		// or logged out.
		h_FBLoadData.FB_DisplayMsg = string.Empty;
		h_FBLoadData.FB_lastScreen = string.Empty;
		
		UpdateFB_Msg();
		if(FBLoading == null && transform.FindChild("facebook_panel").FindChild("FBLoading") != null)
		{
			Destroy(transform.FindChild("facebook_panel").FindChild("FBLoading").gameObject);
		}
		//facebook ranking
		if(FB_FR_Ranking == null)
		{
			int FB_LastUnlockedlevel = PlayerPrefs.GetInt("last_unlocked_level",1);
			GameObject temp_mainParent = transform.FindChild("facebook_panel").gameObject;
			tk2dTextMesh text_FB_rank;
			if(s_mainCamera.isInternetAvailable() ==  true && fbModule.userLoggedIn() == true)
			{
				// Started by name so the play branch can stop it by name.
				StartCoroutine("DataUpdateTimeOut");
				// The player's own record gets the higher of its level and last_unlocked_level,
				// capped at lastLevel: 12 and 15 with lastLevel 100 give 15.
				IEnumerable<fbModule.FacebookFriendsData> me = fbModule.data.Where(p => p.id.Equals(fbModule.me));
			
				foreach (fbModule.FacebookFriendsData md in me)
				{
					if(md.id == fbModule.me)
					{
						MeLevelNumber = md.level;
						MeLevelNumber = MeLevelNumber > FB_LastUnlockedlevel?MeLevelNumber:FB_LastUnlockedlevel;
						md.level = MeLevelNumber;
						if(MeLevelNumber >= s_mainCamera.lastLevel)
						{
							md.level = s_mainCamera.lastLevel;
						}
					}
				}
				
				// Every record at or above lastLevel is set to lastLevel, so no one shows a level
				// past the last one.
				var maxLemall = fbModule.data.Where(p => p.level >= s_mainCamera.lastLevel).OrderByDescending(p => p.level);
				if(maxLemall.Count() > 0)
				{
					foreach (fbModule.FacebookFriendsData md in maxLemall)
					{
						md.level = s_mainCamera.lastLevel;
					}
				}
				
				maxLemall = fbModule.data.Where(p => p.level > 0).OrderByDescending(p => p.level);
				// Fewer than two records with a level above 0 get the single invite card instead
				// of a list.
				if(maxLemall.Count() < 2)
				{
					IEnumerable<fbModule.FacebookFriendsData> me1 = fbModule.data.Where(p => p.id.Equals(fbModule.me));
					FB_FR_Ranking = (GameObject)Instantiate(Resources.Load("FB_Prefeb/FB_FR_Ranking"));
					FB_FR_Ranking.name = "FB_FR_Ranking";
					FB_FR_Ranking.transform.parent = temp_mainParent.transform;
					FB_FR_Ranking.transform.localPosition = new Vector3(5.1f,-1.1f,-0.1f);
					text_FB_rank = FB_FR_Ranking.transform.FindChild("fb_imageContainer").FindChild("fb_level_no").GetComponent<tk2dTextMesh>();
					foreach (fbModule.FacebookFriendsData md1 in me1)
					{
						if(md1.id == fbModule.me)
						{
							text_FB_rank.text = MeLevelNumber.ToString();
							text_FB_rank.Commit();
							if(md1.isImageLoaded)
							{
								FB_FR_Ranking.transform.FindChild("fb_imageContainer").FindChild("Cube").gameObject.SetActive(true);
								FB_FR_Ranking.transform.FindChild("fb_imageContainer").FindChild("Cube").renderer.material.mainTexture = md1.photoTexture;
							}
							else
							{
								Destroy(FB_FR_Ranking.transform.FindChild("fb_imageContainer").FindChild("Cube").gameObject);
								
							}
						}
						else
						{
							text_FB_rank.text = LevelEditor.EditLevel_ID;
							text_FB_rank.Commit();
						}
					}
					// Without a record for the player, the card shows the current level id.
					if(me1.Count() < 1)
					{
						text_FB_rank.text = LevelEditor.EditLevel_ID;
						text_FB_rank.Commit();
					}
					text_FB_rank = FB_FR_Ranking.transform.FindChild("fb_message_text").GetComponent<tk2dTextMesh>();
					text_FB_rank.text = "Invite And Challenge Your Facebook Friends To See Who Can Kill More Zombies";
					text_FB_rank.Commit();
					GameObject fb_btn_temp = FB_FR_Ranking.transform.FindChild("fb_btn").gameObject;
					// Renamed so touch_handler routes taps on it to the invite branch.
					fb_btn_temp.name = "FB_FR_Power_Invite";
					text_FB_rank =fb_btn_temp.transform.FindChild("button_text").GetComponent<tk2dTextMesh>();
					text_FB_rank.text = "Invite Friends";
					text_FB_rank.Commit();
					fb_btn_temp = null;
					text_FB_rank = null;
					                       
				}
				else
				{
					// Two or more records: an empty holder gets the top-three list and a View All
					// button 4.6 units below.
					FB_FR_Ranking = new GameObject("FB_FR_Ranking");
					FB_FR_Ranking.transform.parent = temp_mainParent.transform;
					FB_FR_Ranking.transform.localPosition = new Vector3(5.1f,0.8f,-0.1f);
					GameObject FB_FR_ViewTemp = (GameObject)Instantiate(Resources.Load("FB_Prefeb/FB_FR_ViewAll"));
					FB_FR_ViewTemp.name = "FB_FR_ViewAll";
					FB_FR_ViewTemp.transform.parent = FB_FR_Ranking.transform;
					FB_FR_ViewTemp.transform.localPosition = new Vector3(-0.2f,-4.6f,-0.1f);
					Display_FBFriendData();
					FB_FR_ViewTemp = null;
				}
			}
			else
			{
				FB_FR_Ranking = (GameObject)Instantiate(Resources.Load("FB_Prefeb/FB_FR_Ranking"));
				FB_FR_Ranking.name = "FB_FR_Ranking";
				FB_FR_Ranking.transform.parent = temp_mainParent.transform;
				FB_FR_Ranking.transform.localPosition = new Vector3(5.1f,-1.1f,-0.1f);
				Destroy(FB_FR_Ranking.transform.FindChild("fb_imageContainer").FindChild("Cube").gameObject);
				text_FB_rank = FB_FR_Ranking.transform.FindChild("fb_imageContainer").FindChild("fb_level_no").GetComponent<tk2dTextMesh>();
				FB_LastUnlockedlevel = PlayerPrefs.GetInt("last_unlocked_level",1);
				int CurrentUnlockedlevel = PlayerPrefs.GetInt("last_unlocked_level",1);
				// The login card shows the current level if it is above last_unlocked_level,
				// capped at lastLevel. last_unlocked 7 and level 9 with lastLevel 60 show 9.
				if(current_level > CurrentUnlockedlevel)
				{
					FB_LastUnlockedlevel = current_level;
				}
				if(FB_LastUnlockedlevel > s_mainCamera.lastLevel)
				{
					FB_LastUnlockedlevel = s_mainCamera.lastLevel;
				}
				text_FB_rank.text = FB_LastUnlockedlevel.ToString();
				text_FB_rank.Commit();
				text_FB_rank = FB_FR_Ranking.transform.FindChild("fb_message_text").GetComponent<tk2dTextMesh>();
				text_FB_rank.text = "Login To Facebook And Compete With Friends To See Who Can Kill More Zombies.";
				text_FB_rank.Commit();
				GameObject fb_btn_temp = FB_FR_Ranking.transform.FindChild("fb_btn").gameObject;
				// Renamed for touch_handler's login branch.
				fb_btn_temp.name = "FB_FR_Power_Login";
				text_FB_rank =fb_btn_temp.transform.FindChild("button_text").GetComponent<tk2dTextMesh>();
				text_FB_rank.text = "Connect";
				text_FB_rank.Commit();
				fb_btn_temp = null;
				text_FB_rank = null;
				//-----------------------------------------------
				allow_click = true;
			}
		}
	}
	
	void Display_FBFriendData()
	{
		GameObject tmpObject;
		tk2dTextMesh text_FB_rank;
		string crown = string.Empty;
		// Builds up to three cards from the records with a level above 0, highest first, at y 0.1,
		// -1.55 and -3.2. The crown changes only when the level differs from the card above, so
		// ties share one: levels 30, 30 and 25 give gold, gold and silver.
		var maxLem = fbModule.data.Where(p => p.level > 0).OrderByDescending(p => p.level);
		Vector3 container_pos = new Vector3 (0,0.1f,-0.01f);
		int j = 0;
		int crownPos = 0;
		int HighLevel = 0;
		foreach (fbModule.FacebookFriendsData md in  maxLem)
		{
			if(j < 3)
			{
				tmpObject = (GameObject)Instantiate(Resources.Load("FB_Prefeb/FB_FR_ImgCont"));
				tmpObject.transform.parent = FB_FR_Ranking.transform;
				tmpObject.transform.localPosition = container_pos;
				tmpObject.name = "fb_imagesContainer_"+j;
				text_FB_rank = tmpObject.transform.FindChild("fb_level_no").GetComponent<tk2dTextMesh>();
				text_FB_rank.text = md.level.ToString();
				text_FB_rank.Commit();
				if(HighLevel != md.level)
				{
					HighLevel = md.level;
					crownPos++;
					if(crownPos == 1)
					{
						crown = "gold-crown";
					}
					else if(crownPos == 2)
					{
						crown = "silver-crown";
					}
					else if(crownPos == 3)
					{
						crown = "bronze-crown";		
					}
				}
				GameObject temp_reward = tmpObject.transform.FindChild("reward").gameObject;
				temp_reward.GetComponent<tk2dSprite>().spriteId = temp_reward.GetComponent<tk2dSprite>().GetSpriteIdByName(crown);
				temp_reward = null;
				
				
				text_FB_rank = tmpObject.transform.FindChild("fb_user_text").GetComponent<tk2dTextMesh>();
				if(md.id != fbModule.me)
				{
					// Friends show the first word of the name, cut to 8 letters plus two dots, so
					// Alexandria becomes Alexandr..; the player's own card shows You.
					string FirstName = md.name.Split(' ')[0];
					if(FirstName.Length > 8)
					{
						FirstName = FirstName.Substring(0,8)+"..";
					}
					text_FB_rank.text = FirstName;
				}
				else
				{
					text_FB_rank.text = "You";
				}
				text_FB_rank.Commit();
				if(md.isImageLoaded)
				{
					tmpObject.transform.FindChild("Cube").gameObject.SetActive(true);
					tmpObject.transform.FindChild("Cube").renderer.material.mainTexture = md.photoTexture;
				}
				container_pos.y-=1.65f;
				// The third card hides its separator.
				if(j == 2)
				{
					tmpObject.transform.FindChild("sapretor").gameObject.SetActive(false);
				}
				j++;
			}
			else
			{
				break;
			}	
		}
		crown = null;
		text_FB_rank = null;
		tmpObject = null;
	}
	
	void FB_UpdateDetails()
	{
		// Starts FB_UpdateDetail by name, so StopCoroutine by name in checkForPowerUnlock,
		// power_init and resetAllValue can cancel it.
		StartCoroutine("FB_UpdateDetail");	
	}
	
	IEnumerator FB_UpdateDetail()
	{
		// Refresh: drops the ranking, shows a trimmed loader, unblocks taps, waits 5 seconds and
		// rebuilds the panel through setFBScreen, which finds FB_FR_Ranking null.
		GameObject.Destroy(FB_FR_Ranking);
		FB_FR_Ranking = null;
		FBLoading = (GameObject)Instantiate(Resources.Load("FB_Prefeb/FB_Loading"));
		FBLoading.name = "FBLoading";
		FBLoading.transform.parent = transform.FindChild("facebook_panel");
		FBLoading.transform.localPosition = new Vector3(5f, -1f, -0.01f);
		Destroy(FBLoading.transform.FindChild("FB_Load1").gameObject);
		Destroy(FBLoading.transform.FindChild("txt_Loading").gameObject);
		FB_SetBool();
		yield return new WaitForSeconds(5.0f);
		setFBScreen();
		Destroy(FBLoading);
		FBLoading = null;
		if(FBLoading == null && transform.FindChild("facebook_panel").FindChild("FBLoading") != null)
		{
			Destroy(transform.FindChild("facebook_panel").FindChild("FBLoading").gameObject);
		}
	}
	
	void FB_SetBool()
	{
		allow_click = true;
	}
	void UpdateFB_Msg()
	{
		
		// Hides the badge, then shows the request count on it when online, logged in and requests
		// exist.
		if(FB_Mail == null)
		{
			FB_Mail = transform.FindChild("mainContainer").FindChild("btn_fbmail_power").gameObject;
		}
		FB_Mail.transform.FindChild("txt_back").gameObject.SetActive(false);
		FB_Mail.transform.FindChild("text_social_media").gameObject.SetActive(false);
		if(s_mainCamera.isInternetAvailable() == true && fbModule.userLoggedIn() == true && fbModule.appRequestsData.Count > 0)
		{
			FB_Mail.transform.FindChild("txt_back").gameObject.SetActive(true);
			FB_Mail.transform.FindChild("text_social_media").gameObject.SetActive(true);
			FB_Mail.transform.FindChild("text_social_media").GetComponent<tk2dTextMesh>().text = fbModule.appRequestsData.Count.ToString();
			FB_Mail.transform.FindChild("text_social_media").GetComponent<tk2dTextMesh>().Commit();
		}
	}
	void FB_Msg_Close()
	{
		// Asks fbModule to check requests when the mail button exists, then refreshes the badge.
		if(FB_Mail != null)
		{
			Camera.main.GetComponent<fbModule>().checkRequestReceived();
		}
		UpdateFB_Msg();
	}
	
	void unlockEpisod()
	{
		// Leaves this screen for the main screen in either mode, then tells the camera to unlock a
		// new episode. Menu mode also calls resetAllValue. Game_mode 1 stores FreeRetryTime when a
		// free power is pending and leaves gameplay_top active with its children off.
		if(scr_MC_Play.game_mode == 0)
		{
			play_clicked = true;
			s_touch_handler.closePopupTime = 0.3f;
			Camera.main.SendMessage("ClosePopUps",transform.gameObject);
			GameObject menu = GameObject.Find("menu");
			GameObject levelScreen = menu.transform.FindChild("level_screen").gameObject;
			levelScreen.SetActiveRecursively(false);
			s_menu_scroll.menu_flag =false;
			s_menu.episod_rays = true;
			levelPower_Active = false;
			GameObject mainScreen = menu.transform.FindChild("main_screen").gameObject;
			mainScreen.SetActiveRecursively(true);
			levelScreen.transform.FindChild("level_select").GetComponent<s_level>().enabled = false;
			levelScreen.transform.FindChild("level_select").FindChild("level_container").GetComponent<s_level_lock>().enabled = false;
			levelScreen = null;
			mainScreen = null;
			s_menu_scroll.do_click = 0;
			resetAllValue();
		}
		if(scr_MC_Play.game_mode == 1)
		{
			play_clicked = true;
			s_goal.goal_active = false;
			if(PlayerPrefs.GetInt("gotFreePower") == 1)
			{
				PlayerPrefs.SetString("FreeRetryTime" ,System.DateTime.Now.ToBinary().ToString());
			}
			levelPower_Active = false;
			s_touch_handler.closePopupTime = 0.3f;
			Camera.main.SendMessage("ClosePopUps",transform.gameObject);
			scr_MC_Play.game_mode = 0;
			GameObject gameplay_top = GameObject.Find("gameplay_top");
			gameplay_top.SetActiveRecursively(false);
			gameplay_top.active = true;
			GameObject menu = GameObject.Find("menu");
			menu.transform.FindChild("buttons").gameObject.SetActiveRecursively(true);
			menu.transform.FindChild("btn_energy").gameObject.SetActiveRecursively(true);
			GameObject main_Screen = menu.transform.FindChild("main_screen").gameObject;
			main_Screen.SetActiveRecursively(true);
		}
		Camera.main.SendMessage("unlockNewEpisod");
	}
	#endregion facebook code integration
	IEnumerator DataUpdateTimeOut()
	{
		// Two seconds after setFBScreen starts it, it checks for Facebook requests if the screen
		// is still idle, online and logged in. The play branch stops it first.
		yield return new WaitForSeconds(2.0f);
		if(allow_click && play_clicked == false && s_mainCamera.isInternetAvailable() ==  true && fbModule.userLoggedIn() == true)
		{
			Camera.main.GetComponent<fbModule>().checkRequestReceived();
		}
	}
}
