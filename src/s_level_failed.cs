/*
 * Runs the popup shown when a level is failed. On start it sends events through
 * SocialHandler.FLURRYHALPER, totals the episode's stars, clears unfinished 3stars goal progress,
 * and reads this level's retry count and the next level's status from the levelInfo table. It then
 * fills in the texts, lays out the buttons, and may grant energy, a free power or a zombie-pack
 * offer. If scr_MC_Play.Pause_active is already 1 when it starts, it sets it to 2 and destroys
 * itself instead. While shown, a looping zombie animation and a score count-up run as coroutines,
 * and Update passes taps on GUI_Button objects to touch_handler, which acts by button name;
 * allow_click gates every button and the back key.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;
using System.Data;
using System.Text;
using Mono.Data.Sqlite;

/// <summary>
/// Expects child objects named btn_shop, btn_retry, btn_next, btn_FB_Friend, score_image/score,
/// reward_image and title_text, plus scene objects ZombieAnimation1 to ZombieAnimation3,
/// gameplay_top and menu; FindChild and GameObject.Find results are used without null checks.
/// </summary>
public class s_level_failed : MonoBehaviour {
	private int coins;
	/// <summary>
	/// Holds the level id as text, copied in setFlurry, and used as the "Level-" suffix of each
	/// event it sends.
	/// </summary>
	private string completedLevel = string.Empty;
	/// <summary>
	/// Shared by select_Data and getTotalStar; each creates its own command from s_mainCamera.dbcon
	/// and sets the field back to null when done.
	/// </summary>
	private IDbCommand dbcmd;
	private IDataReader reader;
	/// <summary>
	/// The totalRetry column of the current level's row, read in select_Data at open time and
	/// checked later by update_Data when Retry is tapped.
	/// </summary>
	private int totalRetry_Count;
	private tk2dAnimatedSprite a_zombie1, a_zombie2, a_zombie3;
	public AudioClip level_failed;
	public AudioClip tap_sound, score_count;
	/// <summary>
	/// Set to false before each button action starts waiting, so later taps and the back key are
	/// ignored until a new popup instance opens.
	/// </summary>
	private bool allow_click;
	/// <summary>
	/// The status column of the row for the level after this one. It stays 0 when there is no such
	/// row, which hides the Next button.
	/// </summary>
	private int next_status;

	private int episod1Score, star_sum_val;
	/// <summary>
	/// Set by CheckEpisodunlock. It makes btn_next call set_active instead of moving to the next
	/// level, and it keeps the Next button visible on an episode's last level.
	/// </summary>
	private bool episod_unlocked;
	/// <summary>
	/// Set to 1 by ResetConditions on every Start that isn't the pause case; nothing in this class
	/// sets it back.
	/// </summary>
	public static int resetConditions = 0;






	IEnumerator Start () {
		// Cleared before the pause check, so it is 0 on both paths.
		scr_CannonMove.allowTouch = 0;
		// The other branch sets Pause_active to 1 while this popup is open, so an instance that
		// starts while it is 1 only flips it to 2 and removes itself.
		if(scr_MC_Play.Pause_active == 1)
		{
			scr_MC_Play.Pause_active = 2;
			// Destroy only takes effect at the end of the frame, so execution still falls through
			// to checkFBCondition and UpdateLevelDataOnFail below.
			Destroy(gameObject);
		}
		else
		{
			// setFlurry must run first, because it reads and zeroes the flurry_Ghost and
			// flurry_TTR values on scr_CannonMove. getTotalStar also sets s_menu.episod_no to this
			// level's episode.
			setFlurry();
			getTotalStar();
			ResetConditions ();
			// The shop lock image is removed only when ZPReload is above 0. btn_shop itself is
			// assumed to exist, and only its lockImage child is null-checked.
			if(PlayerPrefs.GetInt("ZPReload",0) > 0 && transform.FindChild("btn_shop").FindChild("lockImage")!=null)
			{
				Destroy(transform.FindChild("btn_shop").FindChild("lockImage").gameObject);
			}
			scr_MC_Play.Pause_active = 1;
			allow_click = false;
			// Set before the OpenPopUps message so the opening uses a 0.7 s duration; later
			// branches change this value to 0.3 s for the popups they open.
			s_touch_handler.openPopupTime = 0.7f;
			Camera.main.SendMessage("OpenPopUps",gameObject);
			// Zombies 2 and 3 start hidden; zombie 1 is only looked up after the second wait, just
			// before play_animation starts.
			a_zombie2 = GameObject.Find("ZombieAnimation2").GetComponent<tk2dAnimatedSprite>();
			a_zombie3 = GameObject.Find("ZombieAnimation3").GetComponent<tk2dAnimatedSprite>();
			a_zombie2.renderer.enabled = false;
			a_zombie3.renderer.enabled = false;
			yield return new WaitForSeconds (0.3f);
			// Must run before the layout checks below, because the episode-end case reads
			// episod_unlocked.
			CheckEpisodunlock();
			// Fills next_status and totalRetry_Count and then writes the score, reward and title
			// texts; the button layout below depends on next_status.
			select_Data();
			allow_click = true;
			// With Next hidden, the three remaining buttons are moved to fixed x positions -2.54,
			// 0.75 and 3.76 on one row.
			if(next_status == 0)
			{
				transform.FindChild("btn_shop").localPosition = new Vector3(-2.54f, -2.98f, -1f);
				transform.FindChild("btn_retry").localPosition = new Vector3(0.75f, -2.98f, -1f);
				transform.FindChild("btn_FB_Friend").localPosition = new Vector3(3.76f, -2.98f, -1f);
				transform.FindChild("btn_next").gameObject.SetActive(false);
			}
			else if(int.Parse(LevelEditor.EditLevel_ID) == ((Mathf.CeilToInt(float.Parse(LevelEditor.EditLevel_ID)/20)) *20) &&
			        PlayerPrefs.GetInt("episod_"+((Mathf.CeilToInt(float.Parse(LevelEditor.EditLevel_ID)/20))+1)+"_status",0) == 0 &&
			        episod_unlocked == false)
			{
				// Also taken when the level id is a multiple of 20, the next episode's status pref
				// is 0 and no unlock happened. For level 40, CeilToInt(40/20.0) is 2 and 2*20
				// equals 40, so episod_3_status is checked. For level 41, ceil(2.05) is 3 and 60
				// is not 41, so this case is skipped.
				transform.FindChild("btn_shop").localPosition = new Vector3(-2.54f, -2.98f, -1f);
				transform.FindChild("btn_retry").localPosition = new Vector3(0.75f, -2.98f, -1f);
				transform.FindChild("btn_FB_Friend").localPosition = new Vector3(3.76f, -2.98f, -1f);
				transform.FindChild("btn_next").gameObject.SetActive(false);
			}
			// Every sound in this class plays only when s_SettingScreen.sound_status is 1.
			if(s_SettingScreen.sound_status == 1)
				audio.PlayOneShot(level_failed);
			yield return new WaitForSeconds (0.3f);
			// For levels 1 to 8, one energy is given back if below FullEnergy and saved to
			// TotalEnergy. The reward's energy image is hidden for these levels even when energy
			// is already full.
			if(int.Parse(LevelEditor.EditLevel_ID) < 9)
			{
				if(s_mainCamera.energy < s_mainCamera.FullEnergy)
				{
					s_mainCamera.energy += 1;
					PlayerPrefs.SetInt("TotalEnergy", s_mainCamera.energy);

				}
				GameObject.Find("reward_image").transform.FindChild("energy_image").gameObject.SetActive(false);
			}
			a_zombie1 = GameObject.Find("ZombieAnimation1").GetComponent<tk2dAnimatedSprite>();
			// Started by name, so it can be stopped with StopCoroutine("play_animation"); the
			// playSounds loop it later starts is a separate coroutine.
			StartCoroutine("play_animation");
			// The retry counter and its free-power or zombie-pack rewards only apply from level 9,
			// and only when next_status is 0.
			if(int.Parse(LevelEditor.EditLevel_ID) >= 9 && next_status == 0)
				CheckNumberOfRetry();
			// Runs alongside the animation and counts the score text up from 0, overwriting the
			// final value that text_assign wrote earlier.
			StartCoroutine(scoreCounter());
		}
		// These two calls also run in the pause case, before the destroyed object goes away.
		checkFBCondition();
		Camera.main.SendMessage("UpdateLevelDataOnFail");
	}
	
	
	/// <summary>
	/// Stores "T_L" in FBPost_StuckOnLevel, where T is getUnixTimeStamp and L is the level id. It
	/// is written the first time only when online, and later rewritten only when the failed level
	/// changes. So after failing level 12 three times, T is still the time of the first failure on
	/// level 12.
	/// </summary>
	private void checkFBCondition()
	{
		if(s_mainCamera.isInternetAvailable() && PlayerPrefs.GetString("FBPost_StuckOnLevel",string.Empty) == string.Empty) //first time
		{
			
			PlayerPrefs.SetString("FBPost_StuckOnLevel",getUnixTimeStamp() + "_" + LevelEditor.EditLevel_ID);
			
		}
		else if(PlayerPrefs.GetString("FBPost_StuckOnLevel",string.Empty)!=string.Empty) // second time setting
		{
			string valueString = PlayerPrefs.GetString("FBPost_StuckOnLevel",string.Empty);
			// The text after the first '_' is the level; getUnixTimeStamp's output contains no
			// '_', so index 1 is always the id.
			string levelNo = valueString.Split('_')[1];
			if(int.Parse(levelNo) != int.Parse(LevelEditor.EditLevel_ID))
			{
				PlayerPrefs.SetString("FBPost_StuckOnLevel",getUnixTimeStamp() + "_" + LevelEditor.EditLevel_ID);
			}
			
			valueString = string.Empty;
		}
	}
	
	/// <summary>
	/// Returns seconds since 08:00 UTC on 1 January 1970 as text, which is 28,800 less than a count
	/// from midnight. The double's ToString may include a fractional part.
	/// </summary>
	private string getUnixTimeStamp()
	{
		DateTime epochStart = new System.DateTime(1970, 1, 1, 8, 0, 0, System.DateTimeKind.Utc);
		double timestamp = (System.DateTime.UtcNow - epochStart).TotalSeconds;
		return timestamp.ToString();
	}

	void CheckEpisodunlock()
	{
		// Each branch matches an episode's last level (20, 40, ... 120) only when
		// last_level_reached equals that level and the next episode's status pref is 0. Every
		// branch sets episod_unlocked, but only level 20 unlocks episode 2 unconditionally; levels
		// 40 to 120 also need EpisodeInAppDone to be 1.
		if(int.Parse(LevelEditor.EditLevel_ID) == 20 && PlayerPrefs.GetInt("last_level_reached",1) == 20 &&
		   PlayerPrefs.GetInt("episod_2_status",0) == 0)
		{
			episod_unlocked = true;
			PlayerPrefs.SetInt("active_episod",2);
			PlayerPrefs.SetInt("last_played_level",20);
			PlayerPrefs.SetInt("episodToUnlock",2);
			s_menu.episod_unlocked = true;
		}
		else if(int.Parse(LevelEditor.EditLevel_ID) == 40 && PlayerPrefs.GetInt("last_level_reached",1) == 40 &&
		        PlayerPrefs.GetInt("episod_3_status",0) == 0)
		{
			episod_unlocked = true;
			PlayerPrefs.SetInt("last_played_level",40);
			if(PlayerPrefs.GetInt("EpisodeInAppDone",0) == 1)
			{
				// The next episode is ceil(id/20)+1; for level 60 that is 3+1 = 4, so
				// episodToUnlock and active_episod both become 4.
				PlayerPrefs.SetInt("episodToUnlock",(Mathf.CeilToInt(float.Parse(LevelEditor.EditLevel_ID)/20))+1);
				PlayerPrefs.SetInt("active_episod",(Mathf.CeilToInt(float.Parse(LevelEditor.EditLevel_ID)/20))+1);
				s_menu.episod_unlocked = true;
			}
		}
		else if(int.Parse(LevelEditor.EditLevel_ID) == 60 && PlayerPrefs.GetInt("last_level_reached",1) == 60 &&
		        PlayerPrefs.GetInt("episod_4_status",0) == 0)
		{
			episod_unlocked = true;
			PlayerPrefs.SetInt("last_played_level",60);
			if(PlayerPrefs.GetInt("EpisodeInAppDone",0) == 1)
			{
				PlayerPrefs.SetInt("episodToUnlock",(Mathf.CeilToInt(float.Parse(LevelEditor.EditLevel_ID)/20))+1);
				PlayerPrefs.SetInt("active_episod",(Mathf.CeilToInt(float.Parse(LevelEditor.EditLevel_ID)/20))+1);
				s_menu.episod_unlocked = true;
			}
		}
		else if(int.Parse(LevelEditor.EditLevel_ID) == 80 && PlayerPrefs.GetInt("last_level_reached",1) == 80 &&
		        PlayerPrefs.GetInt("episod_5_status",0) == 0)
		{
			episod_unlocked = true;
			PlayerPrefs.SetInt("last_played_level",80);
			if(PlayerPrefs.GetInt("EpisodeInAppDone",0) == 1)
			{
				PlayerPrefs.SetInt("episodToUnlock",(Mathf.CeilToInt(float.Parse(LevelEditor.EditLevel_ID)/20))+1);
				PlayerPrefs.SetInt("active_episod",(Mathf.CeilToInt(float.Parse(LevelEditor.EditLevel_ID)/20))+1);
				s_menu.episod_unlocked = true;
			}
		}
		else if(int.Parse(LevelEditor.EditLevel_ID) == 100 && PlayerPrefs.GetInt("last_level_reached",1) == 100 &&
		        PlayerPrefs.GetInt("episod_6_status",0) == 0)
		{
			episod_unlocked = true;
			PlayerPrefs.SetInt("last_played_level",100);
			if(PlayerPrefs.GetInt("EpisodeInAppDone",0) == 1)
			{
				PlayerPrefs.SetInt("episodToUnlock",(Mathf.CeilToInt(float.Parse(LevelEditor.EditLevel_ID)/20))+1);
				PlayerPrefs.SetInt("active_episod",(Mathf.CeilToInt(float.Parse(LevelEditor.EditLevel_ID)/20))+1);
				s_menu.episod_unlocked = true;
			}
		}
		else if(int.Parse(LevelEditor.EditLevel_ID) == 120 && PlayerPrefs.GetInt("last_level_reached",1) == 120 &&
		        PlayerPrefs.GetInt("episod_7_status",0) == 0)
		{
			episod_unlocked = true;
			PlayerPrefs.SetInt("last_played_level",120);
			if(PlayerPrefs.GetInt("EpisodeInAppDone",0) == 1)
			{
				PlayerPrefs.SetInt("episodToUnlock",(Mathf.CeilToInt(float.Parse(LevelEditor.EditLevel_ID)/20))+1);
				PlayerPrefs.SetInt("active_episod",(Mathf.CeilToInt(float.Parse(LevelEditor.EditLevel_ID)/20))+1);
				s_menu.episod_unlocked = true;
			}
		}
	}

	/// <summary>
	/// Called once at the end of select_Data. The "#,###0" format groups thousands with the current
	/// culture's separator, so 1234567 shows as 1,234,567 under en-US and 0 shows as 0.
	/// </summary>
	private void text_assign()
	{
		tk2dTextMesh scoreText = transform.FindChild("score_image").FindChild("score").GetComponent<tk2dTextMesh>();
		scoreText.text = (scr_MC_Play.newScore).ToString("#,###0");
		scoreText.Commit();
		
		// The reward amount text is the first child of the first child of reward_image.
		tk2dTextMesh coinsText = transform.FindChild("reward_image").GetChild(0).GetChild(0).GetComponent<tk2dTextMesh>();
		coinsText.text = coins.ToString("#,###0");
		coinsText.Commit();
		
		tk2dTextMesh titleText = transform.FindChild("title_text").GetComponent<tk2dTextMesh>();
		titleText.text = "Level " + (LevelEditor.EditLevel_ID) + " Failed!";
		titleText.Commit();
		
		scoreText = null;
		coinsText = null;
		titleText = null;
	}

	/// <summary>
	/// Shows the score in ten equal steps, one every 0.17 s. For newScore 1000 the step is 100, so
	/// 0, 100 ... 1000 are shown over about 1.9 s. A score of 0 gives a step of 0, so "0" is shown
	/// once and the loop breaks, and a negative score shows nothing.
	/// </summary>
	IEnumerator scoreCounter()
	{
		tk2dTextMesh score_text = transform.FindChild("score_image").FindChild("score").GetComponent<tk2dTextMesh>();
		if(s_SettingScreen.sound_status == 1)
		{
		}
		float score = scr_MC_Play.newScore;
		score /= 10;
		for(float i = 0; i <= scr_MC_Play.newScore ;)
		{
			score_text.text = i.ToString("#,###0");
			score_text.Commit();
			yield return new WaitForSeconds(0.17f);
			i += score;
			if(score <= 0)
				break;
		}
	}

	/// <summary>
	/// Destroys the GameObject of every GamePlayObject in the scene, forces a generation-0
	/// collection and unloads unused assets. It is called by Close, Retry, Home and Next before the
	/// popup leaves.
	/// </summary>
	void GC_Collect () {
		GamePlayObject[] gamePlayObject = FindObjectsOfType(typeof (GamePlayObject)) as GamePlayObject[];
		foreach (GamePlayObject levelObject in gamePlayObject) {
			Destroy(levelObject.gameObject);
		}
		System.GC.Collect(0, System.GCCollectionMode.Forced);
		Resources.UnloadUnusedAssets();
	}

	/// <summary>
	/// NumberOfRetry defaults to 1, so the first failure ever stores 2. After Close, Home or Next
	/// reset it to 0, three more failures are needed to reach 3.
	/// </summary>
	void CheckNumberOfRetry()
	{
		int retryCount = PlayerPrefs.GetInt("NumberOfRetry",1);
		retryCount = retryCount+1;
		PlayerPrefs.SetInt("NumberOfRetry",retryCount);
		// Set to 1 when a reward may be given: OncePowerGiven is 0, or it is 1 and at least 24
		// hours have passed since FreeRetryTime. When OncePowerGiven is 1 and no time is stored,
		// nothing is given.
		int timeNeedsToBeChecked = 0;
		if(PlayerPrefs.GetString("FreeRetryTime") != string.Empty){
			// FreeRetryTime holds DateTime.ToBinary of a local DateTime.Now, written as text, so
			// it is compared here with DateTime.Now.
			DateTime storedTime = DateTime.FromBinary(Convert.ToInt64(PlayerPrefs.GetString("FreeRetryTime")));
			TimeSpan Elapsedtime=	(DateTime.Now - storedTime);
			if(PlayerPrefs.GetInt("OncePowerGiven",0) == 0){
				timeNeedsToBeChecked = 1;
			}
			else if(PlayerPrefs.GetInt("OncePowerGiven",0) == 1 && Elapsedtime.TotalHours >= 24)
			{
				timeNeedsToBeChecked = 1;
			}
		}
		else
		{
			if(PlayerPrefs.GetInt("OncePowerGiven",0) == 0)
				timeNeedsToBeChecked = 1;
		}
		if(timeNeedsToBeChecked == 1)
		{
			// On the fifth count, with no free power pending and last_played_level at most 62, the
			// free power is granted and the 24-hour window restarts from now.
			if(retryCount == 5 && PlayerPrefs.GetInt("gotFreePower",0)==0)
			{
				if(PlayerPrefs.GetInt("last_played_level",1) <= 62)
				{
					PlayerPrefs.SetInt("gotFreePower",1);
					PlayerPrefs.SetInt("OncePowerGiven",1);
					PlayerPrefs.SetString("FreeRetryTime",DateTime.Now.ToBinary().ToString());
				}
			}
			else if(PlayerPrefs.GetInt("ZPReload",0) >= 1 && scr_CannonMove.TotalZombies == 0 &&
				retryCount == 3 && scr_CannonMove.ZPUSED <= 0 && PlayerPrefs.GetInt("GetMoreZombiesShowed",0) < 3
				&& PlayerPrefs.GetInt("ZPIntroducesLevel",0)!= int.Parse(LevelEditor.EditLevel_ID))
			{
				GameObject ZombiePackGift = (GameObject)Instantiate(Resources.Load("prefab/getMoreZombies"));
				Camera.main.SendMessage("OpenPopUps",ZombiePackGift);
				// The new popup covers this one, so this popup's buttons and the back key stay
				// locked.
				allow_click = false;
				ZombiePackGift = null;
				PlayerPrefs.SetInt("ZPIntroducesLevel",0);
			}
		}
	}

	private void setFlurry()
	{
		completedLevel = LevelEditor.EditLevel_ID;
		// The event category uses the episode number ceil(id/20); level 45 gives "Levels - Episode
		// 3".
		SocialHandler.FLURRYHALPER("Levels - Episode " +  (Mathf.CeilToInt(float.Parse(LevelEditor.EditLevel_ID)/20)).ToString(), "2_Level_Fail", "Level-" +completedLevel);
		SocialHandler.FLURRYHALPER("Levels - Episode " +  (Mathf.CeilToInt(float.Parse(LevelEditor.EditLevel_ID)/20)).ToString(), "1_Level_Played_Total_Times", "Level-" +  completedLevel);
		
		// Also true when ZPUSED is 0, so ZombiePack is saved and the used event is sent even when
		// no pack was used.
		if( scr_CannonMove.ZPUSED >= 0)
		{
			PlayerPrefs.SetInt("ZombiePack",scr_CannonMove.ZPUSED);
			SocialHandler.FLURRYHALPER("Zombie Pack", "03_Zombie_Pack_Used_Level_Failed", "Level-" +  completedLevel);
		}
		// A boost value of -3 sends a "Free_Power_Boost_Level_Action_Play" event and -2 sends a
		// "Power Boost Selected And Used" event. Ghost and TTR are zeroed once reported, so each
		// is reported once.
		if(scr_CannonMove.magnet_power == -3 )
		{
			SocialHandler.FLURRYHALPER("Free_Power_Boost_Level_Action_Play", "04_Magnet_Boost_Level_Fail", "Level-" + completedLevel); 
		}
		if(scr_CannonMove.trj_power == -3  )
		{
			SocialHandler.FLURRYHALPER("Free_Power_Boost_Level_Action_Play", "02_Trajectory_Boost_Level_Fail", "Level-" + completedLevel); 
		}
		if(scr_CannonMove.sticky_power == -3)
		{
			
		}
		if(scr_CannonMove.flurry_Ghost == -3  )
		{
			scr_CannonMove.flurry_Ghost = 0;
			SocialHandler.FLURRYHALPER("Free_Power_Boost_Level_Action_Play", "08_Ghost_Boost_Level_Fail", "Level-" + completedLevel); 
		}
		
		if(scr_CannonMove.flurry_TTR == -3 )
		{
			scr_CannonMove.flurry_TTR = 0;
			SocialHandler.FLURRYHALPER("Free_Power_Boost_Level_Action_Play", "10_TapToRemove_Boost_Level_Fail", "Level-" + completedLevel);     
		}
		
		if (scr_CannonMove.magnet_power == -2 )
		{
			SocialHandler.FLURRYHALPER("Power Boost Selected And Used", "04_Magnet_Boost_Level_Failed" ,"Level-" + completedLevel);
		}	
		
		if (scr_CannonMove.trj_power == -2 )
		{
			SocialHandler.FLURRYHALPER("Power Boost Selected And Used", "02_Trajectory_Boost_Level_Failed" , "Level-" + completedLevel);
		}
		if(scr_CannonMove.sticky_power == -2  )
		{
			
		}
		
		if(scr_CannonMove.flurry_Ghost == -2 )
		{
			scr_CannonMove.flurry_Ghost = 0;
			SocialHandler.FLURRYHALPER("Power Boost Selected And Used", "08_Ghost_Boost_Level_Failed" , "Level-" + completedLevel);
		}		
		
		if(scr_CannonMove.flurry_TTR == -2)
		{
			scr_CannonMove.flurry_TTR = 0;
			SocialHandler.FLURRYHALPER("Power Boost Selected And Used", "10_TapToRemove_Boost_Level_Failed" , "Level-" + completedLevel);
		}
	}
	
	/// <summary>
	/// Turns button handling and the AudioSource back on; nothing in this class calls it.
	/// </summary>
	private void setBool()
	{
		allow_click = true;
		audio.enabled = true;
	}

	/// <summary>
	/// Sets currentValue to 0 for each goal named 3stars that has status 0 and has not reached its
	/// limit. It loops over a copy of the list, and when the list is null only the flag is set.
	/// </summary>
	private void ResetConditions()
	{
		if(s_mainCamera.mlist_notCompletedGoals != null)
		{
			List<goals> tempList = new List<goals>(s_mainCamera.mlist_notCompletedGoals);
			foreach( goals g in tempList)
			{
				if(g.shortName == "3stars" && g.currentValue < g.limit && g.status == 0)
				{
					g.currentValue = 0;
				}
			}
		}

		resetConditions = 1;
	}
	
	/// <summary>
	/// The opening sequence is a 0.7 s wait, zombie 1 for 0.7 s, zombie 3 for 2.4 s, and then
	/// zombie 2 for 1.92 s. The AudioSource's own clip plays from 0.39 s to 1.39 s into zombie 2's
	/// turn, and the playSounds loop starts afterwards.
	/// </summary>
	IEnumerator play_animation () {
		yield return new WaitForSeconds (0.7f);
		a_zombie1.renderer.enabled = true;
		a_zombie1.PlayFromFrame(0);
		yield return new WaitForSeconds (0.7f);
		a_zombie1.renderer.enabled = false;
		a_zombie1.Stop();
		a_zombie3.renderer.enabled = true;
		a_zombie3.PlayFromFrame(0);
		yield return new WaitForSeconds (2.4f);
		a_zombie3.renderer.enabled = false;
		a_zombie3.Stop();
		a_zombie2.renderer.enabled = true;
		a_zombie2.PlayFromFrame(0);
		yield return new WaitForSeconds (0.39f);
		if(s_SettingScreen.sound_status == 1)
		{
			// audio.Play uses the clip assigned to the AudioSource component, not the
			// level_failed, tap_sound or score_count fields, which only ever play through
			// PlayOneShot.
			audio.Play();
		}
		yield return new WaitForSeconds (1f);
		if(audio.isPlaying)
		{
			audio.Stop();
		}
		yield return new WaitForSeconds (0.53f);
		a_zombie2.renderer.enabled = false;
		a_zombie2.Stop();
		StartCoroutine(playSounds());
	}
	
	/// <summary>
	/// Each cycle shows zombie 3 for 4.8 s and then zombie 2 for 1.92 s, about 6.7 s in all. It
	/// then starts a new copy of itself, so it repeats until the object is destroyed or disabled.
	/// </summary>
	IEnumerator playSounds () {
		a_zombie3.renderer.enabled = true;
		a_zombie3.PlayFromFrame(0);
		yield return new WaitForSeconds (4.8f);
		a_zombie3.renderer.enabled = false;
		a_zombie3.Stop();
		a_zombie2.renderer.enabled = true;
		a_zombie2.PlayFromFrame(0);
		yield return new WaitForSeconds (0.39f);
		if(s_SettingScreen.sound_status == 1)
		{
			audio.Play();
		}
		yield return new WaitForSeconds (1f);
		if(audio.isPlaying)
		{
			audio.Stop();
		}
		yield return new WaitForSeconds (0.53f);
		a_zombie2.renderer.enabled = false;
		a_zombie2.Stop();
		StartCoroutine(playSounds());
	}

	/// <summary>
	/// Runs the same query twice on one command. The first run uses id = level and keeps
	/// totalRetry; the second uses id = level+1 and keeps status. A missing row leaves the field
	/// unchanged. Any exception is swallowed, but text_assign still runs.
	/// </summary>
	private void select_Data()
	{
		try
		{
			dbcmd = s_mainCamera.dbcon.CreateCommand();
			for(int i = 0;i<=1;i++)
			{
				string sql_Com;
				sql_Com = "SELECT totalRetry,status FROM levelInfo WHERE id = @id";
				dbcmd.CommandText = sql_Com;
				// Parameters are cleared on each pass, because the command object is reused with a
				// new @id value.
				dbcmd.Parameters.Clear();
				IDbDataParameter idParam = dbcmd.CreateParameter();
				idParam.ParameterName = "@id";
				idParam.Value = int.Parse(LevelEditor.EditLevel_ID)+i;
				dbcmd.Parameters.Add(idParam);
				reader = dbcmd.ExecuteReader();
				while(reader.Read())
				{
					if(i == 0)
						totalRetry_Count = reader.GetInt32(0);
					else if(i == 1)
						next_status = reader.GetInt32(1);
				}
				reader.Close();
				reader = null;
				sql_Com = null;
			}
			dbcmd.Dispose();
			dbcmd=null;
		}
		catch{}
		text_assign();
	}
	
	/// <summary>
	/// Sends a retry-count event when totalRetry_Count is 11, 16, 21 ... 51, that is above 5, one
	/// more than a multiple of 5, and below 52. For 16 the event is "More_Than_15_Retry_Level_No".
	/// The count is the one read when the popup opened.
	/// </summary>
	private void update_Data()
	{
		string level = "Level-"+ LevelEditor.EditLevel_ID;
		if(totalRetry_Count > 5 && totalRetry_Count % 5 == 1 && totalRetry_Count < 52)
			SocialHandler.FLURRYHALPER("Level Retry More than No. Of Times", "More_Than_" + (totalRetry_Count-1).ToString() + "_Retry_Level_No" , "Level " + level );
	}

	void Update ()
	{
		// Only the first touch is checked, and only when it ends or is cancelled. A raycast hit on
		// an object tagged GUI_Button starts touch_handler, which does its own allow_click check.
		if(Input.touchCount > 0)
		{
			Touch touch = Input.GetTouch(0);
			if(touch.phase == TouchPhase.Ended || touch.phase == TouchPhase.Canceled)
			{
				Ray ray = Camera.main.ScreenPointToRay(touch.position);
				RaycastHit hit;
				if(Physics.Raycast(ray, out hit))
				{
					if(hit.transform.tag == "GUI_Button")
						StartCoroutine(touch_handler(hit.transform.gameObject));
				}
			}
		}
		// The back key needs both this popup's allow_click and the global
		// s_touch_handler.allow_backPress, and it clears allow_click before OnClose starts so it
		// cannot trigger twice.
		if(Input.GetKeyUp(KeyCode.Escape) && allow_click == true && s_touch_handler.allow_backPress == true)
		{
			allow_click = false;
			StartCoroutine(OnClose());
		}
	}

	
	

	
	void OnGUI()
	{
		if(Application.platform != RuntimePlatform.IPhonePlayer && Application.platform != RuntimePlatform.Android
		   && Application.platform == RuntimePlatform.WindowsEditor)
		{
		}
	}
	
	
	/// <summary>
	/// Sums stars for the episode of the failed level, which replaces s_menu.episod_no. Episode n
	/// covers levels 20n-19 to 20n; for example, episode 2 covers 21 to 40. Episode 1 also sums
	/// levelScore. The stars are stored under that episode.
	/// </summary>
	void getTotalStar()
	{
		try
		{
			// For level 45, episod_no is ceil(2.25) = 3, so levels 41 to 60 are summed and the
			// result is saved under episod_3_star.
			s_menu.episod_no = (Mathf.CeilToInt(float.Parse(LevelEditor.EditLevel_ID)/20));
			int maxLevel = 20 *s_menu.episod_no;
			int minLevel = maxLevel-19;
			dbcmd = s_mainCamera.dbcon.CreateCommand();
			string sql_Com ;
			if(s_menu.episod_no == 1)
				sql_Com = "SELECT SUM(totalStar),SUM(levelScore) FROM levelInfo where id <= @maxLevel AND id >= @minLevel";
			else
				sql_Com = "SELECT SUM(totalStar) FROM levelInfo where id <= @maxLevel AND id >= @minLevel";
			dbcmd.CommandText = sql_Com;
			IDbDataParameter maxParam = dbcmd.CreateParameter();
			maxParam.ParameterName = "@maxLevel";
			maxParam.Value = maxLevel;
			dbcmd.Parameters.Add(maxParam);
			IDbDataParameter minParam = dbcmd.CreateParameter();
			minParam.ParameterName = "@minLevel";
			minParam.Value = minLevel;
			dbcmd.Parameters.Add(minParam);
			reader = dbcmd.ExecuteReader();
			while(reader.Read())
			{
				star_sum_val = reader.GetInt32(0);
				PlayerPrefs.SetInt("episod_"+s_menu.episod_no+"_star",reader.GetInt32(0));
				if(s_menu.episod_no == 1)
					episod1Score = reader.GetInt32(1);
			}
			dbcmd.Dispose();
			dbcmd = null;
			reader.Close();
			reader = null;
		}
		catch{}
	}

	void set_active()
	{
		// The integer division happens before CeilToInt, so the ceiling has no effect: 20 and 39
		// both give 1, and 40 gives 2.
		int episode = (Mathf.CeilToInt((PlayerPrefs.GetInt("last_level_reached",1)/20)));
		// Reached only from btn_next after CheckEpisodunlock matched, when last_level_reached
		// equals the level. Level 20 gives episode 1 and always shows the unlock popup; levels 40
		// and up show it only when EpisodeInAppDone is 1 and otherwise show the labPass popup.
		if(episode == 1)
		{
			StartCoroutine(callEpisodeUnlock(0));
		}
		else
		{
			if(PlayerPrefs.GetInt("EpisodeInAppDone",0) == 0)
			{
				StartCoroutine(callEpisodeUnlock(1));
			}
			else
			{
				StartCoroutine(callEpisodeUnlock(0));
			}
		}
		
	}
	
	/// <summary>
	/// An argument of 0 opens the episode-unlocked popup for the next episode (level 40 sets
	/// episod_no to 3), and 1 saves this level as last_played_level and opens labPass_pop_up.
	/// Either way gameplay is closed and the menu is shown again.
	/// </summary>
	IEnumerator callEpisodeUnlock(int i)
	{
		s_touch_handler.closePopupTime = 0.3f;
		Camera.main.SendMessage("ClosePopUps",gameObject);
		yield return new WaitForSeconds(0.3f);
		scr_MC_Play.game_mode = 0;
		GameObject gameplay_top = GameObject.Find ("gameplay_top");
		// Deactivates gameplay_top and all its children, then reactivates only the root, so the
		// children stay hidden.
		gameplay_top.SetActiveRecursively(false);
		gameplay_top.active = true;
		s_touch_handler.openPopupTime = 0.3f;
		if(i == 0)
		{
			s_menu.episod_no = Mathf.CeilToInt(float.Parse(LevelEditor.EditLevel_ID)/20)+1;
			GameObject newEpisodUnlocked = (GameObject)Instantiate(Resources.Load("prefab/episodUnlocked"));
			Camera.main.SendMessage("OpenPopUps",newEpisodUnlocked);
			newEpisodUnlocked = null;
		}
		else if(i == 1)
		{
			PlayerPrefs.SetInt("last_played_level",int.Parse(LevelEditor.EditLevel_ID));
			GameObject labPassPopUp = (GameObject)Instantiate(Resources.Load("prefab/labPass_pop_up"));
			Camera.main.SendMessage("OpenPopUps",labPassPopUp);
			labPassPopUp = null;
		}
		GameObject.Find("menu").transform.FindChild("buttons").gameObject.SetActiveRecursively(true);
		GameObject.Find("menu").transform.FindChild("btn_energy").gameObject.SetActiveRecursively(true);
		GameObject.Find("menu").transform.FindChild("main_screen").gameObject.SetActiveRecursively(true);
		// Cleared so the next use of this flag starts fresh after the unlock popup has opened.
		episod_unlocked = false;
	}
	
	
	/// <summary>
	/// Resets the shared score values and the retry counter. If a free power is pending it restarts
	/// FreeRetryTime but, unlike Home and Next, leaves gotFreePower set. It then returns to the
	/// level-select screen for this level's episode and re-enables the s_level and s_level_lock
	/// scripts there.
	/// </summary>
	IEnumerator OnClose()
	{
		scr_MC_Play.zombiTarget = 0;
		scr_MC_Play.newScore = 0;
		scr_MC_Play.maxScore = 0;
		if(PlayerPrefs.GetInt("gotFreePower") ==1){
			PlayerPrefs.SetString("FreeRetryTime",DateTime.Now.ToBinary().ToString());
		}
		
		PlayerPrefs.SetInt("NumberOfRetry",0);
		audio.enabled = false;
		s_levelPower.levelPower_Active = false;
		GC_Collect();
		s_menu.episod_no = Mathf.CeilToInt(float.Parse(LevelEditor.EditLevel_ID)/20);
		s_menu_scroll.do_click = 0;
		yield return new WaitForSeconds(0.5f);
		Camera.main.SendMessage("ClosePopUps",gameObject);
		scr_MC_Play.game_mode = 0;
		GameObject gameplay_top = GameObject.Find ("gameplay_top");
		gameplay_top.SetActiveRecursively(false);
		gameplay_top.active = true;
		s_menu_scroll.pop_up_Flag = false;
		s_level_lock.level_flag = true;
		GameObject menu = GameObject.Find ("menu");
		menu.transform.FindChild("buttons").gameObject.SetActiveRecursively(true);
		menu.transform.FindChild("btn_energy").gameObject.SetActiveRecursively(true);
		GameObject level_Screen = menu.transform.FindChild("level_screen").gameObject;
		level_Screen.SetActiveRecursively (true);
		level_Screen.transform.FindChild("level_select").GetComponent<s_level>().enabled = true;
		level_Screen.transform.FindChild("level_select").FindChild("level_container").GetComponent<s_level_lock>().enabled = true;
		level_Screen = null;
		menu = null;
		gameplay_top = null;
	}
	
	/// <summary>
	/// Handles a tapped GUI_Button by its name. touch_handler runs synchronously until its first
	/// yield, and every branch clears allow_click before that, so a later tap on any button is
	/// ignored.
	/// </summary>
	IEnumerator touch_handler(GameObject Btn)
	{
		if(Btn.name == "close_btn" && allow_click == true)
		{
			audio.Stop();
			iTween.PunchScale(Btn,iTween.Hash("x", 0.8f, "y", -0.8f,"easeType","linear","time",1f));
			if(s_SettingScreen.sound_status == 1)
				audio.PlayOneShot(tap_sound);
			allow_click = false;
			yield return new WaitForSeconds (0.6f);
			StartCoroutine(OnClose());
		}
		else if(Btn.name == "btn_retry" && allow_click == true)
		{
			// Retry keeps LevelEditor.EditLevel_ID unchanged, so the same level is offered again.
			SocialHandler.FLURRYHALPER ("Levels - Episode " + (Mathf.CeilToInt(float.Parse(LevelEditor.EditLevel_ID)/20)).ToString() , "4_Level_Retry" , "Level-"+ LevelEditor.EditLevel_ID);
			audio.Stop();
			Btn.animation.Stop();
			iTween.PunchScale(Btn,iTween.Hash("x", 0.8f, "y", -0.8f,"easeType","linear","time",1f));
			if(s_SettingScreen.sound_status == 1)
				audio.PlayOneShot(tap_sound);
			allow_click = false;
			yield return new WaitForSeconds (0.5f);
			audio.enabled = false;
			GC_Collect();
			// Runs after GC_Collect, using the retry count read when the popup opened.
			update_Data();
			yield return new WaitForSeconds(0.3f);
			scr_MC_Play.zombiTarget = 0;
			scr_MC_Play.newScore = 0;
			scr_MC_Play.maxScore = 0;
			s_touch_handler.closePopupTime = 0.3f;
			s_touch_handler.openPopupTime = 0.3f;
			// With energy left, the power screen opens and receives checkForPowerUnlock. With
			// none, a free reload popup opens if ReloadEnergy is still empty; otherwise the energy
			// purchase popup opens, tagged with the location "Level Failed".
			if(s_mainCamera.energy>0)
			{
				Camera.main.SendMessage("ClosePopUps",gameObject);
				yield return new WaitForSeconds(0.3f);
				GameObject power_screen = GameObject.Find ("menu").transform.FindChild("power_screen").gameObject;
				power_screen.SetActiveRecursively(true);
				power_screen.SendMessage("checkForPowerUnlock");
				Camera.main.SendMessage("OpenPopUps",power_screen);
				power_screen = null;
			}
			else if(PlayerPrefs.GetString("ReloadEnergy")== null || PlayerPrefs.GetString("ReloadEnergy")== string.Empty)
			{
				Camera.main.SendMessage("ClosePopUps",gameObject);
				k_ReloadFreeEnergyScript.lastScreen = "level_failed";
				GameObject reload = (GameObject)Instantiate(Resources.Load("prefab/ReloadFreeEnergy"));
				yield return new WaitForSeconds(0.3f);
				Camera.main.SendMessage("OpenPopUps",reload);
				// Marks the free reload as offered, as the next button does, so it is offered once.
				PlayerPrefs.SetString("ReloadEnergy","true");
				reload = null;
				
			}
			else{
				Camera.main.SendMessage("ClosePopUps",gameObject);
				GameObject energy_pop_up = (GameObject)Instantiate(Resources.Load("prefab/energy_pop_up"));
				PlayerPrefs.SetString("energyIAPLocation","Level Failed");
				yield return new WaitForSeconds(0.3f);
				Camera.main.SendMessage("OpenPopUps",energy_pop_up);
				s_energy_pop_up.lastScreen = "level_failed";
				energy_pop_up = null;
			}
		}
		
		
		else if(Btn.name == "btn_shop" && allow_click == true)
		{
			audio.Stop();
			iTween.PunchScale(Btn,iTween.Hash("x", 0.8f, "y", -0.8f,"easeType","linear","time",1f));
			if(s_SettingScreen.sound_status == 1)
				audio.PlayOneShot(tap_sound);
			allow_click = false;
			// The zombie shop opens only when ZPReload is above 0 and the device is online; in
			// every other case an alertPopup opens with s_closeZombieShop added. In all paths this
			// popup slides to x -20 and last_Screen is set to zombie_Failed.
			if(PlayerPrefs.GetInt("ZPReload",0) > 0)
			{
				if(s_mainCamera.isInternetAvailable())
				{
					yield return new WaitForSeconds (0.5f);
					audio.enabled = false;
					iTween.MoveTo(gameObject,iTween.Hash("x", -20, "time", 0.3f, "easeType","easeInBack"));
					ShopDetails_Weapon.last_Screen = "zombie_Failed";
					yield return new WaitForSeconds(0.3f);
					GameObject zombie_shop = (GameObject)Instantiate(Resources.Load("prefab/zombie_shop"));
					Camera.main.SendMessage("OpenPopUps",zombie_shop);
					zombie_shop = null;
				}
				else
				{
					audio.enabled = false;
					iTween.MoveTo(gameObject,iTween.Hash("x", -20, "easeType","linear", "ignoretimescale" , true, "time", 0.2f));
					GameObject connection_error = (GameObject)Instantiate(Resources.Load("prefab/alertPopup"));
					connection_error.AddComponent<s_closeZombieShop>();
					s_touch_handler.openPopupTime = 0.3f;
					ShopDetails_Weapon.last_Screen = "zombie_Failed";
					Camera.main.SendMessage("OpenPopUps",connection_error);
				}
			}
			else
			{
				audio.enabled = false;
				iTween.MoveTo(gameObject,iTween.Hash("x", -20, "easeType","linear", "ignoretimescale" , true, "time", 0.2f));
				GameObject alert = (GameObject)Instantiate(Resources.Load("prefab/alertPopup"));
				
				alert.AddComponent<s_closeZombieShop>();
				s_touch_handler.openPopupTime = 0.3f;
				ShopDetails_Weapon.last_Screen = "zombie_Failed";
				Camera.main.SendMessage("OpenPopUps",alert);
			}
		}
		
		else if(Btn.name == "btn_home" && allow_click == true)
		{
			allow_click = false;
			iTween.PunchScale(Btn,iTween.Hash("x", 0.8f, "y", -0.8f,"easeType","linear","time",1f));
			if(s_SettingScreen.sound_status == 1)
				audio.PlayOneShot(tap_sound);
			scr_MC_Play.zombiTarget = 0;
			scr_MC_Play.newScore = 0;
			scr_MC_Play.maxScore = 0;
			yield return new WaitForSeconds (0.5f);
			audio.enabled = false;
			PlayerPrefs.SetInt("NumberOfRetry",0);
			// Unlike Close, Home clears a pending free power as well as restarting its 24-hour
			// window.
			if(PlayerPrefs.GetInt("gotFreePower") ==1){
				PlayerPrefs.SetInt("gotFreePower",0);
				PlayerPrefs.SetString("FreeRetryTime",DateTime.Now.ToBinary().ToString());
			}
			
			GC_Collect();
			s_menu.episod_no = Mathf.CeilToInt(float.Parse(LevelEditor.EditLevel_ID)/20);
			s_menu_scroll.do_click = 0;
			yield return new WaitForSeconds(0.5f);
			scr_MC_Play.game_mode = 0;
			GameObject gameplay_top = GameObject.Find ("gameplay_top");
			gameplay_top.SetActiveRecursively(false);
			gameplay_top.active = true;
			// episod_rays is set before the main screen opens.
			s_menu.episod_rays = true;
			s_menu_scroll.pop_up_Flag = false;
			GameObject menu = GameObject.Find ("menu");
			menu.transform.FindChild("buttons").gameObject.SetActiveRecursively(true);
			menu.transform.FindChild("btn_energy").gameObject.SetActiveRecursively(true);
			GameObject main_Screen = menu.transform.FindChild("main_screen").gameObject;
			main_Screen.SetActiveRecursively(true);
			// s_menu.episod_unlocked is set by CheckEpisodunlock. When it is true, the
			// episode-unlocked popup opens; otherwise the s_menu and s_menu_scroll scripts are
			// re-enabled on the main screen.
			if(s_menu.episod_unlocked)
			{
				s_touch_handler.closePopupTime = 0.3f;
				Camera.main.SendMessage("ClosePopUps",gameObject);
				GameObject episodUnlock = (GameObject)Instantiate(Resources.Load("prefab/episodUnlocked"));
				s_touch_handler.openPopupTime = 0.3f;
				Camera.main.SendMessage("OpenPopUps",episodUnlock);
				episodUnlock = null;
			}
			else
			{
				s_touch_handler.closePopupTime = 0.5f;
				Camera.main.SendMessage("ClosePopUps",gameObject);
				main_Screen.GetComponent<s_menu>().enabled = true;
				main_Screen.transform.FindChild("main_design").GetComponent<s_menu_scroll>().enabled = true;
			}
			s_menu_scroll.menu_flag = true;
		}
		else if(Btn.name == "btn_next" && allow_click == true)
		{
			// Next resets the retry counter and a pending free power the same way as Home, then
			// either moves to the following level or, after an episode unlock, hands over to
			// set_active.
			allow_click = false;
			iTween.PunchScale(Btn,iTween.Hash("x", 0.8f, "y", -0.8f,"easeType","linear","time",1f));
			if(s_SettingScreen.sound_status == 1)
				audio.PlayOneShot(tap_sound);
			
			yield return new WaitForSeconds (0.5f);
			audio.enabled = false;
			PlayerPrefs.SetInt("NumberOfRetry",0);
			if(PlayerPrefs.GetInt("gotFreePower",0) ==1){
				PlayerPrefs.SetInt("gotFreePower",0);
				PlayerPrefs.SetString("FreeRetryTime",DateTime.Now.ToBinary().ToString());
			}

			GC_Collect();
			yield return new WaitForSeconds(0.2f);
			scr_MC_Play.zombiTarget = 0;
			scr_MC_Play.newScore = 0;
			scr_MC_Play.maxScore = 0;
			s_touch_handler.openPopupTime = 0.3f;
			s_touch_handler.closePopupTime = 0.3f;
			if(!episod_unlocked)
			{
				// The level id is moved on before the power or energy screens open, because those
				// screens read it; the unlock below keeps the failed level's id.
				LevelEditor.EditLevel_ID = (int.Parse(LevelEditor.EditLevel_ID)+1).ToString();
				if(s_mainCamera.energy>0)
				{
					Camera.main.SendMessage("ClosePopUps",gameObject);
					yield return new WaitForSeconds(0.3f);
					GameObject power_screen = GameObject.Find ("menu").transform.FindChild("power_screen").gameObject;
					power_screen.SetActiveRecursively(true);
					power_screen.SendMessage("checkForPowerUnlock");
					Camera.main.SendMessage("OpenPopUps",power_screen);
					power_screen = null;
				}
				else if(PlayerPrefs.GetString("ReloadEnergy")== null || PlayerPrefs.GetString("ReloadEnergy")== string.Empty)
				{
					Camera.main.SendMessage("ClosePopUps",gameObject);
					yield return new WaitForSeconds(0.4f);
					k_ReloadFreeEnergyScript.lastScreen = "level_failed";
					GameObject reload = (GameObject)Instantiate(Resources.Load("prefab/ReloadFreeEnergy"));
					Camera.main.SendMessage("OpenPopUps",reload);
					PlayerPrefs.SetString("ReloadEnergy","true");
					reload = null;
					
				}
				else{
					Camera.main.SendMessage("ClosePopUps",gameObject);
					yield return new WaitForSeconds(0.4f);
					s_energy_pop_up.lastScreen = "level_failed";
					PlayerPrefs.SetString("energyIAPLocation","Level Failed");
					GameObject energy_pop_up = (GameObject)Instantiate(Resources.Load("prefab/energy_pop_up"));
					Camera.main.SendMessage("OpenPopUps",energy_pop_up);
					energy_pop_up = null;
				}
			}
			else{
				// set_active reads last_level_reached to choose between the unlock popup and the
				// labPass popup.
				set_active();
			}
		}
		
		else if(Btn.name == "btn_FB_Friend" && allow_click == true)
		{
			allow_click = false;
			iTween.PunchScale(Btn,iTween.Hash("x", 0.8f, "y", -0.8f,"easeType","linear","time",1f));
			if(s_SettingScreen.sound_status == 1)
				audio.PlayOneShot(tap_sound);
			
			yield return new WaitForSeconds (0.5f);
			audio.enabled = false;
			// When online, FB_lastScreen is set and the menu is told to run FBLevelComplete. When
			// offline, the same alert as the shop's opens, with last_Screen set to
			// FB_zombie_Failed.
			if(s_mainCamera.isInternetAvailable())
			{
				h_FBLoadData.FB_lastScreen = "levelFailed";
				GameObject.Find("menu").SendMessage("FBLevelComplete");
			}
			else
			{
				iTween.MoveTo(gameObject,iTween.Hash("x", -20, "easeType","linear", "ignoretimescale" , true, "time", 0.2f));
				GameObject connection_error = (GameObject)Instantiate(Resources.Load("prefab/alertPopup"));
				connection_error.AddComponent<s_closeZombieShop>();
				s_touch_handler.openPopupTime = 0.3f;
				ShopDetails_Weapon.last_Screen = "FB_zombie_Failed";
				Camera.main.SendMessage("OpenPopUps",connection_error);
			}
		}
	}
	
	
	
}
