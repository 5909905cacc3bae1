using System;
using UnityEngine;
using Xunit;

public class SpinTests
{
	static bool RewardShown ()
	{
		return GameObject.Find ("dailySpinReward(Clone)") != null;
	}

	static string Spins ()
	{
		return Engine.Lines.FindLast (l => l.StartsWith ("text DailySpin_Root(Clone)/Other/Spin/txt_AvailableSpin: "));
	}

	// A second start with these spin prefs, the wheel left open if the map opens it.
	static void Restart (int totalSpin, int spinUsed, double secondsSinceSpin, bool offline = false)
	{
		string data = GameHost.Start ();
		PlayerPrefs.SetInt ("totalSpin", totalSpin);
		PlayerPrefs.SetInt ("spinUsed", spinUsed);
		PlayerPrefs.SetString ("DailySpinTime", ((long)((DateTime.UtcNow - new DateTime (1970, 1, 1)).TotalSeconds - secondsSinceSpin)).ToString ());
		PlayerPrefs.Save ();
		GameHost.Start (data, offline, true);
	}

	[Fact]
	public void AFirstStartOpensTheWheelAndSpinGrantsTheDrawnPrize ()
	{
		GameHost.Start (keepWheel: true, seed: 1);
		Assert.Equal ("text DailySpin_Root(Clone)/Other/Spin/txt_AvailableSpin: 1 Spin", Spins ());
		s_mainCamera.energy = 5;
		float coins = s_mainCamera.Coins, gems = s_mainCamera.Gems;

		Engine.Tap ("Spin");
		Assert.True (Engine.RunUntil (RewardShown, 40));
		string prize = DailySpinHandler.CurrentObject;
		Assert.Equal (coins + (prize == "Power_2" ? 50 : 0), s_mainCamera.Coins);
		Assert.Equal (gems + (prize == "Power_1" ? 2 : 0), s_mainCamera.Gems);
		Assert.Equal (prize == "Power_3" ? 7 : 5, s_mainCamera.energy);
		Assert.Equal (0, PlayerPrefs.GetInt ("totalSpin", 1));
		Assert.Equal (1, PlayerPrefs.GetInt ("spinUsed"));
		Assert.NotEqual ("", PlayerPrefs.GetString ("DailySpinTime"));

		// OK gives the wheel back: no spin left, the offer of bought ones, the free one's countdown.
		Engine.Tap ("btn_ok");
		Engine.RunSeconds (1.5f);
		Assert.False (RewardShown ());
		Assert.True (GameHost.Script<DailySpinHandler> ("DailySpin_Root(Clone)").enabled);
		Assert.Equal ("text DailySpin_Root(Clone)/Other/Spin/txt_AvailableSpin: 0 Spin", Spins ());
		Assert.Contains ("text 0_energy_popup(Clone)0/sprite/message_text: 2 Spins For 10 Gems", Engine.Lines);
		// A day from the spin, to the second of the clock the stand-in's now() reads.
		Assert.Contains (Engine.Lines, l => System.Text.RegularExpressions.Regex.IsMatch (l, @"^text DailySpin_Root\(Clone\)/Btn_timer/timer_text: \+1 in (23:59:\d\d|24:00:00)$"));
	}

	[Fact]
	public void BuyGivesTwoSpinsForTenGems ()
	{
		GameHost.Start (keepWheel: true);
		s_mainCamera.Gems = 12;
		Engine.Tap ("Btn_Buy");
		Engine.RunSeconds (1.5f);
		Assert.Equal (2f, s_mainCamera.Gems);
		Assert.Equal (3, PlayerPrefs.GetInt ("totalSpin"));
		Assert.Contains ("text dailySpinReward(Clone)/message_text: You Have Successfully Purchased\\n2 Spins.", Engine.Lines);
		Engine.Tap ("btn_ok");
		Engine.RunSeconds (1.5f);
		Assert.Null (GameObject.Find ("dailySpinReward(Clone)"));
		Assert.Equal ("text DailySpin_Root(Clone)/Other/Spin/txt_AvailableSpin: 3 Spins", Spins ());
	}

