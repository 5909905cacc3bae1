/*
 * Runs the level-complete screen once a level is won. It works out the star rating and saves
 * score, time and stars to the levelInfo table. It then unlocks the next level or episode, pays
 * coins, gems and energy, posts Facebook stories and analytics events, and animates the stars and
 * score counter before handing off to the next popup. init_levelComplete drives the sequence;
 * select_Data chains into insert_Data, update_Data and getTotalStar, and later steps read the
 * fields that chain fills (high_score, total_star, nextStatus, episod1Score). The allow_click flag
 * gates both the buttons handled from Update and the running animations, so a tap cuts the star
 * and score coroutines short. Leaving goes through onNextCall, onRetryCall, onCloseCall or
 * onHomeCall, each of which clears the shared scr_MC_Play score statics.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Globalization;

public class s_level_completed : MonoBehaviour {
	/// <summary>
	/// Copy of the level id taken in setFlurry; the retry button's analytics event reads it later.
	/// </summary>
	string completedLevel = string.Empty;
	public AudioClip star_1;
	public AudioClip star_2;
	public AudioClip star_3;

	public AudioClip tap_sound;
	public AudioClip high_score_sound;
	public AudioClip levelcomplete;
	public AudioClip score_count_sound;

	/// <summary>
	/// high_score and total_star hold the values stored for this level before this completion, as
	/// read by select_Data. star_val is this run's rating, 1 to 3, and coins and gems are this
	/// run's reward.
	/// </summary>
	int high_score,coins,gems,star_val,totalRetry_Count,total_star;
	int star_sum_val,nextStatus;
	/// <summary>
	/// current_Time is this run's play time in seconds, raised to the stored levelTime when that is
	/// larger. BestTime ends up as the smaller non-zero time, and episod1Score is the episode 1
	/// score sum that checkGoal reads.
	/// </summary>
	float current_Time,BestTime,levelTime,episod1Score;

	GameObject high_Score_image;

	/// <summary>
	/// allow_click gates every button and lets running animations continue. condition_checked asks
	/// onNextCall to run the social popup chain, and hiScoreFlag is set when a previous score
	/// existed.
	/// </summary>
	bool episod_unlocked,hiScoreFlag,allow_click,condition_checked;
	int lessGorePopupShowed;

	IDbCommand dbcmd;
	IDataReader reader;
	string btnClickName;
	bool isFBPostComp;

	tk2dTextMesh high_score_text,score_text;

	/// <summary>
	/// Counters kept on this component instance: levelsInARaw, continuousStar and FBPostStar drive
	/// checkConditions. FBPost_levelFailed, once set to 1, is never cleared in this class and
	/// blocks the retry story.
	/// </summary>
	int levelsInARaw,beatHighScore,freePowerLevel,ZPCount,ZPConditionChecked,continuousStar,FBPostStar,FBPost_levelFailed;

	/// <summary>
	/// Main sequence run when the level is won. It yields only for Facebook posting delays and
	/// popup timing, so the order of the steps below is the order in which data is written.
	/// </summary>
	IEnumerator init_levelComplete () {
		hiScoreFlag = false;
		condition_checked = false;
		int FinalLevel = 1;
		// FinalLevel is the player's level as recorded in the friends data, defaulting to 1; when
		// there are several matching entries, the last one wins. It decides both the level post
		// here and the brag check at the end.
		if(s_mainCamera.isInternetAvailable()){
			if(fbModule.userLoggedIn()){
				FinalLevel = 1;
				var myLevels = from p in fbModule.data where p.id==fbModule.me select p.level;
				foreach(var level in myLevels){	FinalLevel = level;	}
				int playedLevel = int.Parse(LevelEditor.EditLevel_ID);
				// When the played level is at or past that recorded level, the next level number
				// is posted, e.g. recorded 14 and played 14 posts 15, as long as that is not
				// beyond lastLevel+1. Otherwise isFBPostComp is set, which skips the brag step at
				// the end.
				if(playedLevel >= FinalLevel){
					isFBPostComp = false;
					int LevelNo = FinalLevel+1;
					if((s_mainCamera.lastLevel+1) >= LevelNo){
						fbModule.postLevel(LevelNo);
						yield return new WaitForSeconds(0.5f);
					} else{
						isFBPostComp = true;
					}

				}
				Camera.main.SendMessage("getFriendsData");
				yield return new WaitForSeconds(0.5f);
			}
		}

		//	REMOVING LOCK ON SHOP IF UNLOCKED FROM LEVEL COMPLETE
		if(PlayerPrefs.GetInt("ZPReload",0) > 0){
			if(transform.FindChild("btn_shop").FindChild("lockImage") != null){
				Destroy(transform.FindChild("btn_shop").FindChild("lockImage").gameObject);
			}
		}

		//	CHECKING IF LAST LEVEL IS CLEARED
		if(int.Parse(LevelEditor.EditLevel_ID) == s_mainCamera.lastLevel){
			// The last level bypasses everything else: no score is saved and no reward is paid.
			// The all-levels popup replaces this screen, which is hidden and parked off-screen.
			Instantiate (Resources.Load ("prefab/allLevelComplete"));
			transform.gameObject.SetActive(false);
			transform.localPosition = new Vector3(20,0f,-3.5f);
		}
		else{
			//	SETING LAST LEVEL REACHED
			if(PlayerPrefs.GetInt("last_played_level",1) < (int.Parse(LevelEditor.EditLevel_ID)+1))
				PlayerPrefs.SetInt("last_played_level",(int.Parse(LevelEditor.EditLevel_ID)+1));
			
			// episod_unlocked is reset here and may be set again by CheckEpisodunlock.
			// changeHighScoreImage enables the share button's collider, so the collider is
			// disabled again below until the new-best animation shows the button.
			episod_unlocked = false;
			changeHighScoreImage(0);
			//	REMOVING ARROW IF NOT LEVEL 1
			if(int.Parse(LevelEditor.EditLevel_ID) > 1 && transform.FindChild("arrow") != null)
				Destroy(transform.FindChild("arrow").gameObject);

			// Energy is only rewarded from level 9 on, matching the energy increment further down.
			// Below that the energy icon is hidden, so text_assign skips the '+1' label.
			if(int.Parse(LevelEditor.EditLevel_ID) < 9)
				transform.FindChild("reward_image").FindChild("energy_image").gameObject.SetActive(false);

			// Freezes pause and cannon input, and sets all three filled stars to zero scale so
			// starAnimation can grow them.
			scr_MC_Play.Pause_active = 1;
			scr_CannonMove.allowTouch = 0;
			transform.position = new Vector3(20,0.15f,-5f);
			transform.FindChild("star_1").FindChild("star_active").localScale = new Vector3(0,0,1);
			transform.FindChild("star_2").FindChild("star_active").localScale = new Vector3(0,0,1);
			transform.FindChild("star_3").FindChild("star_active").localScale = new Vector3(0,0,1);
			scr_MC_Play.zombiTarget =0;
			high_Score_image = transform.FindChild("FB_Share_Score").gameObject;
			high_Score_image.collider.enabled = false;
			high_Score_image.renderer.enabled = false;
			// Play time is measured from the level start time set by scr_CannonMove.
			current_Time = Time.time - scr_CannonMove.levelStartTime;

			//	POST ON FB IF RETRY CONDITION IS CHECKED
			if(s_mainCamera.isInternetAvailable() && fbModule.userLoggedIn() && PlayerPrefs.GetInt("NumberOfRetry",0) >= 3 && FBPost_levelFailed == 0){
					SocialHandler.FLURRYHALPER("Open Graph FB","OpenFB_Con_1_Level_Failed_3_or_More","Count");
					SocialHandler.FLURRYHALPER("Open Graph FB","OpenFB_Con_1_Level_Failed_3_or_More",LevelEditor.EditLevel_ID);
					FBPost_levelFailed = 1;
					postLevelCompleteGraphStory(false);
					double oldTimeStamp = double.Parse(PlayerPrefs.GetString("lastGraphStoryPosted","0"));
				if(fbModule.getLocalTimeStamp() >= oldTimeStamp){
					SocialHandler.FLURRYHALPER("Open Graph FB","OpenFB_Con_1_Level_Failed_3_or_More","Post");
				}
			}

			// Level 50 posts one story per power once (PowerUnlockGraphPost, set after posting);
			// the first call passes false and the rest true.
			if(s_mainCamera.isInternetAvailable() && fbModule.userLoggedIn() && PlayerPrefs.GetInt("PowerUnlockGraphPost",0) == 0 && int.Parse(LevelEditor.EditLevel_ID) == 50){
				SocialHandler.FLURRYHALPER("Open Graph FB","Open_FB_Con_5_Level_No_50_Unlock_all_Powers","Count");
				double oldTimeStamp = double.Parse(PlayerPrefs.GetString("lastGraphStoryPosted","0"));
				if(fbModule.getLocalTimeStamp() >= oldTimeStamp){
					SocialHandler.FLURRYHALPER("Open Graph FB","Open_FB_Con_5_Level_No_50_Unlock_all_Powers","Post");
				}
				string powerUnlockedImg = "http://www.games.example/zr/trajactory-power.jpg";
				fbModule.postingUnlockPowerGraphStory("Trajectory Power",powerUnlockedImg,"Helps To Aim By Displaying Angle & Force",false);
				powerUnlockedImg = "http://www.games.example/zr/magnet-power.jpg";
				fbModule.postingUnlockPowerGraphStory("Magnet Power",powerUnlockedImg,"Attracts Zombie Towards Weapon.",true);
				powerUnlockedImg = "http://www.games.example/zr/skip-power.jpg";
				fbModule.postingUnlockPowerGraphStory("Skip Power",powerUnlockedImg,"Helps To Beat The Level Easily.",true);
				powerUnlockedImg = "http://www.games.example/zr/ghost-zombie-power.jpg";
				fbModule.postingUnlockPowerGraphStory("Ghost Power",powerUnlockedImg,"Zombie Passes Through All Obstacles, Aim At Weapon.",true);
				powerUnlockedImg = "http://www.games.example/zr/remove-on-tap-power.jpg";
				fbModule.postingUnlockPowerGraphStory("Remove On Tap",powerUnlockedImg,"Tap On Any Hard To Shoot Weapon To Remove It.",true);
				// settingTimeStamp runs after all five posts, and PowerUnlockGraphPost=1 keeps
				// this block from running again.
				fbModule.settingTimeStamp();
				PlayerPrefs.SetInt("PowerUnlockGraphPost",1);
			}

			// Stuck-on-level story: the pref is cleared below whether or not the two-day threshold
			// was passed, so each stored value is checked only once.
			if(s_mainCamera.isInternetAvailable() && fbModule.userLoggedIn() && PlayerPrefs.GetString("FBPost_StuckOnLevel",string.Empty) != string.Empty){
				string prefsString = PlayerPrefs.GetString("FBPost_StuckOnLevel",string.Empty);
				string levelNo = prefsString.Split('_')[1];
				string timeStamp = prefsString.Split('_')[0];
				// The stored value is "timestamp_level" (s_level_failed.checkFBCondition); 172800
				// seconds is two days, the threshold the analytics label names.
				double timeStampVal = double.Parse(timeStamp)+172800;
				// getUnixTimeStamp returns seconds as a string, which is parsed back here for the
				// comparison.
				if(double.Parse(getUnixTimeStamp()) > timeStampVal){
					SocialHandler.FLURRYHALPER("Open Graph FB","OpenFB_Con_2_Stucked_For_More_Than_2_Days","Count");
					SocialHandler.FLURRYHALPER("Open Graph FB","OpenFB_Con_2_Stucked_For_More_Than_2_Days",LevelEditor.EditLevel_ID);
					postLevelCompleteGraphStory(false);
					double oldTimeStamp = double.Parse(PlayerPrefs.GetString("lastGraphStoryPosted","0"));
					if(fbModule.getLocalTimeStamp() >= oldTimeStamp){
						SocialHandler.FLURRYHALPER("Open Graph FB","OpenFB_Con_2_Stucked_For_More_Than_2_Days","Post");
					}
				}
				PlayerPrefs.SetString("FBPost_StuckOnLevel",string.Empty);
			}

			// A completion clears the retry count that drives the retry story. If a free power was
			// granted, it also stamps FreeRetryTime with the current time in DateTime.ToBinary
			// form.
			PlayerPrefs.SetInt("NumberOfRetry",0);
			if(PlayerPrefs.GetInt("gotFreePower",0) == 1){
				PlayerPrefs.SetInt("gotFreePower",0);
				PlayerPrefs.SetString("FreeRetryTime",System.DateTime.Now.ToBinary().ToString());
			}

			// ZPIntroducesLevel is reset to 0 whenever it is set at completion.
			if(PlayerPrefs.GetInt("ZPIntroducesLevel",0) > 0){
				PlayerPrefs.SetInt("ZPIntroducesLevel",0);
			}

			// Both labels start at '00'; score_counter animates them later.
			score_text = GameObject.Find("score").GetComponent<tk2dTextMesh>();
			high_score_text = GameObject.Find("high_score").GetComponent<tk2dTextMesh>();
			score_text.text="00";
			score_text.Commit();
			high_score_text.text="00";
			high_score_text.Commit();

			float starPercent;
			// Three stars are forced when the zombies used (ALLOWED_ZOMBIE minus TotalZombies
			// left) equal the level's zombieCount entry; mlist_zombie is indexed from 0, so level
			// 7 reads entry 6. Otherwise the rating is newScore as a percentage of maxScore.
			if( (scr_MC_Play.ALLOWED_ZOMBIE - scr_CannonMove.TotalZombies) == s_mainCamera.mlist_zombie[int.Parse(LevelEditor.EditLevel_ID)-1].zombieCount ){
				//	NO MAXSCORE
				starPercent = 200f;	//	3 STAR CHECK
			}
			else{
				 starPercent = (((float)scr_MC_Play.newScore/(float)scr_MC_Play.maxScore)*100);
			}
			// Thresholds: 90 percent or more gives 3 stars, 60 to under 90 gives 2, and anything
			// lower gives 1. For example, newScore 6500 of maxScore 10000 is 65, so 2 stars.
			if(starPercent >= 90f){
				star_val = 3;
			}
			else if(starPercent >= 60f && starPercent < 90f){
				star_val = 2;
			}
			else{
				star_val = 1;
			}

			// Energy is added only below FullEnergy and only from level 9 on. When that fills it,
			// ReadSavedTime is called on s_mainCamera, and TotalEnergy is saved either way.
			if(s_mainCamera.energy < s_mainCamera.FullEnergy){
				if(int.Parse(LevelEditor.EditLevel_ID) >= 9)
					++s_mainCamera.energy;
				PlayerPrefs.SetInt("TotalEnergy",s_mainCamera.energy);
				if(s_mainCamera.energy == s_mainCamera.FullEnergy)
					s_mainCamera.ReadSavedTime();
			}
			PlayerPrefs.SetInt("TotalEnergy", s_mainCamera.energy);

			// Order matters here. select_Data runs the save chain, so checkScoreSum sums the
			// freshly saved score, and CheckEpisodunlock reads the last_level_reached value that
			// update_Data may have just written. total_star and high_score still hold the pre-save
			// values for the reward logic below.
			select_Data();
			checkScoreSum();
			CheckEpisodunlock();

			// coinsEarned and gamesEarned are running reward totals in PlayerPrefs; this run's
			// amounts are added to them.
			int coinCount = PlayerPrefs.GetInt("coinsEarned",0);
			int gemsCount = PlayerPrefs.GetInt("gamesEarned",0);

			// total_star is the stars stored before this run, so 0 means a first clear, which
			// always pays. Random.Range with ints excludes the upper bound, so 1 star gives 5 to
			// 10 coins and 2 stars give 15 to 25.
			if(total_star == 0){
				if(star_val == 1){
					coins = Random.Range(5,11);
					gems = 0;
				}
				else if(star_val == 2){
					coins = Random.Range(15,26);
					gems = 0;
				}
				else if(star_val == 3){
					// A 3-star first clear pays one gem instead of coins for the first six such
					// clears, counted per episode; after that it pays 40 to 50 coins.
					// s_menu.episod_no was already set to the played level's episode by
					// getTotalStar during select_Data.
					if(PlayerPrefs.GetInt("3starCount_episod_"+s_menu.episod_no,0) < 6){
						int count = PlayerPrefs.GetInt("3starCount_episod_"+s_menu.episod_no,0);
						++count;
						PlayerPrefs.SetInt("3starCount_episod_"+s_menu.episod_no,count);
						coins = 0;
						gems = 1;
					}
					else{
						coins = Random.Range(40,51);
						gems = 0;
					}
				}

				// collectCoins is sent to the main camera with the amount; the stored totals are
				// updated separately below.
				Camera.main.SendMessage("collectCoins",coins);
				PlayerPrefs.SetInt("gamesEarned",(gemsCount+gems));
				PlayerPrefs.SetInt("coinsEarned",(coinCount+coins));
			}
			else{
				// Replays pay only when the rating beats the stored stars: 1 to 2 stars gives 10
				// to 25 coins, 1 to 3 gives 10 to 50, and 2 to 3 gives 25 to 50. Anything else
				// pays nothing, and replays never pay gems.
				if(total_star == 1 && star_val > 1){
					if(star_val == 2)
						coins = Random.Range(10,26);
					else if(star_val == 3)
						coins = Random.Range(10,51);
				}
				else if(total_star == 2 && star_val > 2){
					if(star_val == 3)
						coins = Random.Range(25,51);
				}
				else{
					coins = 0;
				}
				gems = 0;
				Camera.main.SendMessage("collectCoins",coins);
				PlayerPrefs.SetInt("gamesEarned",(gemsCount+gems));
				PlayerPrefs.SetInt("coinsEarned",(coinCount+coins));
			}

			
			// Coin and gem totals live on s_mainCamera and are saved as floats.
			s_mainCamera.Coins += coins;
			s_mainCamera.Gems += gems;
			PlayerPrefs.SetFloat("TotalCoins",s_mainCamera.Coins);
			PlayerPrefs.SetFloat("TotalGems",s_mainCamera.Gems);
			
			// checkConditions may set condition_checked, text_assign fills the labels from coins,
			// gems and star_val, and setFlurry logs events; the popup then opens after 0.7
			// seconds.
			checkConditions();
			text_assign ();
			setFlurry();
			yield return new WaitForSeconds(0.7f);
			s_touch_handler.openPopupTime = 0.7f;			
			Camera.main.SendMessage("OpenPopUps", transform.gameObject);
			
			yield return new WaitForSeconds(0.5f);
			// Brag step: runs only online, when no level post was skipped above, the player is
			// logged in, bragging is enabled, and the level is at least 13 and not below
			// FinalLevel. Branches that do not message the menu start continue_animation. When a
			// brag popup is requested instead, nothing here starts the animation.
			if(s_mainCamera.isInternetAvailable() && isFBPostComp == false){
				if(fbModule.userLoggedIn() && PlayerPrefs.GetInt("bragEnabledFB",1) == 1 && int.Parse(LevelEditor.EditLevel_ID) > (FinalLevel-1) && int.Parse(LevelEditor.EditLevel_ID) >= 13){
					var friends = from p in fbModule.data where p.id!=fbModule.me select p;
					if(friends.Count() > 0){
					
					// Friends ahead are those whose recorded level is above FinalLevel. When some
					// exist, NumberOfBrag is reset, and a friend on exactly this level triggers
					// Facebook_Brag_Friend.
					friends = from p in fbModule.data where p.level > FinalLevel && p.id!=fbModule.me select p;
					int aheadCount = friends.Count();
					if(aheadCount > 0){
						PlayerPrefs.SetInt("NumberOfBrag",0);
						int levelno = int.Parse(LevelEditor.EditLevel_ID);
						var friendsOnLevel = from p in fbModule.data where p.id!=fbModule.me && p.level == levelno select p;
						if(friendsOnLevel.Count() > 0)
						{
							GameObject.Find("menu").SendMessage("Facebook_Brag_Friend");
						}
						else
						{
							StartCoroutine(continue_animation());
						}
					}
					else
					{
						// With nobody ahead, the brag-all popup is shown only while NumberOfBrag
						// is 0. Setting it to 1 afterwards suppresses the popup until the
						// friends-ahead branch resets it.
						if(PlayerPrefs.GetInt("NumberOfBrag",0) == 0){
							GameObject.Find("menu").SendMessage("Facebook_AllBrag_Friend");
						}
						else{
							StartCoroutine(continue_animation());
						}
						
						PlayerPrefs.SetInt("NumberOfBrag",1);
					}
				}
				else{
					// With no other friends, NumberOfBrag is set so no brag-all shows later, and
					// the animation starts.
					PlayerPrefs.SetInt("NumberOfBrag",1);
					StartCoroutine(continue_animation());
					}
				}
				else{
					StartCoroutine(continue_animation());
				}
			}
			else{
				StartCoroutine(continue_animation());
			}
		}
	}
	/// <summary>
	/// Posts a level story; tenLevel picks the ten-in-a-row 3-star story. It also sets
	/// FBPost_levelFailed, which blocks the retry story. Levels past 140 reuse the level 140 image,
	/// and the score uses the '##,#' invariant format, e.g. 12345 becomes '12,345'.
	/// </summary>
	void postLevelCompleteGraphStory(bool tenLevel){
		FBPost_levelFailed = 1;
		int level = int.Parse(LevelEditor.EditLevel_ID);
		int score = scr_MC_Play.newScore;
		if(tenLevel){
			fbModule.postingGraphStory("Level "+level,"http://www.games.example/zr/completes-10-levels-with-3-stars.jpg",fbModule.meName + " completed 10 back to back levels with 3 stars", 2);
		}
		else{
			if(level >= 140){
				level = 140;
			}
			fbModule.postingGraphStory("Level "+level,"http://www.games.example/fb/zr-fb-images/"+level+".jpg","Scored "+ score.ToString("##,#", CultureInfo.InvariantCulture)+" points and beat level "+level,2);
		}
	}			

	/// <summary>
	/// Seconds elapsed since the fixed origin, returned as a string and compared with the timestamp
	/// stored in FBPost_StuckOnLevel.
	/// </summary>
	string getUnixTimeStamp(){
		System.DateTime Origin = new System.DateTime(1970,1,1,8,0,0,System.DateTimeKind.Utc);
		double d = (System.DateTime.UtcNow - Origin).TotalSeconds;
		return d.ToString();
	}

	/// <summary>
	/// Binds a named parameter, so values reach the SQL as parameters rather than as query text.
	/// </summary>
	void addQueryParameter(IDbCommand command, string name, object value){
		IDbDataParameter parameter = command.CreateParameter();
		parameter.ParameterName = name;
		parameter.Value = value;
		command.Parameters.Add(parameter);
	}

	/// <summary>
	/// Sums levelScore over the played level's episode and submits the sum to the matching Play
	/// Games leaderboard when signed in; episodes past 7 submit nothing. Because it runs after the
	/// save chain, the sum includes this run.
	/// </summary>
	void checkScoreSum(){
		// Episode bounds come from the level id in blocks of 20, e.g. level 37 gives
		// ceil(37/20)=2, so maxLevel is 40 and the sum covers ids 21 to 40.
		int maxLevel = 20*( Mathf.CeilToInt(float.Parse(LevelEditor.EditLevel_ID)/20));
		int minLevel = maxLevel-19;
		int getSum = 0;


		dbcmd = s_mainCamera.dbcon.CreateCommand ();
		string sqlQuery = "SELECT SUM(levelScore) FROM levelInfo where id <= @maxId AND id >= @minId";
		dbcmd.CommandText = sqlQuery;
		addQueryParameter(dbcmd,"@maxId",maxLevel);
		addQueryParameter(dbcmd,"@minId",minLevel);
		reader = dbcmd.ExecuteReader ();
		// SUM yields one row and the last value read is kept; getSum stays 0 when no row is read.
		while (reader.Read ()) {
			getSum = reader.GetInt32 (0);
		}
		dbcmd.Dispose ();
		dbcmd = null;
		reader.Close ();
		reader = null;
		sqlQuery = string.Empty;

		// Same episode number as above, ceil(level/20).
		int epNum = Mathf.CeilToInt(float.Parse(LevelEditor.EditLevel_ID)/20);
		
		if(epNum == 1){
			if(PlayGameServices.isSignedIn())	PlayGameServices.submitScore("YOUR_LEADERBOARD_ID_EPISODE_1",getSum);
		}
		else if(epNum == 2){
			if(PlayGameServices.isSignedIn())	PlayGameServices.submitScore("YOUR_LEADERBOARD_ID_EPISODE_2",getSum);	
		}
		else if(epNum == 3){
			if(PlayGameServices.isSignedIn())	PlayGameServices.submitScore("YOUR_LEADERBOARD_ID_EPISODE_3",getSum);	
		}
		else if(epNum == 4){
			if(PlayGameServices.isSignedIn())	PlayGameServices.submitScore("YOUR_LEADERBOARD_ID_EPISODE_4",getSum);	
		}
		else if(epNum == 5){
			if(PlayGameServices.isSignedIn())	PlayGameServices.submitScore("YOUR_LEADERBOARD_ID_EPISODE_5",getSum);	
		}
		else if(epNum == 6){
			if(PlayGameServices.isSignedIn())	PlayGameServices.submitScore("YOUR_LEADERBOARD_ID_EPISODE_6",getSum);	
		}
		else if(epNum == 7){
			if(PlayGameServices.isSignedIn())	PlayGameServices.submitScore("YOUR_LEADERBOARD_ID_EPISODE_7",getSum);	
		}

		// Once past level 15, the total score of all levels with status 1 is summed, and
		// FBPost_episodScore is set once it reaches 700000. Setting that flag also stops this
		// query from running again.
		if(s_mainCamera.isInternetAvailable()){
			if(int.Parse(LevelEditor.EditLevel_ID) > 15 && PlayerPrefs.GetInt("FBPost_episodScore",0) == 0){
				int	getSum2 = 0;
				
				dbcmd = s_mainCamera.dbcon.CreateCommand ();
				sqlQuery = "SELECT SUM(levelScore) FROM levelInfo where status = 1";
				dbcmd.CommandText = sqlQuery;
				reader = dbcmd.ExecuteReader ();
				while (reader.Read ()) {
					getSum2 = reader.GetInt32 (0);
				}
				dbcmd.Dispose ();
				dbcmd = null;
				reader.Close ();
				reader = null;
				if(getSum2 >= 700000){
					PlayerPrefs.SetInt("FBPost_episodScore",1);
				}
			}
		}
	}

	/// <summary>
	/// Episode boundary check, run after update_Data. A boundary level (20, 40, up to 120) counts
	/// only when last_level_reached equals it, which update_Data writes while the next episode is
	/// locked, and that episode's status pref is still 0. Level 20 unlocks episode 2 outright; the
	/// others unlock only when EpisodeInAppDone is 1 and otherwise stamp labUnlockResponce with the
	/// current time. episod_unlocked sends onNextCall to set_active.
	/// </summary>
	void CheckEpisodunlock(){
		if(int.Parse(LevelEditor.EditLevel_ID) == 20 && PlayerPrefs.GetInt("last_level_reached",1) == 20 && PlayerPrefs.GetInt("episod_2_status",0) == 0){
			episod_unlocked = true;
			PlayerPrefs.SetInt("active_episod",2);
			PlayerPrefs.SetInt("last_played_level",20);

			PlayerPrefs.SetInt("episodToUnlock",2);
			s_menu.episod_unlocked = true;
		}
		else if(int.Parse(LevelEditor.EditLevel_ID) == 40 && PlayerPrefs.GetInt("last_level_reached",1) == 40 && PlayerPrefs.GetInt("episod_3_status",0) == 0){
			episod_unlocked = true;
			PlayerPrefs.SetInt("last_played_level",40);
			if(PlayerPrefs.GetInt("EpisodeInAppDone",0) == 1){	//	UNLOCKED	FROM	IAB
				PlayerPrefs.SetInt("episodToUnlock",(Mathf.CeilToInt(float.Parse(LevelEditor.EditLevel_ID)/20))+1);
				PlayerPrefs.SetInt("active_episod",(Mathf.CeilToInt(float.Parse(LevelEditor.EditLevel_ID)/20))+1);
				s_menu.episod_unlocked = true;
			}
			else{	//	PREPARING TO SHOW EVENT POPUP
				PlayerPrefs.SetString("labUnlockResponce",System.DateTime.Now.ToBinary().ToString());
			}
		}
		else if(int.Parse(LevelEditor.EditLevel_ID) == 60 && PlayerPrefs.GetInt("last_level_reached",1) == 60 && PlayerPrefs.GetInt("episod_4_status",0) == 0){
			episod_unlocked = true;
			PlayerPrefs.SetInt("last_played_level",60);
			if(PlayerPrefs.GetInt("EpisodeInAppDone",0) == 1){	//	UNLOCKED	FROM	IAB
				// Example: level 60 gives ceil(60/20)=3, so episode 4 becomes both episodToUnlock
				// and active_episod.
				PlayerPrefs.SetInt("episodToUnlock",(Mathf.CeilToInt(float.Parse(LevelEditor.EditLevel_ID)/20))+1);
				PlayerPrefs.SetInt("active_episod",(Mathf.CeilToInt(float.Parse(LevelEditor.EditLevel_ID)/20))+1);
				s_menu.episod_unlocked = true;
			}
			else{	//	PREPARING TO SHOW EVENT POPUP
				PlayerPrefs.SetString("labUnlockResponce",System.DateTime.Now.ToBinary().ToString());
			}
		}
		else if(int.Parse(LevelEditor.EditLevel_ID) == 80 && PlayerPrefs.GetInt("last_level_reached",1) == 80 && PlayerPrefs.GetInt("episod_5_status",0) == 0){
			episod_unlocked = true;
			PlayerPrefs.SetInt("last_played_level",80);
			if(PlayerPrefs.GetInt("EpisodeInAppDone",0) == 1){	//	UNLOCKED	FROM	IAB
				PlayerPrefs.SetInt("episodToUnlock",(Mathf.CeilToInt(float.Parse(LevelEditor.EditLevel_ID)/20))+1);
				PlayerPrefs.SetInt("active_episod",(Mathf.CeilToInt(float.Parse(LevelEditor.EditLevel_ID)/20))+1);
				s_menu.episod_unlocked = true;
			}
			else{	//	PREPARING TO SHOW EVENT POPUP
				PlayerPrefs.SetString("labUnlockResponce",System.DateTime.Now.ToBinary().ToString());
			}
		}
		else if(int.Parse(LevelEditor.EditLevel_ID) == 100 && PlayerPrefs.GetInt("last_level_reached",1) == 100 && PlayerPrefs.GetInt("episod_6_status",0) == 0){
			episod_unlocked = true;
			PlayerPrefs.SetInt("last_played_level",100);
			if(PlayerPrefs.GetInt("EpisodeInAppDone",0) == 1){	//	UNLOCKED	FROM	IAB
				PlayerPrefs.SetInt("episodToUnlock",(Mathf.CeilToInt(float.Parse(LevelEditor.EditLevel_ID)/20))+1);
				PlayerPrefs.SetInt("active_episod",(Mathf.CeilToInt(float.Parse(LevelEditor.EditLevel_ID)/20))+1);
				s_menu.episod_unlocked = true;
			}
			else{	//	PREPARING TO SHOW EVENT POPUP
				PlayerPrefs.SetString("labUnlockResponce",System.DateTime.Now.ToBinary().ToString());
			}
		}
		else if(int.Parse(LevelEditor.EditLevel_ID) == 120 && PlayerPrefs.GetInt("last_level_reached",1) == 120 && PlayerPrefs.GetInt("episod_7_status",0) == 0){
			episod_unlocked = true;
			PlayerPrefs.SetInt("last_played_level",120);
			if(PlayerPrefs.GetInt("EpisodeInAppDone",0) == 1){	//	UNLOCKED	FROM	IAB
				PlayerPrefs.SetInt("episodToUnlock",(Mathf.CeilToInt(float.Parse(LevelEditor.EditLevel_ID)/20))+1);
				PlayerPrefs.SetInt("active_episod",(Mathf.CeilToInt(float.Parse(LevelEditor.EditLevel_ID)/20))+1);
				s_menu.episod_unlocked = true;
			}
			else{	//	PREPARING TO SHOW EVENT POPUP
				PlayerPrefs.SetString("labUnlockResponce",System.DateTime.Now.ToBinary().ToString());
			}
		}
		else{
			episod_unlocked = false;
		}
	}

	/// <summary>
	/// Logs completion analytics for the played level. currentZombiesUsed starts as ALLOWED_ZOMBIE
	/// minus the zombies left. When ZPUSED is not negative it adds the stored ZombiePack minus
	/// ZPUSED and saves ZPUSED as the new pack count, e.g. 3 used, stored pack 5 and ZPUSED 2 give
	/// 6.
	/// </summary>
	void setFlurry(){
		completedLevel = LevelEditor.EditLevel_ID;
		int currentZombiesUsed = (scr_MC_Play.ALLOWED_ZOMBIE - scr_CannonMove.TotalZombies);
	

		if(scr_CannonMove.ZPUSED >= 0){
			currentZombiesUsed = currentZombiesUsed + (PlayerPrefs.GetInt("ZombiePack",0)-scr_CannonMove.ZPUSED);
			PlayerPrefs.SetInt("ZombiePack",scr_CannonMove.ZPUSED);
			SocialHandler.FLURRYHALPER("Level Finished No. Zombies","10_Zombie_Pack","Level-"+LevelEditor.EditLevel_ID);
			SocialHandler.FLURRYHALPER("Zombie Pack","04_Zombie_Pack_Used_Level_Completed","Level-"+LevelEditor.EditLevel_ID);
		}


		// Every completion logs a complete event and a played event under the episode number, e.g.
		// 'Levels - Episode 2' for level 27.
		SocialHandler.FLURRYHALPER("Levels - Episode "+Mathf.CeilToInt(float.Parse(LevelEditor.EditLevel_ID)/20),"3_Level_Complete","Level-"+completedLevel);
		SocialHandler.FLURRYHALPER("Levels - Episode "+Mathf.CeilToInt(float.Parse(LevelEditor.EditLevel_ID)/20),"1_Level_Played_Total_Times","Level-"+completedLevel);
		// Per-level zombie counts are logged for levels 1 to 20 only. The label prefixes '0' to
		// the level, or to the level minus 10, so level 3 gives '03_Level_3' and level 14 gives
		// '04_Level_14'.
		if(int.Parse(LevelEditor.EditLevel_ID) <= 10){	//	EP 1
			SocialHandler.FLURRYHALPER("Zombies Used Per Level - 1 To 10","0"+LevelEditor.EditLevel_ID+"_Level_" + completedLevel,currentZombiesUsed+" Zombies");
		}
		else if(int.Parse(LevelEditor.EditLevel_ID) > 10 && int.Parse(LevelEditor.EditLevel_ID) <= 20){	//	EP 2
			SocialHandler.FLURRYHALPER("Zombies Used Per Level - 11 To 20","0"+(int.Parse(LevelEditor.EditLevel_ID)-10)+"_Level_" + completedLevel,currentZombiesUsed+" Zombies");
		}


		//	EP-1
		//	INS
		if(nextStatus == 0){
			switch (int.Parse(LevelEditor.EditLevel_ID)){
				case 1:	SocialHandler.FLURRYHALPER("Zombies Used Per Level - Instruction Levels 1 To 10","01_Level_" + completedLevel,currentZombiesUsed+" Zombies");break;
				case 2:	SocialHandler.FLURRYHALPER("Zombies Used Per Level - Instruction Levels 1 To 10","02_Level_" + completedLevel,currentZombiesUsed+" Zombies");break;
				case 3:	SocialHandler.FLURRYHALPER("Zombies Used Per Level - Instruction Levels 1 To 10","03_Level_" + completedLevel,currentZombiesUsed+" Zombies");break;
				case 4:	SocialHandler.FLURRYHALPER("Zombies Used Per Level - Instruction Levels 1 To 10","04_Level_" + completedLevel,currentZombiesUsed+" Zombies");break;
				case 5:	SocialHandler.FLURRYHALPER("Zombies Used Per Level - Instruction Levels 1 To 10","05_Level_" + completedLevel,currentZombiesUsed+" Zombies");break;
				case 6:	SocialHandler.FLURRYHALPER("Zombies Used Per Level - Instruction Levels 1 To 10","06_Level_" + completedLevel,currentZombiesUsed+" Zombies");break;
				case 7:	SocialHandler.FLURRYHALPER("Zombies Used Per Level - Instruction Levels 1 To 10","07_Level_" + completedLevel,currentZombiesUsed+" Zombies");break;	
				case 9: SocialHandler.FLURRYHALPER("Zombies Used Per Level - Instruction Levels 1 To 10","08_Level_" + completedLevel,currentZombiesUsed+" Zombies");break;
				case 13: SocialHandler.FLURRYHALPER("Zombies Used Per Level - Instruction Levels 1 To 10","09_Level_" + completedLevel,currentZombiesUsed+" Zombies");break;
				case 17: SocialHandler.FLURRYHALPER("Zombies Used Per Level - Instruction Levels 1 To 10","10_Level_" + completedLevel,currentZombiesUsed+" Zombies");break;
				case 21: SocialHandler.FLURRYHALPER("Zombies Used Per Level - Instruction Levels 11 To 20","01_Level_" + completedLevel,currentZombiesUsed+" Zombies");break;
				case 23: SocialHandler.FLURRYHALPER("Zombies Used Per Level - Instruction Levels 11 To 20","02_Level_" + completedLevel,currentZombiesUsed+" Zombies");break;
				case 33: SocialHandler.FLURRYHALPER("Zombies Used Per Level - Instruction Levels 11 To 20","03_Level_" + completedLevel,currentZombiesUsed+" Zombies");break;
				case 37: SocialHandler.FLURRYHALPER("Zombies Used Per Level - Instruction Levels 11 To 20","04_Level_" + completedLevel,currentZombiesUsed+" Zombies");break;
				case 54: SocialHandler.FLURRYHALPER("Zombies Used Per Level - Instruction Levels 11 To 20","05_Level_" + completedLevel,currentZombiesUsed+" Zombies");break;
				case 60: SocialHandler.FLURRYHALPER("Zombies Used Per Level - Instruction Levels 11 To 20","06_Level_" + completedLevel,currentZombiesUsed+" Zombies");break;
				case 61: SocialHandler.FLURRYHALPER("Zombies Used Per Level - Instruction Levels 11 To 20","07_Level_" + completedLevel,currentZombiesUsed+" Zombies");break;
				default:break;
			}
		}
		//	CHK
		if(nextStatus == 0){
			switch(int.Parse(LevelEditor.EditLevel_ID)){
				case 15: SocialHandler.FLURRYHALPER("Zombies Used Per Level - CheckPoint Levels 1 To 10","01_Level_" + completedLevel,currentZombiesUsed+" Zombies");break;
				case 25: SocialHandler.FLURRYHALPER("Zombies Used Per Level - CheckPoint Levels 1 To 10","02_Level_" + completedLevel,currentZombiesUsed+" Zombies");break;
				case 30: SocialHandler.FLURRYHALPER("Zombies Used Per Level - CheckPoint Levels 1 To 10","03_Level_" + completedLevel,currentZombiesUsed+" Zombies");break;
				case 42: SocialHandler.FLURRYHALPER("Zombies Used Per Level - CheckPoint Levels 1 To 10","04_Level_" + completedLevel,currentZombiesUsed+" Zombies");break;
				case 48: SocialHandler.FLURRYHALPER("Zombies Used Per Level - CheckPoint Levels 1 To 10","05_Level_" + completedLevel,currentZombiesUsed+" Zombies");break;
				case 57: SocialHandler.FLURRYHALPER("Zombies Used Per Level - CheckPoint Levels 1 To 10","06_Level_" + completedLevel,currentZombiesUsed+" Zombies");break;
				case 65: SocialHandler.FLURRYHALPER("Zombies Used Per Level - CheckPoint Levels 1 To 10","07_Level_" + completedLevel,currentZombiesUsed+" Zombies");break;
				case 74: SocialHandler.FLURRYHALPER("Zombies Used Per Level - CheckPoint Levels 1 To 10","08_Level_" + completedLevel,currentZombiesUsed+" Zombies");break;
				case 85: SocialHandler.FLURRYHALPER("Zombies Used Per Level - CheckPoint Levels 1 To 10","09_Level_" + completedLevel,currentZombiesUsed+" Zombies");break;
				case 95: SocialHandler.FLURRYHALPER("Zombies Used Per Level - CheckPoint Levels 1 To 10","10_Level_" + completedLevel,currentZombiesUsed+" Zombies");break;
				//	CHK - EP 2
				case 100: SocialHandler.FLURRYHALPER("Zombies Used Per Level - CheckPoint Levels 11 To 20","01_Level_" + completedLevel,currentZombiesUsed+" Zombies");break;
				case 104: SocialHandler.FLURRYHALPER("Zombies Used Per Level - CheckPoint Levels 11 To 20","02_Level_" + completedLevel,currentZombiesUsed+" Zombies");break;
				case 110: SocialHandler.FLURRYHALPER("Zombies Used Per Level - CheckPoint Levels 11 To 20","03_Level_" + completedLevel,currentZombiesUsed+" Zombies");break;
				case 118: SocialHandler.FLURRYHALPER("Zombies Used Per Level - CheckPoint Levels 11 To 20","04_Level_" + completedLevel,currentZombiesUsed+" Zombies");break;
				case 126: SocialHandler.FLURRYHALPER("Zombies Used Per Level - CheckPoint Levels 11 To 20","05_Level_" + completedLevel,currentZombiesUsed+" Zombies");break;
				case 130: SocialHandler.FLURRYHALPER("Zombies Used Per Level - CheckPoint Levels 11 To 20","06_Level_" + completedLevel,currentZombiesUsed+" Zombies");break;
				default:break;
			}
		}


		// Bucket event, logged when some zombies remain: counts 10 to 12 fold into the 9 bucket,
		// and 0 or counts above 12 log nothing.
		if(scr_CannonMove.TotalZombies>0)
		{
			int currentZ = currentZombiesUsed;
			if(currentZ > 9 && currentZ < 13)	currentZ = 9;
			switch(currentZ){
					case 1:
						SocialHandler.FLURRYHALPER("Level Finished No. Zombies","01_One_Zombie","Level-"+completedLevel);
						break;
					case 2:
						SocialHandler.FLURRYHALPER("Level Finished No. Zombies","02_Two_Zombies","Level-"+completedLevel);
						break;
					case 3:
						SocialHandler.FLURRYHALPER("Level Finished No. Zombies","03_Three_Zombies","Level-"+completedLevel);
						break;
					case 4:
						SocialHandler.FLURRYHALPER("Level Finished No. Zombies","04_Four_Zombies","Level-"+completedLevel);
						break;
					case 5:
						SocialHandler.FLURRYHALPER("Level Finished No. Zombies","05_Five_Zombies","Level-"+completedLevel);
						break;
				
					case 6:
						SocialHandler.FLURRYHALPER("Level Finished No. Zombies","06_Six_Zombies","Level-"+completedLevel);
						break;
					case 7:
						SocialHandler.FLURRYHALPER("Level Finished No. Zombies","07_Seven_Zombies","Level-"+completedLevel);
						break;
					case 8:
						SocialHandler.FLURRYHALPER("Level Finished No. Zombies","08_Eight_Zombies","Level-"+completedLevel);
						break;

					case 9:
						SocialHandler.FLURRYHALPER("Level Finished No. Zombies","09_Nine_To_Twelve_Zombies","Level-"+completedLevel);
					break;				
			}
		}

		// Power markers on scr_CannonMove: -2 marks a selected power that was used and -3 a free
		// one. The ghost and tap-to-remove markers are reset to 0 once logged; the magnet and
		// trajectory markers are left as they are.
		if(scr_CannonMove.magnet_power==-2)
			SocialHandler.FLURRYHALPER("Power Boost Selected And Used","03_Magnet_Boost_Level_Completed","Level-"+completedLevel);
		if(scr_CannonMove.trj_power==-2)
			SocialHandler.FLURRYHALPER("Power Boost Selected And Used","01_Trajectory_Boost_Level_Completed","Level-"+completedLevel);
		if(scr_CannonMove.flurry_Ghost==-2){
			scr_CannonMove.flurry_Ghost = 0;
			SocialHandler.FLURRYHALPER("Power Boost Selected And Used","07_Ghost_Boost_Level_Completed","Level-"+completedLevel);
		}
		if(scr_CannonMove.flurry_TTR==-2){
			scr_CannonMove.flurry_TTR = 0;
			SocialHandler.FLURRYHALPER("Power Boost Selected And Used","09_TapToRemove_Boost_Level_Completed","Level-"+completedLevel);
		}
		//	FREE
		if(scr_CannonMove.magnet_power==-3)
			SocialHandler.FLURRYHALPER("Free Power Boost Level Action Play","03_Magnet_Boost_Level_Complete","Level-"+completedLevel);
		if(scr_CannonMove.trj_power==-3)
			SocialHandler.FLURRYHALPER("Free Power Boost Level Action Play","01_Trajectory_Boost_Level_Complete","Level-"+completedLevel);
		if(scr_CannonMove.flurry_Ghost==-3){
			scr_CannonMove.flurry_Ghost = 0;
			SocialHandler.FLURRYHALPER("Free Power Boost Level Action Play","07_Ghost_Boost_Level_Complete","Level-"+completedLevel);
		}
		if(scr_CannonMove.flurry_TTR==-3){
			scr_CannonMove.flurry_TTR = 0;
			SocialHandler.FLURRYHALPER("Free Power Boost Level Action Play","09_TapToRemove_Boost_Level_Complete","Level-"+completedLevel);
		}
	}

	/// <summary>
	/// Runs once the popup is open. It sends showAD to this object, updates goals, allows taps
	/// after 0.2 seconds, plays the level-complete sound and starts the stars. On level 1 the
	/// arrow, which init destroys on later levels, bounces by 0.3 units and the next button's own
	/// animation is stopped.
	/// </summary>
	IEnumerator continue_animation () {
		transform.gameObject.SendMessage("showAD");
		checkGoal();	//	MISSION CHECK

		yield return new WaitForSeconds(0.2f);
		allow_click = true;

		if(s_SettingScreen.sound_status == 1){
			transform.FindChild("audio_object").audio.Play();
		}

		yield return new WaitForSeconds(0.3f);
		StartCoroutine(starAnimation());


		if(transform.FindChild("arrow") != null){
			transform.FindChild("arrow").gameObject.SetActive(true);
			transform.FindChild("btn_next").animation.Stop();
			iTween.MoveBy (transform.FindChild ("arrow").gameObject, iTween.Hash ("y", -0.3f, "time", 0.8f, "looptype", "pingpong", "easeType", "linear"));
		}
	}

	/// <summary>
	/// Destroys every GamePlayObject in the scene so nothing from the finished level remains when
	/// leaving this screen.
	/// </summary>
	void GC_Collect () {
		GamePlayObject[] object_To_delete = (GamePlayObject[])FindObjectsOfType (typeof(GamePlayObject));
		foreach(GamePlayObject obj in object_To_delete){
			Destroy(obj.gameObject);
				
		}
	}

	/// <summary>
	/// Destroys a spawned star particle after one second.
	/// </summary>
	IEnumerator destroyStars (GameObject star) { 
		yield return new WaitForSeconds(1f); 
		Destroy(star);
	}

	/// <summary>
	/// Starts score_counter alongside, then, 0.5 seconds apart, grows each filled star up to
	/// star_val with a bounce, spawns a particle at it and plays that star's sound; stars above
	/// star_val show their empty sprite. Clearing allow_click with a tap ends the loop, and
	/// reassignData can set the final state directly.
	/// </summary>
	IEnumerator starAnimation () {
		StartCoroutine(score_counter());
		for(int i = 1; i <= 3;i++){
			if( star_val >= i && allow_click){
				GameObject star = transform.FindChild("star_"+i).GetChild(0).gameObject;
				star.active = true;
				iTween.ScaleTo(star, iTween.Hash( "x", 1, "y",1, "easeType", "easeOutBounce", "time", 0.6f));
				GameObject star_particle =  PoolManager.Spawn("LevelComplete-starts");
				StartCoroutine(destroyStars(star_particle));
				star_particle.transform.position = new Vector3(star.transform.position.x,star.transform.position.y,-5.5f);
				star_particle = null;
				star = null;

				if(s_SettingScreen.sound_status == 1){
					if(i == 1) audio.PlayOneShot (star_1);
					else if(i == 2) audio.PlayOneShot (star_2);
					else if(i == 3) audio.PlayOneShot (star_3);
				}

				yield return new WaitForSeconds(0.5f);
			}
			else{
				if(!allow_click)
					break;
				transform.FindChild("star_"+i).GetChild(1).gameObject.active = true;
				transform.FindChild("star_"+i).GetChild(0).gameObject.active = false;
			}
		}
		// The new-best image shows only when newScore beats the stored high_score and hiScoreFlag
		// is set. score_counter sets that flag before its first yield when a previous score
		// existed, so a first clear never shows it. The share button becomes tappable 0.8 seconds
		// after its scale-in, and the burst and shake are skipped if a tap came in meanwhile.
		if(high_score < scr_MC_Play.newScore && hiScoreFlag == true){
			yield return new WaitForSeconds(0.5f);
			if(allow_click){
				if(s_SettingScreen.sound_status == 1){
					audio.clip = high_score_sound;
					audio.Play();
				}
				
				yield return new WaitForSeconds(0.2f);
				high_Score_image.renderer.enabled = true;
				iTween.ScaleFrom (high_Score_image, iTween.Hash( "x", 5, "y", 5, "easeType", "linear", "time", 0.9f));			
				
				yield return new WaitForSeconds(0.8f);
				high_Score_image.collider.enabled = true;
				
				if(allow_click){
				GameObject highScore_particle = PoolManager.Spawn("LevelComplete-new Best");
				highScore_particle.transform.position = new Vector3(high_Score_image.transform.position.x,high_Score_image.transform.position.y,-5.5f);
				iTween.ShakeRotation(transform.gameObject,iTween.Hash("x",8,"y",8,"z",8,"time",0.5f));
					highScore_particle = null;
				}
				yield return new WaitForSeconds(0.8f);
			}

			if(audio.isPlaying)	audio.Stop();
		}
	}

	/// <summary>
	/// Fills the reward and message labels. Coin and gem amounts use '#,###0', so 1234 shows as
	/// '1,234' and 0 as '0'.
	/// </summary>
	void text_assign () {
		tk2dTextMesh coin_text = GameObject.Find("coin_text").GetComponent<tk2dTextMesh>();
		coin_text.text=coins.ToString("#,###0");
		coin_text.Commit();
		coin_text = null;

		tk2dTextMesh gems_text = GameObject.Find("gems_text").GetComponent<tk2dTextMesh>();
		gems_text.text=gems.ToString("#,###0");
		gems_text.Commit();
		gems_text = null;
		
		if(transform.FindChild("reward_image").FindChild("energy_image").gameObject.activeSelf){
			tk2dTextMesh energy_text = GameObject.Find("energy_text").GetComponent<tk2dTextMesh>();
			energy_text.text = "+1";
			energy_text.Commit();
			energy_text = null;
		}
		
		// Below 3 stars, message2 says how many zombies must be left: ALLOWED_ZOMBIE minus the
		// level's zombieCount, matching the 3-star test in init. For example, 12 allowed and 4
		// needed gives 8.
		if(star_val < 3){
			tk2dTextMesh text =  transform.FindChild("message2").GetComponent<tk2dTextMesh>();
			text.text = "Complete Level With "+(scr_MC_Play.ALLOWED_ZOMBIE - s_mainCamera.mlist_zombie[int.Parse(LevelEditor.EditLevel_ID)-1].zombieCount)+" Zombies Left To Get 3 Stars.";
			text.Commit();
			text = null;
		}
		else{
			tk2dTextMesh text =  transform.FindChild("message2").GetComponent<tk2dTextMesh>();
			text.gameObject.SetActive(false);
		}

		// A free skip power (skip_power -2 or lower) blanks the message.
		if( scr_CannonMove.skip_power <= -2 ){	//	FREE SKIP POWERS
			tk2dTextMesh text =  transform.FindChild("message2").GetComponent<tk2dTextMesh>();
			text.text = string.Empty;
			text.Commit();
			text = null;
		}

		tk2dTextMesh lvl_text = GameObject.Find("complete_text").GetComponent<tk2dTextMesh>();
		lvl_text.text="Level "+LevelEditor.EditLevel_ID+" Completed";
		lvl_text.Commit();
		lvl_text = null;

	}

	/// <summary>
	/// Counts the shown score up in ten equal steps 0.14 seconds apart; newScore 5000 steps by 500
	/// from 0 to 5000. If the new score beats the stored one, both labels count to it; otherwise
	/// the best label counts to high_score and the score label stops rising past newScore. A tap
	/// ends the count after 0.3 seconds, and the exact final values are written after the loop in
	/// every case.
	/// </summary>
	IEnumerator score_counter () {
		if(high_score > 0)	hiScoreFlag = true;
		if(s_SettingScreen.sound_status == 1){
			audio.clip = score_count_sound;
			audio.Play();
		}
	
		if(high_score < scr_MC_Play.newScore){
			float step = scr_MC_Play.newScore;
			step /= 10;
				for(float i = 0; i <= scr_MC_Play.newScore;i += step){
						score_text.text=i.ToString("#,###0");
						score_text.Commit();

						high_score_text.text=i.ToString("#,###0");
						high_score_text.Commit();

						if(allow_click == false){
							yield return new WaitForSeconds(0.3f);
							if(audio.isPlaying) audio.Stop();
							break;
						}
						
						yield return new WaitForSeconds(0.14f);
				}
			score_text.text=scr_MC_Play.newScore.ToString("#,###0");
			score_text.Commit();

			high_score_text.text=scr_MC_Play.newScore.ToString("#,###0");
			high_score_text.Commit();
		}
		else{
			float step = high_score;
			step /= 10;
				for(float i = 0; i <= high_score;i += step){
						if(i <= scr_MC_Play.newScore){
							score_text.text=i.ToString("#,###0");
							score_text.Commit();
						}
						high_score_text.text=i.ToString("#,###0");
						high_score_text.Commit();

						if(allow_click == false){
							yield return new WaitForSeconds(0.3f);
							if(audio.isPlaying) audio.Stop();
							break;
						}
						
						yield return new WaitForSeconds(0.14f);
				}

			score_text.text=scr_MC_Play.newScore.ToString("#,###0");
			score_text.Commit();

			high_score_text.text=high_score.ToString("#,###0");
			high_score_text.Commit();
		}
		score_text = null;
		high_score_text = null;
	}
	
	/// <summary>
	/// Reads the stored row for the played level into fields. It then keeps BestTime as the smaller
	/// of the stored and current times, with 0 meaning none yet, and current_Time as the larger. It
	/// logs a first-completion event when no score was stored, then starts the save chain through
	/// insert_Data.
	/// </summary>
	void select_Data () {
		dbcmd = s_mainCamera.dbcon.CreateCommand ();
		string sqlQuery = "SELECT totalRetry,levelScore,levelTime,levelBestTime,totalStar FROM levelInfo WHERE id = @id";
		dbcmd.CommandText = sqlQuery;
		addQueryParameter(dbcmd,"@id",int.Parse(LevelEditor.EditLevel_ID));
		reader = dbcmd.ExecuteReader();
		// If no row matches, the fields keep their previous values, which are zero on a fresh
		// instance.
		while(reader.Read()){
			totalRetry_Count =reader.GetInt32(0);
			high_score = reader.GetInt32(1);
			levelTime = reader.GetFloat(2);
			BestTime = reader.GetFloat(3);
			total_star = reader.GetInt16(4);
		}

		//	DISPOSE OPRATIONS
		dbcmd.Dispose ();
		dbcmd = null;
		reader.Close ();
		reader = null;
		sqlQuery = null;
		//	DISPOSE OPRATIONS END
		if(BestTime == 0 || BestTime > current_Time){
			BestTime = current_Time;
		}
		if(levelTime > current_Time){
			current_Time = levelTime;
		}
		if(high_score == 0){
			SocialHandler.FLURRYHALPER("Levels - Episode "+Mathf.CeilToInt(float.Parse(LevelEditor.EditLevel_ID)/20),"5_Level_Complete_First_Time","Level-"+LevelEditor.EditLevel_ID);
		}
		insert_Data();
	}
	
	/// <summary>
	/// Writes the row: the score is the larger of stored and new, the stars the larger of stored
	/// and this run, plus both times. The same score, stars and best time are sent to
	/// CloudDataController.UpdateLevelData as a coroutine, with 1 as its second argument.
	/// </summary>
	void insert_Data () {
		dbcmd = s_mainCamera.dbcon.CreateCommand ();
		string sqlQuery;
		int starValue;
		if(total_star > star_val) starValue = total_star;
		else starValue = star_val;
		
		sqlQuery = "UPDATE levelInfo SET levelScore = @score,levelTime = @time,levelBestTime = @bestTime,totalStar = @star WHERE id = @id";
		if(high_score > scr_MC_Play.newScore){
			addQueryParameter(dbcmd,"@score",high_score);
			StartCoroutine(Camera.main.GetComponent<CloudDataController>().UpdateLevelData(int.Parse(LevelEditor.EditLevel_ID),1,starValue,high_score,BestTime));
		}
		else{
			addQueryParameter(dbcmd,"@score",scr_MC_Play.newScore);
			StartCoroutine(Camera.main.GetComponent<CloudDataController>().UpdateLevelData(int.Parse(LevelEditor.EditLevel_ID),1,starValue,scr_MC_Play.newScore,BestTime));
		}
		addQueryParameter(dbcmd,"@time",current_Time);
		addQueryParameter(dbcmd,"@bestTime",BestTime);
		addQueryParameter(dbcmd,"@star",starValue);
		addQueryParameter(dbcmd,"@id",int.Parse(LevelEditor.EditLevel_ID));
		dbcmd.CommandText = sqlQuery;
		dbcmd.ExecuteNonQuery();

		//	DISPOSE OPRATIONS
		dbcmd.Dispose ();
		dbcmd = null;
		sqlQuery = null;
		//	DISPOSE OPRATIONS END
		update_Data();
	}
	/// <summary>
	/// Looks up the next level's status; a missing row leaves status_val at 0. nextStatus records
	/// whether the next level was already unlocked, for setFlurry. Any database error is swallowed
	/// by the catch, so getTotalStar still runs.
	/// </summary>
	void update_Data () {
		int status_val = 0;
		try {
			dbcmd = s_mainCamera.dbcon.CreateCommand ();
			IDbCommand dbcmd2;
			string sqlQuery = "SELECT status FROM levelInfo WHERE id = @id";
			dbcmd.CommandText = sqlQuery;
			addQueryParameter(dbcmd,"@id",int.Parse(LevelEditor.EditLevel_ID)+1);
			reader = dbcmd.ExecuteReader();
			while(reader.Read()){
				if(reader.GetInt32(0) == 0){
					status_val = 0;
				}
				else{
					status_val = 1;
				}
			}
			//	DISPOSE OPRATIONS
			dbcmd.Dispose ();
			dbcmd = null;
			sqlQuery = null;
			reader.Close ();
			reader = null;
			//	DISPOSE OPRATIONS END

			if(status_val == 0){
				// An episode's last level, other than the game's last, does not unlock the next level in
				// the table while the next episode (ceil(level/20)+1, as s_level_failed reads it) is
				// still locked; it only records the level reached, which the episode unlock check
				// reads.
				if(int.Parse(LevelEditor.EditLevel_ID) == (Mathf.CeilToInt(float.Parse(LevelEditor.EditLevel_ID)/20))*20 && int.Parse(LevelEditor.EditLevel_ID) != s_mainCamera.lastLevel && PlayerPrefs.GetInt("episod_"+( (Mathf.CeilToInt(float.Parse(LevelEditor.EditLevel_ID)/20)) + 1 )+"_status",0) == 0){
					PlayerPrefs.SetInt("last_level_reached",int.Parse(LevelEditor.EditLevel_ID));
				}
				else{
					// Example: clearing level 41 while level 42 is locked sets level 42's status
					// to 1 and last_unlocked_level to 42.
					dbcmd2 = s_mainCamera.dbcon.CreateCommand ();
					
					sqlQuery = "UPDATE levelInfo set status = 1 WHERE id = @id";
					dbcmd2.CommandText = sqlQuery;
					addQueryParameter(dbcmd2,"@id",int.Parse(LevelEditor.EditLevel_ID)+1);
					dbcmd2.ExecuteNonQuery();

					//	DISPOSE OPRATIONS
					dbcmd2.Dispose ();
					dbcmd2 = null;
					sqlQuery = null;
					//	DISPOSE OPRATIONS END
					PlayerPrefs.SetInt("last_unlocked_level",int.Parse(LevelEditor.EditLevel_ID)+1);
				}
				nextStatus = 0;
			}
			else{
				nextStatus = 1;
			}
		}
		catch {
		}

		getTotalStar();
	}
	
	/// <summary>
	/// Sums stars over the played level's episode into star_sum_val and saves the sum as
	/// episod_N_star. For episode 1 it also sums scores into episod1Score, which checkGoal reads.
	/// Database errors are swallowed.
	/// </summary>
	void getTotalStar () {
		// The stars are summed for the played level's episode, which becomes the menu's episode.
		s_menu.episod_no = Mathf.CeilToInt(float.Parse(LevelEditor.EditLevel_ID)/20);
		// Example: episode 3 covers ids 41 to 60.
		int maxLevel = 20*(s_menu.episod_no);
		int minLevel = maxLevel-19;
		dbcmd = s_mainCamera.dbcon.CreateCommand ();
		string sqlQuery;
		if(s_menu.episod_no == 1)
			sqlQuery = "SELECT SUM(totalStar),SUM(levelScore) FROM levelInfo where id <= @maxId AND id >= @minId";
		else
			sqlQuery = "SELECT SUM(totalStar) FROM levelInfo where id <= @maxId AND id >= @minId";
		try {
			dbcmd.CommandText = sqlQuery;
			addQueryParameter(dbcmd,"@maxId",maxLevel);
			addQueryParameter(dbcmd,"@minId",minLevel);
			reader = dbcmd.ExecuteReader ();
			while (reader.Read ()) {
				star_sum_val = reader.GetInt32 (0);
				PlayerPrefs.SetInt("episod_"+s_menu.episod_no+"_star",reader.GetInt32 (0));
				if(s_menu.episod_no == 1){
					episod1Score = reader.GetInt32 (1);
				} 
			}
			//	DISPOSE OPRATIONS
			dbcmd.Dispose ();
			dbcmd = null;
			reader.Close ();
			reader = null;
			//	DISPOSE OPRATIONS END
		}
		catch {
			
		}
	}

	/// <summary>
	/// Taps are handled on release: the first touch is raycast, and any hit tagged GUI_Button goes
	/// to touch_handler. Escape acts as close, but only when clicks are allowed and s_touch_handler
	/// allows back presses; it also destroys the new-best particle.
	/// </summary>
	void Update(){
		if(Input.touchCount > 0){
			Touch touch = Input.GetTouch(0);
			if(touch.phase == TouchPhase.Ended || touch.phase == TouchPhase.Canceled){
				Ray ray = Camera.main.ScreenPointToRay (touch.position);
				RaycastHit hit;
				if(Physics.Raycast(ray,out hit) && hit.transform.tag == "GUI_Button") {
					StartCoroutine(touch_handler(hit.transform.gameObject));
				}
			}
		}

		if(Input.GetKeyUp(KeyCode.Escape) && allow_click && s_touch_handler.allow_backPress == true){
			allow_click = false;
			scr_MC_Play.level_complete_called = 0;
			if(GameObject.Find("LevelComplete-new Best(Clone)0") != null){
				Destroy(GameObject.Find("LevelComplete-new Best(Clone)0"));
			}
			StartCoroutine(onCloseCall());
		}
	}

	/// <summary>
	/// Episode 1 goes straight to the unlock popup. Later episodes show the lab pass popup unless
	/// EpisodeInAppDone is 1.
	/// </summary>
	void set_active (){
		int episod = Mathf.CeilToInt(float.Parse(LevelEditor.EditLevel_ID)/20);
		if(episod == 1)
			StartCoroutine(callEpisodeUnlock(0));
		else if(PlayerPrefs.GetInt("EpisodeInAppDone",0) == 0)
			StartCoroutine(callEpisodeUnlock(1));
		else
			StartCoroutine(callEpisodeUnlock(0));
			
	}

	/// <summary>
	/// Closes this popup, waits for its close time and returns gameplay to menu mode. It then opens
	/// either the episode unlocked popup (i 0, with episod_no set to the next episode) or the lab
	/// pass popup (i 1, with last_played_level kept at the played level). Finally it reactivates
	/// the menu's buttons, energy button and main screen.
	/// </summary>
	IEnumerator callEpisodeUnlock (int i) {
		s_touch_handler.closePopupTime = 0.3f;
		Camera.main.SendMessage("ClosePopUps", transform.gameObject);
		
		yield return new WaitForSeconds(0.3f);
		scr_MC_Play.game_mode = 0;
		// gameplay_top is deactivated along with all its children, then reactivated on its own,
		// leaving only its root object active.
		GameObject gameplay_top = GameObject.Find("gameplay_top");
		gameplay_top.SetActiveRecursively(false);
		gameplay_top.active = true;
		s_touch_handler.openPopupTime = 0.3f;
		if(i == 0){
			s_menu.episod_no = Mathf.CeilToInt(float.Parse(LevelEditor.EditLevel_ID)/20)+1;
			GameObject newEpisodUnlocked = (GameObject)Instantiate(Resources.Load("prefab/episodUnlocked"));
			Camera.main.SendMessage("OpenPopUps", newEpisodUnlocked);
			newEpisodUnlocked = null;
		}
		else if(i == 1){
			PlayerPrefs.SetInt("last_played_level",int.Parse(LevelEditor.EditLevel_ID));
			GameObject labPassPopUp = (GameObject)Instantiate(Resources.Load("prefab/labPass_pop_up"));
			Camera.main.SendMessage("OpenPopUps", labPassPopUp);
			labPassPopUp = null;
		}
		
		GameObject.Find("menu").transform.FindChild("buttons").gameObject.SetActiveRecursively(true);
		GameObject.Find("menu").transform.FindChild("btn_energy").gameObject.SetActiveRecursively(true);
		GameObject.Find("menu").transform.FindChild("main_screen").gameObject.SetActiveRecursively(true);
		episod_unlocked = false;
	}
	
	/// <summary>
	/// Puts the star sprites and the new-best image straight into their final state and allows taps
	/// again, skipping the animations.
	/// </summary>
	void reassignData () {
		allow_click = true;
		for(int i = 1; i <= 3;i++){
			if( star_val >= i){
				transform.FindChild("star_"+i).GetChild(0).gameObject.active = true;
				transform.FindChild("star_"+i).GetChild(0).localScale = new Vector3(1,1,1);

				transform.FindChild("star_"+i).GetChild(1).gameObject.active = false;
			}
			else{
				transform.FindChild("star_"+i).GetChild(0).gameObject.active = false;
				transform.FindChild("star_"+i).GetChild(1).gameObject.active = true;
			}
		}
		if(high_score < scr_MC_Play.newScore && hiScoreFlag == true){
			high_Score_image.renderer.enabled = true;
			high_Score_image.collider.enabled = true;
		}
	}
	
	/// <summary>
	/// Every tapped GUI button resets level_complete_called and removes the new-best particle, even
	/// when clicks are blocked. Each branch then needs allow_click and clears it at once, so a
	/// second tap is ignored. It punches the button, plays the tap sound when sound is on, and
	/// waits 0.5 seconds before acting.
	/// </summary>
	IEnumerator touch_handler (GameObject Btn) {
		scr_MC_Play.level_complete_called = 0;
		if(GameObject.Find("LevelComplete-new Best(Clone)0") != null){
			Destroy(GameObject.Find("LevelComplete-new Best(Clone)0"));
		}
		if(Btn.name == "btn_next" && allow_click){
			allow_click = false;
			Btn.animation.Stop();
			iTween.PunchScale(Btn, iTween.Hash( "x",0.8f,"y",-0.8f,"easeType","linear","time",1f));
			if(s_SettingScreen.sound_status == 1) audio.PlayOneShot (tap_sound);
			yield return new WaitForSeconds(0.5f);
			// Gameplay objects are destroyed before moving on to the next level.
			GC_Collect();
			yield return new WaitForSeconds(0.2f);
			StartCoroutine(onNextCall());
		}
		else if(Btn.name == "btn_retry" && allow_click){
			SocialHandler.FLURRYHALPER("Levels - Episode "+Mathf.CeilToInt(float.Parse(LevelEditor.EditLevel_ID)/20),"4_Level_Retry","Level-"+completedLevel);
			allow_click = false;
			iTween.PunchScale(Btn, iTween.Hash( "x",0.8f,"y",-0.8f,"easeType","linear","time",1f));
			if(s_SettingScreen.sound_status == 1) audio.PlayOneShot (tap_sound);
			yield return new WaitForSeconds(0.5f);
			if(audio.isPlaying)	audio.Stop();
			GC_Collect();
			yield return new WaitForSeconds(0.2f);
			StartCoroutine(onRetryCall());
		}
		else if(Btn.name == "btn_close" && allow_click){
			allow_click = false;
			iTween.PunchScale(Btn, iTween.Hash( "x",0.8f,"y",-0.8f,"easeType","linear","time",1f));
			if(s_SettingScreen.sound_status == 1){
				audio.PlayOneShot (tap_sound);
				Camera.main.audio.volume = 1;
			}
			yield return new WaitForSeconds(0.5f);
			if(audio.isPlaying)	audio.Stop();
			StartCoroutine(onCloseCall());
		}
		else if(Btn.name == "btn_shop" && allow_click){
			if(s_SettingScreen.sound_status == 1) audio.PlayOneShot (tap_sound);
			allow_click = false;
			iTween.PunchScale(Btn, iTween.Hash( "x",0.8f,"y",-0.8f,"easeType","linear","time",1f));
			// The zombie shop opens only when ZPReload is set, the same condition that removes the
			// shop lock in init, and the device is online. Otherwise an alert popup with
			// s_closeZombieShop attached is shown.
			if(PlayerPrefs.GetInt("ZPReload",0) > 0){
				if(s_mainCamera.isInternetAvailable()){
					yield return new WaitForSeconds(0.5f);
					if(audio.isPlaying)	audio.Stop();
					// Slides this screen off to the left before the shop opens.
					iTween.MoveTo (transform.gameObject, iTween.Hash("x",-20,"time",0.3f,"easeType","easeInBack"));
					ShopDetails_Weapon.last_Screen = "zombie_Completed";
					
					yield return new WaitForSeconds(0.3f);
					GameObject zombie_shop = (GameObject) Instantiate (Resources.Load ("prefab/zombie_shop"));
					Camera.main.SendMessage ("OpenPopUps", zombie_shop);
					zombie_shop = null;
				}
				else{
					yield return new WaitForSeconds(0.5f);
					iTween.MoveTo (gameObject, iTween.Hash ("x", -20, "easeType", "linear", "ignoretimescale", true, "time", 0.2f));
					yield return new WaitForSeconds(0.3f);
					if(audio.isPlaying)	audio.Stop();
					
					GameObject connection_error = (GameObject)Instantiate(Resources.Load("prefab/alertPopup"));
					connection_error.AddComponent<s_closeZombieShop>();
					s_touch_handler.openPopupTime = 0.3f;
					ShopDetails_Weapon.last_Screen = "zombie_Completed";
					Camera.main.SendMessage("OpenPopUps",connection_error);
				}
			}
			else{
				yield return new WaitForSeconds(0.5f);
				iTween.MoveTo (gameObject, iTween.Hash ("x", -20, "easeType", "linear", "ignoretimescale", true, "time", 0.2f));
				yield return new WaitForSeconds(0.3f);
				if(audio.isPlaying)	audio.Stop();
				GameObject alert = (GameObject)Instantiate(Resources.Load("prefab/alertPopup"));
				alert.AddComponent<s_closeZombieShop>();
				s_touch_handler.openPopupTime = 0.3f;
				ShopDetails_Weapon.last_Screen = "zombie_Completed";
				Camera.main.SendMessage("OpenPopUps",alert);
			}
		}
		else if(Btn.name == "btn_home" && allow_click){
			allow_click = false;
			iTween.PunchScale(Btn, iTween.Hash( "x",0.8f,"y",-0.8f,"easeType","linear","time",1f));
			if(s_SettingScreen.sound_status == 1) audio.PlayOneShot (tap_sound);
			
			yield return new WaitForSeconds(0.5f);
			// Going home also consumes a pending free power grant, stamping FreeRetryTime the same
			// way init does.
			if(PlayerPrefs.GetInt("gotFreePower",0) == 1){
				PlayerPrefs.SetInt("gotFreePower",0);
				PlayerPrefs.SetString("FreeRetryTime",System.DateTime.Now.ToBinary().ToString());
			}
			
			GC_Collect();
			StartCoroutine(onHomeCall());
		}
		else if(Btn.name == "btn_FB_Friend" && allow_click){
			allow_click = false;
			iTween.PunchScale(Btn, iTween.Hash( "x",0.8f,"y",-0.8f,"easeType","linear","time",1f));
			if(s_SettingScreen.sound_status == 1) audio.PlayOneShot (tap_sound);
			yield return new WaitForSeconds(0.5f);
			if(s_mainCamera.isInternetAvailable()){
				h_FBLoadData.FB_lastScreen = "levelComplete";
				GameObject.Find("menu").SendMessage("FBLevelComplete");
			}
			else{
				iTween.MoveTo (gameObject, iTween.Hash ("x", -20, "easeType", "linear", "ignoretimescale", true, "time", 0.2f));
				yield return new WaitForSeconds(0.3f);
				GameObject connection_error = (GameObject)Instantiate(Resources.Load("prefab/alertPopup"));
				connection_error.AddComponent<s_closeZombieShop>();
				s_touch_handler.openPopupTime = 0.3f;
				ShopDetails_Weapon.last_Screen = "FB_zombie_Completed";
				Camera.main.SendMessage("OpenPopUps",connection_error);
				connection_error = null;
			}
		}
		else if(Btn.name == "FB_Share_Score" && allow_click){
			allow_click = false;
			iTween.PunchScale(Btn, iTween.Hash( "x",0.8f,"y",-0.8f,"easeType","linear","time",1f));
			if(s_SettingScreen.sound_status == 1) audio.PlayOneShot (tap_sound);
			yield return new WaitForSeconds(0.5f);
			if(s_mainCamera.isInternetAvailable()){
				h_FBLoadData.FB_lastScreen = "levelComplete";
				// Sends the star rating with RequireReceiver, then disables the share button's
				// collider so the score can be shared only once from this screen.
				GameObject.Find("menu").SendMessage("Facebook_LevelCom_highScore",star_val,SendMessageOptions.RequireReceiver);
				Btn.collider.enabled = false;
			}
			else{
				iTween.MoveTo (gameObject, iTween.Hash ("x", -20, "easeType", "linear", "ignoretimescale", true, "time", 0.2f));
				yield return new WaitForSeconds(0.3f);
				GameObject connection_error = (GameObject)Instantiate(Resources.Load("prefab/alertPopup"));
				connection_error.AddComponent<s_closeZombieShop>();
				s_touch_handler.openPopupTime = 0.3f;
				ShopDetails_Weapon.last_Screen = "FB_zombie_Completed";
				Camera.main.SendMessage("OpenPopUps",connection_error);
				connection_error = null;
			}
		}
	}

	/// <summary>
	/// Allows taps again. When a coroutine name is pending in btnClickName, it starts that
	/// coroutine by name and clears it along with FB_lastScreen.
	/// </summary>
	void setBool () {
		allow_click = true;
		if(btnClickName != null && btnClickName.Length > 0){
			StartCoroutine(btnClickName);
			btnClickName = string.Empty;
			h_FBLoadData.FB_lastScreen = string.Empty;
		}
	}

	/// <summary>
	/// Updates three streaks held on this instance and sets condition_checked, which makes
	/// onNextCall run popupsFlow. When s_level_failed.resetConditions is 1, the 3-star streak and
	/// the Facebook star count are reset. levelsInARaw is reset too unless it is 50 or more; it is
	/// parked at 100 once its condition is met.
	/// </summary>
	void checkConditions (){
		/* FOR 5 STAR CONDITION */
		GameObject menuObject = GameObject.Find("menu").transform.FindChild("main_screen").gameObject;
		if(s_level_failed.resetConditions == 1){
			if(levelsInARaw < 50)	levelsInARaw = 0;
			menuObject.GetComponent<s_menu>().starsInaRaw = 0;
			FBPostStar = 0;
		}
		// Above level 15, five 3-star clears in a row set condition_checked once per instance, and
		// continuousStar stops any repeat. Any other outcome resets starsInaRaw on the menu's
		// s_menu.
		if(short.Parse(LevelEditor.EditLevel_ID) > 15){
			if(star_val == 3 && continuousStar == 0){
				menuObject.GetComponent<s_menu>().starsInaRaw++;	//	FOR 5 STAR CHK
				if(menuObject.GetComponent<s_menu>().starsInaRaw >= 5 && continuousStar == 0){
					condition_checked = true;
					menuObject.GetComponent<s_menu>().starsInaRaw = 0;
					continuousStar = 1;
				}
			}
			else{
				menuObject.GetComponent<s_menu>().starsInaRaw = 0;
			}
		}

		//	FOR 3 STAR 10 RAW CONDITION
		if(s_mainCamera.isInternetAvailable() && fbModule.userLoggedIn() && star_val == 3 && FBPostStar < 10){
			FBPostStar++;
			if(FBPostStar >= 10){
				SocialHandler.FLURRYHALPER("Open Graph FB","Open_FB_Con_3_Complete_10_Levels_with_3_Stars","Count");
				SocialHandler.FLURRYHALPER("Open Graph FB","Open_FB_Con_3_Complete_10_Levels_with_3_Stars",LevelEditor.EditLevel_ID);
				postLevelCompleteGraphStory(true);
				double oldTimeStamp = double.Parse(PlayerPrefs.GetString("lastGraphStoryPosted","0"));
				if(fbModule.getLocalTimeStamp() >= oldTimeStamp){
					SocialHandler.FLURRYHALPER("Open Graph FB","Open_FB_Con_3_Complete_10_Levels_with_3_Stars","Post");
				}
			}
		}
		else if(star_val < 3){
			FBPostStar = 0;
		}

		// Counts clears from level 20 on. When 15 have been counted and the level is 34 or more,
		// the popups are requested and the counter jumps to 100, which ends counting.
		if(levelsInARaw < 70 && int.Parse(LevelEditor.EditLevel_ID) >= 20){	//	20
			levelsInARaw++;
			if(levelsInARaw >= 15 && int.Parse(LevelEditor.EditLevel_ID) >= 34){	//	34
				condition_checked = true;
				levelsInARaw = 100;
			}
		}
	}

	/// <summary>
	/// Picks one follow-up popup by priority: rate-us while DoneReview is 0, then Facebook login,
	/// then Play Games sign-in while GoogleSignIn is 0, else the power screen. Offline always gets
	/// the power screen. The coroutines are started by name.
	/// </summary>
	void popupsFlow () {
		if(s_mainCamera.isInternetAvailable())
		{
			if(PlayerPrefs.GetInt("DoneReview") == 0){
				StartCoroutine("callRateUs");	// RATE US
			}else
			if(fbModule.userLoggedIn() == false){
				StartCoroutine("callFB");	//	FB
			}else
			if(PlayerPrefs.GetInt("GoogleSignIn",0) == 0){
				StartCoroutine("callGPGS");
			}else{
				StartCoroutine("defaultCase");
			}
		}
		else{
			StartCoroutine("defaultCase");
		}
	}

	/// <summary>
	/// Closes this popup, then opens the menu's power screen after sending it checkForPowerUnlock.
	/// </summary>
	IEnumerator defaultCase () {
		Camera.main.SendMessage("ClosePopUps", transform.gameObject);
		yield return new WaitForSeconds(0.3f);
		GameObject power_screen = GameObject.Find("menu").transform.FindChild("power_screen").gameObject;
		power_screen.SetActiveRecursively(true);
		power_screen.SendMessage("checkForPowerUnlock");
		Camera.main.SendMessage ("OpenPopUps", power_screen);
		power_screen = null;
	}

	//	RATE US
	IEnumerator callRateUs () {
		// Closes this popup, clears the socialPopup request that onNextCall checks, and opens the
		// review prefab.
		Camera.main.SendMessage("ClosePopUps", transform.gameObject);
		yield return new WaitForSeconds(0.3f);
		s_CBlevelCompleted.socialPopup = string.Empty;
		GameObject review = (GameObject)Instantiate(Resources.Load("prefab/review_Game"));
		s_touch_handler.openPopupTime = 0.3f;
		Camera.main.SendMessage("OpenPopUps",review);
		review = null;
	}

	//	GOOGLE PLUS
	IEnumerator CallGPlus () {
		// Only forwards to defaultCase.
		StartCoroutine("defaultCase");
		yield return new WaitForSeconds(0.0f);
	}

	/// <summary>
	/// Same steps as callRateUs, but with the social connect prefab.
	/// </summary>
	IEnumerator callGPGS () {
		Camera.main.SendMessage("ClosePopUps", transform.gameObject);
		yield return new WaitForSeconds(0.3f);
		s_CBlevelCompleted.socialPopup = string.Empty;
		GameObject SignIn = (GameObject)Instantiate(Resources.Load("prefab/SocialPopups/SocialConnect"));
		s_touch_handler.openPopupTime = 0.3f;
		Camera.main.SendMessage("OpenPopUps",SignIn);
		SignIn = null;
	}

	//	FB
	IEnumerator callFB () {
		// Hands over to the menu's Facebook login page, setting FB_lastScreen to
		// 'levelCompleteNext'.
		Camera.main.SendMessage("ClosePopUps", transform.gameObject);
		yield return new WaitForSeconds(0.3f);
		h_FBLoadData.FB_lastScreen = "levelCompleteNext";
		GameObject.Find("menu").SendMessage("Facebook_LoginPage");
	}
	/// <summary>
	/// Shown once per instance, tracked by lessGorePopupShowed, as an alert popup with
	/// s_lessgorePopup attached.
	/// </summary>
	IEnumerator callLessGorePopUp () {
		lessGorePopupShowed = 1;
		Camera.main.SendMessage("ClosePopUps", transform.gameObject);
		yield return new WaitForSeconds(0.3f);
		s_CBlevelCompleted.socialPopup = string.Empty;
		GameObject lessGore = (GameObject)Instantiate(Resources.Load("prefab/alertPopup"));
		lessGore.AddComponent<s_lessgorePopup>();
		s_touch_handler.openPopupTime = 0.3f;
		Camera.main.SendMessage("OpenPopUps",lessGore);
		lessGore = null;
	}
	/// <summary>
	/// When the played level is the last one, or last_level_reached equals the last level, the
	/// all-levels popup opens. Otherwise the score statics are cleared and, unless an episode was
	/// just unlocked, EditLevel_ID is advanced by one before the next popup is chosen. That is why
	/// the less-gore check below subtracts one.
	/// </summary>
	IEnumerator onNextCall () {
		allow_click = false;
		if(int.Parse(LevelEditor.EditLevel_ID) == s_mainCamera.lastLevel || 
			PlayerPrefs.GetInt("last_level_reached",1) == s_mainCamera.lastLevel){	//	YOU HAVE COMPLETED LAST LEVEL

			s_touch_handler.closePopupTime = 0.3f;
			Camera.main.SendMessage("ClosePopUps", transform.gameObject);
			
			yield return new WaitForSeconds(0.3f);
			GameObject allLevelComplete = (GameObject) Instantiate (Resources.Load ("prefab/allLevelComplete"));
			s_touch_handler.openPopupTime = 0.3f;
			Camera.main.SendMessage("OpenPopUps", allLevelComplete);
			allLevelComplete = null;
		}
		else{
			scr_MC_Play.zombiTarget = 0;
			scr_MC_Play.newScore = 0;
			scr_MC_Play.maxScore = 0;
			ZPCount = PlayerPrefs.GetInt("ZombiePack",0);
			if(episod_unlocked == false){
				LevelEditor.EditLevel_ID = (int.Parse(LevelEditor.EditLevel_ID)+1).ToString();
				s_touch_handler.openPopupTime = 0.3f;
				s_touch_handler.closePopupTime = 0.3f;

				// With energy left, a pending socialPopup request comes first, then
				// condition_checked. After that comes the less-gore popup after level 12 when
				// BloodStatus is 1, and otherwise the power screen.
				if(s_mainCamera.energy > 0){
					if(s_CBlevelCompleted.socialPopup == "review")	StartCoroutine("callRateUs");
					else if(s_CBlevelCompleted.socialPopup == "GPGS")	StartCoroutine("callGPGS");
					else if(condition_checked == true){
						popupsFlow();
						condition_checked = false;
					}else if(int.Parse(LevelEditor.EditLevel_ID)-1 == 12 && lessGorePopupShowed == 0 && PlayerPrefs.GetInt("BloodStatus",0) == 1){
						StartCoroutine(callLessGorePopUp());
					}else{
						StartCoroutine("defaultCase");
					}
				}
				else if(PlayerPrefs.GetString("ReloadEnergy") == null || PlayerPrefs.GetString("ReloadEnergy") == string.Empty){
					// Without energy, the free-energy popup is offered while ReloadEnergy is
					// unset, and setting it makes later attempts show the energy purchase popup
					// instead.
					Camera.main.SendMessage("ClosePopUps", transform.gameObject);
					yield return new WaitForSeconds(0.4f);
					k_ReloadFreeEnergyScript.lastScreen = "level_completed";
					GameObject reload = (GameObject)Instantiate(Resources.Load("prefab/ReloadFreeEnergy"));
					Camera.main.SendMessage("OpenPopUps",reload);
					PlayerPrefs.SetString("ReloadEnergy","true");
					reload = null;
				}
				else{
					Camera.main.SendMessage("ClosePopUps", transform.gameObject);
					yield return new WaitForSeconds(0.4f);
					s_energy_pop_up.lastScreen = "level_completed";
					PlayerPrefs.SetString("energyIAPLocation","Level Completed");
					GameObject energy_pop_up = (GameObject) Instantiate (Resources.Load ("prefab/energy_pop_up"));
					Camera.main.SendMessage ("OpenPopUps", energy_pop_up);
					energy_pop_up = null;
				}
				// This component is disabled after any of these paths, so Update stops handling
				// taps and Escape.
				gameObject.GetComponent<s_level_completed>().enabled = false;
			}
			else{
				// A just-unlocked episode leaves EditLevel_ID unchanged and goes to set_active.
				set_active();
			}
		}
	}
	
	/// <summary>
	/// Retry keeps EditLevel_ID and clears the score statics. With energy left it opens the power
	/// screen and zeroes progress on any unfinished 3stars goal. Without energy it offers the
	/// free-energy popup once, also zeroing that goal, and otherwise the energy purchase popup,
	/// leaving the goal alone.
	/// </summary>
	IEnumerator onRetryCall () {
		scr_MC_Play.zombiTarget = 0;
		scr_MC_Play.newScore = 0;
		scr_MC_Play.maxScore = 0;
		s_touch_handler.openPopupTime = 0.3f;
		s_touch_handler.closePopupTime = 0.3f;
		allow_click = false;

		if(s_mainCamera.energy > 0){
			StartCoroutine("defaultCase");

			foreach(goals G in s_mainCamera.mlist_notCompletedGoals){
				if(G.shortName == "3stars"){
					if(G.currentValue < G.limit && G.status == 0){
						G.currentValue = 0;
					}
				}
			}
		}
		else if(PlayerPrefs.GetString("ReloadEnergy") == null || PlayerPrefs.GetString("ReloadEnergy") == string.Empty){
			Camera.main.SendMessage("ClosePopUps", transform.gameObject);
			yield return new WaitForSeconds(0.4f);
			GameObject reload = (GameObject)Instantiate(Resources.Load("prefab/ReloadFreeEnergy"));
			Camera.main.SendMessage("OpenPopUps",reload);
			k_ReloadFreeEnergyScript.lastScreen = "level_completed";
			reload = null;
			PlayerPrefs.SetString("ReloadEnergy","true");
			foreach(goals G in s_mainCamera.mlist_notCompletedGoals){
				if(G.shortName == "3stars"){
					if(G.currentValue < G.limit && G.status == 0){
						G.currentValue = 0;
					}
				}
			}
		}
		else{
			Camera.main.SendMessage("ClosePopUps", transform.gameObject);
			yield return new WaitForSeconds(0.4f);
			s_energy_pop_up.lastScreen = "level_completed";
			PlayerPrefs.SetString("energyIAPLocation","Level Completed");
			GameObject energy_pop_up = (GameObject) Instantiate (Resources.Load ("prefab/energy_pop_up"));
			Camera.main.SendMessage ("OpenPopUps", energy_pop_up);
			energy_pop_up = null;
		}

		gameObject.GetComponent<s_level_completed>().enabled = false;
	}
	/// <summary>
	/// Close or back consumes a pending free power and the zombie-pack intro marker, destroys
	/// gameplay objects and sets the menu's episode to the played level's. After 0.2 seconds it
	/// closes this popup and restores the level select screen with its s_level and s_level_lock
	/// components enabled.
	/// </summary>
	IEnumerator onCloseCall () {
		if(PlayerPrefs.GetInt("gotFreePower",0) == 1){
			PlayerPrefs.SetInt("gotFreePower",0);
			PlayerPrefs.SetString("FreeRetryTime",System.DateTime.Now.ToBinary().ToString());
		}

		if(PlayerPrefs.GetInt("ZPIntroducesLevel",0) > 0){
			PlayerPrefs.SetInt("ZPIntroducesLevel",0);
		}
		allow_click = false;
		s_levelPower.levelPower_Active = false;
		GC_Collect();
		s_menu.episod_no = Mathf.CeilToInt(float.Parse(LevelEditor.EditLevel_ID)/20);
		yield return new WaitForSeconds(0.2f);
		scr_MC_Play.zombiTarget = 0;
		scr_MC_Play.newScore = 0;
		scr_MC_Play.maxScore = 0;
		s_touch_handler.closePopupTime = 0.5f;
		Camera.main.SendMessage("ClosePopUps", transform.gameObject);
		scr_MC_Play.game_mode = 0;
		GameObject gameplay_top = GameObject.Find("gameplay_top");
		gameplay_top.SetActiveRecursively(false);
		gameplay_top.active = true;
		s_menu_scroll.pop_up_Flag = false;
		s_level_lock.level_flag = true;
		s_menu_scroll.do_click = 0;
		GameObject menu = GameObject.Find("menu");
		
		menu.transform.FindChild("buttons").gameObject.SetActiveRecursively(true);
		menu.transform.FindChild("btn_energy").gameObject.SetActiveRecursively(true);
		GameObject level_Screen = menu.transform.FindChild("level_screen").gameObject;
		level_Screen.SetActiveRecursively(true);
		level_Screen.transform.FindChild("level_select").GetComponent<s_level>().enabled = true;
		level_Screen.transform.FindChild("level_select").FindChild("level_container").GetComponent<s_level_lock>().enabled = true;
		gameObject.GetComponent<s_level_completed>().enabled = false;
		level_Screen = null;
		menu = null;
		gameplay_top = null;
	}
	/// <summary>
	/// Home returns to the main screen. When s_menu.episod_unlocked is set, the episode unlocked
	/// popup opens instead of re-enabling s_menu and the menu scroll.
	/// </summary>
	IEnumerator onHomeCall () {
		s_menu.episod_no = Mathf.CeilToInt(float.Parse(LevelEditor.EditLevel_ID)/20);
		s_menu_scroll.menu_flag = true;
		allow_click = false;
		yield return new WaitForSeconds(0.5f);
		scr_MC_Play.zombiTarget = 0;
		scr_MC_Play.newScore = 0;
		scr_MC_Play.maxScore = 0;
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
		
		if(s_menu.episod_unlocked == true){
			s_menu_scroll.pop_up_Flag = false;
			s_menu_scroll.do_click = 0;
			s_touch_handler.closePopupTime = 0.3f;
			Camera.main.SendMessage("ClosePopUps", transform.gameObject);
			
			GameObject episodUnlock = (GameObject)Instantiate(Resources.Load("prefab/episodUnlocked"));
			s_touch_handler.openPopupTime = 0.3f;
			Camera.main.SendMessage("OpenPopUps",episodUnlock);
			episodUnlock = null;
		}
		else{
			s_touch_handler.closePopupTime = 0.5f;
			Camera.main.SendMessage("ClosePopUps", transform.gameObject);
			main_Screen.GetComponent<s_menu>().enabled = true;
			main_Screen.transform.FindChild("main_design").GetComponent<s_menu_scroll>().enabled = true;
			yield return new WaitForSeconds(0.3f);
			s_menu_scroll.pop_up_Flag = false;
			s_menu_scroll.do_click = 0;
		}
		
	}
	
	/// <summary>
	/// Updates the goals in mlist_notCompletedGoals from this run. A goal that reaches its limit is
	/// reported to the camera by its list index through goal_Complete. The 3stars, breakHiScore,
	/// hiScore55, hiScore99, episodStar1 and episodScore1 branches stop the scan after reporting,
	/// and the GP_SaveZ branch stops it in every case.
	/// </summary>
	void checkGoal () {
		if(s_mainCamera.mlist_notCompletedGoals != null){
			foreach(goals G in s_mainCamera.mlist_notCompletedGoals){
				if(G.shortName == "3stars"){
					// 3stars counts first-time 3-star clears, where total_star 0 means nothing was
					// stored before this run. A first clear with fewer stars resets the count, and
					// replays of already-starred levels leave it as is.
					if(G.currentValue < G.limit && G.status == 0 && total_star == 0){	//	ADDING VALUE IF NOT PREVIOUSLY COMPLETED
						if(star_val == 3){	//	ADD COUNT ONLY IF 3 STAR
							G.currentValue++;
							if(G.currentValue >= G.limit){
								Camera.main.SendMessage("goal_Complete",s_mainCamera.mlist_notCompletedGoals.IndexOf(G));
								break;
							}
						}
						else{	//	RESET COUNT IF NOT 3 STAR
							G.currentValue = 0;
						}
					}
				}
				else if(G.shortName == "breakHiScore"){
					if(G.currentValue < G.limit && G.status == 0){	//	ADDING VALUE IF NOT PREVIOUSLY COMPLETED
						if(hiScoreFlag == true && G.currentValue < G.limit){
							G.currentValue++;
							if(G.currentValue >= G.limit){
								Camera.main.SendMessage("goal_Complete",s_mainCamera.mlist_notCompletedGoals.IndexOf(G));
								break;
							}
						}
					}
				}
				else if(G.shortName == "hiScore55"){
					if(G.status == 0){	//	ADDING VALUE IF NOT PREVIOUSLY COMPLETED
						// One-shot goals: level 55 with at least 5555 points, or level 99 with at
						// least 9999, complete at once.
						if(int.Parse(LevelEditor.EditLevel_ID) == 55 && scr_MC_Play.newScore >= 5555){
							G.currentValue = G.limit;
							Camera.main.SendMessage("goal_Complete",s_mainCamera.mlist_notCompletedGoals.IndexOf(G));
							break;
						}
					}
				}
				else if(G.shortName == "hiScore99"){
					if(G.status == 0){	//	ADDING VALUE IF NOT PREVIOUSLY COMPLETED
						if(int.Parse(LevelEditor.EditLevel_ID) == 99 && scr_MC_Play.newScore >= 9999){
							G.currentValue = G.limit;
							Camera.main.SendMessage("goal_Complete",s_mainCamera.mlist_notCompletedGoals.IndexOf(G));
							break;
						}
					}
				}
				else if(G.shortName == "episodStar1"){
					if(G.currentValue < G.limit && G.status == 0){	//	ADDING VALUE IF NOT PREVIOUSLY COMPLETED
						// episodStar1 takes the star total that getTotalStar saved for episode 1,
						// and episodScore1 takes episod1Score.
						G.currentValue = PlayerPrefs.GetInt("episod_1_star",0);
						if(G.currentValue >= G.limit){
							Camera.main.SendMessage("goal_Complete",s_mainCamera.mlist_notCompletedGoals.IndexOf(G));
							break;
						}
					}
				}else
				if(G.shortName == "episodScore1"){
					if(G.currentValue < G.limit && G.status == 0){	//	ADDING VALUE IF NOT PREVIOUSLY COMPLETED
						G.currentValue = int.Parse(episod1Score.ToString());
						if(G.currentValue >= G.limit){
							Camera.main.SendMessage("goal_Complete",s_mainCamera.mlist_notCompletedGoals.IndexOf(G));
							break;
						}
					}
				}else
				if(G.shortName == "GP_LC_Exact_Power_2"){
					// GP_LC_Exact_Power_2 completes when its counter is exactly 2 at completion;
					// any other value is reset to 0.
					if(G.currentValue == 2){
						Camera.main.SendMessage("goal_Complete",s_mainCamera.mlist_notCompletedGoals.IndexOf(G));
					}
					else{
						G.currentValue = 0;
					}
				}
				else if(G.shortName.Contains("GP_SaveZ")){
					// GP_SaveZ adds the zombies left unused to a running total.
					G.currentValue = G.currentValue + scr_CannonMove.TotalZombies;
					if(G.currentValue >= G.limit){
						Camera.main.SendMessage("goal_Complete",s_mainCamera.mlist_notCompletedGoals.IndexOf(G));
					}
					break;
				}
				else if(G.shortName == "GP_LC_DifZ"){	//	FOR CHECKING DIFFRENT ZOMBIE IN LEVEL CLEARED
					// Counts ordered pairs of equal zombie types, so 0 means every type was
					// different. For example, [a, b, a] counts 2 and fails, while [a, b, c] counts
					// 0 and completes, after which the list is cleared and set to null.
					int counter = 0;
					for(int i = 0;i < scr_MC_Play.zombieTypes.Count;i++){
						for(int j = 0;j < scr_MC_Play.zombieTypes.Count;j++){
							if(i != j && scr_MC_Play.zombieTypes[i] == scr_MC_Play.zombieTypes[j]){
								counter++;
							}
						}
					}
					if(counter == 0){
						Camera.main.SendMessage("goal_Complete",s_mainCamera.mlist_notCompletedGoals.IndexOf(G));
						scr_MC_Play.zombieTypes.Clear();
						scr_MC_Play.zombieTypes = null;
					}
				}
				else if(G.shortName == "GP_LC12Z_10"){	//	STORING LEVELS WITH 12 ZOMBIES IN EACH LEVEL
					// On a clear with no zombies left, the level id is added to a comma list in
					// PlayerPrefs that starts as '0', and progress is the list length minus that
					// seed. For example, '0,5,9' plus level 12 gives '0,5,9,12', so 3. A level
					// already in the list adds nothing.
					if(scr_CannonMove.TotalZombies == 0){
						string storedLevel12Lvl = PlayerPrefs.GetString("LC12Zombies_10","0");
						List<int> reminingLvl =  storedLevel12Lvl.Split(',').Select(str => int.Parse(str)).ToList();
						if(!reminingLvl.Contains(int.Parse(LevelEditor.EditLevel_ID))){
							reminingLvl.Add(int.Parse(LevelEditor.EditLevel_ID));
							storedLevel12Lvl = null;
							storedLevel12Lvl = string.Join( ",", reminingLvl.Select( x => x.ToString() ).ToArray() );
							PlayerPrefs.SetString("LC12Zombies_10",storedLevel12Lvl);
							
							G.currentValue = reminingLvl.Count-1;
							
							if(G.currentValue == G.limit){
								Camera.main.SendMessage("goal_Complete",s_mainCamera.mlist_notCompletedGoals.IndexOf(G));
							}
						}
						storedLevel12Lvl = null;
						reminingLvl.Clear();
						reminingLvl = null;
					}
				}
				else if(G.shortName == "GP_LC_Z=W_3"){	//	LC IN WHICH ZOMBIE USED EQULAS NO OF WEAPONS
					// Same list scheme, for clears where the zombies used equal TOTALTARGETS.
					if((scr_MC_Play.ALLOWED_ZOMBIE - scr_CannonMove.TotalZombies) == scr_MC_Play.TOTALTARGETS){
						string storedLevelEqualZW = PlayerPrefs.GetString("LC_Z=W_3","0");
						List<int> reminingLvl =  storedLevelEqualZW.Split(',').Select(str => int.Parse(str)).ToList();
						if(!reminingLvl.Contains(int.Parse(LevelEditor.EditLevel_ID))){
							reminingLvl.Add(int.Parse(LevelEditor.EditLevel_ID));
							storedLevelEqualZW = null;
							storedLevelEqualZW = string.Join( ",", reminingLvl.Select( x => x.ToString() ).ToArray() );
							PlayerPrefs.SetString("LC_Z=W_3",storedLevelEqualZW);
							G.currentValue = reminingLvl.Count-1;
							
							if(G.currentValue == G.limit){
								Camera.main.SendMessage("goal_Complete",s_mainCamera.mlist_notCompletedGoals.IndexOf(G));
							}
						}
						storedLevelEqualZW = null;
						reminingLvl.Clear();
						reminingLvl = null;
					}
				}
			}
		}
	}

	/// <summary>
	/// Enables the share button's collider and picks its sprite: 0 selects new-best-icon-1 and 1
	/// selects new-best-icon-2, while other values keep the current sprite.
	/// </summary>
	void changeHighScoreImage (int check) {
		tk2dSprite score_image = transform.FindChild("FB_Share_Score").GetComponent<tk2dSprite>();
		transform.FindChild("FB_Share_Score").collider.enabled = true;
		if(check == 0)
			score_image.spriteId = score_image.GetSpriteIdByName ("new-best-icon-1");
		else if(check == 1)
			score_image.spriteId = score_image.GetSpriteIdByName ("new-best-icon-2");
	}

	/// <summary>
	/// Drops the star, tap and high-score clip references when the object is destroyed.
	/// </summary>
	void OnDestroy () {
		star_1 = null;
		star_2 = null;
		star_3 = null;
		tap_sound = null;
		high_score_sound = null;
	}
}
