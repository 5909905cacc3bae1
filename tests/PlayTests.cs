using UnityEngine;
using Xunit;

public class PlayTests
{
	// Level 1 from the map, its aim-and-shoot step tapped away.
	static void StartLevel1 ()
	{
		GameHost.Start ();
		Engine.Tap ("episod_1");
		Engine.RunSeconds (1);
		Engine.Tap ("level_1");
		Engine.RunSeconds (1);
		Engine.Tap ("btn_play");
		Engine.RunSeconds (3);
		Engine.Tap ("0_energy_popup(Clone)0");
		Engine.RunSeconds (1);
	}

	// A drag from the cannon's side toward the upper middle: the zombie lands on level 1's mine.
	static void ShootAtTheMine ()
	{
		Engine.Drag (300, 300, 497, 505);
		Engine.RunSeconds (4);
	}

	[Fact]
	public void AZombieShotIntoTheMineCompletesTheLevel ()
	{
		StartLevel1 ();
		Assert.Equal (1, scr_MC_Play.zombiTarget);
		ShootAtTheMine ();
		Assert.Equal (0, scr_MC_Play.zombiTarget);
		Assert.Equal (11, scr_CannonMove.TotalZombies);
		Assert.True (scr_MC_Play.newScore > 0);
		Assert.True (GameHost.Script<s_level_completed> ("menu/level_completed").enabled);
		Assert.Equal (1, GameHost.Int ("SELECT status FROM levelInfo WHERE id = 2"));
		// A body hit scores half of what a head shot would: one star.
		Assert.Equal (1, GameHost.Int ("SELECT totalStar FROM levelInfo WHERE id = 1"));
	}

	[Fact]
	public void UsingTheLevelsZombieCountGivesThreeStars ()
	{
		StartLevel1 ();
		int levelZombies = GameHost.Int ("SELECT levelZombies FROM levelInfo WHERE id = 1");
		scr_CannonMove.TotalZombies = scr_MC_Play.ALLOWED_ZOMBIE - levelZombies + 1;
		ShootAtTheMine ();
		Assert.Equal (3, GameHost.Int ("SELECT totalStar FROM levelInfo WHERE id = 1"));
	}

	[Fact]
	public void MissingWithTheLastZombieFailsTheLevel ()
	{
		StartLevel1 ();
		scr_CannonMove.TotalZombies = 1;
		Engine.Drag (300, 300, 200, 700);
		Engine.RunSeconds (8);
		Assert.Equal (-1, scr_MC_Play.zombiTarget);
		Assert.NotNull (GameObject.Find ("level_failed(Clone)"));
		Assert.Equal (0, GameHost.Int ("SELECT status FROM levelInfo WHERE id = 2"));
		Assert.Equal (0, GameHost.Int ("SELECT totalStar FROM levelInfo WHERE id = 1"));
	}
}
