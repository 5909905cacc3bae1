using System.Linq;
using UnityEngine;
using Xunit;

// Facebook jobs (h_FBLoadData on menu, fbModule on the camera) against the stand-in's data:
// player 100001, friends Alex 23, Jordan 14, Morgan 14, Riley 31, Casey 3, Taylor (no score).
public class FacebookTests
{
	/// <summary>
	/// A null data starts a new game. The returned string is what later GameHost.Start calls take
	/// to start again on the same saved state. Facebook.reset runs after the start and before any
	/// tap.
	/// </summary>
	static string StartFresh (string data = null)
	{
		data = GameHost.Start (data);
		Facebook.reset ();
		return data;
	}

	// Settings' btn_fb opens the login page; btnFbLogin logs in and the page closes.
	static void LoginFromSettings ()
	{
		Engine.Tap ("btn_settings");
		Engine.RunSeconds (1);
		Engine.Tap ("btn_fb");
		Engine.RunSeconds (1);
		Assert.NotNull (GameObject.Find ("FB_LoginPage"));
		Engine.Tap ("btnFbLogin");
		// The RunUntil result is asserted, so a login that never closes the page within 12 seconds
		// fails here rather than at a later check.
		Assert.True (Engine.RunUntil (() => GameObject.Find ("FB_LoginPage") == null, 12));
		Assert.True (fbModule.userLoggedIn ());
	}

	static void LoginAndCloseSettings ()
	{
		LoginFromSettings ();
		Engine.Tap ("CloseBtn");
		Engine.RunSeconds (1.5f);
	}

	/// <summary>
	/// Counts every "facebook: dialog &lt;type&gt;" line in Engine.Lines. If the count stays the
	/// same after another tap, that tap opened no dialog of this type.
	/// </summary>
	static int Dialogs (string type)
	{
		return Engine.Lines.Count (l => l.StartsWith ("facebook: dialog " + type));
	}

	[Fact]
	public void LoginFromSettingsPaysTheFirstLoginRewardOnce ()
	{
		StartFresh ();
		LoginFromSettings ();
		// Starting from zero, the first login pays 50 coins and 2 gems. FBLoginSucFirst at 2 and
		// the stored id 100001 record that the reward has been paid.
		Assert.Equal (50f, PlayerPrefs.GetFloat ("TotalCoins"));
		Assert.Equal (2f, PlayerPrefs.GetFloat ("TotalGems"));
		Assert.Equal (2, PlayerPrefs.GetInt ("FBLoginSucFirst"));
		Assert.Equal ("100001", PlayerPrefs.GetString ("FBLoginId"));
		Assert.Contains ("text SettingScreen(Clone)/btn_fb/fb_text: Log Out", Engine.Lines);

		// Logout from settings, then a second login: no second reward.
		Engine.Tap ("btn_fb");
		Assert.False (fbModule.userLoggedIn ());
		Assert.Equal (0, PlayerPrefs.GetInt ("FbLoggedIn"));
		Engine.Tap ("btn_fb");
		Engine.RunSeconds (1);
		Engine.Tap ("btnFbLogin");
		Assert.True (Engine.RunUntil (() => GameObject.Find ("FB_LoginPage") == null, 12));
		Assert.True (fbModule.userLoggedIn ());
		// The totals are still 50 and 2, so the second login paid nothing.
		Assert.Equal (50f, PlayerPrefs.GetFloat ("TotalCoins"));
		Assert.Equal (2f, PlayerPrefs.GetFloat ("TotalGems"));
	}

	[Fact]
	public void ACancelledLoginShowsTheNoticeEachTime ()
	{
		StartFresh ();
		Engine.Tap ("btn_settings");
		Engine.RunSeconds (1);
		Engine.Tap ("btn_fb");
		Engine.RunSeconds (1);
		for (int i = 0; i < 2; i++) {
			// The cancel is arranged again before each attempt, so both passes of the loop go
			// through the failure path.
			FacebookAndroid.arrangeLoginCancel ();
			Engine.Tap ("btnFbLogin");
			Assert.True (Engine.RunUntil (() => GameObject.Find ("alertPopup(Clone)") != null, 5));
			Assert.NotNull (GameHost.Script<s_loginFailed> ("alertPopup(Clone)"));
			Engine.RunSeconds (0.5f);
			Engine.Tap ("btn_ok");
			Engine.RunSeconds (1.5f);
			Assert.Null (GameObject.Find ("alertPopup(Clone)"));
			// The flag reads false after each close, before the next attempt and after the last.
			Assert.False (h_FBLoadData.isLoginFailedCalled);
		}
		Assert.False (fbModule.userLoggedIn ());
		Assert.NotNull (GameObject.Find ("FB_LoginPage"));
		// A cancelled login pays no coins, and the login page stays open.
		Assert.Equal (0f, PlayerPrefs.GetFloat ("TotalCoins"));
	}

