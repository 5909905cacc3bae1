/*
 * Drives the map's lab buttons and the level list with taps, drags and back presses. It checks
 * which screens are active, which slots show as locked and which level id a pick sets. State is
 * arranged by writing levelInfo rows and PlayerPrefs after the start and before a lab is opened.
 */
using UnityEngine;
using Xunit;

public class LevelListTests
{
	/// <summary>
	/// The parent path of the list's slots; each slot's sprite sits under level_N/bg.
	/// </summary>
	const string Container = "menu/level_screen/level_select/level_container";

	static bool Locked (int slot)
	{
		// A slot counts as locked when its background sprite id is 2. Slot numbers are positions
		// in the list, 1 to 20, not level ids: in lab 2, slot 1 is level 21.
		return GameHost.Script<tk2dSprite> (Container + "/level_" + slot + "/bg").spriteId == 2;
	}

	[Fact]
	public void OpenTheFirstLabAndPickItsFirstLevel ()
	{
		GameHost.Start ();
		Engine.Tap ("episod_1");
		Engine.RunSeconds (1);
		Assert.False (Engine.Find ("menu/main_screen").activeSelf);
		// The list's script is on while the list is open; picking a level turns it off again, as
		// checked at the end.
		Assert.True (GameHost.Script<s_level> ("menu/level_screen/level_select").enabled);
		Assert.False (Locked (1));
		for (int i = 2; i <= 20; i++)
			Assert.True (Locked (i), "level " + i);

		// A locked level only shows the notice; OK closes it and the list takes taps again.
		Engine.Tap ("level_2");
		Engine.RunSeconds (1.5f);
		// The notice carries s_episod_locked, and no boost screen is made for the locked slot.
		Assert.NotNull (GameHost.Script<s_episod_locked> ("alertPopup(Clone)"));
		Assert.Null (Engine.Find ("menu/power_screen"));
		Engine.Tap ("btn_ok");
		Engine.RunSeconds (1.5f);
		Assert.Null (Engine.Find ("alertPopup(Clone)"));

		Engine.Tap ("level_1");
		Engine.RunSeconds (1.5f);
		Assert.Equal ("1", LevelEditor.EditLevel_ID);
		Assert.NotNull (GameHost.Script<s_levelPower> ("menu/power_screen"));
		Assert.Null (Engine.Find ("menu/power_screen").GetComponent<PoolObject> ());
		Assert.False (GameHost.Script<s_level> ("menu/level_screen/level_select").enabled);
		Assert.Contains ("text menu/power_screen/level_text: Level 1", Engine.Lines);
	}

	[Fact]
	public void TheListShowsTheOpenLevelsOfTheLabAndPicksByLab ()
	{
		GameHost.Start ();
		// Int runs the update through ExecuteScalar and the result is ignored. Levels 1 to 3 and
		// 21 are marked open in the database.
		GameHost.Int ("UPDATE levelInfo SET status = 1 WHERE id <= 3 OR id = 21");
		PlayerPrefs.SetInt ("last_unlocked_level", 3);
		// Marks lab 2 open so it can be entered later in this test.
		PlayerPrefs.SetInt ("episod_2_status", 1);
		Engine.Tap ("episod_1");
		Engine.RunSeconds (1);
		Assert.False (Locked (1) || Locked (2) || Locked (3));
		Assert.True (Locked (4));
		// The current level carries the pulsing marker.
		Assert.Equal (Container + "/level_3/active_level", Engine.PathOf (Engine.Find ("active_level")));

		// The page buttons slide the list to levels 11-20 and back.
		Engine.Tap ("btn_next_bottomRight");
		// Only the direction is checked: the container moves left past -10, then returns to x 0 to
		// three decimals.
		Assert.True (Engine.Find (Container).transform.position.x < -10);
		Engine.Tap ("btn_next_bottomLeft");
		Assert.Equal (0, Engine.Find (Container).transform.position.x, 3);

		// The second lab's first level is level 21.
		Engine.Tap ("btn_back_level");
		Engine.RunSeconds (1);
		Engine.Tap ("episod_2");
		Engine.RunSeconds (1);
		// Of lab 2's levels only 21 was marked open, so slot 1 is open, slot 2 is locked, and
		// picking slot 1 sets id 21.
		Assert.False (Locked (1));
		Assert.True (Locked (2));
		Engine.Tap ("level_1");
		Engine.RunSeconds (1.5f);
		Assert.Equal ("21", LevelEditor.EditLevel_ID);
	}

