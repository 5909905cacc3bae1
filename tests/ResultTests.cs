/*
 * Checks the screens that follow a level's end and the state they leave behind: stars, score,
 * energy, coins and gems, PlayerPrefs keys, levelInfo rows, the backup file and the lines logged
 * in Engine.Lines. PlayLevel builds a save in which the chosen level is open, boots the game again
 * on that save and starts the level; Skip and MissTheLastZombie then end it as a win or a failure.
 * Each test taps through the result screen's buttons and popups and then asserts where the game
 * lands. Active treats a missing object as inactive.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

// The result screens: level completed (menu/level_completed), level failed, all levels complete,
// the lab unlock, and the popups they open.
public class ResultTests
{
	// A game whose levels below `level` are done with three stars and whose `level` is open, its
	// labs open, boost and zombie introductions already seen: booted again on its data, the level
	// picked from its lab and played from the boost screen, its instruction tapped away.
	static void PlayLevel (int level, Action prefs = null, Action onMap = null)
	{
		// The first start creates the data folder that the second start, further down, boots on
		// again.
		GameHost.Start ();
		// The level number is joined into the SQL text, so every level below it gets three stars
		// and a score of 1000.
		GameHost.Int ("UPDATE levelInfo SET status = 1, totalStar = 3, levelScore = 1000 WHERE id < " + level);
		GameHost.Int ("UPDATE levelInfo SET status = 1 WHERE id = " + level);
		// Level 60 gives (60 + 19) / 20 = 3; level 20 gives 39 / 20 = 1; level 21 gives 40 / 20 =
		// 2, so each lab holds 20 levels.
		int lab = (level + 19) / 20;
		// Lab 1 needs no key, so the loop starts at 2 and opens each lab up to the level's own
		// lab.
		for (int i = 2; i <= lab; i++)
			PlayerPrefs.SetInt ("episod_" + i + "_status", 1);
		PlayerPrefs.SetInt ("last_unlocked_level", level);
		PlayerPrefs.SetInt ("last_played_level", level);
		PlayerPrefs.SetInt ("reduce_energy", 1);
		PlayerPrefs.SetInt ("zombie_unlocked", 6);
		foreach (int p in new[] { 1, 2, 4, 5, 6 })
			PlayerPrefs.SetInt ("power_" + p + "_unlocked", 3);
		// The caller's changes run after the defaults above, so they can override them, and before
		// the save and the boot.
		if (prefs != null)
			prefs ();
		// Saves everything set above, the caller's changes included, before the game is booted
		// again on Engine.DataFolder.
		PlayerPrefs.Save ();
		GameHost.Start (Engine.DataFolder);
		// Runs on the fresh map before any lab is opened; Level50PostsTheBoostStoriesOnce logs in
		// to Facebook here.
		if (onMap != null)
			onMap ();
		Engine.Tap ("episod_" + lab);
		Engine.RunSeconds (1);
		// Gives the level's place within its lab: level 60 is (59 % 20) + 1 = 20, level 27 is 7,
		// and level 61 would be 1.
		Engine.Tap ("level_" + ((level - 1) % 20 + 1));
		Engine.RunSeconds (1);
		Engine.Tap ("btn_play");
		Engine.RunSeconds (3);
		// The energy popup is tapped away only if it was shown.
		if (GameObject.Find ("0_energy_popup(Clone)0") != null) {
			Engine.Tap ("0_energy_popup(Clone)0");
			Engine.RunSeconds (1);
		}
		// Confirms that the loaded level is the one asked for before the test goes on.
		Assert.Equal (level.ToString (), LevelEditor.EditLevel_ID);
	}

	// The skip boost (as if bought) completes the level at once, scoring nothing: one star.
	static void Skip ()
	{
		// Setting the boost count directly stands in for buying it, so the button works on any
		// level.
		scr_CannonMove.skip_power = 1;
		Engine.Tap ("btnPowSKIP");
		Engine.RunSeconds (5);
	}

	static void MissTheLastZombie ()
	{
		// With a single zombie left, the downward drag is the last shot, and its miss ends the
		// level as a failure.
		scr_CannonMove.TotalZombies = 1;
		Engine.Drag (300, 300, 200, 700);
		Engine.RunSeconds (8);
	}

	static bool Active (string path)
	{
		GameObject go = Engine.Find (path);
		// Uses activeInHierarchy, so an object under an inactive parent also counts as inactive.
		return go != null && go.activeInHierarchy;
	}

	[Fact]
	public void WinningLevel1WithThreeStarsOpensLevel2AndPaysTheGemOnce ()
	{
		GameHost.StartLevel1 ();
		int levelZombies = GameHost.Int ("SELECT levelZombies FROM levelInfo WHERE id = 1");
		// The zombie count comes from the level's own levelZombies column, so the single shot wins
		// with the count the three-star assertion below needs.
		scr_CannonMove.TotalZombies = scr_MC_Play.ALLOWED_ZOMBIE - levelZombies + 1;
		GameHost.ShootAtTheMine ();
		Engine.RunSeconds (2);
		// The win's score is kept to check the database now and again after the weaker replay
		// below.
		int score = scr_MC_Play.newScore;
		Assert.Equal (3, GameHost.Int ("SELECT totalStar FROM levelInfo WHERE id = 1"));
		Assert.Equal (score, GameHost.Int ("SELECT levelScore FROM levelInfo WHERE id = 1"));
		Assert.True (GameHost.Int ("SELECT levelBestTime > 0 FROM levelInfo WHERE id = 1") == 1);
		Assert.Equal (1, GameHost.Int ("SELECT status FROM levelInfo WHERE id = 2"));
		Assert.Equal (2, PlayerPrefs.GetInt ("last_unlocked_level"));
		// A first three-star clear pays a gem (the first six of a lab), no coins.
		Assert.Equal (1f, PlayerPrefs.GetFloat ("TotalGems"));
		Assert.Equal (0f, PlayerPrefs.GetFloat ("TotalCoins"));
		Assert.Equal (1, PlayerPrefs.GetInt ("3starCount_episod_1"));
		Assert.Contains ("text menu/level_completed/complete_text: Level 1 Completed", Engine.Lines);
		// The backup file on disk records the three stars as r="3".
		Assert.Contains ("r=\"3\"", File.ReadAllText (Application.persistentDataPath + "/CloudData_Level.xml"));
		Assert.True (Active ("menu/level_completed/star_3/star_active"));

		// Retry rebuilds the level from its boost screen; a one-star replay (a miss, then the mine)
		// pays nothing, keeps the three stars and the better score, and tells how to get three.
		Engine.Tap ("btn_retry");
		Engine.RunSeconds (2);
		Engine.Tap ("btn_play");
		Engine.RunSeconds (3);
		Engine.Tap ("0_energy_popup(Clone)0");
		Engine.RunSeconds (1);
		Engine.Drag (300, 300, 200, 700);
		Engine.RunSeconds (6);
		GameHost.ShootAtTheMine ();
		Engine.RunSeconds (2);
		Assert.Equal (3, GameHost.Int ("SELECT totalStar FROM levelInfo WHERE id = 1"));
		Assert.Equal (score, GameHost.Int ("SELECT levelScore FROM levelInfo WHERE id = 1"));
		Assert.Equal (1f, PlayerPrefs.GetFloat ("TotalGems"));
		Assert.Equal (0f, PlayerPrefs.GetFloat ("TotalCoins"));
		Assert.False (Active ("menu/level_completed/star_3/star_active"));
		Assert.Contains ("text menu/level_completed/message2: Complete Level With 11 Zombies Left To Get 3 Stars.", Engine.Lines);
	}

	[Fact]
	public void NextStartsTheNextLevelsBoostScreen ()
	{
		GameHost.StartLevel1 ();
		GameHost.ShootAtTheMine ();
		Engine.RunSeconds (2);
		Engine.Tap ("btn_next");
		Engine.RunSeconds (2);
		Assert.Equal ("2", LevelEditor.EditLevel_ID);
		Assert.False (Active ("menu/level_completed"));
		Assert.True (Active ("menu/power_screen"));
		// Lines.Last picks the newest level_text line, because the boost screen already logged
		// level 1 earlier.
		Assert.Equal ("text menu/power_screen/level_text: Level 2", Engine.Lines.Last (l => l.Contains ("level_text")));
		Engine.Tap ("btn_play");
		Engine.RunSeconds (3);
		Assert.Equal (1, scr_MC_Play.game_mode);
		Assert.True (scr_MC_Play.zombiTarget > 0);
	}

	[Fact]
	public void CloseGoesToTheLevelListAndHomeToTheMap ()
	{
		GameHost.StartLevel1 ();
		GameHost.ShootAtTheMine ();
		Engine.RunSeconds (2);
		Engine.Tap ("btn_close");
		Engine.RunSeconds (2);
		Assert.Equal (0, scr_MC_Play.game_mode);
		Assert.False (Active ("menu/level_completed"));
		Assert.True (Active ("menu/level_screen"));
		Assert.False (GameHost.Script<tk2dSprite> ("menu/level_screen/level_select/level_container/level_2/bg").spriteId == 2);

		Engine.Tap ("level_2");
		Engine.RunSeconds (1);
		Engine.Tap ("btn_play");
		Engine.RunSeconds (3);
		// Level 2 is skipped only to reach its completed screen, where Home is tested.
		Skip ();
		Engine.Tap ("btn_home");
		Engine.RunSeconds (2);
		Assert.Equal (0, scr_MC_Play.game_mode);
		Assert.False (Active ("menu/level_completed"));
		Assert.True (Active ("menu/main_screen"));
		Assert.True (GameHost.Script<s_menu_scroll> ("menu/main_screen/main_design").enabled);
	}

	[Fact]
	public void TheShopButtonWithoutZombiePacksOnSaleShowsANoticeAndComesBack ()
	{
		GameHost.StartLevel1 ();
		GameHost.ShootAtTheMine ();
		Engine.RunSeconds (2);
		Engine.Tap ("btn_shop");
		Engine.RunSeconds (1.5f);
		Assert.NotNull (GameHost.Script<s_closeZombieShop> ("alertPopup(Clone)"));
		Engine.Tap ("btn_ok");
		Engine.RunSeconds (2);
		Assert.Null (GameObject.Find ("alertPopup(Clone)"));
		Assert.True (Active ("menu/level_completed"));
		Engine.Tap ("btn_next");
		Engine.RunSeconds (2);
		Assert.Equal ("2", LevelEditor.EditLevel_ID);
	}

	[Fact]
	public void FailingLevel1GivesEnergyBackHidesNextAndRetryRebuildsIt ()
	{
		GameHost.StartLevel1 ();
		// Starts the energy at 5 so that the failure's refund can be seen: 5 plus 1 gives the 6
		// asserted below.
		s_mainCamera.energy = 5;
		MissTheLastZombie ();
		Assert.NotNull (GameObject.Find ("level_failed(Clone)"));
		Assert.Contains ("text level_failed(Clone)/title_text: Level 1 Failed!", Engine.Lines);
		Assert.Equal (6, PlayerPrefs.GetInt ("TotalEnergy"));
		Assert.False (Active ("level_failed(Clone)/btn_next"));

		// Counts the mines made so far, so that the retry can be shown to build the level again by
		// adding exactly one more.
		int mines = Engine.Lines.Count (l => l == "instantiate LC_Objects/LandMine");
		Engine.Tap ("btn_retry");
		Engine.RunSeconds (2);
		Assert.Null (GameObject.Find ("level_failed(Clone)"));
		Assert.True (Active ("menu/power_screen"));
		Engine.Tap ("btn_play");
		Engine.RunSeconds (3);
		Assert.Equal (mines + 1, Engine.Lines.Count (l => l == "instantiate LC_Objects/LandMine"));
		Assert.Equal (1, scr_MC_Play.zombiTarget);
		// The retry also restores the full zombie count that MissTheLastZombie had cut to one.
		Assert.Equal (scr_MC_Play.ALLOWED_ZOMBIE, scr_CannonMove.TotalZombies);
	}

	[Fact]
	public void TheFailedScreensShopNoticeComesBackAndCloseGoesToTheLevelList ()
	{
		GameHost.StartLevel1 ();
		MissTheLastZombie ();
		Engine.Tap ("btn_shop");
		Engine.RunSeconds (1.5f);
		Engine.Tap ("btn_ok");
		Engine.RunSeconds (2);
		Assert.Null (GameObject.Find ("alertPopup(Clone)"));
		Engine.Tap ("close_btn");
		Engine.RunSeconds (2);
		Assert.Null (GameObject.Find ("level_failed(Clone)"));
		Assert.Equal (0, scr_MC_Play.game_mode);
		Assert.True (Active ("menu/level_screen"));
	}

	[Fact]
	public void NextOnAFailedLevelWhoseNextIsOpenGoesThereAndHomeGoesToTheMap ()
	{
		// Opening level 10 through the prefs callback is what makes Next visible on the failed
		// screen.
		PlayLevel (9, () => GameHost.Int ("UPDATE levelInfo SET status = 1 WHERE id = 10"));
		MissTheLastZombie ();
		Assert.True (Active ("level_failed(Clone)/btn_next"));
		// From level 9 on, a failure gives no energy back: the play took one.
		Assert.Equal (9, PlayerPrefs.GetInt ("TotalEnergy"));
		Engine.Tap ("btn_next");
		Engine.RunSeconds (2);
		Assert.Equal ("10", LevelEditor.EditLevel_ID);
		Assert.True (Active ("menu/power_screen"));

		// A second PlayLevel starts a new game, so the Home check does not depend on the first
		// half.
		PlayLevel (9);
		MissTheLastZombie ();
		Engine.Tap ("btn_home");
		Engine.RunSeconds (2);
		Assert.Null (GameObject.Find ("level_failed(Clone)"));
		Assert.True (Active ("menu/main_screen"));
		// The retry counter is back to 0 after leaving for the map.
		Assert.Equal (0, PlayerPrefs.GetInt ("NumberOfRetry"));
	}

	// Failing the last level of a lab reached earlier, whose lab is still locked (its next level
	// open), offers the lab's unlock on Next and keeps the failed level as the last played.
	[Fact]
	public void NextOnAFailedLastLevelOfALabOffersTheLabPassForThatLevel ()
	{
		// Lab 3 holds level 60 ((60 + 19) / 20 = 3), and level 61 is opened in the database while
		// lab 4's prefs key stays unset.
		PlayLevel (60, () => {
			PlayerPrefs.SetInt ("last_level_reached", 60);
			GameHost.Int ("UPDATE levelInfo SET status = 1 WHERE id = 61");
		});
		MissTheLastZombie ();
		Engine.Tap ("btn_next");
		Engine.RunSeconds (2);
		Assert.NotNull (GameObject.Find ("labPass_pop_up(Clone)"));
		Assert.Equal ("60", LevelEditor.EditLevel_ID);
		Assert.Equal (60, PlayerPrefs.GetInt ("last_played_level"));
	}

	[Fact]
	public void RetryWithoutEnergyOffersTheFreeReloadOnce ()
	{
		// With the energy at 1 before the boot, starting the level uses it up, which the assertion
		// below confirms as 0.
		PlayLevel (9, () => PlayerPrefs.SetInt ("TotalEnergy", 1));
		Assert.Equal (0, s_mainCamera.energy);
		MissTheLastZombie ();
		Engine.Tap ("btn_retry");
		Engine.RunSeconds (2);
		Assert.NotNull (GameHost.Script<k_ReloadFreeEnergyScript> ("ReloadFreeEnergy(Clone)"));
		Assert.Equal ("true", PlayerPrefs.GetString ("ReloadEnergy"));
		Assert.Equal ("level_failed", k_ReloadFreeEnergyScript.lastScreen);
	}

	[Fact]
	public void TheFifthFailedRetryGivesAFreeBoostThatTheRetryGrantsAndPlays ()
	{
		// Four earlier retries make this failure the fifth, which sets gotFreePower.
		PlayLevel (9, () => PlayerPrefs.SetInt ("NumberOfRetry", 4));
		MissTheLastZombie ();
		Assert.Equal (1, PlayerPrefs.GetInt ("gotFreePower"));
		Engine.Tap ("btn_retry");
		Engine.RunSeconds (2);
		Engine.Tap ("btn_play");
		Engine.RunSeconds (2);
		Assert.NotNull (GameHost.Script<k_BonusPopupScreenScript> ("powerUnlocked(Clone)"));
		// Showing the popup clears the gotFreePower flag, so the free boost is given once.
		Assert.Equal (0, PlayerPrefs.GetInt ("gotFreePower"));
		// Level 9 offers the trajectory boost only: that one is given, free.
		Engine.Tap ("btn_continue");
		Engine.RunSeconds (2);
		Assert.Null (GameObject.Find ("powerUnlocked(Clone)"));
		// The trajectory boost ends at -3 after being granted this way, play is not paused, and
		// level 9's targets and full zombie count are in place.
		Assert.Equal (-3, scr_CannonMove.trj_power);
		Assert.Equal (0, scr_MC_Play.Pause_active);
		Assert.Equal (2, scr_MC_Play.zombiTarget);
		Assert.Equal (scr_MC_Play.ALLOWED_ZOMBIE, scr_CannonMove.TotalZombies);
	}

	[Fact]
	public void TheThirdFailedRetryOutOfZombiesOffersAZombiePack ()
	{
		// Two earlier retries make this the third failure; ZPReload is set to 1 before it.
		PlayLevel (9, () => {
			PlayerPrefs.SetInt ("NumberOfRetry", 2);
			PlayerPrefs.SetInt ("ZPReload", 1);
		});
		MissTheLastZombie ();
		Assert.NotNull (GameHost.Script<s_getMoreZombies> ("getMoreZombies(Clone)"));
		Assert.Equal (1, PlayerPrefs.GetInt ("GetMoreZombiesShowed"));
		// The failed screen waits under the offer; NO gives it back.
		Engine.Tap ("btn_retry");
		// While the offer is open, Retry on the failed screen does not reach the boost screen.
		Assert.False (Active ("menu/power_screen"));
		Engine.Tap ("btn_no");
		Engine.RunSeconds (2);
		Assert.Null (GameObject.Find ("getMoreZombies(Clone)"));
		Engine.Tap ("btn_retry");
		Engine.RunSeconds (2);
		Assert.True (Active ("menu/power_screen"));
	}

	[Fact]
	public void NextAfterLevel12WithBloodOnOffersLessGore ()
	{
		// Blood is on since the first start.
		PlayLevel (12);
		// Energy ends at 10 once the win returns what the play took.
		Skip ();
		// The play took one energy, the win gives it back.
		Assert.Equal (10, PlayerPrefs.GetInt ("TotalEnergy"));
		Engine.Tap ("btn_next");
		Engine.RunSeconds (2);
		Assert.NotNull (GameHost.Script<s_lessgorePopup> ("alertPopup(Clone)"));
		Engine.Tap ("btn_yes");
		Engine.RunSeconds (2);
		// Yes sets BloodStatus to 0, and the game then goes on to level 13's boost screen.
		Assert.Equal (0, PlayerPrefs.GetInt ("BloodStatus"));
		Assert.Null (GameObject.Find ("alertPopup(Clone)"));
		Assert.True (Active ("menu/power_screen"));
		Assert.Equal ("13", LevelEditor.EditLevel_ID);
	}

	[Fact]
	public void ASawKillCountsTowardTheKillGoal ()
	{
		// Level 27 is the seventh level of lab 2; this drag's kill leaves one target and adds 1 to
		// the GP_Kill_25 goal.
		PlayLevel (27);
		Engine.Drag (300, 300, 540, 540);
		Engine.RunSeconds (4);
		Assert.Equal (1, scr_MC_Play.zombiTarget);
		Assert.Equal (1, s_mainCamera.mlist_notCompletedGoals.Find (g => g.shortName == "GP_Kill_25").currentValue);
	}

	[Fact]
	public void Level25AsksForAReviewOnNext ()
	{
		PlayLevel (25);
		Skip ();
		Engine.Tap ("btn_next");
		Engine.RunSeconds (2);
		Assert.NotNull (GameHost.Script<s_reviewGame> ("review_Game(Clone)"));
	}

	[Fact]
	public void Level36OpensTheFacebookLoginWhenLoggedOut ()
	{
		PlayLevel (36);
		Skip ();
		Assert.NotNull (GameObject.Find ("FB_LoginPage"));
		Assert.Equal ("levelComplete", h_FBLoadData.FB_lastScreen);
	}

	/// <summary>
	/// The analytics line the win logs for a level on which the player was stuck.
	/// </summary>
	const string StuckStory = "flurry: event Open Graph FB {OpenFB_Con_2_Stucked_For_More_Than_2_Days=Count}";

	// Logs in to Facebook from the map's settings.
	static void LoginToFacebook ()
	{
		// Clears the Facebook test double before each login.
		Facebook.reset ();
		Engine.Tap ("btn_settings");
		Engine.RunSeconds (1);
		Engine.Tap ("btn_fb");
		Engine.RunSeconds (1);
		Engine.Tap ("btnFbLogin");
		// Waits up to twelve seconds for the login page to close, which marks the login as done.
		Assert.True (Engine.RunUntil (() => GameObject.Find ("FB_LoginPage") == null, 12));
		Engine.Tap ("CloseBtn");
		Engine.RunSeconds (1.5f);
	}

	// Logged in to Facebook, level 1 failed, then retried and won.
	static void FailThenWinLevel1OnFacebook (string stuckMark)
	{
		GameHost.Start ();
		LoginToFacebook ();
		// The stuck mark is planted before the failure; the assertion after it shows that the
		// failure keeps the mark, and the win then clears it to an empty string.
		PlayerPrefs.SetString ("FBPost_StuckOnLevel", stuckMark);
		Engine.Tap ("episod_1");
		Engine.RunSeconds (1);
		Engine.Tap ("level_1");
		Engine.RunSeconds (1);
		Engine.Tap ("btn_play");
		Engine.RunSeconds (3);
		Engine.Tap ("0_energy_popup(Clone)0");
		Engine.RunSeconds (1);
		MissTheLastZombie ();
		Assert.Equal (stuckMark, PlayerPrefs.GetString ("FBPost_StuckOnLevel"));
		Engine.Tap ("btn_retry");
		Engine.RunSeconds (2);
		Engine.Tap ("btn_play");
		Engine.RunSeconds (3);
		Engine.Tap ("0_energy_popup(Clone)0");
		Engine.RunSeconds (1);
		GameHost.ShootAtTheMine ();
		Engine.RunSeconds (2);
		Assert.True (GameHost.Script<s_level_completed> ("menu/level_completed").enabled);
		Assert.Equal ("", PlayerPrefs.GetString ("FBPost_StuckOnLevel"));
	}

	// A failure online marks the level stuck as "<time>_<level>"; a win two days after the level
	// was first failed posts the level's story; failing it again kept the first time.
	[Fact]
	public void AWinTwoDaysAfterGettingStuckPostsTheLevelsStory ()
	{
		// Seconds counted from the same reference time the game uses, minus 3 × 86400 = 259200, so
		// the mark looks three days old and passes the two-day test.
		double threeDaysAgo = (DateTime.UtcNow - new DateTime (1970, 1, 1, 8, 0, 0, DateTimeKind.Utc)).TotalSeconds - 3 * 86400;
		FailThenWinLevel1OnFacebook (threeDaysAgo + "_1");
		Assert.Contains (StuckStory, Engine.Lines);
		Assert.Contains (Engine.Lines, l => l.StartsWith ("facebook: graph POST me/zombieragdoll:complete") && l.Contains ("beat level 1"));
	}

	// Level 50 posts the boosts' stories on Facebook once.
	[Fact]
	public void Level50PostsTheBoostStoriesOnce ()
	{
		const string boosts = "flurry: event Open Graph FB {Open_FB_Con_5_Level_No_50_Unlock_all_Powers=Count}";
		// Bragging off, so no brag dialog follows the win.
		PlayLevel (50, () => PlayerPrefs.SetInt ("bragEnabledFB", 0), LoginToFacebook);
		Skip ();
		// The boost story is logged once on the first win, and the count is checked again after
		// the replay.
		Assert.Equal (1, Engine.Lines.Count (l => l == boosts));
		Assert.Contains (Engine.Lines, l => l.StartsWith ("facebook: graph POST me/zombieragdoll:unlock"));
		Engine.Tap ("btn_retry");
		Engine.RunSeconds (2);
		Engine.Tap ("btn_play");
		Engine.RunSeconds (3);
		Skip ();
		// Two completed-screen lines show that the replay did win, yet the boost line still
		// appears only once.
		Assert.Equal (2, Engine.Lines.Count (l => l == "text menu/level_completed/complete_text: Level 50 Completed"));
		Assert.Equal (1, Engine.Lines.Count (l => l == boosts));
	}

	[Fact]
	public void AfterLevel20Lab2IsOpenOnTheMap ()
	{
		PlayLevel (20);
		Skip ();
		// Level 21 stays closed until the lab unlock is confirmed on the map.
		Assert.Equal (20, PlayerPrefs.GetInt ("last_level_reached"));
		Assert.Equal (0, GameHost.Int ("SELECT status FROM levelInfo WHERE id = 21"));
		// Level 20 shows the level-complete ad.
		Assert.Contains ("chartboost: show interstitial ZR_Levelcomplete", Engine.Lines);
		Engine.Tap ("btn_home");
		Engine.RunSeconds (2);
		Assert.NotNull (GameHost.Script<s_episodUnlocked> ("episodUnlocked(Clone)"));
		Assert.Contains ("text episodUnlocked(Clone)/message_text: Lab 2 Is Unlocked.", Engine.Lines);
		Engine.Tap ("btn_ok");
		// The eight seconds cover the unlock sequence, which ends on lab 2's level list.
		Engine.RunSeconds (8);
		Assert.Equal (1, PlayerPrefs.GetInt ("episod_2_status"));
		Assert.Equal (1, GameHost.Int ("SELECT status FROM levelInfo WHERE id = 21"));
		Assert.Equal (0, PlayerPrefs.GetInt ("episodToUnlock"));
		Assert.Contains ("image menu/main_screen/main_design/episod_2: episod-2-1", Engine.Lines);
		// The unlock ends on the new lab's level list.
		Assert.True (Active ("menu/level_screen"));
		Assert.Equal (2, PlayerPrefs.GetInt ("active_episod"));
	}

	[Fact]
	public void Lab4WithoutTheLabPassOffersItAfterLevel60 ()
	{
		PlayLevel (60);
		Skip ();
		Assert.Equal (60, PlayerPrefs.GetInt ("last_level_reached"));
		Assert.Equal (0, GameHost.Int ("SELECT status FROM levelInfo WHERE id = 61"));
		Engine.Tap ("btn_next");
		Engine.RunSeconds (2);
		Assert.NotNull (GameObject.Find ("labPass_pop_up(Clone)"));
		Assert.Null (GameObject.Find ("episodUnlocked(Clone)"));
		Assert.Equal (0, PlayerPrefs.GetInt ("episod_4_status"));

		// Buying the pass: the purchase's OK continues the unlock (unlockNewEpisod).
		GoogleIAB.arrangeNextPurchasePaid ();
		Engine.Tap ("btn_buy");
		Engine.RunSeconds (3);
		Engine.Tap ("btn_ok");
		Engine.RunSeconds (2);
		Assert.NotNull (GameHost.Script<s_episodUnlocked> ("episodUnlocked(Clone)"));
		Assert.Contains ("text episodUnlocked(Clone)/message_text: Lab 4 Is Unlocked.", Engine.Lines);
		Engine.Tap ("btn_ok");
		Engine.RunSeconds (8);
		Assert.Equal (1, PlayerPrefs.GetInt ("episod_4_status"));
		Assert.Equal (1, GameHost.Int ("SELECT status FROM levelInfo WHERE id = 61"));
	}

	[Fact]
	public void WithTheLabPassLevel60OpensLab4 ()
	{
		// With the lab pass already bought, the win sets episodToUnlock to 4 right away, and no
		// pass offer is shown.
		PlayLevel (60, () => PlayerPrefs.SetInt ("EpisodeInAppDone", 1));
		Skip ();
		Assert.Equal (4, PlayerPrefs.GetInt ("episodToUnlock"));
		Engine.Tap ("btn_next");
		Engine.RunSeconds (2);
		Assert.Contains ("text episodUnlocked(Clone)/message_text: Lab 4 Is Unlocked.", Engine.Lines);
		Engine.Tap ("btn_ok");
		Engine.RunSeconds (8);
		Assert.Equal (1, PlayerPrefs.GetInt ("episod_4_status"));
		Assert.Equal (1, GameHost.Int ("SELECT status FROM levelInfo WHERE id = 61"));
		Assert.True (Active ("menu/level_screen"));
	}

	[Fact]
	public void WinningTheLastLevelOfALabAlreadyOpenOpensItsFirstLevel ()
	{
		// Lab 4 was opened by the lab pass before level 60 was won.
		PlayLevel (60, () => PlayerPrefs.SetInt ("episod_4_status", 1));
		Skip ();
		// Because lab 4 is already open, the win opens level 61 directly and records it as the
		// last unlocked level.
		Assert.Equal (1, GameHost.Int ("SELECT status FROM levelInfo WHERE id = 61"));
		Assert.Equal (61, PlayerPrefs.GetInt ("last_unlocked_level"));
		Engine.Tap ("btn_next");
		Engine.RunSeconds (2);
		Assert.Equal ("61", LevelEditor.EditLevel_ID);
		Assert.True (Active ("menu/power_screen"));
		// Lab 4's star total counts its own levels, though the map's lab is still lab 3.
		Engine.Tap ("btn_play");
		Engine.RunSeconds (3);
		Skip ();
		Assert.Equal (1, PlayerPrefs.GetInt ("episod_4_star"));
	}

	[Fact]
	public void WinningLevel140ShowsTheAllLevelsCompleteScreen ()
	{
		PlayLevel (140);
		// Level 140 is level 20 of lab 7 ((140 + 19) / 20 = 7), the last one this test reaches.
		Skip ();
		Assert.NotNull (GameHost.Script<s_allLevelComplete> ("allLevelComplete(Clone)"));
		Assert.False (Active ("menu/level_completed"));
		Assert.Equal (1, GameHost.Int ("SELECT totalStar FROM levelInfo WHERE id = 140"));
		Assert.True (GameHost.Int ("SELECT levelBestTime > 0 FROM levelInfo WHERE id = 140") == 1);
		// The last unlocked level moves one past the end, to 141.
		Assert.Equal (141, PlayerPrefs.GetInt ("last_unlocked_level"));
		Assert.Equal (1, PlayerPrefs.GetInt ("allLevelCompletedCount"));
		Assert.Contains ("flurry: event Game Complete {02_In_App_Purchased=No}", Engine.Lines);
		// A first one-star clear pays 5 to 10 coins.
		float coins = PlayerPrefs.GetFloat ("TotalCoins");
		// Read back from the prefs so the exact amount can be matched against the coin text on the
		// screen.
		Assert.InRange (coins, 5f, 10f);
		Assert.Contains ("text allLevelComplete(Clone)/reward/coin_text: " + coins, Engine.Lines);
		Assert.True (Active ("allLevelComplete(Clone)/star_1/star_active"));
		Assert.True (Active ("allLevelComplete(Clone)/star_2/star_empty"));

		// Facebook's friends list (here its login page) comes back to the screen with its stars.
		Engine.Tap ("btn_FB_Friend");
		Engine.RunSeconds (2);
		Assert.NotNull (GameObject.Find ("FB_LoginPage"));
		Engine.Tap ("btnFBLoginClose");
		Engine.RunSeconds (2);
		// No logged line starts with an error or an exception prefix after coming back from the
		// login page.
		Assert.DoesNotContain (Engine.Lines, l => l.StartsWith ("error:") || l.StartsWith ("exception"));
		Assert.True (Active ("allLevelComplete(Clone)/star_1/star_active"));

		// Rate opens the store page; offline it shows the connection notice, which gives the
		// screen back.
		Engine.Tap ("btn_rate");
		Engine.RunSeconds (1);
		// The store link is logged as an opened URL while the engine is online.
		Assert.Contains ("open url: market://details?id=com.example.zombieragdoll", Engine.Lines);
		// Offline mode makes Rate show the connection notice instead; the flag is set back to
		// false once the notice is closed.
		Engine.Offline = true;
		Engine.Tap ("btn_rate");
		Engine.RunSeconds (1.5f);
		// The notice records allLevelComplete as the screen to return to, which is why OK gives
		// that screen back.
		Assert.Equal ("allLevelComplete", ShopDetails_Weapon.last_Screen);
		Engine.Tap ("btn_ok");
		Engine.RunSeconds (2);
		Assert.Null (GameObject.Find ("alertPopup(Clone)"));
		Engine.Offline = false;

		Engine.Tap ("btn_menu");
		Engine.RunSeconds (3);
		Assert.Null (GameObject.Find ("allLevelComplete(Clone)"));
		Assert.True (Active ("menu/main_screen"));
	}
}
