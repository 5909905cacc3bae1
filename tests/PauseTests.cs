/*
 * Checks pausing during a level through the pause button, the back key and the home event, and how
 * the pause, its settings and the tutorial popups hand input back. Several tests start level 1
 * with its tutorial dismissed through GameHost.StartLevel1, fire with the drag that hits the mine,
 * and judge the shot by scr_MC_Play.zombiTarget, which drops from 1 to 0 once that flight ends.
 * Static fields on the game scripts, such as allowTouch, Pause_active and InstructionsOnScreen,
 * hold the input state the tests read.
 */
using UnityEngine;
using Xunit;

public class PauseTests
{
	// A second start on the first one's data, with these levels open and these PlayerPrefs.
	static void StartWith (int openLevels, params string[] prefsSetToOne)
	{
		string data = GameHost.Start ();
		GameHost.Int ("UPDATE levelInfo SET status = 1 WHERE id <= " + openLevels);
		foreach (string key in prefsSetToOne)
			PlayerPrefs.SetInt (key, 1);
		// Save writes the flags before the restart, so they are part of the data the second boot
		// reads.
		PlayerPrefs.Save ();
		GameHost.Start (data);
	}

	/// <summary>
	/// Taps through lab, level and play, giving each screen time; the level's tutorial popup is
	/// left up.
	/// </summary>
	static void Play (string episode, string level)
	{
		Engine.Tap (episode);
		Engine.RunSeconds (1);
		Engine.Tap (level);
		Engine.RunSeconds (1.5f);
		Engine.Tap ("btn_play");
		Engine.RunSeconds (3);
	}

	static GameObject Zombie ()
	{
		// Returns the first object tagged Zombie, or null when none is in play; the retry test
		// reads the null as the fired zombie gone.
		return GameObject.FindWithTag ("Zombie");
	}

	[Fact]
	public void HomeDuringALevelPausesTheZombieInFlightAndResumeLetsItFlyOn ()
	{
		GameHost.StartLevel1 ();
		Engine.Drag (300, 300, 497, 505);
		// Home comes straight after the drag, before any frames run, so the zombie is caught in
		// flight.
		Engine.Home ();
		Assert.NotNull (GameHost.Script<s_pause> ("pause(Clone)"));
		Vector3 stopped = Zombie ().transform.position;
		Engine.RunSeconds (1);
		// The paused zombie must not move over a second of frames, and the target count stays at
		// 1.
		Assert.Equal (stopped, Zombie ().transform.position);
		Assert.Equal (1, scr_MC_Play.zombiTarget);

		Engine.Tap ("btn_resume");
		Engine.RunSeconds (3);
		Assert.Null (GameObject.Find ("pause(Clone)"));
		// Three seconds after the resume the flight has ended on the mine: the count is 0 and the
		// pause is gone.
		Assert.Equal (0, scr_MC_Play.zombiTarget);
	}

	[Fact]
	public void LevelOnesTutorialShowsItsTextAndATapOnItAllowsFiring ()
	{
		GameHost.Start ();
		Play ("episod_1", "level_1");
		Assert.Contains ("text 0_energy_popup(Clone)0/sprite/message_text: Press And Drag To Aim The Cannon. Release To Shoot A Zombie Into The Landmine.", Engine.Lines);
		// allowTouch at 0 blocks firing while the tutorial text is up; the tap that closes the
		// text sets it to 1.
		Assert.Equal (0, scr_CannonMove.allowTouch);

		Engine.Tap ("0_energy_popup(Clone)0");
		Engine.RunSeconds (0.5f);
		Assert.Null (GameObject.Find ("0_energy_popup(Clone)0"));
		Assert.Equal (1, scr_CannonMove.allowTouch);
		Engine.Drag (300, 300, 497, 505);
		Assert.NotNull (Zombie ());
	}

	[Fact]
	public void ThePausesHomeButtonReturnsToTheMap ()
	{
		GameHost.StartLevel1 ();
		Engine.Tap ("pause");
		Engine.RunSeconds (1);
		// A HUD button under the pause is not the pause's.
		Engine.Tap ("btnPowTRJ");
		Engine.RunSeconds (1);
		// Home from the pause ends play mode (game_mode 0), shows the map, and removes the pause
		// and the level's mine.
		Engine.Tap ("btn_home");
		Engine.RunSeconds (2);
		Assert.Equal (0, scr_MC_Play.game_mode);
		Assert.True (Engine.Find ("menu/main_screen").activeSelf);
		Assert.Null (GameObject.Find ("pause(Clone)"));
		Assert.Null (GameObject.Find ("LandMine(Clone)"));
	}