	[Fact]
	public void BackButtonAndBackKeyReturnToTheMap ()
	{
		GameHost.Start ();
		Engine.Tap ("episod_1");
		Engine.RunSeconds (1);
		Engine.Tap ("btn_back_level");
		Engine.RunSeconds (1);
		Assert.True (Engine.Find ("menu/main_screen").activeSelf);
		Assert.False (Engine.Find ("menu/level_screen").activeSelf);
		// Leaving the list turns the map's scroll script on again.
		Assert.True (GameHost.Script<s_menu_scroll> ("menu/main_screen/main_design").enabled);

		Engine.Tap ("episod_1");
		Engine.RunSeconds (1);
		// The hardware back key does what the back button does, without asking to quit.
		Engine.Back ();
		Engine.RunSeconds (1);
		Assert.True (Engine.Find ("menu/main_screen").activeSelf);
		Assert.False (Engine.Find ("menu/level_screen").activeSelf);
		Assert.False (Engine.QuitRequested);
	}

	[Fact]
	public void ALockedLabShowsTheNoticeAndTheMapTakesTapsAfterOk ()
	{
		GameHost.Start ();
		Engine.Tap ("episod_2");
		Engine.RunSeconds (1.5f);
		Assert.NotNull (GameHost.Script<s_episod_locked> ("alertPopup(Clone)"));
		Assert.Contains ("text alertPopup(Clone)/title_text: Lab Locked!", Engine.Lines);
		// The notice opens over the map, which stays active behind it.
		Assert.True (Engine.Find ("menu/main_screen").activeSelf);

		// Back closes the notice instead of quitting; the lab tap after it opens the list, which
		// shows the map takes taps again.
		Engine.Back ();
		Engine.RunSeconds (1.5f);
		Assert.Null (Engine.Find ("alertPopup(Clone)"));
		Assert.False (Engine.QuitRequested);
		Engine.Tap ("episod_1");
		Engine.RunSeconds (1);
		Assert.True (Engine.Find ("menu/level_screen").activeSelf);

		// At the end of lab 2 the next lab offers the lab pass instead.
		Engine.Tap ("btn_back_level");
		Engine.RunSeconds (1);
		// At 40, the last level of lab 2 (levels 21 to 40), the lab 3 tap brings up the lab pass
		// prefab and not the locked notice.
		PlayerPrefs.SetInt ("last_level_reached", 40);
		Engine.Tap ("episod_3");
		Engine.RunSeconds (1.5f);
		Assert.Contains ("instantiate prefab/labPass_pop_up", Engine.Lines);
		Assert.Null (Engine.Find ("alertPopup(Clone)"));
	}

	[Fact]
	public void SwipingThroughTheLabsCountsTheScrollGoal ()
	{
		GameHost.Start ();
		Transform map = Engine.Find ("menu/main_screen/main_design").transform;
		// A 600 px leftward drag moves the map one step, to x -7.1.
		Engine.Drag (900, 360, 300, 360);
		Engine.RunSeconds (0.5f);
		Assert.Equal (-7.1f, map.position.x, 3);
		// A move of 20 px or less is a tap, not a swipe.
		Engine.Drag (900, 360, 885, 360);
		// The 15 px drag leaves x where it was.
		Assert.Equal (-7.1f, map.position.x, 3);
		Engine.Drag (900, 360, 300, 360);
		Engine.Drag (900, 360, 300, 360);
		// Two more swipes still leave the scrollLab goal at 0.
		Assert.Equal (0, s_mainCamera.mlist_notCompletedGoals.Find (g => g.shortName == "scrollLab").currentValue);
		Engine.Drag (900, 360, 300, 360);
		Assert.Equal (-25.5f, map.position.x, 3);
		// The goal counts 1 only on the fourth swipe, with the map at -25.5; a rightward swipe
		// then brings it back to -19.3.
		Assert.Equal (1, s_mainCamera.mlist_notCompletedGoals.Find (g => g.shortName == "scrollLab").currentValue);
		Engine.Drag (300, 360, 900, 360);
		Assert.Equal (-19.3f, map.position.x, 3);
	}
}
