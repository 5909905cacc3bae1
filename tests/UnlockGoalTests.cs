using System;
using System.IO;
using UnityEngine;
using Xunit;

// The boost and zombie unlock popups of the boost screen, and goals: counted, completed on the
// goal-achieved banner, paid, and shown as Play Games achievements.
public class UnlockGoalTests : IDisposable
{
	public UnlockGoalTests ()
	{
		PlayGameServices.reset ();
	}

	public void Dispose ()
	{
		PlayGameServices.reset ();
	}

	// A second start on the first one's data with the first levels open.
	static string StartWithOpenLevels (int openLevels, int? seed = null)
	{
		string data = GameHost.Start ();
		GameHost.Int ("UPDATE levelInfo SET status = 1 WHERE id <= " + openLevels);
		GameHost.Start (data, seed: seed);
		return data;
	}

	static void OpenLevel (string level)
	{
		Engine.Tap ("episod_1");
		Engine.RunSeconds (1);
		Engine.Tap (level);
		Engine.RunSeconds (1);
	}

	static int TrajectoryRows ()
	{
		return GameHost.Int ("SELECT count(*) FROM levelPowers WHERE powerId = 1");
	}

	[Fact]
	public void TheFifteenthLaunchCompletesTheGameLoadGoal ()
	{
		string data = GameHost.Start ();
		// Goals 29, 30, 31 and 32 (gameLoad15, fourth) are open; 33 is next.
		GameHost.Int ("UPDATE goalInfo SET status = 1 WHERE id <= 28");
		PlayerPrefs.SetInt ("goalPrefs_4", 14);
		PlayerPrefs.SetInt ("TotalEnergy", 3);
		PlayerPrefs.Save ();
		GameHost.Start (data);

		Assert.Contains ("text otherScreen/goal_achieved/goal_text: Start The Game 15 Times", Engine.Lines);
		Assert.Contains ("text otherScreen/goal_achieved/reward_text: +10 Energy", Engine.Lines);
		string today = DateTime.Today.ToString ("ddMMyyyy");
		Assert.Equal (1, GameHost.Int ("SELECT status FROM goalInfo WHERE id = 32"));
		Assert.Equal (today, GameHost.Scalar ("SELECT dateCompleted FROM goalInfo WHERE id = 32"));
		// Energy 3 + 10, capped at 10.
		Assert.Equal (10, s_mainCamera.energy);
		Assert.Equal (10, PlayerPrefs.GetInt ("TotalEnergy"));
		Assert.Equal (new [] { 29, 30, 31, 33 }, s_mainCamera.mlist_notCompletedGoals.ConvertAll (g => g.id).ToArray ());
		Assert.Equal (0, PlayerPrefs.GetInt ("goalPrefs_4"));
		Assert.False (Engine.Find ("otherScreen/goal_achieved").activeSelf);
		Assert.Contains ("id=\"32\" d=\"" + today + "\" s=\"1\"", File.ReadAllText (Application.persistentDataPath + "/CloudData_Goal.xml"));
	}

	[Fact]
	public void LevelEightsBoostScreenUnlocksTrajectoryOnce ()
	{
		StartWithOpenLevels (8);
		Assert.Equal (133, TrajectoryRows ());
		OpenLevel ("level_8");
		Engine.RunSeconds (3);
		Assert.Contains (Engine.Lines, l => l.StartsWith ("text powerUnlocked(Clone)/msg_text: Trajectory Power Helps"));
		Assert.Equal (1, PlayerPrefs.GetInt ("power_1_unlocked"));
		// Levels 1 to 7 get their trajectory rows.
		Assert.Equal (140, TrajectoryRows ());
		Assert.Equal (250, GameHost.Int ("SELECT price FROM levelPowers WHERE powerId = 1 AND leveId = 7"));

		Engine.Tap ("btn_continue");
		Engine.RunSeconds (1.5f);
		Assert.Null (GameObject.Find ("powerUnlocked(Clone)"));
		Assert.True (Engine.Find ("menu/power_screen").activeSelf);
		Engine.Back ();
		Engine.RunSeconds (1.5f);
		Engine.Tap ("level_8");
		Engine.RunSeconds (3);
		Assert.Single (Engine.Lines, l => l == "instantiate prefab/powerUnlocked");
		Assert.Equal (140, TrajectoryRows ());
	}

