/*
 * Tests of the settings screen that drive the game through GameHost and Engine. Each test starts
 * the game, opens the screen with OpenSettings, taps or drags named objects and lets time pass
 * with RunSeconds. It then checks PlayerPrefs keys, static fields, scene objects and the
 * Engine.Lines log. GameHost.Start returns a data handle, and passing that handle to a later Start
 * restarts on the same storage. MakeProgress seeds levels, coins and the cloud file so that the
 * reset tests can see what gets cleared.
 */
using System.IO;
using UnityEngine;
using Xunit;

public class SettingsTests
{
	// From the map: btn_settings opens prefab/SettingScreen.
	static void OpenSettings ()
	{
		// Tap's result is asserted true here and false for btn_notification, so it reports whether
		// the named object took the tap.
		Assert.True (Engine.Tap ("btn_settings"));
		// One second lets the prefab appear before the Find.
		Engine.RunSeconds (1);
		Assert.NotNull (GameObject.Find ("SettingScreen(Clone)"));
	}

	[Fact]
	public void SoundOffStaysOffAfterARestart ()
	{
		// The handle is kept for the restart further down, which must read the same prefs and
		// database.
		string data = GameHost.Start ();
		OpenSettings ();
		Engine.Tap ("sound_icon");
		// The default of 1 makes a missing key read as on, so only a stored 0 passes.
		Assert.Equal (0, PlayerPrefs.GetInt ("setSoundStatus", 1));
		Assert.Equal (0, s_SettingScreen.sound_status);
		Assert.False (Camera.main.audio.enabled);
		Engine.Tap ("CloseBtn");
		Engine.RunSeconds (1.5f);
		Assert.Null (GameObject.Find ("SettingScreen(Clone)"));
		// Flushes the prefs so that the restart below reads the stored 0.
		PlayerPrefs.Save ();

		GameHost.Start (data);
		Assert.Equal (0, PlayerPrefs.GetInt ("setSoundStatus", 1));
		Assert.Equal (0, s_SettingScreen.sound_status);
		OpenSettings ();
		// Engine.Lines records each shown text as "text <path>: <value>", so the label is checked
		// through the log.
		Assert.Contains ("text SettingScreen(Clone)/sound_icon/txt_status: OFF", Engine.Lines);
	}

	[Fact]
	public void BloodSwitchFlipsBloodStatus ()
	{
		GameHost.Start ();
		OpenSettings ();
		// The test reads the current value instead of assuming one; with 0/1 values, 1 - before
		// flips it, for example 1 becomes 0 and then 1 again.
		int before = PlayerPrefs.GetInt ("BloodStatus", 0);
		Engine.Tap ("btn_blood");
		Assert.Equal (1 - before, PlayerPrefs.GetInt ("BloodStatus", 0));
		Engine.Tap ("btn_blood");
		Assert.Equal (before, PlayerPrefs.GetInt ("BloodStatus", 0));
	}

	[Fact]
	public void BragSwitchFlipsAndNotificationsAreHiddenOnAndroid ()
	{
		GameHost.Start ();
		OpenSettings ();
		Engine.Tap ("btn_brag");
		Assert.Equal (0, PlayerPrefs.GetInt ("bragEnabledFB", 1));
		Assert.Equal (2, PlayerPrefs.GetInt ("bragToFriendsCount", 0));
		Engine.Tap ("btn_brag");
		Assert.Equal (1, PlayerPrefs.GetInt ("bragEnabledFB", 1));
		// False here means the notification button did not take the tap.
		Assert.False (Engine.Tap ("btn_notification"));
	}

	[Fact]
	public void SliderDraggedToTheLeftSilencesTheMusic ()
	{
		GameHost.Start ();
		OpenSettings ();
		// The drag ends at x 0, the far left, so the slider should reach its minimum.
		Assert.True (Engine.Drag ("sliderBtn", 0, 360));
		Assert.Equal (0f, GameObject.Find ("menu").audio.volume);
		Assert.Equal (0, s_SettingScreen.music_status);
		Assert.Equal (0f, PlayerPrefs.GetFloat ("setVolume", 1));
		// The default differs from the expected value, so a missing key fails.
		Assert.Equal (5.87f, PlayerPrefs.GetFloat ("setSliderPosition", 9.47f));
	}

	[Fact]
	public void BackClosesTheScreenAndTheMapTakesTapsAgain ()
	{
		GameHost.Start ();
		OpenSettings ();
		// Back must close the screen like CloseBtn does; reopening it below proves the map button
		// takes taps again.
		Engine.Back ();
		Engine.RunSeconds (1.5f);
		Assert.Null (GameObject.Find ("SettingScreen(Clone)"));
		OpenSettings ();
	}

