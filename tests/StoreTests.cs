using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using UnityEngine;
using Xunit;

// The coins and gems store (otherScreen/inapp, ShopDetails_Weapon), Google Play billing through
// GoogleIABEventListener, and the lab pass.
public class StoreTests
{
	const string coinsPage = "otherScreen/inapp/coins_inApp(Clone)/mainContainer/";

	static void OpenCoinsStore ()
	{
		Engine.Tap ("btn_coins");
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
		Assert.Equal (0f, PlayerPrefs.GetFloat ("TotalCoins"));

		// OK brings the store back, and the same item can be bought.
		Engine.Tap ("btn_ok");
		Engine.RunSeconds (1.5f);
		GoogleIAB.arrangeNextPurchasePaid ();
		Engine.Tap ("btn_buy_01");
		Engine.RunSeconds (1.5f);
		Assert.Equal (1000f, PlayerPrefs.GetFloat ("TotalCoins"));
		Assert.Equal (1, PlayerPrefs.GetInt ("DoneInapp"));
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
	public void TheGemsStoreBuysGems ()
	{
		GameHost.Start ();
		Engine.Tap ("btn_gems");
		Assert.True (Engine.RunUntil (() => GameObject.Find ("gems_inApp(Clone)") != null, 3));
		Engine.RunSeconds (2);
		GoogleIAB.arrangeNextPurchasePaid ();
		Engine.Tap ("btn_buy_02");
		Engine.RunSeconds (1.5f);
		Assert.Contains ("googleiab: purchase com.lannolin.zr.gems2", Engine.Lines);
		Assert.Equal (25f, PlayerPrefs.GetFloat ("TotalGems"));
		Assert.Equal (0f, PlayerPrefs.GetFloat ("TotalCoins"));
	}

	[Fact]
	public void TheStoreListComesFromTheStoreUrlWhenItAnswers ()
	{
		string list = File.ReadAllText (Path.Combine (Engine.ProjectRoot, "Resources", "InApp.xml")).Replace ("<TotalCount>1000</TotalCount>", "<TotalCount>1200</TotalCount>");
		int port;
		var probe = new TcpListener (IPAddress.Loopback, 0);
		probe.Start ();
		port = ((IPEndPoint)probe.LocalEndpoint).Port;
		probe.Stop ();
		var server = new HttpListener ();
		server.Prefixes.Add ("http://127.0.0.1:" + port + "/");
		server.Start ();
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
			GameHost.Script<ShopDetails_Weapon> ("otherScreen/inapp").InappURL = "http://127.0.0.1:" + port + "/inapp-android/script-app-inapps-xml.php";
			Engine.Tap ("btn_coins");
			Assert.True (Engine.RunUntil (() => Engine.Lines.Contains ("text " + coinsPage + "btnCoinsId_01/details_01: 1,200"), 5));
			Assert.Contains ("<TotalCount>1200</TotalCount>", File.ReadAllText (Path.Combine (Application.persistentDataPath, "MyData.xml")));
		} finally {
			server.Stop ();
		}
	}

	[Fact]
	public void TheLabPassBuysTheNextLab ()
	{
		GameHost.Start ();
		PlayerPrefs.SetInt ("last_level_reached", 40);
		PlayerPrefs.SetInt ("episod_2_status", 1);
		Engine.Tap ("episod_3");
		Assert.True (Engine.RunUntil (() => GameObject.Find ("labPass_pop_up(Clone)") != null, 2));
		Engine.RunSeconds (1);

		// Unpaid: the failure notice, then the lab pass again.
		Engine.Tap ("btn_buy");
		Engine.RunSeconds (1.5f);
		Assert.Contains ("googleiab: purchase com.lannolin.zr.lp1", Engine.Lines);
		Assert.Contains ("text alertPopup(Clone)/title_text: Purchase Failed!", Engine.Lines);
		Engine.Tap ("btn_ok");
		Assert.True (Engine.RunUntil (() => GameObject.Find ("labPass_pop_up(Clone)") != null, 2));
		Assert.Equal (0, PlayerPrefs.GetInt ("EpisodeInAppDone"));

		Engine.RunSeconds (1);
		GoogleIAB.arrangeNextPurchasePaid ();
		Engine.Tap ("btn_buy");
		Engine.RunSeconds (1.5f);
		Assert.Contains ("text alertPopup(Clone)/message_text: You Have successfully Purchased \\n Lab 3.", Engine.Lines);
		Engine.Tap ("btn_ok");
		Engine.RunSeconds (1);
		Assert.Equal (1, PlayerPrefs.GetInt ("EpisodeInAppDone"));
	}

	[Fact]
	public void CoinsFromTheNotEnoughNoteInPlayOpenTheCoinsStore ()
	{
		// s_notEnoughNote.cs:245-248 sent the gems store for coins.
		GameHost.Start ();
		GameObject note = (GameObject)UnityEngine.Object.Instantiate (Resources.Load ("prefab/alertPopup"));
		s_notEnoughNote script = note.AddComponent<s_notEnoughNote> ();
		script.unit = "Coins";
		script.location = "GamePlay";
		Engine.RunSeconds (0.5f);
		Engine.Tap ("btn_yes");
		Engine.RunSeconds (1.5f);
		Assert.Contains ("instantiate prefab/coins_inApp", Engine.Lines);
		Assert.DoesNotContain ("instantiate prefab/gems_inApp", Engine.Lines);
		Assert.Equal ("GamePlay Powers", PlayerPrefs.GetString ("coinIAPLocation"));
	}

	[Fact]
	public void ALabPassPurchaseWithoutAnswerGivesTheMapBackAfterFiveSeconds ()
	{
		// s_touch_handler.cs:1241 tested "EpisodInapp", a value nothing sets.
		GameHost.Start ();
		ShopDetails_Weapon.last_Screen = "EpisodInApp";
		PlayerPrefs.SetString ("GotInappResponce", "Clicked");
		s_menu_scroll.pop_up_Flag = true;
		Camera.main.SendMessage ("INappTimeOut");
		Engine.RunSeconds (5.1f);
		Assert.Equal ("inappTimeOut", PlayerPrefs.GetString ("GotInappResponce"));
		Assert.False (s_menu_scroll.pop_up_Flag);
	}
}
