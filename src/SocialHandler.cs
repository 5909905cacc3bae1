/*
 * Sets up the game's Android social, ad, analytics, billing and game-services plugins, then
 * handles sharing to Facebook, Twitter and mail. startInit starts every plugin, and only when a
 * network is reachable does it cache interstitials and query the store for a fixed product list.
 * The _MainMenu methods load the share text into SocialShareContent or SocialShareContent_Twitter
 * and then call the generic sender, so the senders rely on that field being set first. Without a
 * session the senders start a login, and the login-completed handlers re-run the post. Ad events
 * are logged through FLURRYHALPER.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class SocialHandler : MonoBehaviour
{
	/// <summary>
	/// Set to 0 when a main-menu post starts and again when a Facebook post completes.
	/// </summary>
	private int FacebookPostLocation;
	private int TwitterPostLocation;
	
	/// <summary>
	/// Body for Facebook posts and the mail body. If no _MainMenu method sets it first, the post or
	/// mail goes out with an empty body.
	/// </summary>
	private string SocialShareContent = string.Empty;
	/// <summary>
	/// Kept separate because the Twitter text carries its own short link, while Facebook gets the
	/// link as a separate argument.
	/// </summary>
	private string SocialShareContent_Twitter = string.Empty;
	private string loadString = string.Empty;
	private int counter;


	private void startInit() {
		FlurryAndroid.setContinueSessionMillis (15000);
        FlurryAndroid.onStartSession(KEY_CONTAINER.ANDROID_FLURRY_APIKEY,false,false,false);
		GoogleIAB.init("YOUR_GOOGLE_PLAY_PUBLIC_KEY");
        ChartboostAndroid.init(KEY_CONTAINER.ANDROID_CB_APPID,KEY_CONTAINER.ANDROID_CB_APPSIGNETURE,true);
		TwitterAndroid.init(KEY_CONTAINER.ANDROID_TWITTER_CONSUMERKEY,KEY_CONTAINER.ANDROID_TWITTER_CONSUMERSECRET);
        PlayGameServices.init(KEY_CONTAINER.ANDROID_GPGS_CLIENTID, true, true, true);
		// Ad caching and the inventory query are skipped while offline. The plugin init calls
		// above run either way.
		if(Application.internetReachability == NetworkReachability.ReachableViaCarrierDataNetwork || 
		   Application.internetReachability == NetworkReachability.ReachableViaLocalAreaNetwork) {
			try {
				// Interstitials are cached only while "DoneInapp" is 0 (default when unset), so
				// setting it to any other value stops launch and level-complete ads.
				if(PlayerPrefs.GetInt("DoneInapp",0) == 0) {
					ChartboostAndroid.cacheInterstitial("ZR_AppLaunch");
					ChartboostAndroid.cacheInterstitial("ZR_Levelcomplete");
				}
				
				string[] skus = new string[] {
				"com.lannolin.zr.coins1", "com.lannolin.zr.coins2", "com.lannolin.zr.coins3", "com.lannolin.zr.coins4", 
				"com.lannolin.zr.coins5", "com.lannolin.zr.coins6", "com.lannolin.zr.gems1", "com.lannolin.zr.gems2",
				"com.lannolin.zr.gems3", "com.lannolin.zr.gems4", "com.lannolin.zr.gems5", "com.lannolin.zr.gems6", "com.lannolin.zr.zp1",
				"com.lannolin.zr.zp2", "com.lannolin.zr.zp3", "com.lannolin.zr.zp4", "com.lannolin.zr.lp1"
				};
				// Sends every product identifier listed above to the billing plugin in a single
				// query.
				GoogleIAB.queryInventory(skus);
			}catch(UnityException)
			{
			}
		}
	}

	/// <summary>
	/// Callback passed to the Facebook post. On a null error it sends update_Data to the main
	/// camera's scripts, and on an error it does nothing else. The location reset runs in both
	/// cases.
	/// </summary>
	private void completionHandler( string error, object result ) {
		if( error != null ) {
		} else {
			Camera.main.SendMessage("update_Data");
		}
		FacebookPostLocation = 0;
	}
	
	/// <summary>
	/// Gives a one-time reward of 2 gems. The onTwitterPost pref flips from 0 to 1, so later
	/// successful tweets only reset TwitterPostLocation. The gem total is saved as a float pref,
	/// and the menu's Twitter button is destroyed.
	/// </summary>
	private void onTwiterPostSucceeded() {
		TwitterPostLocation = 0;
		if(PlayerPrefs.GetInt("onTwitterPost",0) == 0) {
			s_mainCamera.Gems += 2;
			PlayerPrefs.SetFloat("TotalGems",s_mainCamera.Gems);
			Camera.main.SendMessage("update_Data");
			PlayerPrefs.SetInt("onTwitterPost",1);
			Destroy(GameObject.Find("menu").transform.FindChild("main_screen").FindChild("btn_tw").gameObject);
		}
	}
	
	/// <summary>
	/// Posts only when the session is valid; otherwise it starts a login, and
	/// FacebookLoginCompleted calls back in to retry. do_click is cleared on every path, offline
	/// included.
	/// </summary>
	private void PostMessageOnFacebook() {

		if(isInternetAvailable()) {
			if(FacebookAndroid.isSessionValid()) {
                 Facebook.instance.postMessageWithLinkAndLinkToImage(SocialShareContent , "https://play.google.com/store/apps/details?id=com.lannolin.fingerslayerwild", "Finger Slayer - Wild", "http://www.gamesite.example/images/fs-wild.png" , "FS Wild Logo", new System.Action<string,object>(this.completionHandler));
			} else {
				FacebookAndroid.login();
			}
		} else {
			
		}
		s_menu_scroll.do_click=0;
	}
	
	/// <summary>
	/// Follows the same pattern as the Facebook sender: post if logged in, otherwise show the login
	/// dialog, with TwitterLoginCompleted retrying afterwards.
	/// </summary>
	private void PostMessageOnTwitter() {
		if(isInternetAvailable()) {
			if(TwitterAndroid.isLoggedIn()) {
				TwitterAndroid.postStatusUpdate(SocialShareContent_Twitter);
			} else {
				TwitterAndroid.showLoginDialog();
			}
		} else {
			
		}
		s_menu_scroll.do_click=0;
	}
	
	/// <summary>
	/// Retries the post with whatever SocialShareContent held before the login started.
	/// </summary>
	private void FacebookLoginCompleted() {
		PostMessageOnFacebook();
	}

	private void PostMessageOnFacebook_MainMenu() {
		FacebookPostLocation = 0;
		SocialShareContent = "Finger Slayer Wild is the most thrilling reaction time game! Get it from the Google Play! See how long your finger can survive the carnage!";
		PostMessageOnFacebook();
	}
	
	private void PostMessageOnTwitter_MainMenu() {
		TwitterPostLocation = 0;
		SocialShareContent_Twitter = "Finger Slayer Wild is the most thrilling reaction time game! Get it from the Google Play! See how long your finger can survive the carnage! http://tiny.cc/fswand";
		PostMessageOnTwitter();
	}
	
	private void TwitterLoginCompleted() {
		PostMessageOnTwitter();
	}
	
	/// <summary>
	/// Builds a mailto URI with no recipient, a fixed subject, and SocialShareContent followed by
	/// the store link as the body. When offline it does nothing.
	/// </summary>
	public void SendMail() {
		if(isInternetAvailable()) {
			Application.OpenURL("mailto:?subject=Finger Slayer Wild! Thought You Would Like It!&body=" + SocialShareContent + " https://play.google.com/store/apps/details?id=com.lannolin.fingerslayerwild");
		} else {
		}
	}
	
	private void SendMail_MainMenu() {
		SocialShareContent = "Finger Slayer Wild is the most thrilling reaction time game! Get it from the Google Play! See how long your finger can survive the carnage!";
		SendMail();
	}
	
	/// <summary>
	/// Only carrier data and local-area network count as online. Reachability means a route exists,
	/// not that a request will succeed.
	/// </summary>
	private bool isInternetAvailable() {
		if(Application.internetReachability == NetworkReachability.ReachableViaCarrierDataNetwork || 
		   Application.internetReachability == NetworkReachability.ReachableViaLocalAreaNetwork) {
			return true;	
		} else {
			return false;	
		}
	}

	/// <summary>
	/// Only "click" and "close" log anything. In game mode 1 it logs two events, the level and the
	/// source "Level Complete"; otherwise it logs one event with source "Main Menu". For example, a
	/// click in mode 1 on level 5 logs "Level-5" and then "Level Complete".
	/// </summary>
	private void chartBoostFlurry(string param) {
		if (param == "click"){
			if(scr_MC_Play.game_mode == 1) {
				FLURRYHALPER ("Social Share","08_Chartboost Ad Clicked On Level", "Level-" + LevelEditor.EditLevel_ID);
				FLURRYHALPER ("Social Share","09_Chartboost Ad Clicked From", "Level Complete");
			}else {
				FLURRYHALPER("Social Share","09_Chartboost Ad Clicked From", "Main Menu");
			}
		}else if (param == "close") {
			if(scr_MC_Play.game_mode == 1) {
				FLURRYHALPER ("Social Share","07_Chartboost_Ad_Closed_On_Level", "Level-" + LevelEditor.EditLevel_ID);
				FLURRYHALPER ("Social Share","10_Chartboost Ad Closed From", "Level Complete");
			}else {
				FLURRYHALPER("Social Share","10_Chartboost Ad Closed From", "Main Menu");
			}
		}
	}
	
	/// <summary>
	/// Wraps a single key/value pair in a new dictionary for the Flurry event logger. Being static,
	/// it can be called without an instance.
	/// </summary>
	public static void FLURRYHALPER(string eventName,string keyparam, string valueparam) {
		Dictionary<string, string> param = new Dictionary<string, string>();
		param.Add(keyparam, valueparam);
		FlurryAndroid.logEvent(eventName, param);
		param = null;
	}
}

/// <summary>
/// Credentials read by startInit. They are mutable statics, so any reassignment must happen before
/// startInit runs.
/// </summary>
public class KEY_CONTAINER
{
    public static string ANDROID_FLURRY_APIKEY = "YOUR_FLURRY_API_KEY";
    public static string ANDROID_CB_APPID = "YOUR_CHARTBOOST_APP_ID";
    public static string ANDROID_CB_APPSIGNETURE = "YOUR_CHARTBOOST_APP_SIGNATURE";
    public static string ANDROID_TWITTER_CONSUMERKEY = "YOUR_TWITTER_CONSUMER_KEY";
    public static string ANDROID_TWITTER_CONSUMERSECRET = "YOUR_TWITTER_CONSUMER_SECRET";
    public static string ANDROID_GPGS_CLIENTID = "YOUR_GPGS_CLIENT_ID";
    public static string ANDROID_INAPP_SKUID_TEST = "android.test.purchased";
}
