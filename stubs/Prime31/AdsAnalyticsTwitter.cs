// Stand-ins for Prime31's Chartboost (ChartboostAndroid, ChartboostAndroidEventListener), Flurry
// (FlurryAndroid) and Twitter (TwitterAndroid) plug-ins for Android: each prints the ad it would
// show, the event it would log or the status it would post.
using System;
using System.Collections.Generic;
using UnityEngine;

public class ChartboostAndroid
{
	private static readonly HashSet<string> cached = new HashSet<string>();

	public static void init(string appId, string appSignature, bool shouldRequestInterstitialsInFirstSession)
	{
		Engine.Print("chartboost: init");
	}

	public static void cacheInterstitial(string location)
	{
		Engine.Print("chartboost: cache interstitial " + location);
		cached.Add(location);
	}

	public static bool hasCachedInterstitial(string location)
	{
		return cached.Contains(location);
	}

	// The ad is shown and closed at once, and is no longer cached.
	public static void showInterstitial(string location)
	{
		Engine.Print("chartboost: show interstitial " + location);
		cached.Remove(location);
	}
}

public class ChartboostAndroidEventListener : MonoBehaviour
{
	// 1 while an interstitial is on screen. The stand-in's ads close as they show, so it stays 0.
	public static int CB_show;
}

public class FlurryAndroid
{
	public static void onStartSession(string apiKey, bool initializeAds, bool initializeWalletModule, bool enableTestAds)
	{
		Engine.Print("flurry: start session");
	}

	public static void setContinueSessionMillis(long milliseconds)
	{
		Engine.Print("flurry: continue session for " + milliseconds + " ms");
	}

	public static void logEvent(string eventName, Dictionary<string, string> parameters)
	{
		List<string> pairs = new List<string>();
		foreach (KeyValuePair<string, string> p in parameters) pairs.Add(p.Key + "=" + p.Value);
		Engine.Print("flurry: event " + eventName + " {" + string.Join(", ", pairs.ToArray()) + "}");
	}
}

public class TwitterAndroid
{
	private static bool loggedIn;

	public static void init(string consumerKey, string consumerSecret)
	{
		Engine.Print("twitter: init");
	}

	public static bool isLoggedIn()
	{
		return loggedIn;
	}

	// The player signs in; the session is open from the next frame.
	public static void showLoginDialog()
	{
		Engine.Print("twitter: login dialog");
		Engine.Post(() => loggedIn = true);
	}

	public static void postStatusUpdate(string status)
	{
		Engine.Print(loggedIn ? "twitter: post \"" + status + "\"" : "twitter: not logged in, not posted: \"" + status + "\"");
	}
}