	[Fact]
	public void FriendsScoresAppearInTheLevelList ()
	{
		StartFresh ();
		LoginAndCloseSettings ();
		Engine.Tap ("episod_1");
		Engine.RunSeconds (2);
		string container = "menu/level_screen/level_select/level_container";
		// A friend at level 3 gives that level a friend container. Two friends at level 14 add the
		// dialog that lists them. Level 5 has no friend and gets no container.
		Assert.NotNull (GameObject.Find (container + "/level_3/FBLevelCon_3"));
		Assert.NotNull (GameObject.Find (container + "/level_14/FBLevelCon_14/FBLevelDialog_14"));
		Assert.Null (GameObject.Find (container + "/level_5/FBLevelCon_5"));

		// Two friends on level 14: the tap lists them.
		Engine.Tap ("FBLevelDialog_14");
		Engine.RunSeconds (3);
		Assert.Contains ("text FB_LevelList/FB_Banner/txtFB_Title: Friends At Level 14", Engine.Lines);
		Assert.Contains ("text FB_LevelList/LevelMoveContainer/FB_SendContainer_0/txtFB_FR_Name: Jordan Lee", Engine.Lines);
		Assert.Contains ("text FB_LevelList/LevelMoveContainer/FB_SendContainer_1/txtFB_FR_Name: Morgan Diaz", Engine.Lines);
		// Rows are named FB_SendContainer_<index> from 0, so a missing index 2 shows the list
		// holds exactly two rows.
		Assert.Null (GameObject.Find ("FB_LevelList/LevelMoveContainer/FB_SendContainer_2"));
	}

	[Fact]
	public void FriendsAreOrderedByLevelAndTheListScrollsToItsLowestRow ()
	{
		StartFresh ();
		LoginAndCloseSettings ();
		// As numbers: 3 before 14 before 23.
		Assert.Equal (fbModule.data.Select (f => f.level).OrderBy (l => l), fbModule.data.Select (f => f.level));
		Engine.Tap ("FBLabDialog_2");
		Engine.RunSeconds (3);
		Engine.Tap ("btn_FB_FR_List");
		Engine.RunSeconds (3);
		// Five friends: four rows on the left, one on the right; a drag up lifts the left column.
		Engine.Drag (640, 100, 640, 700);
		Engine.RunSeconds (1);
		Assert.True (GameObject.Find ("FB_OverAllList/OverAllMoveContainer").transform.localPosition.y > 0);
	}

	[Fact]
	public void ARepeatedLabPassRequestKeepsTheOtherFriendsAcceptedPasses ()
	{
		StartFresh ();
		LoginFromSettings ();
		// Passes accepted earlier from Alex and Riley; Riley's request comes again at the next login.
		GameHost.Scalar ("INSERT INTO facebookReqData (meId, fbId, data) VALUES ('100001', '100002', 'ticket_accepted'), ('100001', '100007', 'ticket_accepted')");
		Engine.Tap ("btn_fb");
		Engine.Tap ("btn_fb");
		Engine.RunSeconds (1);
		Engine.Tap ("btnFbLogin");
		Assert.True (Engine.RunUntil (() => GameObject.Find ("FB_LoginPage") == null, 12));
		Engine.RunSeconds (2);
		Assert.Contains (Engine.Lines, l => l.StartsWith ("facebook: graph GET 500004?") && l.EndsWith ("&method=delete"));
		// Request 500004 is deleted through the graph, and exactly one accepted row for 100002
		// remains.
		Assert.Equal (1, GameHost.Int ("SELECT count(*) FROM facebookReqData WHERE fbId = '100002' AND data = 'ticket_accepted'"));
	}