	[Fact]
	public void RetryFromThePauseBuildsTheLevelAgainFromTheBoostScreen ()
	{
		GameHost.StartLevel1 ();
		Engine.Drag (300, 300, 497, 505);
		Engine.Tap ("pause");
		// Retry is tapped with no frames after the pause: the fired zombie is removed and the
		// boost screen opens, and playing again resets the target and the zombie count.
		Engine.Tap ("btn_retry");
		Engine.RunSeconds (1.5f);
		Assert.True (Engine.Find ("menu/power_screen").activeSelf);
		Assert.Null (Zombie ());
		Engine.Tap ("btn_play");
		Engine.RunSeconds (3);
		Assert.Equal (1, scr_MC_Play.zombiTarget);
		Assert.Equal (scr_MC_Play.ALLOWED_ZOMBIE, scr_CannonMove.TotalZombies);
	}

	// The pause reopened by the settings must not take the frozen zombie's saved flight, and the
	// zombie's 5 seconds must not run out while it is frozen.
	[Fact]
	public void AZombieFrozenThroughTheSettingsAndALongPauseStillFliesOn ()
	{
		GameHost.StartLevel1 ();
		Engine.Drag (300, 300, 497, 505);
		Engine.Tap ("pause");
		Engine.RunSeconds (0.5f);
		Engine.Tap ("btn_settings");
		Engine.RunSeconds (1);
		Assert.NotNull (GameObject.Find ("SettingScreen(Clone)"));
		// Closing the settings returns to the pause, and the five seconds run with it open before
		// the resume.
		Engine.Tap ("CloseBtn");
		Engine.RunSeconds (5);
		Assert.NotNull (GameHost.Script<s_pause> ("pause(Clone)"));
		Engine.Tap ("btn_resume");
		Engine.RunSeconds (3);
		Assert.Equal (0, scr_MC_Play.zombiTarget);
	}

	[Fact]
	public void BackOrHomeOverATutorialPausesAndResumeGivesItsTapBack ()
	{
		GameHost.Start ();
		Play ("episod_1", "level_1");
		Engine.Back ();
		Engine.RunSeconds (1);
		Assert.NotNull (GameObject.Find ("pause(Clone)"));
		// Back over the tutorial opens the pause and sets InstructionsOnScreen to 1.
		Assert.Equal (1, s_pause.InstructionsOnScreen);
		Engine.Tap ("btn_resume");
		Engine.RunSeconds (1.5f);
		Assert.Null (GameObject.Find ("pause(Clone)"));

		// Home pauses again without any frames; with the pause up, a tap on the tutorial popup
		// does not close it.
		Engine.Home ();
		Assert.Equal (1, s_pause.InstructionsOnScreen);
		Engine.Tap ("0_energy_popup(Clone)0");
		Assert.NotNull (GameObject.Find ("0_energy_popup(Clone)0"));

		// Back now closes the pause and clears the flag, while allowTouch stays 0 until a tap on
		// the tutorial popup closes it and allows firing.
		Engine.Back ();
		Engine.RunSeconds (1);
		Assert.Null (GameObject.Find ("pause(Clone)"));
		Assert.Equal (0, s_pause.InstructionsOnScreen);
		Assert.Equal (0, scr_CannonMove.allowTouch);
		Engine.Tap ("0_energy_popup(Clone)0");
		Assert.Null (GameObject.Find ("0_energy_popup(Clone)0"));
		Assert.Equal (1, scr_CannonMove.allowTouch);
	}

	// A hazard that fails the level under the pause leaves its failed screen to the resume
	// (s_level_failed.Start drops a failed screen opened under a popup).
	[Fact]
	public void ALevelLostUnderThePauseOpensTheFailedScreenOnResume ()
	{
		GameHost.StartLevel1 ();
		Engine.Tap ("pause");
		// With the pause up, the test sets zombiTarget to -1 as its lost level; the failed screen
		// appears only after the resume.
		scr_MC_Play.zombiTarget = -1;
		Engine.Tap ("btn_resume");
		Engine.RunSeconds (1);
		Assert.NotNull (GameObject.Find ("level_failed(Clone)"));
	}

