using System;
using System.IO;
using System.Xml;
using UnityEngine;
using Xunit;

// Play Games sign-in, leaderboards and the cloud backup. One test plays level 1; the others make
// CloudDataController's calls as s_level_completed, s_level_failed and s_notintroducedGoal make them.
public class PlayGamesTests : IDisposable
{
	public PlayGamesTests ()
	{
		PlayGameServices.reset ();
	}

	public void Dispose ()
	{
		PlayGameServices.reset ();
	}

	static void SignInOnTheMap ()
	{
		Engine.Tap ("btn_G+");
		Assert.True (Engine.RunUntil (() => Engine.Lines.Contains ("text alertPopup(Clone)/title_text: Sync Successful!"), 3));
		Engine.Tap ("alertPopup(Clone)/btn_ok");
		Engine.RunSeconds (1);
	}

	// As s_level_completed.insert_Data starts it on a win.
	static void CompleteLevel (int id, int stars, int score)
	{
		CloudDataController cloud = Camera.main.GetComponent<CloudDataController> ();
		cloud.StartCoroutine (cloud.UpdateLevelData (id, 1, stars, score, 12.5f));
		Engine.RunSeconds (0.5f);
	}

	static void SetCoins (float coins)
	{
		s_mainCamera.Coins = coins;
		PlayerPrefs.SetFloat ("TotalCoins", coins);
	}

	[Fact]
	public void TheMapsButtonSignsInAndTheLeaderboardsShow ()
	{
		GameHost.Start ();
		SignInOnTheMap ();
		Assert.Equal (1, PlayerPrefs.GetInt ("GoogleSignIn"));
		Assert.False (Engine.Find ("menu/main_screen/btn_G+").activeSelf);
		Assert.Null (GameObject.Find ("FB_Loading(Clone)"));

		Engine.Tap ("btn_leaderboad");
		Engine.RunSeconds (1);
		Assert.Contains ("playgames: show leaderboards: none", Engine.Lines);
	}

	// A later start is signed out again; signing in there shows no sync note, and the map still
	// answers afterwards.
	[Fact]
	public void SigningInAgainOnALaterStartLeavesTheMapWorking ()
	{
		string data = GameHost.Start ();
		SignInOnTheMap ();
		GameHost.Start (data);
		Engine.Tap ("btn_G+");
		Engine.RunSeconds (3.5f);
		Assert.Equal (1, PlayerPrefs.GetInt ("GoogleSignIn"));
		Assert.DoesNotContain ("text alertPopup(Clone)/title_text: Sync Successful!", Engine.Lines);
		Engine.Back ();
		Assert.True (Engine.QuitRequested);
	}

	[Fact]
	public void AFailedSignInKeepsTheButtonAndSaysWhy ()
	{
		GameHost.Start ();
		PlayGameServices.arrangeSignInFailure ();
		Engine.Tap ("btn_G+");
		Engine.RunSeconds (1.5f);
		Assert.Equal (0, PlayerPrefs.GetInt ("GoogleSignIn"));
		Assert.True (Engine.Find ("menu/main_screen/btn_G+").activeSelf);
		Assert.Contains (Engine.Lines, l => l.StartsWith ("text alertPopup(Clone)/message_text: If you can't connect"));
	}

	[Fact]
	public void TheFirstSignInFromTheLevelPromptPaysOnce ()
	{
		GameHost.Start ();
		// The prompt comes after a level, which was started from its boost screen: closing the
		// prompt opens that screen again.
		Engine.Tap ("episod_1");
		Engine.RunSeconds (1);
		Engine.Tap ("level_1");
		Engine.RunSeconds (1);
		for (int i = 0; i < 2; i++) {
			// As s_level_completed.callGPGS opens it.
			GameObject prompt = (GameObject)UnityEngine.Object.Instantiate (Resources.Load ("prefab/SocialPopups/SocialConnect"));
			Camera.main.SendMessage ("OpenPopUps", prompt);
			Engine.RunSeconds (1);
			Engine.Tap ("SocialConnect(Clone)/btnLogin");
			Engine.RunSeconds (2);
			Assert.Null (GameObject.Find ("SocialConnect(Clone)"));
			Assert.True (Engine.Find ("menu/power_screen").activeSelf);
			Assert.Equal (30f, s_mainCamera.Coins);
			Assert.Equal (2f, s_mainCamera.Gems);
			PlayGameServices.signOut ();
		}
		Assert.Equal (30f, PlayerPrefs.GetFloat ("TotalCoins"));
		Assert.Equal (1, PlayerPrefs.GetInt ("GoogleSignInGP"));
	}