	[Fact]
	public void SendingEnergyWritesALifeRowAndASecondSendWithinADayIsRefused ()
	{
		StartFresh ();
		LoginAndCloseSettings ();
		Engine.Tap ("episod_1");
		Engine.RunSeconds (2);
		Engine.Tap ("FBLevelDialog_14");
		Engine.RunSeconds (3);
		Engine.Tap ("FB_SendContainer_0");
		Engine.RunSeconds (1);
		Assert.Equal (1, Dialogs ("apprequests"));
		// Sending to the first row writes one "life" row from player 100001 to friend 100003.
		Assert.Equal (1, GameHost.Int ("SELECT count(*) FROM facebookReqData WHERE meId = '100001' AND fbId = '100003' AND data = 'life'"));
		// The request id of the dialog's answer is not taken as a friend.
		Assert.Equal (1, GameHost.Int ("SELECT count(*) FROM facebookReqData"));

		// The second tap on the same row opens nothing new. Closing and reopening the list then
		// checks that the refusal holds after the list is rebuilt.
		Engine.Tap ("FB_SendContainer_0");
		Engine.RunSeconds (1);
		Engine.Tap ("FB_Close");
		Engine.RunSeconds (2);
		// The list made again from the table: Jordan's row takes no tap.
		Engine.Tap ("FBLevelDialog_14");
		Engine.RunSeconds (3);
		Engine.Tap ("FB_SendContainer_0");
		Engine.RunSeconds (1);
		Assert.Equal (1, Dialogs ("apprequests"));
	}

	[Fact]
	public void LabMapShowsFriendsAheadAndAnInvitePaysOnce ()
	{
		StartFresh ();
		LoginAndCloseSettings ();
		// Alex (23) and Riley (31) are in the locked lab 2.
		Assert.Contains ("text menu/main_screen/main_design/episod_2/FB_Dialog/FBLabDialog_2/txt_FB_FR_List: 2", Engine.Lines);
		Engine.Tap ("FBLabDialog_2");
		Engine.RunSeconds (3);
		// Row 0 holds the level-31 friend, so this list runs from the highest level down, unlike
		// fbModule.data.
		Assert.Contains ("text FB_LabList/LabMoveContainer/FB_SendContainer_0/txtFB_FR_Level: 31", Engine.Lines);
		Assert.Contains ("text FB_LabList/LabMoveContainer/FB_SendContainer_1/txtFB_FR_Name: Alex", Engine.Lines);

		Engine.Tap ("btn_FB_InviteFri");
		Engine.RunSeconds (2);
		// The invite pays 50 coins and 2 gems on top of the login's 50 and 2. It writes one
		// "invite" row per friend, six in all.
		Assert.Equal (100f, PlayerPrefs.GetFloat ("TotalCoins"));
		Assert.Equal (4f, PlayerPrefs.GetFloat ("TotalGems"));
		Assert.Equal (6, GameHost.Int ("SELECT count(*) FROM facebookReqData WHERE data = 'invite'"));
		Engine.Tap ("btn_FB_InviteFri");
		Engine.RunSeconds (2);
		// The second invite still opens a dialog, which is the second in the count, but the totals
		// show it pays nothing.
		Assert.Equal (2, Dialogs ("apprequests"));
		Assert.Equal (100f, PlayerPrefs.GetFloat ("TotalCoins"));
		Assert.Equal (4f, PlayerPrefs.GetFloat ("TotalGems"));
	}

	[Fact]
	public void AfterABragEnergyRequestsAreRecordedAgain ()
	{
		StartFresh ();
		LoginAndCloseSettings ();
		Engine.Tap ("FBLabDialog_2");
		Engine.RunSeconds (3);
		Engine.Tap ("btn_FB_FR_List");
		Engine.RunSeconds (3);
		Assert.Contains ("text FB_OverAllList/FB_Banner/txtFB_Title: Friends Levels Completed", Engine.Lines);
		Engine.Tap ("btn_FB_Brag_FR");
		Engine.RunSeconds (1);
		// The brag opens one feed dialog. The energy send after it must still record a "life" row
		// for 100007.
		Assert.Equal (1, Dialogs ("feed"));
		Engine.Tap ("FB_SendContainer_0");
		Engine.RunSeconds (1);
		Assert.Equal (1, GameHost.Int ("SELECT count(*) FROM facebookReqData WHERE fbId = '100007' AND data = 'life'"));
	}