	[Fact]
	public void BuyWithoutTheGemsOpensTheGemsStoreAndTakesNothing ()
	{
		GameHost.Start (keepWheel: true);
		s_mainCamera.Gems = 9;
		Engine.Tap ("Btn_Buy");
		Engine.RunSeconds (2);
		Assert.Null (GameObject.Find ("DailySpin_Root(Clone)"));
		Assert.NotNull (GameObject.Find ("gems_inApp(Clone)"));
		Assert.Equal ("dailySpin", ShopDetails_Weapon.last_Screen);
		Assert.Equal (9f, s_mainCamera.Gems);
		Assert.Equal (1, PlayerPrefs.GetInt ("totalSpin", 1));
	}

	[Fact]
	public void TheFreeSpinComesADayAfterTheLastOne ()
	{
		// A day and more: the map opens the wheel and the server time adds the spin.
		Restart (0, 1, 86500);
		Engine.RunSeconds (0.5f);
		Assert.Equal (1, PlayerPrefs.GetInt ("totalSpin"));
		Assert.Equal (0, PlayerPrefs.GetInt ("spinUsed"));
		Assert.Equal ("text DailySpin_Root(Clone)/Other/Spin/txt_AvailableSpin: 1 Spin", Spins ());

		// Less than a day, or offline (no server time): no spin, no wheel.
		Restart (0, 1, 86000);
		Assert.Null (GameObject.Find ("DailySpin_Root(Clone)"));
		Assert.Equal (0, PlayerPrefs.GetInt ("totalSpin"));
		Restart (0, 1, 86500, true);
		Assert.Null (GameObject.Find ("DailySpin_Root(Clone)"));
	}

	// A spin made offline, the wheel back from the gems store with no server time: the day is
	// counted from the spin, so the next start has no free spin waiting.
	[Fact]
	public void ASpinWithoutTheServerTimeStartsTheDayAtTheSpin ()
	{
		string data = GameHost.Start (keepWheel: true);
		s_mainCamera.Gems = 0;
		Engine.Tap ("Btn_Buy");
		Engine.RunSeconds (2);
		Engine.Offline = true;
		Engine.Tap ("btn_back");
		Engine.RunSeconds (1.5f);
		Engine.Tap ("Spin");
		Assert.True (Engine.RunUntil (RewardShown, 40));
		Assert.Equal (1, PlayerPrefs.GetInt ("spinUsed"));
		PlayerPrefs.Save ();

		GameHost.Start (data, false, true);
		Assert.Null (GameObject.Find ("DailySpin_Root(Clone)"));
		Assert.Equal (0, PlayerPrefs.GetInt ("totalSpin"));
	}

	[Fact]
	public void EachSwipeOrTapSpendsOneSpinAndTheWheelStopsEachTime ()
	{
		Restart (3, 0, 0);
		// A swipe that ends off the wheel spins nothing, and leaves the Spin button working.
		Engine.Drag (640, 600, 640, 100);
		Assert.Equal (3, PlayerPrefs.GetInt ("totalSpin"));
		Engine.Tap ("Spin");
		Engine.RunSeconds (0.6f);
		Assert.Equal (2, PlayerPrefs.GetInt ("totalSpin"));
		Assert.True (Engine.RunUntil (RewardShown, 40));
		Engine.Tap ("btn_ok");
		Engine.RunSeconds (1.5f);

		// A downward swipe on the wheel spins it; a second one while it turns spends nothing, and
		// the wheel stops on the prize again.
		Engine.Swipe (640, 600, 640, 100, "SpinWheel");
		Engine.Swipe (640, 600, 640, 100, "SpinWheel");
		Assert.Equal (1, PlayerPrefs.GetInt ("totalSpin"));
		Assert.True (Engine.RunUntil (RewardShown, 40));
	}

	// The slow creep that brings the wheel onto the prize starts afresh on each spin, so ten
	// spins in a row each stop on theirs.
	[Fact]
	public void TenSpinsInARowEachStopOnThePrize ()
	{
		Restart (10, 0, 0);
		for (int left = 9; left >= 0; left--) {
			Engine.Tap ("Spin");
			Assert.True (Engine.RunUntil (RewardShown, 40));
			Assert.Equal (left, PlayerPrefs.GetInt ("totalSpin"));
			Engine.Tap ("btn_ok");
			Engine.RunSeconds (1.5f);
		}
	}
}
