/*
 * Drives the game through taps and simulated seconds to check its energy rules: the one free
 * refill at zero energy and the energy popup after it, the gem refill and its price, the gems
 * store when gems fall short, and energy earned by time away and by the countdown. Each test
 * starts the game with GameHost.Start and then checks scripts' static fields, PlayerPrefs and the
 * printed text lines.
 */
using System;
using UnityEngine;
using Xunit;

public class EnergyTests
{
	// The level list of the first lab, levels 1 to 9 open.
	static void OpenLevelList ()
	{
		// Opens levels 1 to 9 in the game's database and records 9 as the last unlocked level
		// before the lab is tapped, so level_9 can be entered.
		GameHost.Int ("UPDATE levelInfo SET status = 1 WHERE id <= 9");
		PlayerPrefs.SetInt ("last_unlocked_level", 9);
		Engine.Tap ("episod_1");
		Engine.RunSeconds (1);
	}

	[Fact]
	public void AtZeroEnergyALevelOffersTheFreeRefillOnceThenTheEnergyPopup ()
	{
		GameHost.Start ();
		OpenLevelList ();
		// With no energy, the first tap on a level offers the free refill instead of starting the
		// level, and the ReloadEnergy pref becomes "true" once it has been offered.
		s_mainCamera.energy = 0;
		Engine.Tap ("level_9");
		Engine.RunSeconds (1.5f);
		Assert.NotNull (GameHost.Script<k_ReloadFreeEnergyScript> ("ReloadFreeEnergy(Clone)"));
		Assert.Equal ("true", PlayerPrefs.GetString ("ReloadEnergy"));
		Engine.Tap ("btnReload");
		Engine.RunSeconds (1.5f);
		Assert.Null (GameObject.Find ("ReloadFreeEnergy(Clone)"));
		// The free refill gives 10 energy, which is also kept in PlayerPrefs and shown on the HUD.
		Assert.Equal (10, s_mainCamera.energy);
		Assert.Equal (10, PlayerPrefs.GetInt ("TotalEnergy"));
		Assert.Contains ("text menu/btn_energy/text_energy: 10", Engine.Lines);

		// The second time at zero, the free refill is not offered again. The energy popup opens
		// instead and remembers the level list as the screen to return to.
		s_mainCamera.energy = 0;
		Engine.Tap ("level_9");
		Engine.RunSeconds (1.5f);
		Assert.Null (GameObject.Find ("ReloadFreeEnergy(Clone)"));
		Assert.NotNull (GameHost.Script<s_energy_pop_up> ("energy_pop_up(Clone)"));
		Assert.Equal ("level_screen", s_energy_pop_up.lastScreen);
		// Closed, it gives the list back.
		Engine.Tap ("btnClose");
		Engine.RunSeconds (1.5f);
		Assert.Null (GameObject.Find ("energy_pop_up(Clone)"));
		Assert.Equal (0, s_menu_scroll.do_click);
		Assert.False (s_menu_scroll.pop_up_Flag);
	}

	[Fact]
	public void TheEnergyPopupOpensTheGemRefillWhichFillsUpForNineGems ()
	{
		GameHost.Start ();
		// Marks the free refill as already offered, as at the end of the first test, so btn_energy
		// leads to the energy popup.
		PlayerPrefs.SetString ("ReloadEnergy", "true");
		s_mainCamera.energy = 0;
		s_mainCamera.Gems = 20;
		Engine.Tap ("btn_energy");
		Engine.RunSeconds (1.5f);
		Engine.Tap ("btnRefill");
		Engine.RunSeconds (1);
		Assert.Null (GameObject.Find ("energy_pop_up(Clone)"));
		Engine.Tap ("btnReffil");
		Engine.RunSeconds (1.5f);
		Assert.Equal (10, s_mainCamera.energy);
		// 20 gems less the refill's price of 9 leaves 11, which is also saved as TotalGems.
		Assert.Equal (11f, s_mainCamera.Gems);
		Assert.Equal (11f, PlayerPrefs.GetFloat ("TotalGems"));
		Assert.Null (GameObject.Find ("WantMoreEnergy(Clone)"));
		// The confirmation: OK closes it and the map takes taps again.
		GameObject excellent = GameObject.Find ("ReloadFreeEnergy(Clone)");
		// The confirmation reuses the ReloadFreeEnergy(Clone) object, with k_ExcellentScript in
		// place of k_ReloadFreeEnergyScript.
		Assert.NotNull (excellent.GetComponent<k_ExcellentScript> ());
		Assert.Null (excellent.GetComponent<k_ReloadFreeEnergyScript> ());
		Assert.Contains ("text ReloadFreeEnergy(Clone)/title_text: Excellent!", Engine.Lines);
		Engine.Tap ("btnReload");
		Engine.RunSeconds (1.5f);
		Assert.Null (GameObject.Find ("ReloadFreeEnergy(Clone)"));
		Assert.False (s_menu_scroll.pop_up_Flag);
		Assert.Equal (0, s_menu_scroll.do_click);
	}