	[Fact]
	public void TheInboxAcceptsAnswersAndDeletesRequests ()
	{
		string data = StartFresh ();
		LoginAndCloseSettings ();
		// A later start, signed in from the saved session, fetches the requests before the player.
		GameHost.Start (data);
		// The main screen's mail button shows the four fetched requests before any tap.
		Assert.Contains ("text menu/main_screen/btn_fbmail/text_social_media: 4", Engine.Lines);
		// Energy is set to 5 so that the check below can expect exactly one more from the single
		// energy gift among the four messages.
		int energy = s_mainCamera.energy = 5;
		Engine.Tap ("btn_fbmail");
		Engine.RunSeconds (1);
		Assert.NotNull (GameHost.Script<s_FBMessage> ("FB_EmailList"));
		// Newest first: Riley's lab pass, Casey asks for a pass, Jordan asks for energy, Alex's energy.
		Engine.Tap ("FB_Msg_Accept_0");
		// Accepting the lab pass stores the sender's id under "tickets" straight away, with no
		// time run.
		Assert.Equal ("100007", PlayerPrefs.GetString ("tickets"));
		Engine.Tap ("FB_Msg_Accept_1");
		Engine.Tap ("FB_Msg_Accept_2");
		Engine.Tap ("FB_Msg_Accept_3");
		Engine.RunSeconds (1);
		Assert.Equal (energy + 1, PlayerPrefs.GetInt ("TotalEnergy"));
		// Accepting a request for a pass sends that friend an apprequests dialog carrying
		// ticket_accepted. Accepting a request for energy answers with life.
		Assert.Contains (Engine.Lines, l => l.StartsWith ("facebook: dialog apprequests {\"to\":\"100004\"") && l.Contains ("ticket_accepted|2"));
		Assert.Contains (Engine.Lines, l => l.StartsWith ("facebook: dialog apprequests {\"to\":\"100003\"") && l.Contains ("life|1"));
		Assert.Contains ("text FB_EmailList/txtFB_NoMsg: No New Messages.", Engine.Lines);
		Engine.Tap ("FB_Msg_Close");
		Engine.RunSeconds (1.5f);
		Assert.Null (GameObject.Find ("FB_EmailList"));
		// Once the inbox closes, the fetched requests list is empty.
		Assert.Empty (fbModule.appRequestsData);

		// The next start counts the accepted pass (s_touch_handler) and clears it.
		GameHost.Start (data);
		Assert.Equal (string.Empty, PlayerPrefs.GetString ("tickets", string.Empty));
	}

	[Fact]
	public void OfflineTapsShowTheConnectionError ()
	{
		StartFresh ();
		// On the login page: OK closes the error and the page.
		Engine.Tap ("btn_settings");
		Engine.RunSeconds (1);
		Engine.Tap ("btn_fb");
		Engine.RunSeconds (1);
		Engine.Offline = true;
		Engine.Tap ("btnFbLogin");
		Engine.RunSeconds (1);
		// The popup's FB_Name names the page it came from. OK closes both the popup and that page.
		Assert.Equal ("FB_LoginPage", GameHost.Script<s_FBconnectionPopup> ("FBConnectionError(Clone)").FB_Name);
		Engine.Tap ("btn_ok");
		Engine.RunSeconds (2);
		Assert.Null (GameObject.Find ("FBConnectionError(Clone)"));
		Assert.Null (GameObject.Find ("FB_LoginPage"));
		Engine.Offline = false;
		Engine.Tap ("btn_fb");
		Engine.RunSeconds (1);
		Engine.Tap ("btnFbLogin");
		Assert.True (Engine.RunUntil (() => GameObject.Find ("FB_LoginPage") == null, 12));
		Engine.Tap ("CloseBtn");
		Engine.RunSeconds (1.5f);

		// On a level's friends, with no Facebook dialog open.
		Engine.Tap ("episod_1");
		Engine.RunSeconds (2);
		Engine.Offline = true;
		Engine.Tap ("FBLevelDialog_14");
		Engine.RunSeconds (1);
		Assert.NotNull (GameHost.Script<s_FBconnectionPopup> ("FBConnectionError(Clone)"));
		// The \n in the expected text stands for the line break in the message, written the way
		// Commit prints breaks.
		Assert.Contains ("text FBConnectionError(Clone)/message_text: There Is A Problem Connecting\\n To The Internet.", Engine.Lines);
		Engine.Tap ("btn_ok");
		Engine.RunSeconds (1.5f);
		Assert.Null (GameObject.Find ("FBConnectionError(Clone)"));

		// Back online, the same tap opens the list.
		Engine.Offline = false;
		Engine.Tap ("FBLevelDialog_14");
		Engine.RunSeconds (3);
		Assert.NotNull (GameObject.Find ("FB_LevelList"));
	}

