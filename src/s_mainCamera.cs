/*
 * Loads the player's saved state at launch and keeps it in step while the game runs. Start either
 * writes first-run PlayerPrefs defaults or reloads energy, coins and gems. loadData then opens the
 * SQLite file, rebuilds episode and unlock prefs on a first run, adds the gameplay components to
 * the main camera and fills the static zombie-count and open-goal lists. Energy regains one point
 * every initialtimer seconds through the CallTimer coroutine, and time spent away is credited from
 * a stored wall-clock stamp. Goal handlers add progress to the cached goals and send goal_Complete
 * with the goal's list index, while pause, resume and quit write the shared statics back to
 * PlayerPrefs and drive session-counted prompts.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Data;
using System.Collections.Generic;
using Mono.Data.Sqlite;


public class s_mainCamera : MonoBehaviour
{
	/// <summary>
	/// Gate for session counting and the prompts in manage_session; only the value 1 lets them run,
	/// and every resume sets it back to 1.
	/// </summary>
	public static int increase_count=1;
	/// <summary>
	/// Current energy points, capped at FullEnergy by the refill code and persisted as TotalEnergy.
	/// </summary>
	public static int energy;
	/// <summary>
	/// Seconds needed to regain one energy point; 720 is twelve minutes.
	/// </summary>
	public static float initialtimer=720;
	public static int FullEnergy=10;
	
	public static int lastLevel=140;
	private string tempStorage;
	/// <summary>
	/// Seconds left until the next energy point; CallTimer counts it down and ReadServerTime
	/// rebuilds it after time away.
	/// </summary>
	public static float StartTime;
	public static float Coins;
	public static float Gems;
	/// <summary>
	/// Tick length in seconds passed to CallTimer; each tick subtracts this from StartTime.
	/// </summary>
	private int time=1;
	/// <summary>
	/// Set near the end of Start; until then OnApplicationPause neither saves the totals nor
	/// restarts the timer.
	/// </summary>
	private bool gameStarted;
	private tk2dTextMesh energy_time;
	public static int testMode;
	
	
	/// <summary>
	/// Loaded from sessionCount and raised by manage_session; the ad and review prompts key off its
	/// exact value.
	/// </summary>
	private int session_count;
	private int CURRENTVERSIONCODE=10;
	
	
	// Use this for initialization
	void Start ()
	{
		session_count=PlayerPrefs.GetInt("sessionCount",0);
		
		
		// A missing VERSIONCODE key defaults to the current code, so only a differing stored code
		// counts as an update. An update clears DoneReview so the review popup can be offered
		// again.
		if(CURRENTVERSIONCODE!=PlayerPrefs.GetInt("VERSIONCODE",10))
		{
			PlayerPrefs.SetInt("VERSIONCODE",CURRENTVERSIONCODE);
			PlayerPrefs.SetInt("DoneReview",0);
		}
		
		
		// Every launch starts with a full countdown; ReadServerTime may shorten it for returning
		// players.
		StartTime=initialtimer;
		// PlayerPrefs returns an empty string for a missing key, so this branch is the first run,
		// after which LoadBefore holds true.
		if(PlayerPrefs.GetString("LoadBefore")==null || PlayerPrefs.GetString("LoadBefore")==string.Empty)
		{		
			PlayerPrefs.SetFloat("TotalCoins", 0);		
			PlayerPrefs.SetFloat("TotalGems", 0);
			PlayerPrefs.SetInt("TotalEnergy", FullEnergy);
			Coins = 0;
			Gems = 0;
			energy = FullEnergy;
			
			PlayerPrefs.SetInt("episod_1_status",1);
			PlayerPrefs.SetInt("episod_1_star", 0);
			
			PlayerPrefs.SetInt("episod_2_status",0);
			
			// Episodes 3 to 7 start locked with no stars; only episode 1 is open.
			for(int i = 3; i <= 7; i++)
			{
				PlayerPrefs.SetInt("episod_"+ i +"_status",0);
				PlayerPrefs.SetInt("episod_"+ i +"_star", 0);
			}
			
			// Stored as DateTime.ToBinary text, the same format LocalTime uses and ReadServerTime
			// parses back with FromBinary.
			PlayerPrefs.SetString("FreeRetryTime", DateTime.Now.ToBinary().ToString());
			// Stamps LocalTime and starts the refill timer; returning players take the
			// ReadServerTime path instead.
			StartCoroutine(setServerTime());
			PlayerPrefs.SetString("LoadBefore", "true");
			
			int bloodStatus = 1;
			Camera.main.SendMessage("setBloodOpecity",bloodStatus);
			
			// Tells loadData to rebuild progress prefs from the database on this first run.
			clearData=1;
			
		}
		else
		{
			// Missing keys fall back to a full bar and zero currency.
			energy = PlayerPrefs.GetInt("TotalEnergy", FullEnergy);			
			Coins = PlayerPrefs.GetFloat("TotalCoins", 0);
			Gems = PlayerPrefs.GetFloat("TotalGems", 0);
			
			StartCoroutine(ReadServerTime());
		}
		
		
		gameStarted=true;
		// Must follow the first-run branch, which sets the clearData flag that loadData reads.
		loadData();
		
		
		int loadcount=PlayerPrefs.GetInt("gameLoadCount", 0);
		PlayerPrefs.SetInt("gameLoadCount", loadcount+1);
		// These two gem values are rewritten on every launch, whatever was stored before.
		PlayerPrefs.SetInt("energyGems", 9);
		PlayerPrefs.SetInt("dailySpinGems", 10);
		
		ShopDetails_Weapon.XMlDownloaded=false;
		
		PlayerPrefs.SetInt("session_levelComplete",1);
	}
	
	
	
	
	// Sent at the first start (above) and by the settings' blood switch and the less-gore popup;
	// the weapons read BloodStatus when they start.
	void setBloodOpecity(int status)
	{
		PlayerPrefs.SetInt("BloodStatus", status);
	}
	
	
	/// <summary>
	/// Opens newData.db in the persistent data path into the shared static dbcon, which stays open
	/// until OnApplicationQuit. The queries in getZombieCount, getNotCompletedCount and
	/// checkForClearData all need it open.
	/// </summary>
	private void loadData()
	{
		connectionString = "URI=file:" + Application.persistentDataPath + "/newData.db";				
		dbcon = new SqliteConnection(connectionString);
		dbcon.Open();
		
		// clearData is 1 only after the first-run branch, so the rebuild from the database runs
		// only then and is switched off right after.
		if(clearData==1)
		{
			checkForClearData();
			clearData=0;
		}
		
		attach_scripts();
	}
	
	
	/// <summary>
	/// Adds the gameplay components to the main camera, then counts this launch toward the
	/// game-load goal. checkGameLoadGoal finds nothing unless getNotCompletedCount has filled the
	/// list first.
	/// </summary>
	private void attach_scripts()
	{
		Camera.main.gameObject.AddComponent<ReadFullLevel>();
		
		Camera.main.gameObject.AddComponent<scr_MC_Play>();
		Camera.main.gameObject.AddComponent<s_touch_handler>();
		Camera.main.gameObject.AddComponent<GPGSEventListener>();
		
		getZombieCount();
		getNotCompletedCount();
		
		checkGameLoadGoal();
	}
	
	
	
	private void getZombieCount()
	{
		mlist_zombie=null;
		mlist_zombie=new List<zombie_count> ();
		IDbCommand cmnd_read = dbcon.CreateCommand();
		IDataReader reader;
		// The subquery covers every id, so each row of levelInfo is read; both columns are read as
		// 16-bit integers.
		string query = "SELECT levelNo,levelZombies FROM levelInfo where id IN (SELECT id from levelInfo)";
		cmnd_read.CommandText =query;
		reader=cmnd_read.ExecuteReader();
		
		while (reader.Read())
		{
			mlist_zombie.Add(new zombie_count(reader.GetInt16(0),reader.GetInt16(1)));
			
		}
		// clean up
		reader.Close();
		reader = null;
		cmnd_read.Dispose();
		cmnd_read = null;
		query=null;
		
	}
	
	
	
	/// <summary>
	/// Rebuilds episode locks, the last unlocked level and the power unlocks from the level
	/// statuses stored in the database.
	/// </summary>
	private void checkForClearData()
	{
		// Needs a CloudDataController on the main camera; its coroutine is started here and this
		// method does not wait for it to finish.
		StartCoroutine(Camera.main.GetComponent<CloudDataController>().CheckFileAndUpdatePreferences());
		
		IDbCommand cmnd_lastLevel = dbcon.CreateCommand();
		IDataReader reader;
		// The sum of status over all levels is taken as the count of finished levels; the loop
		// keeps the last row read.
		string query="select sum(status) from levelInfo";
		cmnd_lastLevel.CommandText=query;
		reader=cmnd_lastLevel.ExecuteReader();
		
		int levelNo=0;
		while (reader.Read())
		{
			levelNo=reader.GetInt32(0);
		}
		reader.Close();
		
		
		// With 0 or 1 the episode prefs stay as seeded. Example: 45 gives ceil(45/20) = ceil(2.25)
		// = 3, so episodes 1 to 3 are marked open, 4 to 7 locked, and active_episod becomes 3.
		if(levelNo>1)
		{
			int episodeNo = Mathf.CeilToInt(float.Parse(levelNo.ToString())/20 );
			for(int i = 1; i <= 7; i++)
			{
				if(i <= episodeNo)
				{
					PlayerPrefs.SetInt("episod_"+ i +"_status",1);
				}
				else
				{
					PlayerPrefs.SetInt("episod_"+ i +"_status",0);
				}
			}
			PlayerPrefs.SetInt("active_episod",episodeNo);
		}
		
		PlayerPrefs.SetInt("last_unlocked_level",levelNo);
		
		cmnd_lastLevel.Dispose();
		cmnd_lastLevel=null;
		
		
		// Started by name; unlockStatus waits before writing and then asks the main camera to run
		// checkPowerValues.
		StartCoroutine("unlockStatus",levelNo);
		
		checkLastEpisod(levelNo);
	}
	
	
	/// <summary>
	/// Applies power and zombie unlocks for the level band that levelNo falls in. The bands are
	/// checked in order and do not overlap. Values under 8 change nothing. zombie_unlocked never
	/// falls from one band to a later one.
	/// </summary>
	private IEnumerator unlockStatus(int levelNo) 
	{
		yield return new WaitForSeconds(0.5f);
		
		if(levelNo>=8 && levelNo<=10)
		{
				PlayerPrefs.SetInt("power_1_unlocked",1);
				PlayerPrefs.SetInt("reduce_energy",1);
		}
		else if(levelNo>10 && levelNo<14)
		{
				PlayerPrefs.SetInt("power_1_unlocked",1);
				PlayerPrefs.SetInt("zombie_unlocked",1);
		}
		else if(levelNo>=14 && levelNo<20)
		{
				PlayerPrefs.SetInt("power_1_unlocked",1);
				PlayerPrefs.SetInt("power_2_unlocked",1);
		}
		else if(levelNo>=20 && levelNo<32)
		{
				PlayerPrefs.SetInt("power_1_unlocked",1);
				PlayerPrefs.SetInt("power_2_unlocked",1);
				// power_6_unlocked is stored as 3, not 1, in every band from 20 up.
				PlayerPrefs.SetInt("power_6_unlocked",3);
				PlayerPrefs.SetInt("zombie_unlocked",2);
		}
		else if(levelNo>=32 && levelNo<=35)
		{
				PlayerPrefs.SetInt("power_1_unlocked",1);
				PlayerPrefs.SetInt("power_2_unlocked",1);
				PlayerPrefs.SetInt("power_6_unlocked",3);
				PlayerPrefs.SetInt("zombie_unlocked",2);
		}
		else if(levelNo>=36 && levelNo<40)
		{
				// Example: 37 falls in the band 36 to 39 and unlocks powers 1, 2, 4 and 6 with
				// zombie_unlocked set to 3.
				PlayerPrefs.SetInt("power_1_unlocked",1);
				PlayerPrefs.SetInt("power_2_unlocked",1);
				PlayerPrefs.SetInt("power_6_unlocked",3);
				PlayerPrefs.SetInt("power_4_unlocked",1);
				PlayerPrefs.SetInt("zombie_unlocked",3);
		}
		else if(levelNo>=40 && levelNo<49)
		{
				PlayerPrefs.SetInt("power_1_unlocked",1);
				PlayerPrefs.SetInt("power_2_unlocked",1);
				PlayerPrefs.SetInt("power_6_unlocked",3);
				PlayerPrefs.SetInt("power_4_unlocked",1);
				PlayerPrefs.SetInt("power_5_unlocked",1);
				PlayerPrefs.SetInt("zombie_unlocked",3);
		}
		else if(levelNo>=49 && levelNo<62)
		{
				PlayerPrefs.SetInt("power_1_unlocked",1);
				PlayerPrefs.SetInt("power_2_unlocked",1);
				PlayerPrefs.SetInt("power_6_unlocked",3);
				PlayerPrefs.SetInt("power_4_unlocked",1);
				PlayerPrefs.SetInt("power_5_unlocked",1);
				PlayerPrefs.SetInt("zombie_unlocked",4);
		}
		else if(levelNo>=62 && levelNo<75)
		{
				PlayerPrefs.SetInt("power_1_unlocked",1);
				PlayerPrefs.SetInt("power_2_unlocked",1);
				PlayerPrefs.SetInt("power_6_unlocked",3);
				PlayerPrefs.SetInt("power_4_unlocked",1);
				PlayerPrefs.SetInt("power_5_unlocked",1);
				PlayerPrefs.SetInt("zombie_unlocked",5);
		}
		else if(levelNo>=75)
		{
				PlayerPrefs.SetInt("power_1_unlocked",1);
				PlayerPrefs.SetInt("power_2_unlocked",1);
				PlayerPrefs.SetInt("power_6_unlocked",3);
				PlayerPrefs.SetInt("power_4_unlocked",1);
				PlayerPrefs.SetInt("power_5_unlocked",1);
				PlayerPrefs.SetInt("zombie_unlocked",6);
		}
		
		yield return new WaitForSeconds(0.5f);		
		// Sent to every component on the main camera, after the unlock prefs above are written.
		Camera.main.SendMessage("checkPowerValues");
	}
	
	
	
	/// <summary>
	/// Reports only the device's reachability setting, mobile data or local network; it does not
	/// test that a server answers.
	/// </summary>
	public static bool isInternetAvailable()
	{
		if(Application.internetReachability==NetworkReachability.ReachableViaCarrierDataNetwork || Application.internetReachability == NetworkReachability.ReachableViaLocalAreaNetwork)
		{
			return true;
		}
		else
		{
			return false;
		}
	}
	
	
	/// <summary>
	/// Shared connection opened by loadData, then closed and set to null in OnApplicationQuit.
	/// </summary>
	public static IDbConnection dbcon;
	private string connectionString;
	
	
	
	//List of zombie count in each level
	public static List<zombie_count> mlist_zombie;
	
	
	/// <summary>
	/// Caches up to four open goals (status 0), lowest priority value first, then restores each
	/// one's progress from goalPrefs_1 to goalPrefs_4.
	/// </summary>
	private void getNotCompletedCount()
	{
		mlist_notCompletedGoals=null;
		mlist_notCompletedGoals=new List<goals> ();
		IDbCommand cmnd_read = dbcon.CreateCommand();
		IDataReader reader;
		string query = "SELECT * FROM goalInfo where status = 0 ORDER BY priority ASC LIMIT 4";
		cmnd_read.CommandText =query;
		reader=cmnd_read.ExecuteReader();
		while (reader.Read())
		{
			// Columns are read by position, so the goalInfo column order has to match the goals
			// constructor; the tenth argument is passed as 0.
			mlist_notCompletedGoals.Add(new goals(reader.GetInt32(0),reader.GetString(1),
			                                      reader.GetString(2),reader.GetInt32(3),
			                                      reader.GetInt32(4),reader.GetInt32(5),
			                                      reader.GetString(6),reader.GetInt32(7),
			                                      reader.GetInt32(8),0,
			                                      reader.GetString(9),		
			                                      reader.GetString(10)));
		}
		
		reader.Close();
		reader=null;
		cmnd_read.Dispose();
		cmnd_read=null;
		
		
		// Progress slots are positional: goalPrefs_2 goes to whichever goal sorts second, so the
		// slot a goal uses follows its place in this list.
		for(int i=0;i<=mlist_notCompletedGoals.Count-1;i++)
		{
			mlist_notCompletedGoals[i].currentValue=PlayerPrefs.GetInt("goalPrefs_"+(i+1),0);
		}
		
	}
	
	
	
	/// <summary>
	/// Shared open-goal cache; goal_Complete is sent with an index into this list, which equals the
	/// goalPrefs slot number minus one.
	/// </summary>
	public static List<goals> mlist_notCompletedGoals;
	
	
	/// <summary>
	/// Adds one launch to the gameLoad15 goal; once currentValue reaches limit it sends
	/// goal_Complete with that goal's index and stops scanning.
	/// </summary>
	private void checkGameLoadGoal()
	{
		if(mlist_notCompletedGoals!=null)
		{
		
			foreach (goals temp in mlist_notCompletedGoals)
			{
				if(temp.shortName=="gameLoad15" && temp.currentValue<temp.limit && temp.status==0)
				{
					temp.currentValue++;
					if(temp.currentValue>=temp.limit)
					{
						Camera.main.SendMessage("goal_Complete",mlist_notCompletedGoals.IndexOf(temp));		
						break;
					}
				}
			}
		}
	}
	
	
	/// <summary>
	/// Counts one energy refill toward the energyRefill2 goal and completes it the same way as the
	/// game-load goal.
	/// </summary>
	private void checkEnergyGoal()
	{
		if(mlist_notCompletedGoals!=null)
		{
		
			foreach (goals temp in mlist_notCompletedGoals)
			{
				if(temp.shortName=="energyRefill2" && temp.currentValue<temp.limit && temp.status==0)
				{
					temp.currentValue++;
					if(temp.currentValue>=temp.limit)
					{
						Camera.main.SendMessage("goal_Complete",mlist_notCompletedGoals.IndexOf(temp));		
						break;
					}
				}
			}
		}
	}
	
	
	/// <summary>
	/// Adds the collected amount to both coin-collection goals in list order. Example: with limit
	/// 5000 and 4800 stored, collecting 300 gives 5100 and completes it. The break then ends the
	/// scan, so a coin goal later in the list gets nothing from this call.
	/// </summary>
	private void collectCoins(int collectedCoins)
	{
		if(mlist_notCompletedGoals!=null)
		{
			foreach (goals temp in mlist_notCompletedGoals)
			{
				if(temp.shortName=="coinsCollect5000" && temp.currentValue<temp.limit)
				{
					temp.currentValue+=collectedCoins;
					if(temp.currentValue>=temp.limit)
					{
						Camera.main.SendMessage("goal_Complete",mlist_notCompletedGoals.IndexOf(temp));		
						break;
					}
				}
				else if(temp.shortName=="coinsCollect10000" && temp.currentValue<temp.limit)
				{
					temp.currentValue+=collectedCoins;
					if(temp.currentValue>=temp.limit)
					{
						Camera.main.SendMessage("goal_Complete",mlist_notCompletedGoals.IndexOf(temp));		
						break;
					}
				}
				
			}
		}
	}
	
	
	/// <summary>
	/// Spent coins count toward coinsSpend2000 and coinsSpend10000 by the same accumulate, complete
	/// and stop rule as collectCoins.
	/// </summary>
	private void spendCoins(int spendCoins)
	{
		if(mlist_notCompletedGoals!=null)
		{
		
			foreach (goals temp in mlist_notCompletedGoals)
			{
				if(temp.shortName=="coinsSpend2000" && temp.currentValue<temp.limit)
				{
					temp.currentValue+=spendCoins;
					if(temp.currentValue>=temp.limit)
					{
						Camera.main.SendMessage("goal_Complete",mlist_notCompletedGoals.IndexOf(temp));		
						break;
					}
				}
				else if(temp.shortName=="coinsSpend10000" && temp.currentValue<temp.limit)
				{
					temp.currentValue+=spendCoins;
					if(temp.currentValue>=temp.limit)
					{
						Camera.main.SendMessage("goal_Complete",mlist_notCompletedGoals.IndexOf(temp));		
						break;
					}
				}
				
			}
		}
	}
	
	
	/// <summary>
	/// Spent gems count toward gemsSpend5 and gemsSpend15 by the same rule.
	/// </summary>
	private void spendGems(int spendGems)
	{
		if(mlist_notCompletedGoals!=null)
		{
		
			foreach (goals temp in mlist_notCompletedGoals)
			{
				if(temp.shortName=="gemsSpend5" && temp.currentValue<temp.limit)
				{
					temp.currentValue+=spendGems;
					if(temp.currentValue>=temp.limit)
					{
						Camera.main.SendMessage("goal_Complete",mlist_notCompletedGoals.IndexOf(temp));		
						break;
					}
				}
				else if(temp.shortName=="gemsSpend15" && temp.currentValue<temp.limit)
				{
					temp.currentValue+=spendGems;
					if(temp.currentValue>=temp.limit)
					{
						Camera.main.SendMessage("goal_Complete",mlist_notCompletedGoals.IndexOf(temp));		
						break;
					}
				}
				
			}
		}
	}
	
	
	
	
	/// <summary>
	/// Runs on both pause and resume. Goal, energy, currency and sound state is written out on
	/// pause and read back on resume, and manage_session runs in both cases.
	/// </summary>
	void OnApplicationPause(bool pause) 
	{
		if(pause) 
		{
			// Progress is saved to its slot and zeroed in memory, so while paused the prefs hold
			// the only copy; resume reads it back.
			if(mlist_notCompletedGoals!=null)
			{
				for(int i=0;i<=mlist_notCompletedGoals.Count-1;i++)
				{
					PlayerPrefs.SetInt("goalPrefs_"+(i+1),mlist_notCompletedGoals[i].currentValue);
					mlist_notCompletedGoals[i].currentValue=0;
				}
				
			}
			
			if(gameStarted)
			{	
				PlayerPrefs.SetInt("TotalEnergy", energy);
				PlayerPrefs.SetFloat("TotalCoins", Coins);     
				PlayerPrefs.SetFloat("TotalGems", Gems);
				PlayerPrefs.SetFloat("setVolume", GameObject.Find("menu").audio.volume);
				PlayerPrefs.SetInt("setSoundStatus", s_SettingScreen.sound_status);
				PlayerPrefs.SetInt("setMusicStatus", s_SettingScreen.music_status);
				
				// CallTimer was started by name, which lets it be stopped by name here;
				// ReadServerTime starts it again on resume.
				StopCoroutine("CallTimer");
			}
		}
		else if(!pause) 
		{
			if(gameStarted)
			{	
				// Credits energy for the time spent paused before the refill countdown resumes.
				StartCoroutine(ReadServerTime());
			}
			// The current values serve as fallbacks if a key is missing.
			energy = PlayerPrefs.GetInt("TotalEnergy", energy);            
			Coins = PlayerPrefs.GetFloat("TotalCoins", Coins);   
			Gems = PlayerPrefs.GetFloat("TotalGems", Gems);
			GameObject.Find("menu").audio.volume = PlayerPrefs.GetFloat("setVolume", 1.0f);
			s_SettingScreen.sound_status = PlayerPrefs.GetInt("setSoundStatus", 1);		
			s_SettingScreen.music_status = PlayerPrefs.GetInt("setMusicStatus", 1);
			
			FlurryAndroid.onStartSession(KEY_CONTAINER.ANDROID_FLURRY_APIKEY, false, false, false);
			FlurryAndroid.setContinueSessionMillis(15000);
			
			
			if(mlist_notCompletedGoals!=null)
			{
				for(int i=0;i<=mlist_notCompletedGoals.Count-1;i++)
				{
					mlist_notCompletedGoals[i].currentValue=PlayerPrefs.GetInt("goalPrefs_"+(i+1),0);
				}
				
			}
		}

		
		// The pause popup opens only during play (game_mode 1), with no pause already showing
		// (Pause_active at most 0), a pending target and zombies left.
		if(scr_MC_Play.game_mode==1 && pause==true && scr_MC_Play.Pause_active<=0)
		{
			if(scr_MC_Play.zombiTarget>0)
			{
				if(scr_CannonMove.TotalZombies > 0 || scr_CannonMove.ZPUSED>0)
				{
					scr_CannonMove.allowTouch = 0;
					
					// An open power-instruction or energy popup is dismissed first, and
					// InstructionsOnScreen is set to 1.
					if(scr_MC_Play.Pause_active!=-1)
					{
						if(GameObject.Find("p_GPPowerInst(Clone)")!=null)
						{
							GameObject.Find("p_GPPowerInst(Clone)").SendMessage("setBoolFalse");		
							s_pause.InstructionsOnScreen=1;
						}
						else if(GameObject.Find("0_energy_popup(Clone)0")!=null)
						{
							s_pause.InstructionsOnScreen=1;
							GameObject.Find("0_energy_popup(Clone)0").SendMessage("setBoolFalse");
						}
					}
					
					GameObject pausePopup = (GameObject) Instantiate(Resources.Load("prefab/pause"));	
					s_touch_handler.openPopupTime = 0.7f;
					Camera.main.SendMessage("OpenPopUps",pausePopup);
					
					
					// Pause_active ends as 2 when it was -1, and as 1 otherwise.
					if(scr_MC_Play.Pause_active==-1)
					{
						scr_MC_Play.Pause_active = 2;	
					}
					else
					{
						scr_MC_Play.Pause_active = 1;	
					}
				}
			}		
			
		}
		StartCoroutine(manage_session(pause));	
	}
	
	
	/// <summary>
	/// Counting and interstitial caching happen on pause, and showing happens on resume, so the
	/// count checked on resume is the one raised at the preceding pause. Example: going from 3 to 4
	/// on pause caches an interstitial, and the resume at 4 shows it after one second.
	/// </summary>
	private IEnumerator manage_session(bool pause)
	{
		if(GameObject.Find("main_screen")!=null && increase_count==1 && pause==true && scr_MC_Play.game_mode==0 && s_menu_scroll.pop_up_Flag==false)
		{				
			session_count++;
			PlayerPrefs.SetInt("sessionCount",session_count);
		}			
		
		if(isInternetAvailable()==true && increase_count==1 && s_menu_scroll.pop_up_Flag==false)
		{					
			if(pause==true && scr_MC_Play.game_mode==0 && GameObject.Find("main_screen")!=null && increase_count==1 && PlayerPrefs.GetInt("last_unlocked_level",1)>=15)
			{
				// Matches sessions 4, 9, 11 and 13, and after 13 every multiple of 10 such as 20
				// and 30; the resume check below uses the same list.
				if(session_count==4 || session_count==9 || session_count==11 || session_count==13 || (session_count>13 && session_count%10==0))
				{
					if (!ChartboostAndroid.hasCachedInterstitial("ZR_AppLaunch"))
					{
						ChartboostAndroid.cacheInterstitial("ZR_AppLaunch");
					}
				}
			}
			
			// Shown only while DoneInapp is 0, and only if an interstitial was cached earlier.
			if(scr_MC_Play.game_mode==0 && pause==false && PlayerPrefs.GetInt("DoneInapp",0)==0 && GameObject.Find("main_screen")!=null && increase_count==1 && PlayerPrefs.GetInt("last_unlocked_level",1)>=15)
			{
				if(session_count==4 || session_count==9 || session_count==11 || session_count==13 || (session_count>13 && session_count%10==0))
				{
					if (ChartboostAndroid.hasCachedInterstitial("ZR_AppLaunch"))
					{
						yield return new WaitForSeconds(1f);
						ChartboostAndroid.showInterstitial("ZR_AppLaunch");
					}
				}
			}			
			
			
			
			if(pause==false && GameObject.Find("main_screen")!=null && increase_count==1 && scr_MC_Play.game_mode==0 && PlayerPrefs.GetInt("DoneReview",0)==0)
			{
				// Review popup on sessions 3 and 7, then on every multiple of 15 from 15 on, until
				// DoneReview is set.
				if(session_count==3 || session_count==7 || (session_count>7 && session_count%15==0))
				{
					GameObject rateUs = (GameObject)Instantiate(Resources.Load("prefab/review_Game"));
					s_touch_handler.openPopupTime = 0.7f;
					Camera.main.SendMessage("OpenPopUps",rateUs);
				}
			}		
			
		}
		
		// Any resume re-arms the gate, including one that met none of the conditions above.
		if(pause==false)
		{
			increase_count=1;
		}
	}
		
	
	/// <summary>
	/// Writes out goal progress, energy, currency and sound settings and closes the database.
	/// authorize_session is counted only when the network is reachable and fbModule reports a
	/// login.
	/// </summary>
	private void OnApplicationQuit()
	{
		if(isInternetAvailable()==true && fbModule.userLoggedIn()==true)
		{
			int sessionCount=PlayerPrefs.GetInt("authorize_session");
			sessionCount++;
			PlayerPrefs.SetInt("authorize_session",sessionCount);
		}
		
		if(mlist_notCompletedGoals!=null)
		{
			for(int i=0;i<=mlist_notCompletedGoals.Count-1;i++)
			{
				PlayerPrefs.SetInt("goalPrefs_"+(i+1),mlist_notCompletedGoals[i].currentValue);
				mlist_notCompletedGoals[i].currentValue=0;
			}
			
		}
		
		PlayerPrefs.SetInt("TotalEnergy", energy);   
		PlayerPrefs.SetFloat("TotalCoins", Coins);   
		PlayerPrefs.SetFloat("TotalGems", Gems); 
		
		PlayerPrefs.SetFloat("setVolume", GameObject.Find("menu").audio.volume);
		PlayerPrefs.SetInt("setSoundStatus", s_SettingScreen.sound_status);
		PlayerPrefs.SetInt("setMusicStatus", s_SettingScreen.music_status);
		
		if(dbcon!=null)
		{
			dbcon.Close();
			dbcon=null;
			connectionString=null;
		}
		
	}
	
	
	/// <summary>
	/// Set to 1 only by the first-run branch of Start and cleared by loadData after the rebuild.
	/// </summary>
	private int clearData=0;
	
	
	/// <summary>
	/// Stamps LocalTime with the current clock and starts the refill timer; used on the first run.
	/// </summary>
	private IEnumerator setServerTime()
	{		
		yield return new WaitForSeconds(0);
		PlayerPrefs.SetString("LocalTime", DateTime.Now.ToBinary().ToString());
		StartCoroutine("CallTimer",time);
	}
	
	/// <summary>
	/// Credits energy for the time since LocalTime and sets StartTime to the time left on the
	/// current point, then starts CallTimer.
	/// </summary>
	private IEnumerator ReadServerTime()
	{		
		yield return new WaitForSeconds(0);
		
		if(energy<FullEnergy)
		{
			DateTime server_New = DateTime.Now; //Store Current Time
			DateTime server_Old = DateTime.FromBinary(Convert.ToInt64(PlayerPrefs.GetString("LocalTime")));
			TimeSpan diff = server_New.Subtract(server_Old);
			
			// Example: energy 5 and 2000 s away. 2000/720 adds 2 points for a total of 7, and
			// StartTime becomes 720 - (2000 % 720) = 720 - 560 = 160.
			if(diff.TotalSeconds>initialtimer)
			{			
				energy += (int)(diff.TotalSeconds/initialtimer);
				PlayerPrefs.SetString("LocalTime", DateTime.Now.ToBinary().ToString());
				
				if(energy>=FullEnergy)
				{
					energy=FullEnergy;
				}
				else
				{
					StartTime = initialtimer - (int)(diff.TotalSeconds%initialtimer);
					if(StartTime>initialtimer)
					{
						StartTime=initialtimer;
					}
					PlayerPrefs.SetFloat("TimerStartTime", StartTime);
				}
			}
			else
			{
				// Example: 300 s away leaves 420 s. A negative gap, from a clock set back, gives
				// more than 720; that is clamped and the stamp restarts.
				StartTime = initialtimer - (int)diff.TotalSeconds;
				if(StartTime>initialtimer)
				{
					StartTime=initialtimer;
					PlayerPrefs.SetString("LocalTime", DateTime.Now.ToBinary().ToString());
				}
				PlayerPrefs.SetFloat("TimerStartTime", StartTime);
			}
		}
		else
		{
			// At full energy only the stamp is refreshed, so later time away counts from now.
			PlayerPrefs.SetString("LocalTime", DateTime.Now.ToBinary().ToString());
		}
		StartCoroutine("CallTimer",time);
	}
	
	
	/// <summary>
	/// Restamps LocalTime with the current clock; CallTimer calls it each time a point is granted.
	/// </summary>
	public static void ReadSavedTime()
	{	
		PlayerPrefs.SetString("LocalTime", DateTime.Now.ToBinary().ToString());
	}
	
	private float displaySeconds;
	private float displayMinutes;
	
	/// <summary>
	/// Runs until stopped by name. While energy is below full, each tick subtracts time from
	/// StartTime. At 0 it grants one point, restarts the countdown, restamps LocalTime and sends
	/// update_Data when game_mode is 0, or updateData otherwise. At full energy the countdown is
	/// held at initialtimer.
	/// </summary>
	private IEnumerator CallTimer(int time)
	{
		while (true)
		{	
			yield return new WaitForSeconds(time);		
			
			if(energy<FullEnergy)
			{
				StartTime = StartTime - time;	
				// Example: StartTime 125 formats as 02:05.
				displaySeconds = (int)StartTime % 60;
				displayMinutes = (int)StartTime / 60 ;
				string txtDisplayTime = string.Format("{0:00}:{1:00}", displayMinutes, displaySeconds);				
		
				if(StartTime <= 0)
				{
					StartTime = initialtimer;
					energy += 1;
					PlayerPrefs.SetInt("TotalEnergy", energy);   
					ReadSavedTime();
					if(energy >= FullEnergy)
					{
						energy = FullEnergy;
					}
					if(scr_MC_Play.game_mode==0)
					{
						Camera.main.SendMessage("update_Data");
					}
					else
					{
						Camera.main.SendMessage("updateData");
					}
				}
			}
			else
			{
				StartTime=initialtimer;
			}
		}
	}
	
	
	/// <summary>
	/// Runs only when the finished count is exactly on an episode boundary and the next episode is
	/// still locked. With the episode in-app purchase done, the next episode comes from lastlevel;
	/// for example, 40 gives ceil(2) + 1 = 3. Without it, a timestamp is stored in
	/// labUnlockResponce.
	/// </summary>
	void checkLastEpisod(int lastlevel)
	{
		// Episode 2 unlocks at 20 with no purchase check and becomes active at once.
		if(lastlevel==20 && PlayerPrefs.GetInt("episod_2_status",0)==0)
		{
			PlayerPrefs.SetInt("active_episod",2);
			PlayerPrefs.SetInt("last_played_level",20);
			PlayerPrefs.SetInt("episodToUnlock", 2);
			s_menu.episod_unlocked = true;
		}
		else if(lastlevel==40 && PlayerPrefs.GetInt("episod_3_status",0)==0)
		{
			PlayerPrefs.SetInt("last_played_level",40);
			if(PlayerPrefs.GetInt("EpisodeInAppDone",0)==1)
			{
				PlayerPrefs.SetInt("episodToUnlock", Mathf.CeilToInt(float.Parse(lastlevel.ToString())/20 ) + 1);
				PlayerPrefs.SetInt("active_episod",Mathf.CeilToInt(float.Parse(lastlevel.ToString())/20 ) + 1);
				s_menu.episod_unlocked = true;
			}
			else
			{
				PlayerPrefs.SetInt("last_level_reached",40);
				PlayerPrefs.SetString("labUnlockResponce", DateTime.Now.ToBinary().ToString());
			}
		}
		else if(lastlevel==60 && PlayerPrefs.GetInt("episod_4_status",0)==0)
		{
			PlayerPrefs.SetInt("last_played_level",60);
			if(PlayerPrefs.GetInt("EpisodeInAppDone",0)==1)
			{
				PlayerPrefs.SetInt("episodToUnlock", Mathf.CeilToInt(float.Parse(lastlevel.ToString())/20 ) + 1);
				PlayerPrefs.SetInt("active_episod",Mathf.CeilToInt(float.Parse(lastlevel.ToString())/20 ) + 1);
				s_menu.episod_unlocked = true;
			}
			else
			{
				PlayerPrefs.SetInt("last_level_reached",60);
				PlayerPrefs.SetString("labUnlockResponce", DateTime.Now.ToBinary().ToString());
			}
		}
		else if(lastlevel==80 && PlayerPrefs.GetInt("episod_5_status",0)==0)
		{
			PlayerPrefs.SetInt("last_played_level",80);
			if(PlayerPrefs.GetInt("EpisodeInAppDone",0)==1)
			{
				PlayerPrefs.SetInt("episodToUnlock", Mathf.CeilToInt(float.Parse(lastlevel.ToString())/20 ) + 1);
				PlayerPrefs.SetInt("active_episod",Mathf.CeilToInt(float.Parse(lastlevel.ToString())/20 ) + 1);
				s_menu.episod_unlocked = true;
			}
			else
			{
				PlayerPrefs.SetInt("last_level_reached",80);
				PlayerPrefs.SetString("labUnlockResponce", DateTime.Now.ToBinary().ToString());
			}
		}
		else if(lastlevel==100 && PlayerPrefs.GetInt("episod_6_status",0)==0)
		{
			PlayerPrefs.SetInt("last_played_level",100);
			if(PlayerPrefs.GetInt("EpisodeInAppDone",0)==1)
			{
				PlayerPrefs.SetInt("episodToUnlock", Mathf.CeilToInt(float.Parse(lastlevel.ToString())/20 ) + 1);
				PlayerPrefs.SetInt("active_episod",Mathf.CeilToInt(float.Parse(lastlevel.ToString())/20 ) + 1);
				s_menu.episod_unlocked = true;
			}
			else
			{
				PlayerPrefs.SetInt("last_level_reached",100);
				PlayerPrefs.SetString("labUnlockResponce", DateTime.Now.ToBinary().ToString());
			}
		}
		else if(lastlevel==120 && PlayerPrefs.GetInt("episod_7_status",0)==0)
		{
			PlayerPrefs.SetInt("last_played_level",120);
			if(PlayerPrefs.GetInt("EpisodeInAppDone",0)==1)
			{
				PlayerPrefs.SetInt("episodToUnlock", Mathf.CeilToInt(float.Parse(lastlevel.ToString())/20 ) + 1);
				PlayerPrefs.SetInt("active_episod",Mathf.CeilToInt(float.Parse(lastlevel.ToString())/20 ) + 1);
				s_menu.episod_unlocked = true;
			}
			else
			{
				PlayerPrefs.SetInt("last_level_reached",120);
				PlayerPrefs.SetString("labUnlockResponce", DateTime.Now.ToBinary().ToString());
			}		
		}
	}
	
}