	// Progress as the game stores it: levels in the database, coins in the PlayerPrefs and in the
	// cloud backup file that a first start reads back (CloudDataController.CheckFileAndUpdatePreferences).
	static void MakeProgress ()
	{
		// GameHost.Int runs SQL on the game database; this opens levels 1 to 5 with three stars
		// each.
		GameHost.Int ("UPDATE levelInfo SET status = 1, totalStar = 3 WHERE id <= 5");
		s_mainCamera.Coins = 500;
		PlayerPrefs.SetFloat ("TotalCoins", 500);
		// MoveNext runs the coroutine only up to its first yield, which is enough for the file
		// check that follows.
		Camera.main.GetComponent<CloudDataController> ().UpdateLevelData (5, 1, 3, 100, 10).MoveNext ();
		Assert.Contains ("<Level id=\"5\"", File.ReadAllText (Application.persistentDataPath + "/CloudData_Level.xml"));
	}

	[Fact]
	public void ResetYesBringsBackTheFirstStart ()
	{
		GameHost.Start ();
		MakeProgress ();
		OpenSettings ();
		Engine.Tap ("resetBtn");
		Engine.RunSeconds (1);
		Assert.True (Engine.Tap ("btn_yes"));
		// Six seconds cover the splash and the reload of the map.
		Engine.RunSeconds (6);

		Assert.Equal (1, GameHost.Int ("SELECT count(*) FROM levelInfo WHERE status = 1"));
		Assert.Equal (1, GameHost.Int ("SELECT status FROM levelInfo WHERE id = 1"));
		Assert.Equal (0, GameHost.Int ("SELECT sum(totalStar) FROM levelInfo"));
		// The default of -1 makes a missing key fail, so the reset must store 0.
		Assert.Equal (0f, PlayerPrefs.GetFloat ("TotalCoins", -1));
		Assert.Equal (0f, s_mainCamera.Coins);
		Assert.DoesNotContain ("<Level id=\"5\"", File.ReadAllText (Application.persistentDataPath + "/CloudData_Level.xml"));
		Assert.Null (GameObject.Find ("SettingScreen(Clone)"));
		Assert.Null (GameObject.Find ("alertPopup(Clone)"));
		// The splash ran again and loaded the map anew.
		Assert.Equal (2, Engine.Lines.FindAll (l => l == "load scene LevelPlayMode").Count);
		Assert.True (GameHost.Script<s_menu_scroll> ("menu/main_screen/main_design").enabled);
	}

	[Fact]
	public void ResetNoChangesNothing ()
	{
		GameHost.Start ();
		MakeProgress ();
		OpenSettings ();
		Engine.Tap ("resetBtn");
		Engine.RunSeconds (1);
		Assert.True (Engine.Tap ("btn_no"));
		Engine.RunSeconds (1.5f);

		Assert.Null (GameObject.Find ("alertPopup(Clone)"));
		Assert.Equal (5, GameHost.Int ("SELECT count(*) FROM levelInfo WHERE status = 1"));
		Assert.Equal (500f, PlayerPrefs.GetFloat ("TotalCoins", 0));
		// setBool gave the screen its taps back.
		Engine.Tap ("CloseBtn");
		Engine.RunSeconds (1.5f);
		Assert.Null (GameObject.Find ("SettingScreen(Clone)"));
	}

	[Fact]
	public void OfflineFacebookAndGoogleOnlyTellAndGiveTheScreenBack ()
	{
		GameHost.Start (offline: true);
		OpenSettings ();
		Engine.Tap ("btn_fb");
		// The reset flag is false, so this is the plain notice, not the reset confirmation.
		Assert.False (GameObject.Find ("alertPopup(Clone)").GetComponent<s_resetGame> ().reset);
		Engine.RunSeconds (0.5f);
		Assert.Null (GameObject.Find ("btn_no"));
		Engine.Tap ("btn_ok");
		Engine.RunSeconds (1.5f);
		Assert.Null (GameObject.Find ("alertPopup(Clone)"));

		Engine.Tap ("btn_google");
		Assert.NotNull (GameObject.Find ("alertPopup(Clone)"));
		// Back closes only the alert; the settings screen stays open until CloseBtn.
		Engine.Back ();
		Engine.RunSeconds (1.5f);
		Assert.Null (GameObject.Find ("alertPopup(Clone)"));
		Assert.NotNull (GameObject.Find ("SettingScreen(Clone)"));
		Engine.Tap ("CloseBtn");
		Engine.RunSeconds (1.5f);
		Assert.Null (GameObject.Find ("SettingScreen(Clone)"));
	}
}
