/*
 * Runs the popup shown when the last level of the game is cleared: it scores the run, saves it,
 * pays the reward and then returns to the menus. Start drives the order. On the first run only, it
 * sends analytics and resets counters. It then rates the run in stars, reads and updates the
 * level's row in levelInfo through select_Data and insert_Data, and picks coins and gems. It fills
 * the texts, opens the popup and starts starAnimation, which runs score_counter. Update sends
 * touches and Escape to touch_handler or OnClose, and allow_click decides whether a press is
 * handled.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using Mono.Data.Sqlite;
using UnityEngine;
using Object = UnityEngine.Object;

public class s_allLevelComplete : MonoBehaviour
{

	/// <summary>
	/// Played in starAnimation, one clip for each lit star, and only while allow_click is set and
	/// sound is on.
	/// </summary>
	public AudioClip star_1;
	public AudioClip star_2;
	public AudioClip star_3;
	/// <summary>
	/// Played on each button press that touch_handler handles.
	/// </summary>
	public AudioClip tap_sound;
	public AudioClip high_score_sound;
	/// <summary>
	/// Played once when score_counter starts.
	/// </summary>
	public AudioClip score_count;
	
	/// <summary>
	/// The level's stored score, read by select_Data before this run is saved. A value of 0 also
	/// decides in Start whether the reward joins the balance.
	/// </summary>
	private int high_score;
	/// <summary>
	/// This run's reward, chosen in Start and shown by text_assign.
	/// </summary>
	private int coins;
	private int gems;
	/// <summary>
	/// Stars for this run, from 1 to 3, taken from the score percentage in Start.
	/// </summary>
	private int star_val;
	private int totalRetry_Count = 0;
	/// <summary>
	/// Stars stored for the level before this run. They set the reward tier, and insert_Data keeps
	/// the larger of this and star_val.
	/// </summary>
	private int total_star = 0;
	private int level_no;
	private int star_sum_val;
	/// <summary>
	/// Seconds this run took. select_Data raises it to the stored levelTime when that is larger,
	/// before saving.
	/// </summary>
	private float current_Time = 0.0f;
	/// <summary>
	/// Best time read from the row; select_Data lowers it to the current time when that is shorter.
	/// </summary>
	private float BestTime = 0.0f;
	private float levelTime = 0.0f;

	private GameObject high_Score_image;

	private bool episod_unlocked = false;

	/// <summary>
	/// Stays false until the popup has opened. Each handled press clears it first, so a second tap
	/// during the delays does nothing. setBool and some button branches set it again.
	/// </summary>
	private bool allow_click = false;
	/// <summary>
	/// Set by Start when a star result added one energy; text_assign shows +1 or -1 from it.
	/// </summary>
	private bool energy_added = false;


	/// <summary>
	/// Shared by select_Data and insert_Data. Each call creates its own command, disposes it and
	/// sets these fields back to null.
	/// </summary>
	IDbCommand dbcmd;
	IDataReader reader;
	
	/// <summary>
	/// The steps run in this order: one-time reports, silence and lock gameplay, 1.5 s wait,
	/// rating, database read and write, reward, texts, 0.5 s wait, opening the popup, 0.7 s wait,
	/// sound, balance, animation.
	/// </summary>
	IEnumerator Start ()
	{
		// Elapsed play time since the cannon script recorded the level start, as
		// s_level_completed takes it.
		current_Time = Time.time - scr_CannonMove.levelStartTime;
		
		// Start sets this key to 1 at its end, and PlayerPrefs keep it, so the block runs only the
		// first time the screen is reached.
		if(PlayerPrefs.GetInt("allLevelCompletedCount", 0) == 0)
		{	
			// Stores one past s_mainCamera.lastLevel as the last unlocked level.
			PlayerPrefs.SetInt("last_unlocked_level", s_mainCamera.lastLevel+1);
			
			SocialHandler.FLURRYHALPER("Game Complete","01_Total_Users_Complete_The_Game","1");
			// DoneInapp is 1 once a purchase was made (ShopDetails_Weapon), 0 before.
			if(PlayerPrefs.GetInt("DoneInapp",0) == 1)
				SocialHandler.FLURRYHALPER("Game Complete","02_In_App_Purchased","Yes");
			else
				SocialHandler.FLURRYHALPER("Game Complete","02_In_App_Purchased","No");
			
			int totalRemainingGems = int.Parse(s_mainCamera.Gems.ToString());
			int totalRemainingCoins = int.Parse(s_mainCamera.Coins.ToString());
			
			// Balances of 10 or less and above 30 get fixed labels. Only values from 11 to 30 are
			// split into steps of five.
			if(totalRemainingGems <= 10)
			{
				SocialHandler.FLURRYHALPER("Game Complete","03_Gems_Pending","0-10");
			}
			else if(totalRemainingGems> 30)
			{
				SocialHandler.FLURRYHALPER("Game Complete","03_Gems_Pending","31 or above");
			}
			else
			{
				// Puts the gem balance into a five-wide bucket for the report. Example: 20 gems
				// gives 20 - 4 = 16 and 20 - 4 + 4 = 20, reported as "16-20".
				int range1 = totalRemainingGems - ((totalRemainingGems-1)%5);
				int range2 = totalRemainingGems - ((totalRemainingGems-1)%5) + 4;
				SocialHandler.FLURRYHALPER("Game Complete","03_Gems_Pending",""+range1+"-"+range2+"");
			}
			
			if(totalRemainingCoins <= 100)
			{
				SocialHandler.FLURRYHALPER("Game Complete","04_Coins_Pending","0-100");
			}
			else if(totalRemainingCoins > 300)
			{
				SocialHandler.FLURRYHALPER("Game Complete","04_Coins_Pending","301 or above");
			}
			else
			{
				// Same bucketing in steps of 50. Example: 200 coins gives 200 - 49 = 151 and
				// 200 - 49 + 49 = 200, reported as "151-200".
				int range1 = totalRemainingCoins - ((totalRemainingCoins-1)%50);
				int range2 = totalRemainingCoins - ((totalRemainingCoins-1)%50) + 49;
				SocialHandler.FLURRYHALPER("Game Complete","04_Coins_Pending",""+range1+"-"+range2+"");
			}
			
			Dictionary<string,string> dict_episod = new Dictionary<string,string>();

			// The episode label is the constant "7" in every key and event name below.
			string episodCompleted = "7";
			
			dict_episod.Add ("01_Shop_Visited_Episode_" + episodCompleted,PlayerPrefs.GetInt("shopVisitedCount",0).ToString());
			dict_episod.Add ("02_Coin_Item_Clicked_Episode_" + episodCompleted,PlayerPrefs.GetInt("coinsItemClickedCount",0).ToString());
			dict_episod.Add ("03_Gems_Item_Clicked_Episode_" + episodCompleted,PlayerPrefs.GetInt("gemsItemClickedCount",0).ToString());
			dict_episod.Add ("04_Coin_Item_Purchase_Episode_" + episodCompleted,PlayerPrefs.GetInt("coinsItemPurchasedCount",0).ToString());
			dict_episod.Add ("05_Gems_Item_Purchase_Episode_" + episodCompleted,PlayerPrefs.GetInt("gemsItemPurchasedCount",0).ToString());
			dict_episod.Add ("06_Zombies_Item_Clicked_Episode_" + episodCompleted,PlayerPrefs.GetInt("zombiesItemClickedCount",0).ToString());
			dict_episod.Add ("07_Zombies_Item_Purchase_Episode_" + episodCompleted,PlayerPrefs.GetInt("zombiesItemPurchasedCount",0).ToString());
				
			FlurryAndroid.logEvent("Episode "+ episodCompleted + " - Shop / InApp Track",dict_episod);
			
			dict_episod = null;
			
			// The shop counters go back to 0 after they are sent, so later counts start over.
			PlayerPrefs.SetInt("shopVisitedCount",0);
			PlayerPrefs.SetInt("coinsItemClickedCount",0);
			PlayerPrefs.SetInt("gemsItemClickedCount",0);
			PlayerPrefs.SetInt("zombiesItemClickedCount",0);
			PlayerPrefs.SetInt("coinsItemPurchasedCount",0);
			PlayerPrefs.SetInt("gemsItemPurchasedCount",0);
			PlayerPrefs.SetInt("zombiesItemPurchasedCount",0);
			
			// Reports the lifetime coin and gem totals with the current balances, plus the stars
			// saved under episod_7_star.
			Dictionary<string,string> dict_CoinsGems = new Dictionary<string,string>();
			
			dict_CoinsGems.Add ("Total_Coins_Earned",PlayerPrefs.GetInt("coinsEarned",0).ToString());
			dict_CoinsGems.Add ("Total_Coins_Purchased_InApp",PlayerPrefs.GetInt("coinsPurchased",0).ToString());
			dict_CoinsGems.Add ("Total_Coins_Spend",PlayerPrefs.GetInt("coinsSpend",0).ToString());
			dict_CoinsGems.Add ("Total_Coins_Balance",s_mainCamera.Coins.ToString());
			dict_CoinsGems.Add ("Total_Gems_Earned",PlayerPrefs.GetInt("gamesEarned",0).ToString());
			dict_CoinsGems.Add ("Total_Gems_Purchased_InApp",PlayerPrefs.GetInt("gemsPurchased",0).ToString());
			dict_CoinsGems.Add ("Total_Gems_Spend",PlayerPrefs.GetInt("gemsSpend",0).ToString());
			dict_CoinsGems.Add ("Total_Gems_Balance",s_mainCamera.Gems.ToString());
			dict_CoinsGems.Add ("Episode_" + episodCompleted + "_Stars",PlayerPrefs.GetInt("episod_" + episodCompleted + "_star",0).ToString() + " Star");
			
			FlurryAndroid.logEvent("Coins, Gems and Stars Episode " + episodCompleted,dict_CoinsGems);
			
			dict_CoinsGems = null;
			
			// coinsEarned and gamesEarned are zeroed here and read again after select_Data. On
			// this first run the reward is therefore stored from a base of 0.
			PlayerPrefs.SetInt("coinsEarned",0);
			PlayerPrefs.SetInt("coinsPurchased",0);
			PlayerPrefs.SetInt("coinsSpend",0);
			PlayerPrefs.SetInt("coinsBalance",0);
			PlayerPrefs.SetInt("gamesEarned",0);
			PlayerPrefs.SetInt("gemsPurchased",0);
			PlayerPrefs.SetInt("gemsSpend",0);
			PlayerPrefs.SetInt("gemsBalance",0);

			episodCompleted = null;
		}
		
		// Stops this object's clip; it is played again once the popup is open.
		base.audio.Stop();
		
		// Keeps gameplay input off while the popup is up.
		scr_MC_Play.Pause_active = 1;
		scr_CannonMove.allowTouch = 0;
		
		yield return new WaitForSeconds(1.5f);
		
		//To stop ringing zombi sound
		scr_MC_Play.zombiTarget = 0;
		

		// Clears the retry count. A gotFreePower of 1 or 2 is reset to 0, and the current time is
		// stored as FreeRetryTime in DateTime binary form.
		PlayerPrefs.SetInt("NumberOfRetry",0);
		if(PlayerPrefs.GetInt("gotFreePower") == 1 || PlayerPrefs.GetInt("gotFreePower") == 2)
		{
			PlayerPrefs.SetInt("gotFreePower",0);
			PlayerPrefs.SetString("FreeRetryTime",DateTime.Now.ToBinary().ToString());
		}
		
		// Percentage of the maximum score. Example: 170 of 200 is 85, giving 3 stars. 120 of 200
		// is exactly 60, giving 2 stars. Anything under 60 gives 1 star.
		float starPercent = ((float)scr_MC_Play.newScore/(float)scr_MC_Play.maxScore) * 100;
		
		if(starPercent >= 85) 
		{
			star_val = 3;
			// Two or three stars add one energy while below FullEnergy and save it as TotalEnergy.
			// Reaching FullEnergy calls ReadSavedTime. One star adds nothing.
			if(s_mainCamera.energy < s_mainCamera.FullEnergy)
			{
				s_mainCamera.energy++;
				energy_added = true;
				PlayerPrefs.SetInt("TotalEnergy",s_mainCamera.energy);
				if(s_mainCamera.energy == s_mainCamera.FullEnergy)
				{
					s_mainCamera.ReadSavedTime();
				}
			}
		}
		else if(starPercent >= 60 && starPercent < 85)
		{
			star_val = 2;
			if(s_mainCamera.energy < s_mainCamera.FullEnergy)
			{
				s_mainCamera.energy++;
				energy_added = true;
				PlayerPrefs.SetInt("TotalEnergy",s_mainCamera.energy);
				if(s_mainCamera.energy == s_mainCamera.FullEnergy)
				{
					s_mainCamera.ReadSavedTime();
				}
			}
			PlayerPrefs.SetInt("TotalEnergy",s_mainCamera.energy);
		}
		else 
			star_val = 1;
		
		// Runs before the reward is chosen, so total_star holds the stars saved before this run,
		// while the row already gets the new values.
		select_Data();
		
		// Base values that the chosen reward is added to.
		int coinCount = PlayerPrefs.GetInt("coinsEarned",0);
		int gemsCount = PlayerPrefs.GetInt("gamesEarned",0);
		
		
			// First clear of the level. Random.Range on ints leaves out its upper bound, so 1 star
			// pays 5 to 10 coins and 2 stars pay 15 to 25. Three stars pay one gem and no coins
			// for the first six such clears per episode, then 40 to 50 coins.
			if (total_star == 0)
			{
				if (star_val == 1)
				{
					coins = UnityEngine.Random.Range(5, 11);
					gems = 0;
				}
				else if (star_val == 2)
				{
					coins = UnityEngine.Random.Range(15, 26);
					gems = 0;
				}
				else if (star_val == 3)
				{
					// Counted per s_menu.episod_no. The counter rises by one per three-star first
					// clear and stops mattering after 6.
					if(PlayerPrefs.GetInt("3starCount_episod_" + s_menu.episod_no,0) < 6)
					{
						int count = PlayerPrefs.GetInt("3starCount_episod_" + s_menu.episod_no,0);
						count += 1;
						PlayerPrefs.SetInt("3starCount_episod_" + s_menu.episod_no,count);
						coins = 0;
						gems = 1;
					}
					else
					{
						coins = UnityEngine.Random.Range(40, 51);
						gems = 0;
					}
				}
				// Sent to the main camera even when coins is 0.
				Camera.main.SendMessage("collectCoins", coins);
				PlayerPrefs.SetInt("gamesEarned",gemsCount + gems);
				PlayerPrefs.SetInt("coinsEarned", coinCount + coins);
			}
			else 
			{
				// On a replay, coins are paid only when the stars improve. 1 to 2 stars pays 10 to
				// 25, 1 to 3 pays 10 to 50, and 2 to 3 pays 25 to 50. Every other case pays 0.
				if (total_star == 1 && star_val > 1)
				{
					if (star_val == 2)
					{
						coins = UnityEngine.Random.Range(10, 26);
					}
					else if (star_val == 3)
					{
						coins = UnityEngine.Random.Range(10, 51);
					}
				}
				else if (total_star == 2 && star_val > 2)
				{
					if(star_val == 3)
					{
						coins = UnityEngine.Random.Range(25, 51);
					}
				}
				else
				{
					coins = 0;
				}
				// Replays never pay gems.
				gems = 0;
				Camera.main.SendMessage("collectCoins", coins);
				PlayerPrefs.SetInt("gamesEarned",gemsCount + gems);
				PlayerPrefs.SetInt("coinsEarned", coinCount + coins);
			}

		
		// Must follow the reward choice, since it prints coins, gems and energy_added.
		text_assign();
		
		yield return new WaitForSeconds(0.5f);
		
		// Set before OpenPopUps so the opening uses this duration; the following wait is the same
		// 0.7 s.
		s_touch_handler.openPopupTime = 0.7f;
		
		Camera.main.SendMessage("OpenPopUps",transform.gameObject);
		
		yield return new WaitForSeconds(0.7f);
		
		if(s_SettingScreen.sound_status == 1)
		{
			base.audio.volume = 1;
			base.audio.Play();
		}
		
		// Set before starAnimation so the star sounds can play.
		allow_click = true;
		
		// The reward joins the balance only when the score stored before this run was 0. Otherwise
		// it is shown and counted in coinsEarned but not added here. Balances are saved as floats.
		if(high_score == 0)
		{
			s_mainCamera.Coins += coins;
			s_mainCamera.Gems += gems;
			PlayerPrefs.SetFloat("TotalCoins",s_mainCamera.Coins);
			PlayerPrefs.SetFloat("TotalGems",s_mainCamera.Gems);
		}
		
		StartCoroutine(starAnimation());	
		
		// Marks the one-time report block as done.
		PlayerPrefs.SetInt("allLevelCompletedCount",1);
	}
		
		
	/// <summary>
	/// Destroys every GamePlayObject in the scene, then unloads assets no longer referenced. Both
	/// close paths call it before showing a menu.
	/// </summary>
	void GC_Collect()
	{
		GamePlayObject[] objects = FindObjectsOfType(typeof(GamePlayObject)) as GamePlayObject[];
		
		foreach(var obj in objects)
		{	
			Destroy(obj.gameObject);
		}
		
		Resources.UnloadUnusedAssets();
	}

	/// <summary>
	/// Starts the score count, then walks stars 1 to 3. An earned star shows child 0, grows to
	/// scale 1 with a bounce, gets a pooled particle and waits 0.5 s. A missing star shows child 1
	/// and hides child 0 with no wait. Example: star_val 2 animates stars 1 and 2, 0.5 s apart,
	/// then switches star 3 at once.
	/// </summary>
	IEnumerator starAnimation()
	{
		StartCoroutine(score_counter());
		
		for(int i = 1; i <= 3; i++)
		{
			if(star_val >= i)
			{
				// Found by name across the whole scene, not under this popup.
				GameObject star =  GameObject.Find("star_"+i).transform.GetChild(0).gameObject;
				star.active = true;
								
				iTween.ScaleTo(star,iTween.Hash("x",1, "y",1,"easeType","easeOutBounce","time",0.6f));
				
				// Taken from PoolManager but removed by destroyStars with Destroy after 1 s.
				GameObject star_particle = PoolManager.Spawn("LevelComplete-starts");
				
				StartCoroutine(destroyStars(star_particle));

				// z of -5.5 places the particle at the star but at a fixed depth.
				star_particle.transform.position = new Vector3(star.transform.position.x,star.transform.position.y,-5.5f);
				star_particle = null;
				star = null;
				
				// allow_click is already true when this runs from Start. A button press made first
				// clears it and silences the remaining stars.
				if(allow_click && s_SettingScreen.sound_status == 1)
				{
					if(i == 1)
					{
						base.audio.PlayOneShot(star_1);
					}
					else if(i == 2)
					{
						base.audio.PlayOneShot(star_2);
					}
					else if(i == 3)
					{
						base.audio.PlayOneShot(star_3);
					}
				}
				
				yield return new WaitForSeconds(0.5f);	
			}
			else
			{
				GameObject star =  GameObject.Find("star_"+i).transform.GetChild(1).gameObject;
				star.active = true;

				GameObject.Find("star_"+i).transform.GetChild(0).gameObject.active = false;
			}
		}
	}
	
	/// <summary>
	/// Waits one second, then destroys the given particle object.
	/// </summary>
	IEnumerator destroyStars(GameObject star)
	{
		yield return new WaitForSeconds(1.0f);
		
		Destroy(star);
	}
	
	void text_assign()
	{
		// Format "#,###0" adds group separators, so 1500 prints as "1,500" and 0 as "0". Commit
		// makes tk2d rebuild the text after each change.
		tk2dTextMesh coinText =  transform.FindChild("reward").FindChild("coin_text").GetComponent<tk2dTextMesh>();
		coinText.text = coins.ToString("#,###0");
		coinText.Commit();
		coinText = null;
		
		tk2dTextMesh gemsText =  transform.FindChild("reward").FindChild("gems_text").GetComponent<tk2dTextMesh>();
		gemsText.text = gems.ToString("#,###0");
		gemsText.Commit();
		gemsText = null;

		tk2dTextMesh energyText =  transform.FindChild("reward").FindChild("energy_text").GetComponent<tk2dTextMesh>();
		// Start adds energy for two or more stars below the cap; the sign here matches that.
		if(energy_added)
		{
			energyText.text = "+1";
			energyText.Commit();
			energyText = null;
		}
		else
		{
			energyText.text = "-1";
			energyText.Commit();
			energyText = null;
		}
	}
	
	/// <summary>
	/// Counts the score and best-score texts up in steps of one tenth, one step each 0.1 s. The
	/// exact new score is written at the end in every case.
	/// </summary>
	IEnumerator score_counter()
	{	
	
		tk2dTextMesh score_text = GameObject.Find("score").transform.FindChild("score_text").GetComponent<tk2dTextMesh>();
		tk2dTextMesh high_score_text = GameObject.Find("highScore").transform.FindChild("highscore_text").GetComponent<tk2dTextMesh>();
		
		if(s_SettingScreen.sound_status == 1) 
		{
			base.audio.PlayOneShot(score_count);
		}
		
		// A new best: both texts rise together. Example: newScore 1000 gives a step of 100 and
		// shows 0, 100, ... 1000, eleven steps over about 1.1 s.
		if(high_score < scr_MC_Play.newScore)
		{
			float score = scr_MC_Play.newScore;
			
			score = score / 10;
			
			for(float i = 0; i <= scr_MC_Play.newScore; i += score)
			{
				score_text.text = i.ToString("#,###0");
				score_text.Commit();
				
				high_score_text.text = i.ToString("#,###0");
				high_score_text.Commit();
				
				yield return new WaitForSeconds(0.1f);
			}
		}
		else
		{
			float score = high_score;
			score = score / 10;
			
			// Counts up to the old best and stops the score text at the new score. If high_score
			// is 0, the step is 0, so the one pass that shows 0 ends the loop.
			for(float i = 0; i <= high_score ; i+= score)
			{
				// Example: high_score 800 and newScore 500 give a step of 80. The score text stops
				// updating after 480, the best text reaches 800, and the final assignment sets the
				// score to 500.
				if(i <= scr_MC_Play.newScore)
				{
					score_text.text = i.ToString("#,###0");
					score_text.Commit();
				}
				
				high_score_text.text = i.ToString("#,###0");
				high_score_text.Commit();
				
				yield return new WaitForSeconds(0.1f);
				if(score == 0)
					break;
			}
		}
		
		// Float steps can stop short of the score, so the exact value is written here.
		score_text.text = scr_MC_Play.newScore.ToString("#,###0");
		score_text.Commit();
		
		score_text = null;
		high_score_text = null;
	}
	
	/// <summary>
	/// Reads the row whose id is EditLevel_ID parsed as an int. With several rows the last one
	/// wins. With none the fields keep their start values, so total_star and high_score stay 0. It
	/// then adjusts the times and always calls insert_Data.
	/// </summary>
	void select_Data()
	{
		dbcmd = s_mainCamera.dbcon.CreateCommand();
		
		string sqlQuery = "SELECT totalRetry,levelScore,levelTime,levelBestTime,totalStar FROM levelInfo WHERE id = @id";
		dbcmd.CommandText = sqlQuery;
		add_Parameter(dbcmd, "@id", int.Parse(LevelEditor.EditLevel_ID));
		reader = dbcmd.ExecuteReader();
		
		while (reader.Read())
		{
			totalRetry_Count = reader.GetInt32(0);
			high_score = reader.GetInt32(1);;
			levelTime = reader.GetFloat(2);
			BestTime = reader.GetFloat(3);
			total_star = reader.GetInt16(4);
		}
		
		dbcmd.Dispose();
		dbcmd = null;
		reader.Close();
		reader = null;
		sqlQuery = null;
		
		// A stored best of 0 counts as unset.
		if(BestTime == 0 || BestTime > current_Time)
		{
			BestTime = current_Time;
		}
		
		// The saved levelTime only grows. A stored 50 s with a 35 s run saves 50 s again.
		if(levelTime > current_Time)
		{
			current_Time = levelTime;
		}
		
		insert_Data();
	}
	
	/// <summary>
	/// Writes the larger of the stored and new score, the two times, and the larger of the stored
	/// and new stars. Example: 2 stored stars and a 1-star run keep 2. An UPDATE changes no row
	/// when none has this id.
	/// </summary>
	void insert_Data()
	{
		dbcmd = s_mainCamera.dbcon.CreateCommand();
		string sqlQuery;
		float star_get;
		
		if(total_star > star_val)
		{
			star_get = total_star;
		}
		else
		{
			star_get = star_val;
		}
		
		sqlQuery = "UPDATE levelInfo SET levelScore = @levelScore,levelTime = @levelTime,levelBestTime = @levelBestTime,totalStar = @totalStar WHERE id = @id";
		
		if(high_score > scr_MC_Play.newScore)
		{
			add_Parameter(dbcmd, "@levelScore", high_score);
		}
		else
		{
			add_Parameter(dbcmd, "@levelScore", scr_MC_Play.newScore);
		}
		
		add_Parameter(dbcmd, "@levelTime", current_Time);
		add_Parameter(dbcmd, "@levelBestTime", BestTime);
		add_Parameter(dbcmd, "@totalStar", (int)star_get);
		add_Parameter(dbcmd, "@id", int.Parse(LevelEditor.EditLevel_ID));
		
		dbcmd.CommandText = sqlQuery;
		dbcmd.ExecuteNonQuery();

		dbcmd.Dispose();
		dbcmd = null;
		sqlQuery = null;
	}
	
	/// <summary>
	/// Binds a named parameter on the command. The values reach SQLite as parameters, not as text
	/// inside the query.
	/// </summary>
	void add_Parameter(IDbCommand command, string name, object value)
	{
		IDbDataParameter parameter = command.CreateParameter();
		parameter.ParameterName = name;
		parameter.Value = value;
		command.Parameters.Add(parameter);
	}
	
	/// <summary>
	/// Only the first touch counts, and only when it ends or is cancelled. The ray must hit an
	/// object tagged GUI_Button. Escape closes the popup only while both allow_click and
	/// allow_backPress are set.
	/// </summary>
	void Update ()
	{
		if(Input.touchCount > 0)
		{
			Touch touch = Input.GetTouch(0);
			
			if(touch.phase == TouchPhase.Ended || touch.phase == TouchPhase.Canceled)
			{	
				Ray ray = Camera.main.ScreenPointToRay(touch.position);
				
				RaycastHit hit; 
				if(Physics.Raycast(ray,out hit))
				{
					if(hit.transform.tag == "GUI_Button")
					{
						// Every hit starts a coroutine; touch_handler drops the extra ones through
						// allow_click.
						StartCoroutine(touch_handler(hit.transform.gameObject));
					}
				}
			}
		}
		
		if(Input.GetKeyUp(KeyCode.Escape) && allow_click && s_touch_handler.allow_backPress)
		{
			allow_click = false;
			scr_MC_Play.level_complete_called = 0;
			StartCoroutine(OnClose());	
		}
	}
	
	/// <summary>
	/// Goes back to level selection: clears scores, destroys gameplay objects, sets the episode,
	/// closes the popup, and enables the menu buttons and the level screen scripts.
	/// </summary>
	IEnumerator OnClose()
	{					
		//To stop ringing zombi sound
		scr_MC_Play.zombiTarget = 0;
		scr_MC_Play.newScore = 0;
		scr_MC_Play.maxScore = 0;
		
		GC_Collect();
		
		yield return new WaitForSeconds(0.6f);
		
		s_levelPower.levelPower_Active = false;
		
		// Episodes hold 20 levels. Level 41 gives 41/20 = 2.05, rounded up to 3. Level 40 gives
		// exactly 2.
		s_menu.episod_no = Mathf.CeilToInt(float.Parse(LevelEditor.EditLevel_ID)/20);
	
		s_menu_scroll.do_click = 0;
		
		yield return new WaitForSeconds(0.5f);

		s_touch_handler.closePopupTime = 0.5f;
		
		Camera.main.SendMessage("ClosePopUps",transform.gameObject);
		
		scr_MC_Play.game_mode = 0;
		
		GameObject gameplay_top = GameObject.Find("gameplay_top");
		// Switches off every child of gameplay_top, then turns only the root back on.
		gameplay_top.SetActiveRecursively(false);
		gameplay_top.active = true;	
		
		s_menu_scroll.pop_up_Flag = false;
		s_level_lock.level_flag = true;
		
		GameObject menu = GameObject.Find("menu");
		menu.transform.FindChild("buttons").gameObject.SetActiveRecursively(true);
		menu.transform.FindChild("btn_energy").gameObject.SetActiveRecursively(true);
		
		GameObject level_Screen = menu.transform.FindChild("level_screen").gameObject;
		level_Screen.SetActiveRecursively(true);
		level_Screen.transform.FindChild("level_select").GetComponent<s_level>().enabled = true;
		level_Screen.transform.FindChild("level_select").FindChild("level_container").GetComponent<s_level_lock>().enabled = true;
		
		level_Screen = null;
		menu = null;
		gameplay_top = null;
	}
	
	/// <summary>
	/// Every branch needs allow_click and clears it first. level_complete_called is reset on any
	/// button hit, even one no branch matches.
	/// </summary>
	IEnumerator touch_handler(GameObject Btn)
	{
		scr_MC_Play.level_complete_called = 0;
		
		// Closes to level selection after the press animation and a 0.6 s wait.
		if(Btn.name == "btn_close" && allow_click)
		{
			allow_click = false;
			scr_MC_Play.level_complete_called = 0;
			
			iTween.PunchScale(Btn,iTween.Hash("x",0.8f, "y",-0.8f,"easeType","linear","time",1.0f));
			
			if(s_SettingScreen.sound_status == 1)
			{
				base.audio.PlayOneShot(tap_sound);
			}
			
			yield return new WaitForSeconds(0.6f);
			
			StartCoroutine(OnClose());	
		}
		else if(Btn.name == "btn_menu" && allow_click)
		{
			allow_click = false;
			
			iTween.PunchScale(Btn,iTween.Hash("x",0.8f, "y",-0.8f,"easeType","linear","time",1.0f));
			
			if(s_SettingScreen.sound_status == 1)
			{
				base.audio.PlayOneShot(tap_sound);
			}
			
			PlayerPrefs.SetInt("NumberOfRetry",0);
			PlayerPrefs.SetInt("gotFreePower",0);
			PlayerPrefs.SetString("FreeRetryTime",DateTime.Now.ToBinary().ToString());
			
			//To stop ringing zombi sound
			scr_MC_Play.zombiTarget = 0;
			
			scr_MC_Play.newScore = 0;
			scr_MC_Play.maxScore = 0;
			
			s_menu.episod_no = Mathf.CeilToInt(float.Parse(LevelEditor.EditLevel_ID)/20);
			
			s_menu_scroll.do_click = 0;
			
			s_menu_scroll.menu_flag = true;
			
			yield return new WaitForSeconds(0.6f);
		
			GC_Collect();
			
			yield return new WaitForSeconds(0.5f);
			
			s_levelPower.levelPower_Active = false;
			s_menu.episod_no = Mathf.CeilToInt(float.Parse(LevelEditor.EditLevel_ID)/20);
			
			s_menu_scroll.do_click = 0;
			
			yield return new WaitForSeconds(0.5f);
			
			s_touch_handler.closePopupTime = 0.5f;
			
			Camera.main.SendMessage("ClosePopUps",transform.gameObject);
			
			scr_MC_Play.game_mode = 0;
		
			GameObject gameplay_top = GameObject.Find("gameplay_top");
			gameplay_top.SetActiveRecursively(false);
			gameplay_top.active = true;	
			
			s_menu.episod_rays = true;
			s_menu_scroll.pop_up_Flag = false;
			
			GameObject menu = GameObject.Find("menu");
			menu.transform.FindChild("buttons").gameObject.SetActiveRecursively(true);
			menu.transform.FindChild("btn_energy").gameObject.SetActiveRecursively(true);

			GameObject main_Screen = menu.transform.FindChild("main_screen").gameObject;
			main_Screen.SetActiveRecursively(true);
			
			main_Screen.GetComponent<s_menu>().enabled = true;
			main_Screen.transform.FindChild("main_design").GetComponent<s_menu_scroll>().enabled = true;
		}
		else if(Btn.name == "btn_rate" && allow_click)
		{
			allow_click = false;
			
			iTween.PunchScale(Btn,iTween.Hash("x",0.8f, "y",-0.8f,"easeType","linear","time",1.0f));
			
			if(s_SettingScreen.sound_status == 1)
			{
				base.audio.PlayOneShot(tap_sound);
			}
			
			yield return new WaitForSeconds(0.5f);
			
			if(s_mainCamera.isInternetAvailable())
			{	
				SocialHandler.FLURRYHALPER("Rate Us","03_Rate_Us_Location","All Level Complete");
				
				SocialHandler.FLURRYHALPER("Rate Us","01_Rate_Us_YES",s_mainCamera.lastLevel.ToString());
				
				allow_click = true;
				Application.OpenURL ("market://details?id=com.example.zombieragdoll");
			}
			else
			{
				iTween.MoveTo(transform.gameObject,iTween.Hash("x",-20, "easeType","linear","time",0.25f));
				
				GameObject connection_error = (GameObject)Instantiate(Resources.Load("prefab/alertPopup"));
				
				connection_error.AddComponent<s_closeZombieShop>();	
				
				s_touch_handler.openPopupTime = 0.3f;	
				
				// Tells the error popup which screen to return to, by the name ShopDetails_Weapon
				// and s_closeZombieShop read.
				ShopDetails_Weapon.last_Screen = "allLevelComplete";
				Camera.main.SendMessage("OpenPopUps",connection_error);
			}
		}
		else if(Btn.name == "btn_FB_Friend" && allow_click)
		{
			allow_click = false;
			
			iTween.PunchScale(Btn,iTween.Hash("x",0.8f, "y",-0.8f,"easeType","linear","time",1.0f));
			
			if(s_SettingScreen.sound_status == 1)
			{
				base.audio.PlayOneShot(tap_sound);
			}
			yield return new WaitForSeconds(0.5f);
			
			if(s_mainCamera.isInternetAvailable())
			{
				h_FBLoadData.FB_lastScreen = "FinallevelComplete";
				GameObject.Find("menu").SendMessage("FBLevelComplete");
			}
			else
			{
				s_FBConnectionError.lastPopUp = "allLevelComplete";
				iTween.MoveTo(transform.gameObject,iTween.Hash("x",-20,"easeType","linear","ignoretimescale",true,"time",0.2f));
				
				GameObject connectionError = (GameObject)Instantiate(Resources.Load("prefab/alertPopup"));
				
				connectionError.AddComponent<s_FBConnectionError>();
				
				s_touch_handler.openPopupTime = 0.3f;
			
				Camera.main.SendMessage("OpenPopUps",connectionError);
			}
		}
		else if(Btn.name == "btn_FB_All_Brag" && allow_click)
		{
			allow_click = false;
			
			iTween.PunchScale(Btn,iTween.Hash("x",0.8f, "y",-0.8f,"easeType","linear","time",1.0f));
			
			if(s_SettingScreen.sound_status == 1)
			{
				base.audio.PlayOneShot(tap_sound);
			}
			yield return new WaitForSeconds(0.5f);

			if(s_mainCamera.isInternetAvailable())
			{
				h_FBLoadData.FB_lastScreen = "FinallevelComplete";
				GameObject.Find("menu").SendMessage("Facebook_FinalComp_Brag_FR");
				
				yield return new WaitForSeconds(0.5f);
				
				allow_click = true;
			}
			else
			{
				s_FBConnectionError.lastPopUp = "allLevelComplete";
				iTween.MoveTo(transform.gameObject,iTween.Hash("x",-20,"easeType","linear","ignoretimescale",true,"time",0.2f));
			
				GameObject connectionError = (GameObject)Instantiate(Resources.Load("prefab/alertPopup"));
				
				connectionError.AddComponent<s_FBConnectionError>();
				
				s_touch_handler.openPopupTime = 0.3f;
			
				Camera.main.SendMessage("OpenPopUps",connectionError);
			}
		}
	}
	
	/// <summary>
	/// Sent by h_FBLoadData when the screen comes back from Facebook: the stars in their final
	/// state without the animation, as s_level_completed.reassignData shows them.
	/// </summary>
	void reassignData()
	{
		for(int i = 1; i <= 3; i++)
		{
			// Searches only this popup's children. Example: star_val 2 shows child 0 on stars 1
			// and 2 and child 1 on star 3.
			transform.FindChild("star_"+i).GetChild(0).gameObject.active = star_val >= i;
			transform.FindChild("star_"+i).GetChild(0).localScale = new Vector3(1,1,1);
			transform.FindChild("star_"+i).GetChild(1).gameObject.active = star_val < i;
		}
	}
	
	/// <summary>
	/// Re-enables clicks. Sent by ShopDetails_Weapon and h_FBLoadData when the screen comes back
	/// from the connection alert or from Facebook.
	/// </summary>
	void setBool()
	{
		allow_click = true;
		
		if(s_SettingScreen.sound_status == 1)
		{
			// Only restores the volume; it does not restart playback.
			base.audio.volume = 1;
		}
	}
}
