/*
 * Tests of starting the game: a first start fills the level table and opens the map, and a second
 * start on the same data keeps the database and prefs. The map shows its rate button again when it
 * is re-enabled, and Back on the map asks to quit.
 */
using UnityEngine;
using Xunit;

public class StartTests
{
	[Fact]
	public void FirstStartInstallsTheDatabaseAndOpensTheMap ()
	{
		string data = GameHost.Start ();
		// The table holds 140 levels, and only the first one is open.
		Assert.Equal (140, GameHost.Int ("SELECT count(*) FROM levelInfo"));
		Assert.Equal (1, GameHost.Int ("SELECT count(*) FROM levelInfo WHERE status = 1"));
		Assert.Equal (1, GameHost.Int ("SELECT status FROM levelInfo WHERE id = 1"));
		Assert.True (GameHost.Script<s_menu> ("menu/main_screen").enabled);
		Assert.True (GameHost.Script<s_menu_scroll> ("menu/main_screen/main_design").enabled);
		Assert.Null (GameObject.Find ("splash"));
		Assert.Contains ("googleiab: init", Engine.Lines);
		// Unity logs "has no receiver" when a SendMessage finds no method to call, so no start
		// message may go unanswered.
		Assert.DoesNotContain (Engine.Lines, l => l.Contains ("has no receiver"));
		Assert.Equal (1, PlayerPrefs.GetInt ("BloodStatus"));

		// A second start keeps the installed database and the PlayerPrefs.
		GameHost.Int ("UPDATE levelInfo SET status = 1 WHERE id = 2");
		PlayerPrefs.SetInt ("marker", 7);
		PlayerPrefs.Save ();
		GameHost.Start (data);
		Assert.Equal (1, GameHost.Int ("SELECT status FROM levelInfo WHERE id = 2"));
		Assert.Equal (7, PlayerPrefs.GetInt ("marker"));
	}

	// The map, shown again, shows its hidden rate button to a player who has not rated the game.
	[Fact]
	public void TheMapShowsAHiddenRateButtonToAPlayerWhoHasNotRated ()
	{
		GameHost.Start ();
		GameObject rate = Engine.Find ("menu/main_screen/btn_rateMain");
		rate.SetActive (false);
		s_menu map = GameHost.Script<s_menu> ("menu/main_screen");
		map.enabled = false;
		// Turning the script off and on runs OnDisable and then OnEnable, and OnEnable is what
		// shows the button.
		map.enabled = true;
		Assert.True (rate.activeSelf);
	}

	[Fact]
	public void BackOnTheMapQuits ()
	{
		GameHost.Start ();
		Engine.Back ();
		Assert.True (Engine.QuitRequested);
	}
}
