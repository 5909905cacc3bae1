/*
 * Tests the zombie shop by tapping named buttons, advancing the game clock and matching the text
 * lines the engine logs. Each test first calls GameHost.Start, and OpenShop runs after it. The
 * cases cover the locked shop, the listed packs, a failed and then a paid purchase, and the
 * offline notice.
 */
using UnityEngine;
using Xunit;

// The zombie shop (prefab/zombie_shop, s_zombieShop) and its notice (s_closeZombieShop).
public class ZombieShopTests
{
	const string shop = "zombie_shop(Clone)/mainContainer/";

	static void OpenShop ()
	{
		PlayerPrefs.SetInt ("ZPReload", 1);
		Engine.Tap ("btn_shop_main");
		// The total line includes the current ZombiePack value, so this waits for the shop to show
		// the stored count and fails if that does not happen within the limit of 5.
		Assert.True (Engine.RunUntil (() => Engine.Lines.Contains ("text " + shop + "text_bg/total_text: Total : " + PlayerPrefs.GetInt ("ZombiePack")), 5));
	}

	[Fact]
	public void WithZPReload0TheShopIsLocked ()
	{
		GameHost.Start ();
		Engine.Tap ("btn_shop_main");
		Engine.RunSeconds (1);
		Assert.DoesNotContain ("instantiate prefab/zombie_shop", Engine.Lines);
		// With the shop locked, an alert replaces the prefab.
		Assert.Contains ("text alertPopup(Clone)/message_text: Please Beat Additional Levels\\nTo Unlock Zombie Pack.", Engine.Lines);
		Engine.Tap ("btn_ok");
		Engine.RunSeconds (1.5f);
		Assert.Null (GameObject.Find ("alertPopup(Clone)"));
		Assert.False (s_menu_scroll.pop_up_Flag);
	}

	[Fact]
	public void WithZPReload1TheShopListsThePacksOfInAppXml ()
	{
		GameHost.Start ();
		OpenShop ();
		Assert.Contains ("text " + shop + "btnCoinsId_01/details_01: 5\\n Zombies", Engine.Lines);
		Assert.Contains ("text " + shop + "btnCoinsId_04/coin_id_04: $7.99", Engine.Lines);
		Assert.False (Engine.Find ("otherScreen/inapp").activeSelf);

		// Close returns to the map.
		Engine.Tap ("btn_close");
		Engine.RunSeconds (1.5f);
		Assert.Null (GameObject.Find ("zombie_shop(Clone)"));
		Assert.False (s_menu_scroll.pop_up_Flag);
	}

	[Fact]
	public void AnUnpaidPackLeavesZombiePackAndAPaidOneAddsIt ()
	{
		GameHost.Start ();
		PlayerPrefs.SetInt ("ZombiePack", 3);
		OpenShop ();
		Engine.Tap ("btn_buy_02");
		Engine.RunSeconds (1.5f);
		Assert.Contains ("googleiab: purchase com.lannolin.zr.zp2", Engine.Lines);
		Assert.Contains ("text alertPopup(Clone)/title_text: Purchase Failed!", Engine.Lines);
		Assert.Null (GameObject.Find ("zombie_shop(Clone)"));
		Assert.Equal (3, PlayerPrefs.GetInt ("ZombiePack"));
		Engine.Tap ("btn_ok");
		Engine.RunSeconds (1.5f);
		Assert.False (ShopDetails_Weapon.purchaseFailed);

		// Clearing the log means the checks below only see lines from the paid purchase.
		Engine.Lines.Clear ();
		GoogleIAB.arrangeNextPurchasePaid ();
		OpenShop ();
		Engine.Tap ("btn_buy_02");
		Engine.RunSeconds (1.5f);
		// The pack starts at 3 and a paid zp2 adds 15, giving 18, which matches the success
		// message.
		Assert.Equal (18, PlayerPrefs.GetInt ("ZombiePack"));
		Assert.Contains ("googleiab: consume com.lannolin.zr.zp2", Engine.Lines);
		Assert.Contains ("text alertPopup(Clone)/message_text: You Have successfully Purchased\\n15 Zombies.", Engine.Lines);
	}

	[Fact]
	public void OfflineTheShopShowsTheConnectionNotice ()
	{
		// With true as the second argument, the shop button raises Connection Error instead of
		// opening the shop.
		GameHost.Start (null, true);
		PlayerPrefs.SetInt ("ZPReload", 1);
		Engine.Tap ("btn_shop_main");
		Engine.RunSeconds (1);
		Assert.DoesNotContain ("instantiate prefab/zombie_shop", Engine.Lines);
		Assert.Contains ("text alertPopup(Clone)/title_text: Connection Error!", Engine.Lines);
		Engine.Back ();
		Engine.RunSeconds (1.5f);
		Assert.Null (GameObject.Find ("alertPopup(Clone)"));
	}
}