	// The path: a won level goes to the backup file, the cloud and the lab's leaderboard;
	// when the device's data is lost, a later run gets the level and the coins back from the
	// account's file when the player signs in.
	[Fact]
	public void APlayedLevelIsBackedUpAndComesBackOnANewDevice ()
	{
		string data = GameHost.Start ();
		SignInOnTheMap ();
		// Level 1 as GameHost.StartLevel1 plays it, in this signed-in start.
		Engine.Tap ("episod_1");
		Engine.RunSeconds (1);
		Engine.Tap ("level_1");
		Engine.RunSeconds (1);
		Engine.Tap ("btn_play");
		Engine.RunSeconds (3);
		Engine.Tap ("0_energy_popup(Clone)0");
		Engine.RunSeconds (1);
		SetCoins (120);
		GameHost.ShootAtTheMine ();
		int score = GameHost.Int ("SELECT levelScore FROM levelInfo WHERE id = 1");
		XmlDocument file = new XmlDocument ();
		file.Load (Path.Combine (Application.persistentDataPath, "CloudData_Level.xml"));
		Assert.Equal (score.ToString (), file.SelectSingleNode ("Resources/Level[@id=1]").Attributes ["sc"].Value);
		Assert.Equal (file.InnerXml, PlayGameServices.stateData [1]);
		Assert.Equal (score, PlayGameServices.scores ["YOUR_LEADERBOARD_ID_EPISODE_1"]);

		foreach (string f in Directory.GetFiles (data))
			if (Path.GetFileName (f) != "playgames.json")
				File.Delete (f);
		PlayGameServices.reset ();
		GameHost.Start (data);
		SignInOnTheMap ();
		Assert.Equal (score, GameHost.Int ("SELECT levelScore FROM levelInfo WHERE id = 1"));
		Assert.Equal (1, GameHost.Int ("SELECT status FROM levelInfo WHERE id = 2"));
		// The backup is written before the level's own coins are added.
		Assert.Equal (120f, s_mainCamera.Coins);
	}

	[Fact]
	public void WipedPrefsAndDatabaseGetTheSettingsAndCoinsBackFromTheBackupFile ()
	{
		string data = GameHost.Start ();
		SetCoins (120);
		PlayerPrefs.SetInt ("FBLoginSucFirst", 2);
		CompleteLevel (1, 3, 1500);

		File.Delete (Path.Combine (data, "PlayerPrefs.txt"));
		File.Delete (Path.Combine (data, "newData.db"));
		GameHost.Start (data);
		Assert.Equal (120f, s_mainCamera.Coins);
		Assert.Equal (120f, PlayerPrefs.GetFloat ("TotalCoins"));
		// Settings the player never changed come back as the game's defaults.
		Assert.Equal (1, s_SettingScreen.sound_status);
		Assert.Equal (1, PlayerPrefs.GetInt ("bragEnabledFB"));
		Assert.Equal (2, PlayerPrefs.GetInt ("FBLoginSucFirst"));
		// A failed level keeps the file up to date too.
		SetCoins (150);
		Camera.main.SendMessage ("UpdateLevelDataOnFail");
		Engine.RunSeconds (0.5f);
		File.Delete (Path.Combine (data, "PlayerPrefs.txt"));
		GameHost.Start (data);
		Assert.Equal (150f, s_mainCamera.Coins);
	}

