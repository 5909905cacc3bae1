using System.Linq;
using UnityEngine;
using Xunit;

// The services SocialHandler starts after the splash, the ads and review prompts by session and
// level, and the map's rate and more-games buttons.
public class LaunchServicesTests
{
	/// <summary>
	/// The exact log line for opening the store page, checked by both the review prompt and the map
	/// button tests.
	/// </summary>
	const string StoreUrl = "open url: market://details?id=com.lannolin.zombieragdoll";

	/// <summary>
	/// Counts exact matches among every line logged so far, so a line repeated over several
	/// sessions adds up; callers that need one step's effect subtract an earlier count.
	/// </summary>
	static int Count (string line)
	{
		return Engine.Lines.Count (l => l == line);
	}

	// The player leaves the game from the map and comes back: one session.
	static void NextSession ()
	{
		// The 1.2 seconds of frames after the return let anything the session triggers reach the
		// log before the caller counts.
		Engine.Home ();
		Engine.RunSeconds (1.2f);
	}

	[Fact]
	public void AFreshStartRunsTheServicesAndTheLaunchAdWaitsForItsSessions ()
	{
		GameHost.Start ();
		foreach (string line in new[] { "flurry: start session", "googleiab: init", "chartboost: init", "twitter: init", "playgames: init", "chartboost: cache interstitial ZR_AppLaunch" })
			Assert.Contains (line, Engine.Lines);
		// The state under test is level 15 unlocked and the review already answered; the loop then
		// expects the launch ad on the fourth session and on no other.
		PlayerPrefs.SetInt ("last_unlocked_level", 15);
		PlayerPrefs.SetInt ("DoneReview", 1);
		for (int session = 1; session <= 5; session++) {
			int shown = Count ("chartboost: show interstitial ZR_AppLaunch");
			NextSession ();
			// Only this session's delta is checked: of sessions 1 to 5, session 4 adds exactly one
			// show line and the rest add none.
			Assert.Equal (session == 4 ? 1 : 0, Count ("chartboost: show interstitial ZR_AppLaunch") - shown);
		}
	}

	[Fact]
	public void APurchaseStopsTheLaunchAd ()
	{
		string data = GameHost.Start ();
		PlayerPrefs.SetInt ("DoneInapp", 1);
		PlayerPrefs.SetInt ("last_unlocked_level", 15);
		PlayerPrefs.SetInt ("DoneReview", 1);
		// Save writes the prefs before the second start on the same folder; that boot must see the
		// purchase, since the launch ad is not even cached then.
		PlayerPrefs.Save ();
		GameHost.Start (data);
		Assert.Contains ("flurry: start session", Engine.Lines);
		Assert.DoesNotContain ("chartboost: cache interstitial ZR_AppLaunch", Engine.Lines);
		for (int session = 1; session <= 4; session++)
			NextSession ();
		// Four sessions reach the one where the ad came in the first test, yet no show line
		// appears.
		Assert.DoesNotContain ("chartboost: show interstitial ZR_AppLaunch", Engine.Lines);
	}

	[Fact]
	public void TheReviewPromptComesOnItsSessionsUntilThePlayerRates ()
	{
		GameHost.Start ();
		for (int session = 1; session <= 3; session++)
			NextSession ();
		// Three sessions after a fresh start bring the review prompt up.
		Assert.NotNull (GameObject.Find ("review_Game(Clone)"));
		// Back closes it and asks again later.
		Engine.Back ();
		Engine.RunSeconds (1);
		Assert.Null (GameObject.Find ("review_Game(Clone)"));
		// Back on the prompt must not also ask the game to quit.
		Assert.False (Engine.QuitRequested);
		for (int session = 4; session <= 7; session++)
			NextSession ();
		// Sessions 4 to 7 brought the prompt back once, so it has been instantiated twice in all.
		Assert.Equal (2, Count ("instantiate prefab/review_Game"));
		Engine.Tap ("review_Game(Clone)/btn_rate");
		Engine.RunSeconds (1.5f);
		Assert.Contains (StoreUrl, Engine.Lines);
		// Rating records DoneReview as 1, and the eight sessions after that bring no third prompt.
		Assert.Equal (1, PlayerPrefs.GetInt ("DoneReview"));
		Assert.Null (GameObject.Find ("review_Game(Clone)"));
		for (int session = 8; session <= 15; session++)
			NextSession ();
		Assert.Equal (2, Count ("instantiate prefab/review_Game"));
	}