	[Fact]
	public void LevelEightsBoostTutorialsRunToTheGuideAimAndSurviveAPause ()
	{
		StartWith (8, "power_1_unlocked");
		Play ("episod_1", "level_8");
		// With power_1_unlocked set, level 8 opens with the trajectory tutorial.
		Assert.Contains ("text 0_energy_popup(Clone)0/sprite/message_text: Trajectory Power Activated", Engine.Lines);
		Engine.Back ();
		Engine.Tap ("btn_resume");
		Engine.RunSeconds (1);
		// Back and resume run with no frames between them; afterwards Pause_active still reads 1
		// while the boost tutorial stays open.
		Assert.Equal (1, scr_MC_Play.Pause_active);
		Engine.Tap ("0_energy_popup(Clone)0");
		Engine.RunSeconds (4);
		// Four seconds after the tutorial tap, the guide popup p_GPPowerInst is up.
		Assert.NotNull (GameHost.Script<scr_GPPowerInst> ("p_GPPowerInst(Clone)"));

		// Two taps close the guide; then the GuideAim marker shows, Pause_active is back at 0 and
		// firing is allowed.
		Engine.Tap ("p_GPPowerInst(Clone)");
		Engine.Tap ("p_GPPowerInst(Clone)");
		Engine.RunSeconds (1);
		Assert.Null (GameObject.Find ("p_GPPowerInst(Clone)"));
		Assert.NotNull (GameObject.Find ("GuideAim"));
		Assert.Equal (0, scr_MC_Play.Pause_active);
		Assert.Equal (1, scr_CannonMove.allowTouch);
	}

	[Fact]
	public void LevelTwentyEightsTutorialMarksTheAimAndTheMineRemovesTheMark ()
	{
		StartWith (28, "episod_2_status");
		Play ("episod_2", "level_8");
		// Level 8 of lab 2, which is level 28, shows the GuideAim marker from its start.
		Assert.NotNull (GameObject.Find ("GuideAim"));
		Engine.Tap ("0_energy_popup(Clone)0");
		GameHost.ShootAtTheMine ();
		// After the shot the count reads 1 and the marker is gone.
		Assert.Equal (1, scr_MC_Play.zombiTarget);
		Assert.Null (GameObject.Find ("GuideAim"));
	}

	[Fact]
	public void TheBoostHelpShowsTheUnlockedBoostsAndClosesBackToTheBoostScreen ()
	{
		StartWith (15, "power_1_unlocked", "power_2_unlocked");
		Engine.Tap ("episod_1");
		Engine.RunSeconds (1);
		Engine.Tap ("level_15");
		Engine.RunSeconds (1.5f);
		Engine.Tap ("btn_help");
		Engine.RunSeconds (1);
		// With two boosts unlocked, the help shows powerInfo_2 but not powerInfo_3.
		Assert.True (Engine.Find ("powerBoost_Help(Clone)/powerInfo_2").activeSelf);
		Assert.False (Engine.Find ("powerBoost_Help(Clone)/powerInfo_3").activeSelf);
		Engine.Tap ("btn_close");
		Engine.RunSeconds (1.5f);
		Assert.Null (GameObject.Find ("powerBoost_Help(Clone)"));
		// Closing the help puts the boost screen back at x 0.
		Assert.Equal (0, Engine.Find ("menu/power_screen").transform.position.x);
	}

	[Fact]
	public void ALostMineShowsItsFailTutorialWhoseOkOpensTheFailedScreen ()
	{
		GameHost.StartLevel1 ();
		// Moving the mine to y -30 loses it without a shot. After 1.5 seconds the fail tutorial is
		// up instead of the failed screen, and firing is blocked.
		GameObject.Find ("LandMine(Clone)").transform.position = new Vector3 (0, -30, 0);
		Engine.RunSeconds (1.5f);
		Assert.NotNull (GameHost.Script<scr_FailInst> ("p_LevalFailInst(Clone)"));
		Assert.Null (GameObject.Find ("level_failed(Clone)"));
		Assert.Equal (0, scr_CannonMove.allowTouch);

		// OK on the fail tutorial removes it and the mine, and only then opens the failed screen.
		Engine.Tap ("btn_ok");
		Engine.RunSeconds (1);
		Assert.Null (GameObject.Find ("p_LevalFailInst(Clone)"));
		Assert.Null (GameObject.Find ("LandMine(Clone)"));
		Assert.NotNull (GameObject.Find ("level_failed(Clone)"));
	}
}