	[Fact]
	public void WithoutTheGemsTheRefillOpensTheGemsStore ()
	{
		GameHost.Start ();
		s_mainCamera.energy = 5;
		// 8 gems is under the price of 9, so the refill opens the gems store, and neither energy
		// nor gems change.
		s_mainCamera.Gems = 8;
		Engine.Tap ("btn_energy");
		Engine.RunSeconds (1.5f);
		Engine.Tap ("btnReffil");
		Engine.RunSeconds (2);
		Assert.Null (GameObject.Find ("WantMoreEnergy(Clone)"));
		Assert.NotNull (GameObject.Find ("gems_inApp(Clone)"));
		Assert.Equal ("MainScreen", ShopDetails_Weapon.last_Screen);
		Assert.Equal (5, s_mainCamera.energy);
		Assert.Equal (8f, s_mainCamera.Gems);
	}

	// The gem refill at a stored price of 12 with 8 gems: the gems store, where 25 gems are bought;
	// the congratulations opens.
	static void BuyGemsForTheRefill ()
	{
		PlayerPrefs.SetInt ("energyGems", 12);
		s_mainCamera.energy = 5;
		s_mainCamera.Gems = 8;
		Engine.Tap ("btnReffil");
		// Waits until the store's second pack shows 25 gems. RunUntil gives false if that has not
		// happened within its limit of 5.
		Assert.True (Engine.RunUntil (() => Engine.Lines.Exists (l => l.Contains ("btnGemsId_02/details_02: 25")), 5));
		GoogleIAB.arrangeNextPurchasePaid ();
		Engine.Tap ("btn_buy_02");
		Assert.True (Engine.RunUntil (() => GameObject.Find ("alertPopup(Clone)") != null, 5));
	}

	// Its OK then refills at the stored price, once, even when OK is tapped while the
	// congratulations is still being filled in and again just after.
	[Fact]
	public void AfterBuyingGemsOkRefillsOnceAtTheStoredPrice ()
	{
		GameHost.Start ();
		s_mainCamera.energy = 5;
		Engine.Tap ("btn_energy");
		Engine.RunSeconds (1.5f);
		BuyGemsForTheRefill ();
		Engine.Tap ("btn_ok");
		Engine.RunSeconds (0.5f);
		// A second OK must not charge again. 8 + 25 − 12 = 21 gems means exactly one refill,
		// charged at the stored price of 12.
		Engine.Tap ("btn_ok");
		Engine.RunSeconds (2);
		Assert.Null (GameObject.Find ("alertPopup(Clone)"));
		Assert.Equal (10, s_mainCamera.energy);
		Assert.Equal (21f, s_mainCamera.Gems);
	}

	// The same from the boost screen's energy button.
	[Fact]
	public void AfterBuyingGemsFromTheBoostScreenOkRefillsAtTheStoredPrice ()
	{
		GameHost.Start ();
		s_mainCamera.energy = 5;
		Engine.Tap ("episod_1");
		Engine.RunSeconds (1);
		Engine.Tap ("level_1");
		Engine.RunSeconds (1.5f);
		Engine.Tap ("menu/power_screen/buttons/btn_energy");
		Engine.RunSeconds (1.5f);
		BuyGemsForTheRefill ();
		Engine.RunSeconds (1);
		Engine.Tap ("btn_ok");
		Engine.RunSeconds (2);
		Assert.Equal (10, s_mainCamera.energy);
		Assert.Equal (21f, s_mainCamera.Gems);
	}

	[Fact]
	public void TimeAwayAndTheTimerAddEnergy ()
	{
		string data = GameHost.Start ();
		PlayerPrefs.SetInt ("TotalEnergy", 0);
		// Records the last visit as 1500 s ago, in DateTime.ToBinary form, with no stored energy.
		// Save makes the restart below read these values.
		PlayerPrefs.SetString ("LocalTime", DateTime.Now.AddSeconds (-1500).ToBinary ().ToString ());
		PlayerPrefs.Save ();
		GameHost.Start (data);
		// 1500 s is two periods of 720 s; the next one is 60 s under way.
		Assert.Equal (2, s_mainCamera.energy);
		// 1500 s is two periods of 720 s with 60 s over, which leaves 660 s. The range allows for
		// the time spent starting.
		Assert.InRange (s_mainCamera.StartTime, 650, 660);
		Assert.Contains (Engine.Lines, l => l.StartsWith ("text menu/btn_energy/text_energy_time: +1 in 10:5"));

		// The countdown's end adds one and starts it again.
		s_mainCamera.StartTime = 1;
		Engine.RunSeconds (1.5f);
		Assert.Equal (3, s_mainCamera.energy);
		Assert.Equal (3, PlayerPrefs.GetInt ("TotalEnergy"));
		// After the added unit, the countdown starts again at about 720 s.
		Assert.InRange (s_mainCamera.StartTime, 718, 720);
	}
}