	[Fact]
	public void ACompletedGoalGoesToTheCloudAndComesBackWithItsAchievement ()
	{
		GameHost.Start ();
		SignInOnTheMap ();
		// As s_notintroducedGoal starts it when goal 3 completes.
		CloudDataController cloud = Camera.main.GetComponent<CloudDataController> ();
		cloud.StartCoroutine (cloud.UpdateGoalData (3, "3stars", "05032024", 1));
		Engine.RunSeconds (1.5f);
		Assert.Contains ("id=\"3\" d=\"05032024\" s=\"1\"", PlayGameServices.stateData [0]);

		GameHost.Start ();
		SignInOnTheMap ();
		Assert.Equal (1, GameHost.Int ("SELECT status FROM goalInfo WHERE id = 3"));
		Assert.True (PlayGameServices.achievements.ContainsKey ("YOUR_ACHIEVEMENT_ID_3"));
		Assert.DoesNotContain (s_mainCamera.mlist_notCompletedGoals, g => g.id == 3);
	}

	// Goal 1 (scrolling through the labs) completes just after the tap on G+, and the account
	// brings goals 3 and 12, done on another device, while its banner is still up: the goal list
	// and the achievements are refreshed, and goals past the first ten are restored too.
	[Fact]
	public void CloudGoalsComingBackDuringAGoalsBannerAreRestored ()
	{
		XmlDocument cloud = new XmlDocument ();
		cloud.LoadXml (Resources.Load ("CloudData_Goal").ToString ());
		cloud.SelectSingleNode ("Resources/Goal[@id=3]").Attributes ["s"].Value = "1";
		cloud.SelectSingleNode ("Resources/Goal[@id=12]").Attributes ["s"].Value = "1";
		PlayGameServices.stateData [0] = cloud.InnerXml;
		GameHost.Start ();
		for (int swipe = 0; swipe < 3; swipe++)
			Engine.Drag (900, 360, 300, 360);
		Engine.Tap ("btn_G+");
		Engine.RunSeconds (0.2f);
		Engine.Drag (900, 360, 300, 360);
		Engine.RunSeconds (6);
		Assert.Equal (1, GameHost.Int ("SELECT status FROM goalInfo WHERE id = 1"));
		Assert.True (PlayGameServices.achievements.ContainsKey ("YOUR_ACHIEVEMENT_ID_3"));
		Assert.DoesNotContain (s_mainCamera.mlist_notCompletedGoals, g => g.id == 3);
		Assert.Equal (1, GameHost.Int ("SELECT status FROM goalInfo WHERE id = 12"));
	}

	// A restore that ends on a lab's last level opens the next lab when the lab pass was bought:
	// from the cloud at sign-in, and from the backup file when the prefs were wiped (the database
	// kept 40 levels open).
	[Fact]
	public void ARestoreAtALabsEndOpensTheBoughtLab ()
	{
		XmlDocument cloud = new XmlDocument ();
		cloud.LoadXml (Resources.Load ("CloudData_Level").ToString ());
		cloud.SelectSingleNode ("Resources/LastSavedLevel").Attributes ["id"].Value = FileEncryptor.Encrypt ("40");
		cloud.SelectSingleNode ("Resources/EpisodeInAppDone").Attributes ["value"].Value = "1";
		PlayGameServices.stateData [1] = cloud.InnerXml;
		string data = GameHost.Start ();
		SignInOnTheMap ();
		Assert.True (Engine.RunUntil (() => PlayerPrefs.GetInt ("episod_3_status") == 1, 5));
		Assert.Equal (3, PlayerPrefs.GetInt ("active_episod"));

		GameHost.Int ("UPDATE levelInfo SET status = CASE WHEN id <= 40 THEN 1 ELSE 0 END");
		File.Delete (Path.Combine (data, "PlayerPrefs.txt"));
		GameHost.Start (data);
		Assert.Equal (3, PlayerPrefs.GetInt ("episodToUnlock"));
		Assert.Equal (3, PlayerPrefs.GetInt ("active_episod"));
	}
}
