/*
 * Starts level 1, or level 20 after opening it, through GameHost and Engine, and checks the play
 * statics and the levelInfo rows after each ending: a zombie in the mine wins, a miss with the
 * last zombie fails, Back pauses without quitting, and the skip boost completes the tutorial
 * level.
 */
using UnityEngine;
using Xunit;

public class PlayTests
{
	[Fact]
	public void AZombieShotIntoTheMineCompletesTheLevel ()
	{
		GameHost.StartLevel1 ();
		Assert.Equal (1, scr_MC_Play.zombiTarget);
		GameHost.ShootAtTheMine ();
		Assert.Equal (0, scr_MC_Play.zombiTarget);
		Assert.Equal (11, scr_CannonMove.TotalZombies);
		Assert.True (scr_MC_Play.newScore > 0);
		Assert.True (GameHost.Script<s_level_completed> ("menu/level_completed").enabled);
		Assert.Equal (1, GameHost.Int ("SELECT status FROM levelInfo WHERE id = 2"));
		// One zombie for the level's one target: three stars.
		Assert.Equal (3, GameHost.Int ("SELECT totalStar FROM levelInfo WHERE id = 1"));
	}

	[Fact]
	public void MissingWithTheLastZombieFailsTheLevel ()
	{
		GameHost.StartLevel1 ();
		// With only one zombie left, this single drag is the last shot, and the eight seconds let
		// it land, so the level ends as a failure.
		scr_CannonMove.TotalZombies = 1;
		Engine.Drag (300, 300, 200, 700);
		Engine.RunSeconds (8);
		Assert.Equal (-1, scr_MC_Play.zombiTarget);
		Assert.NotNull (GameObject.Find ("level_failed(Clone)"));
		Assert.Equal (0, GameHost.Int ("SELECT status FROM levelInfo WHERE id = 2"));
		Assert.Equal (0, GameHost.Int ("SELECT totalStar FROM levelInfo WHERE id = 1"));
	}

	[Fact]
	public void TheBackKeyInPlayOpensThePause ()
	{
		GameHost.StartLevel1 ();
		Engine.Back ();
		Engine.RunSeconds (1);
		Assert.NotNull (GameObject.Find ("pause(Clone)"));
		Assert.Equal (1, scr_MC_Play.Pause_active);
		Assert.False (Engine.QuitRequested);
	}

	[Fact]
	public void TappingSkipInLevel20sTutorialCompletesTheLevel ()
	{
		string data = GameHost.Start ();
		// Opening levels 1 to 20 and booting again on the same data folder puts level 20 on lab
		// 1's list.
		GameHost.Int ("UPDATE levelInfo SET status = 1 WHERE id <= 20");
		GameHost.Start (data);
		Engine.Tap ("episod_1");
		Engine.RunSeconds (1);
		Engine.Tap ("level_20");
		Engine.RunSeconds (5);
		// The skip boost's unlock popup comes first.
		Engine.Tap ("btn_continue");
		Engine.RunSeconds (4);
		Engine.Tap ("btn_play");
		Engine.RunSeconds (4);
		Assert.Equal (1, scr_CannonMove.skip_power);
		Engine.Tap ("btnPowSKIP");
		Engine.RunSeconds (2);
		Assert.Equal (0, scr_MC_Play.zombiTarget);
		Assert.Equal (-2, scr_CannonMove.skip_power);
		Assert.True (GameHost.Script<s_level_completed> ("menu/level_completed").enabled);
	}
}