	[Fact]
	public void AskingFriendsForEnergyFromTheEnergyPopup ()
	{
		StartFresh ();
		PlayerPrefs.SetString ("ReloadEnergy", "true");
		s_mainCamera.energy = 0;
		Engine.Tap ("btn_energy");
		Engine.RunSeconds (1.5f);
		// Not logged in: the login page first; a first login from here refills the energy.
		Engine.Tap ("btnAskFriends");
		Engine.RunSeconds (1);
		Engine.Tap ("btnFbLogin");
		Assert.True (Engine.RunUntil (() => GameObject.Find ("FB_LoginPage") == null, 12));
		Assert.Equal (s_mainCamera.FullEnergy, PlayerPrefs.GetInt ("TotalEnergy"));
		Engine.Tap ("btnAskFriends");
		Engine.RunSeconds (2);
		Assert.Contains (Engine.Lines, l => l.StartsWith ("facebook: dialog apprequests") && l.Contains ("ask_life|"));
		// Asking for energy writes one ask_life row per friend, six in all, and the energy popup
		// stays open.
		Assert.Equal (6, GameHost.Int ("SELECT count(*) FROM facebookReqData WHERE data = 'ask_life'"));
		Assert.NotNull (GameObject.Find ("energy_pop_up(Clone)"));
	}

	[Fact]
	public void TheLabPassPopupAsksFriendsForTickets ()
	{
		string data = StartFresh ();
		PlayerPrefs.SetInt ("episod_2_status", 1);
		PlayerPrefs.SetInt ("last_level_reached", 40);
		PlayerPrefs.Save ();
		GameHost.Start (data);
		LoginAndCloseSettings ();
		Engine.Tap ("episod_3");
		Engine.RunSeconds (1.5f);
		Assert.Contains ("text labPass_pop_up(Clone)/btn_ask/btn_text: Ask Friends", Engine.Lines);
		Engine.Tap ("btn_ask");
		Engine.RunSeconds (2);
		// The request carries ticket_requested with the lab number 3.
		Assert.Contains (Engine.Lines, l => l.StartsWith ("facebook: dialog apprequests") && l.Contains ("ticket_requested|3"));
		// Ticket requests are not kept in the cool-down table; the popup takes taps again.
		Assert.Equal (0, GameHost.Int ("SELECT count(*) FROM facebookReqData"));
		Assert.NotNull (GameObject.Find ("labPass_pop_up(Clone)"));
	}

	[Fact]
	public void TheResultScreenPostsTheHighScoreAndTheBoostScreenShowsTheTopThree ()
	{
		StartFresh ();
		LoginAndCloseSettings ();
		Engine.Tap ("episod_1");
		Engine.RunSeconds (1);
		Engine.Tap ("level_1");
		Engine.RunSeconds (1);
		// The ranking's slot 0 holds the highest level (31) and slot 2 the third (14), from levels
		// 31, 23, 14, 14 and 3.
		Assert.Contains ("text menu/power_screen/facebook_panel/FB_FR_Ranking/fb_imagesContainer_0/fb_user_text: Riley", Engine.Lines);
		Assert.Contains ("text menu/power_screen/facebook_panel/FB_FR_Ranking/fb_imagesContainer_2/fb_level_no: 14", Engine.Lines);
		Engine.Tap ("btn_play");
		Engine.RunSeconds (3);
		Engine.Tap ("0_energy_popup(Clone)0");
		Engine.RunSeconds (1);
		GameHost.ShootAtTheMine ();
		Engine.RunSeconds (2);
		Engine.Tap ("FB_Share_Score");
		Engine.RunSeconds (2);
		// Sharing from the result screen posts to the wall, then shows the success notice.
		Assert.Contains (Engine.Lines, l => l.StartsWith ("facebook: post to wall \"I Just Beat Level 1 With New High Score"));
		Assert.Contains ("text goal_notIntroduced(Clone)/goal_text: Successfully Posted On Facebook.", Engine.Lines);
	}

	[Fact]
	public void TheThirdLoggedInSessionAsksForPublishPermission ()
	{
		string data = StartFresh ();
		LoginAndCloseSettings ();
		// A first login records HavePermission as 1.
		Assert.Equal (1, PlayerPrefs.GetInt ("HavePermission"));
		for (int i = 1; i <= 3; i++) {
			// Back asks the game to quit, which sets QuitRequested. Each quit raises
			// authorize_session by one, and each restart keeps the login.
			Engine.Back ();
			Assert.True (Engine.QuitRequested);
			Assert.Equal (i, PlayerPrefs.GetInt ("authorize_session"));
			GameHost.Start (data);
			Assert.True (fbModule.userLoggedIn ());
		}
		Engine.RunSeconds (1);
		// Only after the third counted session does the permission popup appear. Its yes button
		// asks to reauthorize with publish_actions and closes the popup.
		Assert.NotNull (GameHost.Script<s_authorize_popup> ("authorizePopUp(Clone)"));
		Engine.Tap ("btn_yes");
		Engine.RunSeconds (1.5f);
		Assert.Contains ("facebook: reauthorize (publish_actions)", Engine.Lines);
		Assert.Null (GameObject.Find ("authorizePopUp(Clone)"));
	}
}