	[Fact]
	public void TheMapsRateAndMoreButtonsOpenTheirPagesOnline ()
	{
		GameHost.Start ();
		Engine.Tap ("btn_rateMain");
		Engine.RunSeconds (2);
		Assert.Contains (StoreUrl, Engine.Lines);
		Assert.Contains ("flurry: event Rate Us {03_Rate_Us_Location=Main Menu}", Engine.Lines);
		Assert.Equal (1, PlayerPrefs.GetInt ("DoneReview"));
		Engine.Tap ("btn_more");
		Engine.RunSeconds (2);
		Assert.Contains ("open url: https://play.google.com/store/apps/developer?id=RV+AppStudios", Engine.Lines);

		// A new start with offline set and a fresh folder: the rate tap shows the connection
		// error, opens no page and leaves DoneReview at 0. The log must also have been cleared by
		// this start, since the first part already logged the store URL.
		GameHost.Start (offline: true);
		Engine.Tap ("btn_rateMain");
		Engine.RunSeconds (2);
		Assert.Contains ("text alertPopup(Clone)/title_text: Connection Error!", Engine.Lines);
		Assert.DoesNotContain (StoreUrl, Engine.Lines);
		Assert.Equal (0, PlayerPrefs.GetInt ("DoneReview"));
	}

	// As s_level_completed sends showAD to its own object when a level is won.
	[Fact]
	public void TheLevelCompleteAdShowsAtItsLevels ()
	{
		GameHost.Start ();
		// The level-complete object is turned on by hand so showAD can be sent without playing a
		// level; the level it checks comes from LevelEditor.EditLevel_ID.
		GameObject levelCompleted = Engine.Find ("menu/level_completed");
		levelCompleted.SetActive (true);
		foreach (string level in new[] { "20", "21", "49" }) {
			int shown = Count ("chartboost: show interstitial ZR_Levelcomplete");
			LevelEditor.EditLevel_ID = level;
			levelCompleted.SendMessage ("showAD");
			Engine.RunSeconds (1.5f);
			// Levels 20 and 49 each add one ad line, and level 21 adds none.
			Assert.Equal (level == "21" ? 0 : 1, Count ("chartboost: show interstitial ZR_Levelcomplete") - shown);
		}
	}

	// The share texts SocialHandler builds go to the mail app, and to Twitter and Facebook once the
	// player has logged in there (the first send opens the login).
	[Fact]
	public void TheShareTextsReachTheirServices ()
	{
		// Facebook.reset runs before the test and again in finally, so no login state passes
		// between tests even when an assertion fails.
		Facebook.reset ();
		try {
			GameHost.Start ();
			GameObject social = GameObject.Find ("SocialHandler");
			social.SendMessage ("SendMail_MainMenu");
			// Twitter and Facebook are sent twice so that a post after the login reaches the log;
			// mail needs only one send.
			for (int i = 0; i < 2; i++) {
				social.SendMessage ("PostMessageOnTwitter_MainMenu");
				social.SendMessage ("PostMessageOnFacebook_MainMenu");
				Engine.RunSeconds (1);
			}
			Assert.Contains (Engine.Lines, l => l.StartsWith ("open url: mailto:?subject="));
			Assert.Contains (Engine.Lines, l => l.StartsWith ("twitter: post \""));
			Assert.Contains (Engine.Lines, l => l.StartsWith ("facebook: post to wall \""));
		} finally {
			Facebook.reset ();
		}
	}
}
