/*
 * Tests of the coins store. btn_coins fills the store from InApp.xml or from a list fetched at
 * InappURL, and the page texts are checked through the Engine.Lines log. A purchase fails unless
 * GoogleIAB.arrangeNextPurchasePaid was called first. A paid purchase adds the coins, stores
 * DoneInapp and logs a consume. Offline, the store shows a connection notice instead of the coins
 * page. One test serves a changed list from a local HttpListener to show that a fetched list is
 * used and saved.
 */
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using UnityEngine;
using Xunit;

// The coins and gems store (otherScreen/inapp, ShopDetails_Weapon) and Google Play billing through
// GoogleIABEventListener.
public class StoreTests
{
	/// <summary>
	/// This is the common path prefix of every text line on the coins page.
	/// </summary>
	const string coinsPage = "otherScreen/inapp/coins_inApp(Clone)/mainContainer/";

	static void OpenCoinsStore ()
	{
		Engine.Tap ("btn_coins");
		// The wait is for the last item's details text, so all earlier items are drawn by the time
		// it returns.
		Assert.True (Engine.RunUntil (() => Engine.Lines.Contains ("text " + coinsPage + "btnCoinsId_06/details_06: 100,000"), 5));
	}

	[Fact]
	public void BtnCoinsOpensTheStoreWithTheItemsOfInAppXml ()
	{
		GameHost.Start ();
		OpenCoinsStore ();
		Assert.Contains ("instantiate prefab/coins_inApp", Engine.Lines);
		Assert.Contains ("text " + coinsPage + "btnCoinsId_01/coin_id_01: $0.99", Engine.Lines);
		Assert.Contains ("text " + coinsPage + "btnCoinsId_03/promo_text_03: Most\\nPopular", Engine.Lines);

		// Back returns to the map.
		Engine.Tap ("btn_back");
		Engine.RunSeconds (1.5f);
		Assert.False (Engine.Find ("otherScreen/inapp").activeSelf);
		// The flag is cleared, so the map takes input again.
		Assert.False (s_menu_scroll.pop_up_Flag);
	}

	[Fact]
	public void AnUnpaidPurchaseFailsAndAPaidOneAddsTheCoins ()
	{
		GameHost.Start ();
		OpenCoinsStore ();
		Engine.Tap ("btn_buy_01");
		Engine.RunSeconds (1.5f);
		Assert.Contains ("googleiab: purchase com.lannolin.zr.coins1", Engine.Lines);
		Assert.Contains ("text alertPopup(Clone)/title_text: Purchase Failed!", Engine.Lines);
		// The failed purchase adds no coins.
		Assert.Equal (0f, PlayerPrefs.GetFloat ("TotalCoins"));

		// OK brings the store back, and the same item can be bought.
		Engine.Tap ("btn_ok");
		Engine.RunSeconds (1.5f);
		// Only the next purchase is paid, so the first tap above failed.
		GoogleIAB.arrangeNextPurchasePaid ();
		Engine.Tap ("btn_buy_01");
		Engine.RunSeconds (1.5f);
		Assert.Equal (1000f, PlayerPrefs.GetFloat ("TotalCoins"));
		Assert.Equal (1, PlayerPrefs.GetInt ("DoneInapp"));
		// A paid item is consumed, so the same product can be bought again.
		Assert.Contains ("googleiab: consume com.lannolin.zr.coins1", Engine.Lines);
		Assert.Contains ("text alertPopup(Clone)/message_text: You Have successfully Purchased\\n1,000 Coins.", Engine.Lines);
		Assert.Contains ("text menu/buttons/btn_coins/text_coins: 1,000", Engine.Lines);

		// OK on the congratulations returns to the map with the store closed.
		Engine.Tap ("btn_ok");
		Engine.RunSeconds (1.5f);
		Assert.False (Engine.Find ("otherScreen/inapp").activeSelf);
		Assert.Null (GameObject.Find ("alertPopup(Clone)"));
	}

	[Fact]
	public void OfflineTheStoreShowsTheConnectionNotice ()
	{
		// There is no saved data and the game runs offline.
		GameHost.Start (null, true);
		Engine.Tap ("btn_coins");
		Engine.RunSeconds (1.5f);
		Assert.Contains ("text alertPopup(Clone)/title_text: Connection Error!", Engine.Lines);
		Assert.DoesNotContain ("instantiate prefab/coins_inApp", Engine.Lines);
		Engine.Tap ("btn_ok");
		Engine.RunSeconds (1.5f);
		Assert.Null (GameObject.Find ("alertPopup(Clone)"));
		Assert.False (s_menu_scroll.pop_up_Flag);
	}

	[Fact]
	public void TheStoreListComesFromTheStoreUrlWhenItAnswers ()
	{
		// The count changes from 1000 to 1200, so seeing 1,200 on the page proves that the served
		// list was used, not the bundled one.
		string list = File.ReadAllText (Path.Combine (Engine.ProjectRoot, "Resources", "InApp.xml")).Replace ("<TotalCount>1000</TotalCount>", "<TotalCount>1200</TotalCount>");
		int port;
		// Binding to port 0 lets the system choose a free port; the probe is stopped so that
		// HttpListener can take that port.
		var probe = new TcpListener (IPAddress.Loopback, 0);
		probe.Start ();
		port = ((IPEndPoint)probe.LocalEndpoint).Port;
		probe.Stop ();
		var server = new HttpListener ();
		server.Prefixes.Add ("http://127.0.0.1:" + port + "/");
		server.Start ();
		// Every request gets the same body. GetContext throws once the listener stops, and the
		// empty catch ends the thread quietly.
		var serving = new Thread (() => {
			try {
				while (true) {
					HttpListenerContext c = server.GetContext ();
					byte[] body = Encoding.UTF8.GetBytes (list);
					c.Response.OutputStream.Write (body, 0, body.Length);
					c.Response.Close ();
				}
			} catch (Exception) {
			}
		}) { IsBackground = true };
		serving.Start ();
		try {
			GameHost.Start ();
			// The server ignores the path and answers any request with the list.
			GameHost.Script<ShopDetails_Weapon> ("otherScreen/inapp").InappURL = "http://127.0.0.1:" + port + "/inapp-android/script-app-inapps-xml.php";
			Engine.Tap ("btn_coins");
			Assert.True (Engine.RunUntil (() => Engine.Lines.Contains ("text " + coinsPage + "btnCoinsId_01/details_01: 1,200"), 5));
			// The fetched list is also written to MyData.xml.
			Assert.Contains ("<TotalCount>1200</TotalCount>", File.ReadAllText (Path.Combine (Application.persistentDataPath, "MyData.xml")));
		} finally {
			// Stopping the listener also ends the serving thread through its catch.
			server.Stop ();
		}
	}
}