	// A first run on a kept database (prefs wiped) gives back the boosts of the open levels and
	// adds their earlier levels' rows only when they are missing.
	[Fact]
	public void AFirstRunOnKeptProgressAddsTheBoostRowsOnlyOnce ()
	{
		string data = StartWithOpenLevels (8);
		for (int run = 0; run < 2; run++) {
			PlayerPrefs.DeleteAll ();
			PlayerPrefs.Save ();
			GameHost.Start (data);
			Assert.Equal (1, PlayerPrefs.GetInt ("power_1_unlocked"));
			Assert.Equal (140, TrajectoryRows ());
		}
	}

	[Fact]
	public void LevelTenUnlocksTheSecondZombie ()
	{
		// Seed 1 names the second zombie among the four shots.
		StartWithOpenLevels (10, 1);
		OpenLevel ("level_10");
		Engine.RunSeconds (2);
		Assert.Equal (1, PlayerPrefs.GetInt ("zombie_unlocked"));
		Engine.Tap ("newZombieUnlock(Clone)");
		Engine.RunSeconds (1.5f);
		Assert.Null (GameObject.Find ("newZombieUnlock(Clone)"));
		Engine.Tap ("btn_play");
		Engine.RunSeconds (3);
		for (int shot = 0; shot < 4; shot++) {
			Engine.Drag (300, 300, 200, 700);
			Engine.RunSeconds (0.3f);
		}
		Assert.NotNull (Engine.Find ("Zombie2"));
		Assert.Null (Engine.Find ("Zombie3"));
	}

	// btn_goal signs in first; a goal completed while signed in unlocks its achievement, which
	// the button then shows.
	[Fact]
	public void TheGoalButtonShowsTheAchievementOfACompletedGoal ()
	{
		GameHost.Start ();
		Engine.Tap ("btn_goal");
		Assert.True (Engine.RunUntil (() => Engine.Lines.Contains ("text alertPopup(Clone)/title_text: Sync Successful!"), 3));
		Assert.Contains ("playgames: sign in", Engine.Lines);
		Engine.Tap ("alertPopup(Clone)/btn_ok");
		Engine.RunSeconds (1);

		for (int swipe = 0; swipe < 4; swipe++)
			Engine.Drag (900, 360, 300, 360);
		Engine.RunSeconds (5);
		Assert.True (PlayGameServices.achievements.ContainsKey ("YOUR_ACHIEVEMENT_ID_1"));
		Assert.Equal (1, GameHost.Int ("SELECT status FROM goalInfo WHERE id = 1"));
		Assert.Equal (50, PlayerPrefs.GetFloat ("TotalCoins"));
		Assert.Equal (50, PlayerPrefs.GetInt ("coinsEarned"));
		Assert.Equal (1, s_menu.newGoal);

		Engine.Tap ("btn_goal");
		Engine.RunSeconds (1);
		Assert.Contains ("playgames: show achievements: YOUR_ACHIEVEMENT_ID_1", Engine.Lines);
	}

	// Nothing in the game opens it first; it is opened here as the boost screen's back, the
	// energy popups and the store reopen it (Instantiate, then OpenPopUps).
	[Fact]
	public void TheGoalScreenListsTheOpenGoalsAndHoldsTheMapUntilClosed ()
	{
		GameHost.Start ();
		Camera.main.SendMessage ("OpenPopUps", (GameObject)UnityEngine.Object.Instantiate (Resources.Load ("prefab/goalScreen")));
		Engine.RunSeconds (1);
		Assert.True (s_goal.goal_active);
		Assert.Contains ("text goalScreen(Clone)/goal_1/goal_text: Scroll Through All The Labs", Engine.Lines);
		Assert.Contains ("text goalScreen(Clone)/goal_2/value_text: 0/25", Engine.Lines);
		Assert.Contains ("text goalScreen(Clone)/goal_4/reward_text: 150 Coins", Engine.Lines);
		Transform map = Engine.Find ("menu/main_screen/main_design").transform;
		float x = map.position.x;
		Engine.Drag (900, 360, 300, 360);
		Assert.Equal (x, map.position.x);

		Engine.Tap ("goalScreen(Clone)/btn_close");
		Engine.RunSeconds (1.5f);
		Assert.False (s_goal.goal_active);
		Assert.Null (GameObject.Find ("goalScreen(Clone)"));
		Assert.False (s_menu_scroll.pop_up_Flag);
		Engine.Drag (900, 360, 300, 360);
		Engine.RunSeconds (0.5f);
		Assert.Equal (-7.1f, map.position.x, 3);
	}
}
