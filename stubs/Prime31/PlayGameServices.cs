// Stand-in for Prime31's Google Play Game Services plug-in (PlayGameServices, GPGManager): a local
// service for one player. authenticate signs the local player in (unless a test arranged a
// failure, or the network is off); leaderboard scores, unlocked achievements and cloud state
// (setStateData, the old AppState slots) are kept in static dictionaries that tests can read;
// loadCloudData gives back what setStateData stored. Every call prints one line; every event comes
// later, through Engine.Post. As the service kept them for the account, the scores, achievements
// and cloud state are also written to playgames.json in the data folder, a file of their own that
// the game's PlayerPrefs and database leave alone, and read back at sign-in, so a later run on the
// folder finds them; within one run (a test that starts the game again) they stay in memory, but a
// new start of the game is signed out, and events skip the handlers of scripts left from an
// earlier start.
using System;
using System.Collections.Generic;
using System.IO;
using Prime31;
using UnityEngine;

public static class GPGManager
{
	public static event Action<string> authenticationSucceededEvent;
	public static event Action<string> authenticationFailedEvent;
	public static event Action<int, string> loadCloudDataForKeySucceededEvent;
	public static event Action<string> loadCloudDataForKeyFailedEvent;

	internal static void authenticationSucceeded(string playerId) { foreach (Action<string> h in live(authenticationSucceededEvent)) h(playerId); }
	internal static void authenticationFailed(string error) { foreach (Action<string> h in live(authenticationFailedEvent)) h(error); }
	internal static void loadCloudDataForKeySucceeded(int key, string data) { foreach (Action<int, string> h in live(loadCloudDataForKeySucceededEvent)) h(key, data); }
	internal static void loadCloudDataForKeyFailed(string error) { foreach (Action<string> h in live(loadCloudDataForKeyFailedEvent)) h(error); }

	// The handlers whose script is still in the running game: a script of an earlier start (its
	// root object gone) is skipped, as a new process would not have it.
	static List<Delegate> live(Delegate handlers)
	{
		List<Delegate> list = new List<Delegate>();
		if (handlers == null) return list;
		foreach (Delegate d in handlers.GetInvocationList())
		{
			Component c = d.Target as Component;
			if (ReferenceEquals(c, null) || (c != null && c.transform.root.gameObject != null)) list.Add(d);
		}
		return list;
	}
}

public class PlayGameServices
{
	public const string localPlayerId = "local-player";

	// Best score by leaderboard id.
	public static readonly Dictionary<string, long> scores = new Dictionary<string, long>();
	// Unlocked achievements by id.
	public static readonly Dictionary<string, bool> achievements = new Dictionary<string, bool>();
	// Cloud state by slot key.
	public static readonly Dictionary<int, string> stateData = new Dictionary<int, string>();

	// The game that signed in (its camera): a new start of the game is signed out.
	private static GameObject session;
	private static bool signedIn { get { return session != null; } }
	private static bool nextSignInFails;

	// For tests only: the next authenticate fails (authenticationFailedEvent).
	public static void arrangeSignInFailure()
	{
		nextSignInFails = true;
	}

	// For tests only: as a new run, signed out, no scores, achievements or cloud state in memory
	// (the data folder's file stays), no arranged failure.
	public static void reset()
	{
		session = null;
		nextSignInFails = false;
		scores.Clear();
		achievements.Clear();
		stateData.Clear();
	}

	public static void init(string clientId, bool requestAppStateScope, bool fetchMetadataAfterAuthentication, bool pauseUnityWhileShowingFullScreenViews)
	{
		Engine.Print("playgames: init");
	}

	public static void authenticate()
	{
		Engine.Print("playgames: sign in");
		bool fail = nextSignInFails;
		nextSignInFails = false;
		Engine.Post(() => {
			if (fail || Application.internetReachability == NetworkReachability.NotReachable)
			{
				GPGManager.authenticationFailed(fail ? "Sign-in failed." : "Network error.");
				return;
			}
			load();
			session = Camera.main.gameObject;
			GPGManager.authenticationSucceeded(localPlayerId);
		});
	}

	public static void signOut()
	{
		Engine.Print("playgames: sign out");
		session = null;
	}

	public static bool isSignedIn()
	{
		return signedIn;
	}

	public static void submitScore(string leaderboardId, long score)
	{
		Engine.Print("playgames: submit score " + score + " to " + leaderboardId);
		if (!signedIn) return;
		long best;
		if (!scores.TryGetValue(leaderboardId, out best) || score > best)
		{
			scores[leaderboardId] = score;
			save();
		}
	}

	public static void unlockAchievement(string achievementId, bool showsCompletionNotification)
	{
		Engine.Print("playgames: unlock achievement " + achievementId);
		if (!signedIn) return;
		achievements[achievementId] = true;
		save();
	}

	public static void setStateData(string data, int key)
	{
		Engine.Print("playgames: save cloud state " + key + " (" + data.Length + " characters)");
		if (!signedIn) return;
		stateData[key] = data;
		save();
	}

	public static void loadCloudData(int key)
	{
		Engine.Print("playgames: load cloud state " + key);
		Engine.Post(() => {
			string data;
			if (signedIn && stateData.TryGetValue(key, out data))
			{
				GPGManager.loadCloudDataForKeySucceeded(key, data);
			}
			else
			{
				GPGManager.loadCloudDataForKeyFailed(signedIn ? "No cloud state for key " + key : "Not signed in.");
			}
		});
	}

	private static string file { get { return Path.Combine(Engine.DataFolder, "playgames.json"); } }

	private static void save()
	{
		File.WriteAllText(file, Json.encode(new object[] { scores, achievements, stateData }));
	}

	// What an earlier run on this data folder kept, if any.
	private static void load()
	{
		if (!File.Exists(file)) return;
		List<object> saved = (List<object>)Json.jsonDecode(File.ReadAllText(file));
		scores.Clear();
		achievements.Clear();
		stateData.Clear();
		foreach (KeyValuePair<string, object> s in (Dictionary<string, object>)saved[0]) scores[s.Key] = (long)s.Value;
		foreach (string a in ((Dictionary<string, object>)saved[1]).Keys) achievements[a] = true;
		foreach (KeyValuePair<string, object> s in (Dictionary<string, object>)saved[2]) stateData[int.Parse(s.Key)] = (string)s.Value;
	}

	public static void showAchievements()
	{
		Engine.Print("playgames: show achievements: " + (achievements.Count == 0 ? "none" : string.Join(", ", new List<string>(achievements.Keys).ToArray())));
	}

	public static void showLeaderboards()
	{
		List<string> lines = new List<string>();
		foreach (KeyValuePair<string, long> s in scores) lines.Add(s.Key + " " + s.Value);
		Engine.Print("playgames: show leaderboards: " + (lines.Count == 0 ? "none" : string.Join(", ", lines.ToArray())));
	}
}
