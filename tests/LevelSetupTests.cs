using UnityEngine;
using Xunit;

public class LevelSetupTests
{
	// A second start on the first one's data: the balances and the open levels as given.
	static void StartWith (float coins, float gems, int openLevels, string sql = "SELECT 0")
	{
		string data = GameHost.Start ();
		PlayerPrefs.SetFloat ("TotalCoins", coins);
		PlayerPrefs.SetFloat ("TotalGems", gems);
		PlayerPrefs.Save ();
		GameHost.Int ("UPDATE levelInfo SET status = 1 WHERE id <= " + openLevels);
		GameHost.Int (sql);
		GameHost.Start (data);
	}

	static void OpenBoostScreen (string level)
	{
		Engine.Tap ("episod_1");
		Engine.RunSeconds (1);
		Engine.Tap (level);
		Engine.RunSeconds (1.5f);
	}

	[Fact]
	public void PlayingTheFirstLevelBuildsItFromItsData ()
	{
		GameHost.Start ();
		OpenBoostScreen ("level_1");
		Engine.Tap ("btn_play");
		Engine.RunSeconds (3);

		Assert.Equal (1, scr_MC_Play.game_mode);
		GameObject mine = Engine.Find ("LandMine(Clone)");
		Assert.NotNull (Engine.Find ("LandMine(Clone)/mine/collider").GetComponent<scr_landmine> ());
		Assert.NotNull (mine.GetComponent<GamePlayObject> ());
		Assert.Null (mine.GetComponent<PoolObject> ());
		Assert.Equal (new Vector3 (2, -3, 0), mine.transform.position);
		Assert.Equal ("PlatForm", Engine.Find ("Platform(Clone)").tag);
		Assert.NotNull (Engine.Find ("main/gameplay_top/cannon").GetComponent<scr_CannonMove> ());
		// Level-1.xml names one weapon.
		Assert.Equal (1, scr_MC_Play.zombiTarget);
		Assert.Equal (1, scr_MC_Play.TOTALTARGETS);
		Assert.Equal ("text main/gameplay_top/p_Lables/txtMTarget: 1", Engine.Lines.FindLast (l => l.Contains ("txtMTarget")));
		Assert.Equal (scr_MC_Play.ALLOWED_ZOMBIE, scr_CannonMove.TotalZombies);
		// Levels below 9 cost no energy; the try is counted.
		Assert.Equal (10, s_mainCamera.energy);
		Assert.Equal (1, GameHost.Int ("SELECT totalRetry FROM levelInfo WHERE id = 1"));
		Assert.False (Engine.Find ("menu/power_screen").activeSelf);
	}

	[Fact]
	public void PlayingLevelNineTakesOneEnergy ()
	{
		StartWith (0, 0, 9);
		OpenBoostScreen ("level_9");
		Engine.Tap ("btn_play");
		Engine.RunSeconds (3);
		Assert.Equal (9, s_mainCamera.energy);
		Assert.Equal (9, PlayerPrefs.GetInt ("TotalEnergy"));
		Assert.Equal (2, scr_MC_Play.zombiTarget);
	}

	[Fact]
	public void BoostsAreChargedOnPlay ()
	{
		// The goals before "Spend 5 Gems" are done, so it is one of the four open ones.
		StartWith (1000, 10, 15, "UPDATE goalInfo SET status = 1 WHERE id <= 16");
		OpenBoostScreen ("level_15");
		// Level 15 offers trajectory for 250 coins and magnet for 5 gems.
		Assert.Equal (0, scr_CannonMove.trj_power);
		Assert.Equal (0, scr_CannonMove.magnet_power);
		Engine.Tap ("btn_plus_trejectory");
		Assert.Equal ("text menu/power_screen/buttons/btn_coins/text_coins: 750", Engine.Lines.FindLast (l => l.Contains ("btn_coins/text_coins")));
		Engine.Tap ("btn_plus_trejectory");
		Assert.Equal ("text menu/power_screen/buttons/btn_coins/text_coins: 1,000", Engine.Lines.FindLast (l => l.Contains ("btn_coins/text_coins")));
		Engine.Tap ("btn_plus_trejectory");
		Engine.Tap ("btn_plus_magnet");
		Assert.Equal (1000, PlayerPrefs.GetFloat ("TotalCoins"));

		Engine.Tap ("btn_play");
		Engine.RunSeconds (3);
		// 250 coins for trajectory; the 5 gems complete the "Spend 5 Gems" goal, which pays 200.
		Assert.Equal (950, PlayerPrefs.GetFloat ("TotalCoins"));
		Assert.Equal (5, PlayerPrefs.GetFloat ("TotalGems"));
		Assert.Equal (-2, scr_CannonMove.trj_power);
		Assert.Equal (-2, scr_CannonMove.magnet_power);
		// Each boost is counted and logged once, though both currencies were charged.
		Assert.Single (Engine.Lines, l => l == "flurry: event Power Boosts {01_Boost_Selected_Boost_Screen=Trajectory}");
		// The gems spent reach the camera's spendGems (s_levelPower.startGamePlay).
		Assert.Equal (5, s_mainCamera.mlist_notCompletedGoals.Find (g => g.shortName == "gemsSpend5").currentValue);
	}

	// Coins spent on boosts reach the camera's spendCoins (s_levelPower.startGamePlay): with 1,900
	// spent before, trajectory's 250 completes "Spend 2,000 Coins", which pays 2 gems.
	[Fact]
	public void CoinsSpentOnBoostsCompleteTheSpendCoinsGoal ()
	{
		string data = GameHost.Start ();
		PlayerPrefs.SetFloat ("TotalCoins", 3000);
		PlayerPrefs.SetInt ("goalPrefs_1", 1900);
		PlayerPrefs.Save ();
		GameHost.Int ("UPDATE levelInfo SET status = 1 WHERE id <= 9");
		GameHost.Int ("UPDATE goalInfo SET status = 1 WHERE id <= 32");
		GameHost.Start (data);
		OpenBoostScreen ("level_9");
		Engine.Tap ("btn_plus_trejectory");
		Engine.Tap ("btn_play");
		Engine.RunSeconds (3);
		Assert.Contains ("text otherScreen/goal_achieved/goal_text: Spend 2,000 Coins", Engine.Lines);
		Assert.Equal (1, GameHost.Int ("SELECT status FROM goalInfo WHERE id = 33"));
		Assert.Equal (2750, PlayerPrefs.GetFloat ("TotalCoins"));
		Assert.Equal (2, PlayerPrefs.GetFloat ("TotalGems"));
	}

	[Fact]
	public void ABoostThePlayerCannotAffordOpensTheNoticeAndChargesNothing ()
	{
		StartWith (100, 0, 11);
		OpenBoostScreen ("level_11");
		Engine.Tap ("btn_plus_trejectory");
		Engine.RunSeconds (1);
		Assert.NotNull (GameHost.Script<s_notEnoughNote> ("alertPopup(Clone)"));
		Assert.Equal ("Coins", GameHost.Script<s_notEnoughNote> ("alertPopup(Clone)").unit);
		Assert.Equal (0, s_levelPower.totalCoins);
		Assert.Equal (100, s_mainCamera.Coins);
		Assert.Equal (100, PlayerPrefs.GetFloat ("TotalCoins"));
	}
}
