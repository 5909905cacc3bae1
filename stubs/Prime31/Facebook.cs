// Stand-in for Prime31's Facebook plug-in for Android (Facebook, FacebookAndroid, FacebookManager,
// FacebookSessionDefaultAudience). Facebook is not rebuilt: this is an in-memory social service for
// one local player. The player, the friends and the requests waiting for the player come from
// stubs/Prime31/FacebookData.json, read at first use; friends' pictures are file:// URLs of
// stubs/Prime31/blank.png. Login always succeeds while the network is reachable, unless a test
// arranged a cancel. The graph paths and FQL queries the game sends are answered from that state,
// in the shapes Facebook's Graph API gave: me, me/permissions, me/apprequests, <id>/scores (a
// user's score, or for any other id the application's scores of the player and friends),
// <request id> with method=delete, and FQL on the user table (uid = me(), uid IN (...),
// uid IN (SELECT uid1 FROM friend WHERE uid2=me())), on link_stat (now(), the clock as Unix
// seconds) and on page_fan (the player is a fan of no page).
// postScore, the apprequests and feed dialogs, feed posts and Open Graph actions change the state.
// Every call prints one line; every answer, handler and event comes later, through Engine.Post.
// The session's token is kept in the data folder, as the SDK kept it on the device, so a run on
// the same folder starts signed in; the rest is kept in memory and starts afresh each run.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using Prime31;
using UnityEngine;

public enum FacebookSessionDefaultAudience
{
	Friends
}

public class FacebookManager
{
	public static event Action sessionOpenedEvent;
	public static event Action<P31Error> loginFailedEvent;
	public static event Action<string> dialogCompletedWithUrlEvent;
	public static event Action<P31Error> dialogFailedEvent;
	public static event Action<object> graphRequestCompletedEvent;
	public static event Action<P31Error> graphRequestFailedEvent;
	public static event Action<bool> facebookComposerCompletedEvent;
	public static event Action<P31Error> reauthorizationFailedEvent;
	public static event Action reauthorizationSucceededEvent;

	internal static void sessionOpened() { if (sessionOpenedEvent != null) sessionOpenedEvent(); }
	internal static void loginFailed(P31Error e) { loginFailedEvent.fire(e); }
	internal static void dialogCompletedWithUrl(string url) { dialogCompletedWithUrlEvent.fire(url); }
	internal static void dialogFailed(P31Error e) { dialogFailedEvent.fire(e); }
	internal static void graphRequestCompleted(object result) { graphRequestCompletedEvent.fire(result); }
	internal static void graphRequestFailed(P31Error e) { graphRequestFailedEvent.fire(e); }
	internal static void reauthorizationFailed(P31Error e) { reauthorizationFailedEvent.fire(e); }
	internal static void reauthorizationSucceeded() { if (reauthorizationSucceededEvent != null) reauthorizationSucceededEvent(); }
}

public class FacebookAndroid
{
	internal static bool nextLoginCancelled;

	// For tests only: the player cancels the next login (loginFailedEvent).
	public static void arrangeLoginCancel()
	{
		nextLoginCancelled = true;
	}

	public static void init(bool printKeyHash = true)
	{
		Engine.Print("facebook: init");
	}

	public static bool isSessionValid()
	{
		return FacebookService.sessionOpen;
	}

	public static string getAccessToken()
	{
		return Facebook.instance.accessToken;
	}

	public static void login()
	{
		loginWithReadPermissions(new string[0]);
	}

	public static void loginWithReadPermissions(string[] permissions)
	{
		Engine.Print("facebook: login (" + string.Join(",", permissions) + ")");
		Engine.Post(() => {
			if (!FacebookService.online() || nextLoginCancelled)
			{
				FacebookManager.loginFailed(new P31Error(nextLoginCancelled ? "User canceled log in." : FacebookService.offlineMessage));
				nextLoginCancelled = false;
				return;
			}
			FacebookService.openSession(permissions);
			FacebookManager.sessionOpened();
		});
	}

	public static void logout()
	{
		Engine.Print("facebook: logout");
		FacebookService.closeSession();
	}

	public static void reauthorizeWithPublishPermissions(string[] permissions, FacebookSessionDefaultAudience defaultAudience)
	{
		Engine.Print("facebook: reauthorize (" + string.Join(",", permissions) + ")");
		Engine.Post(() => {
			if (!FacebookService.sessionOpen || !FacebookService.online())
			{
				FacebookManager.reauthorizationFailed(new P31Error(FacebookService.sessionOpen ? FacebookService.offlineMessage : FacebookService.noSessionMessage));
				return;
			}
			FacebookService.grant(permissions);
			FacebookManager.reauthorizationSucceeded();
		});
	}

	// "apprequests" sends the request to the ids in "to" (comma-separated), or when "to" is empty
	// to every friend (the player picks them all in the friend picker); it completes with
	// "fbconnect://success?request=<id>&to[0]=A&to[1]=B" (brackets escaped), as Facebook's dialog
	// did. "feed" posts to the player's wall and completes with "fbconnect://success?post_id=<id>".
	public static void showDialog(string dialogType, Dictionary<string, string> parameters)
	{
		Engine.Print("facebook: dialog " + dialogType + " " + Json.encode(parameters));
		Engine.Post(() => {
			string error;
			string url = FacebookService.dialog(dialogType, parameters, out error);
			if (url != null)
			{
				FacebookManager.dialogCompletedWithUrl(url);
			}
			else
			{
				FacebookManager.dialogFailed(new P31Error(error));
			}
		});
	}

	public static void graphRequest(string graphPath, string httpMethod, Dictionary<string, string> parameters)
	{
		Engine.Print("facebook: graph " + httpMethod + " " + FacebookService.readable(graphPath) + " " + Json.encode(parameters));
		Engine.Post(() => {
			string error;
			object result = FacebookService.answer(graphPath, httpMethod, parameters, out error);
			if (error == null)
			{
				FacebookManager.graphRequestCompleted(result);
			}
			else
			{
				FacebookManager.graphRequestFailed(new P31Error(error));
			}
		});
	}
}

public class Facebook
{
	private static Facebook _instance;

	public static Facebook instance
	{
		get
		{
			if (_instance == null)
			{
				_instance = new Facebook();
			}
			return _instance;
		}
	}

	// The session's token while signed in, else empty.
	public string accessToken { get { return FacebookService.token(); } }

	public void graphRequest(string path, Action<string, object> completionHandler)
	{
		graphRequest(path, HTTPVerb.GET, completionHandler);
	}

	public void graphRequest(string path, HTTPVerb verb, Action<string, object> completionHandler)
	{
		Engine.Print("facebook: graph " + verb + " " + FacebookService.readable(path));
		request(path, verb.ToString(), null, completionHandler);
	}

	// Sent with the application's token instead of the player's; answered the same way.
	public void offlineGraphRequest(string path, HTTPVerb verb, Action<string, object> completionHandler)
	{
		Engine.Print("facebook: offline graph " + verb + " " + FacebookService.readable(path));
		request(path, verb.ToString(), null, completionHandler);
	}

	public void getScores(string userId, Action<string, object> onComplete)
	{
		Engine.Print("facebook: get scores of " + userId);
		request(userId + "/scores", "GET", null, onComplete);
	}

	public void postScore(int score, Action<bool> completionHandler)
	{
		Engine.Print("facebook: post score " + score);
		Dictionary<string, string> parameters = new Dictionary<string, string> { { "score", score.ToString(CultureInfo.InvariantCulture) } };
		Engine.Post(() => {
			string error;
			FacebookService.answer("me/scores", "POST", parameters, out error);
			if (completionHandler != null) completionHandler(error == null);
		});
	}

	public void postMessageWithLinkAndLinkToImage(string message, string link, string linkName, string linkToImage, string caption, Action<string, object> completionHandler)
	{
		Engine.Print("facebook: post to wall \"" + message + "\" link " + link);
		Dictionary<string, string> parameters = new Dictionary<string, string> {
			{ "message", message }, { "link", link }, { "name", linkName }, { "picture", linkToImage }, { "caption", caption }
		};
		request("me/feed", "POST", parameters, completionHandler);
	}

	public void getAppAccessToken(string appId, string appSecret, Action<string> completionHandler)
	{
		Engine.Print("facebook: get app access token");
		Engine.Post(() => {
			if (completionHandler != null) completionHandler(FacebookService.online() ? appId + "|local-app-token" : null);
		});
	}

	// The extended session ends 60 days from now; without a session the handler gets null.
	public void extendAccessToken(string appId, string appSecret, Action<DateTime?> completionHandler)
	{
		Engine.Print("facebook: extend access token");
		Engine.Post(() => {
			DateTime? expiry = null;
			if (FacebookService.sessionOpen && FacebookService.online()) expiry = Engine.Now.AddDays(60);
			if (completionHandler != null) completionHandler(expiry);
		});
	}

	private void request(string path, string method, Dictionary<string, string> parameters, Action<string, object> handler)
	{
		Engine.Post(() => {
			string error;
			object result = FacebookService.answer(path, method, parameters, out error);
			if (handler != null) handler(error, result);
		});
	}

	// For tests: forget the session and every change; the data file is read again at next use.
	public static void reset()
	{
		FacebookService.loaded = false;
		FacebookService.closeSession();
		FacebookAndroid.nextLoginCancelled = false;
	}
}

// The service's state and its answers.
internal static class FacebookService
{
	internal class User
	{
		public string id;
		public string name;
		public long? score;
		public string picture;
	}

	internal const string offlineMessage = "The Internet connection appears to be offline.";
	internal const string noSessionMessage = "An active access token must be used to query information about the current user.";

	internal static bool loaded;
	private static string sessionFile { get { return Path.Combine(Engine.DataFolder, "facebook-session.txt"); } }
	internal static bool sessionOpen { get { return File.Exists(sessionFile); } }
	private static User player;
	private static List<User> friends;
	private static List<string> permissions;
	private static List<Dictionary<string, object>> requests; // waiting for the player
	private static List<Dictionary<string, object>> sentRequests;
	private static List<Dictionary<string, object>> posts; // wall posts and Open Graph actions
	private static long nextId;

	internal static bool online()
	{
		return Application.internetReachability != NetworkReachability.NotReachable;
	}

	private static void load()
	{
		if (loaded) return;
		string file = Path.Combine(Path.Combine(Path.Combine(Engine.ProjectRoot, "stubs"), "Prime31"), "FacebookData.json");
		Dictionary<string, object> data = (Dictionary<string, object>)Json.jsonDecode(File.ReadAllText(file));
		player = user((Dictionary<string, object>)data["player"]);
		friends = ((List<object>)data["friends"]).Select(f => user((Dictionary<string, object>)f)).ToList();
		permissions = ((List<object>)data["permissions"]).Select(p => (string)p).ToList();
		requests = ((List<object>)data["requests"]).Select(r => (Dictionary<string, object>)r).ToList();
		sentRequests = new List<Dictionary<string, object>>();
		posts = new List<Dictionary<string, object>>();
		nextId = 900001;
		loaded = true;
	}

	private static User user(Dictionary<string, object> d)
	{
		object score;
		d.TryGetValue("score", out score);
		string picture = Path.Combine(Path.Combine(Path.Combine(Engine.ProjectRoot, "stubs"), "Prime31"), (string)d["picture"]);
		return new User {
			id = (string)d["id"],
			name = (string)d["name"],
			score = score == null ? (long?)null : Convert.ToInt64(score),
			picture = "file://" + picture.Replace('\\', '/'),
		};
	}

	private static IEnumerable<User> everyone()
	{
		return new[] { player }.Concat(friends);
	}

	private static User find(string id)
	{
		return id == "me" ? player : everyone().FirstOrDefault(u => u.id == id);
	}

	private static Dictionary<string, object> idAndName(User u)
	{
		return new Dictionary<string, object> { { "id", u.id }, { "name", u.name } };
	}

	private static Dictionary<string, object> list(IEnumerable<object> rows)
	{
		return new Dictionary<string, object> { { "data", rows.ToList() } };
	}

	private static string newId()
	{
		return (nextId++).ToString(CultureInfo.InvariantCulture);
	}

	internal static void openSession(string[] readPermissions)
	{
		load();
		grant(readPermissions);
		File.WriteAllText(sessionFile, "local-token-" + player.id);
	}

	internal static string token()
	{
		return sessionOpen ? File.ReadAllText(sessionFile) : string.Empty;
	}

	internal static void closeSession()
	{
		if (Engine.DataFolder != null) File.Delete(sessionFile);
	}

	internal static void grant(string[] newPermissions)
	{
		load();
		foreach (string p in newPermissions)
		{
			if (!permissions.Contains(p)) permissions.Add(p);
		}
	}

	// A path as the game wrote it, with its query unescaped.
	internal static string readable(string path)
	{
		return unescape(path);
	}

	private static string unescape(string s)
	{
		return Uri.UnescapeDataString(s.Replace('+', ' '));
	}

	internal static string dialog(string type, Dictionary<string, string> parameters, out string error)
	{
		error = null;
		if (!online())
		{
			error = offlineMessage;
			return null;
		}
		if (!sessionOpen)
		{
			error = noSessionMessage;
			return null;
		}
		string value;
		if (type == "apprequests")
		{
			List<string> to = new List<string>();
			if (parameters.TryGetValue("to", out value))
			{
				to.AddRange(value.Split(',').Select(s => s.Trim()).Where(s => s.Length > 0));
			}
			if (to.Count == 0)
			{
				to.AddRange(friends.Select(f => f.id));
			}
			string requestId = newId();
			StringBuilder url = new StringBuilder("fbconnect://success?request=").Append(requestId);
			for (int i = 0; i < to.Count; i++)
			{
				sentRequests.Add(new Dictionary<string, object> {
					{ "id", requestId }, { "to", to[i] },
					{ "message", parameters.TryGetValue("message", out value) ? value : "" },
					{ "data", parameters.TryGetValue("data", out value) ? value : "" },
				});
				url.Append("&to%5B").Append(i).Append("%5D=").Append(to[i]);
			}
			return url.ToString();
		}
		if (type == "feed")
		{
			string postId = player.id + "_" + newId();
			Dictionary<string, object> post = new Dictionary<string, object> { { "id", postId } };
			foreach (KeyValuePair<string, string> p in parameters) post[p.Key] = p.Value;
			posts.Add(post);
			return "fbconnect://success?post_id=" + postId;
		}
		error = "Unknown dialog: " + type;
		return null;
	}

	// The Graph API's answer to path (which may carry a query, as "fql?q=..." or
	// "<id>?access_token=...&method=delete"); on failure result is null and error says why.
	internal static object answer(string path, string method, Dictionary<string, string> parameters, out string error)
	{
		error = null;
		if (!online())
		{
			error = offlineMessage;
			return null;
		}
		load();
		Dictionary<string, string> args = parameters != null ? new Dictionary<string, string>(parameters) : new Dictionary<string, string>();
		int q = path.IndexOf('?');
		if (q >= 0)
		{
			foreach (string pair in path.Substring(q + 1).Split('&'))
			{
				int eq = pair.IndexOf('=');
				if (eq > 0) args[unescape(pair.Substring(0, eq))] = unescape(pair.Substring(eq + 1));
			}
			path = path.Substring(0, q);
		}
		string verb = args.ContainsKey("method") ? args["method"].ToUpperInvariant() : method.ToUpperInvariant();
		string[] parts = path.Trim('/').Split('/');

		if (parts[0] == "fql" && parts.Length == 1)
		{
			return fql(args.ContainsKey("q") ? args["q"] : "", out error);
		}
		if (!sessionOpen)
		{
			error = noSessionMessage;
			return null;
		}
		User who = find(parts[0]);
		if (parts.Length == 1)
		{
			if (verb == "DELETE")
			{
				int removed = requests.RemoveAll(r => (string)r["id"] == parts[0]);
				if (removed > 0) return true;
			}
			else if (who != null)
			{
				return idAndName(who);
			}
		}
		else if (parts.Length == 2 && parts[1] == "scores")
		{
			if (who == null)
			{
				// The application's scores: the player's and the friends', best first.
				return list(everyone().Where(u => u.score != null).OrderByDescending(u => u.score.Value).Select(u => scoreRow(u)));
			}
			if (verb == "POST" && who == player && args.ContainsKey("score"))
			{
				player.score = long.Parse(args["score"], CultureInfo.InvariantCulture);
				return true;
			}
			if (verb == "GET")
			{
				return list(who.score == null ? new object[0] : new object[] { scoreRow(who) });
			}
		}
		else if (parts.Length == 2 && who == player)
		{
			if (parts[1] == "permissions" && verb == "GET")
			{
				Dictionary<string, object> granted = new Dictionary<string, object>();
				foreach (string p in permissions) granted[p] = 1;
				return list(new object[] { granted });
			}
			if (parts[1] == "apprequests" && verb == "GET")
			{
				return list(requests.Select(r => (object)requestRow(r)));
			}
			if ((parts[1] == "feed" || parts[1].Contains(":")) && verb == "POST")
			{
				// A wall post, or an Open Graph action ("<namespace>:<action>").
				string id = parts[1] == "feed" ? player.id + "_" + newId() : newId();
				Dictionary<string, object> post = new Dictionary<string, object> { { "id", id }, { "type", parts[1] } };
				foreach (KeyValuePair<string, string> p in args) post[p.Key] = p.Value;
				posts.Add(post);
				return new Dictionary<string, object> { { "id", id } };
			}
		}
		error = "(#803) Unknown path or method: " + verb + " " + path;
		return null;
	}

	private static Dictionary<string, object> scoreRow(User u)
	{
		return new Dictionary<string, object> { { "user", idAndName(u) }, { "score", u.score.Value } };
	}

	private static Dictionary<string, object> requestRow(Dictionary<string, object> r)
	{
		User from = find((string)r["from"]);
		return new Dictionary<string, object> {
			{ "id", r["id"] },
			{ "from", idAndName(from) },
			{ "to", idAndName(player) },
			{ "message", r["message"] },
			{ "data", r["data"] },
			{ "created_time", r["created_time"] },
		};
	}

	private static object fql(string query, out string error)
	{
		error = null;
		Match m = Regex.Match(query, @"^\s*SELECT\s+(.+?)\s+FROM\s+(\w+)(?:\s+WHERE\s+(.+?))?(?:\s+ORDER\s+BY\s+(\w+))?\s*$", RegexOptions.IgnoreCase);
		if (!m.Success)
		{
			error = "(#601) Parser error: " + query;
			return null;
		}
		string[] columns = m.Groups[1].Value.Split(',').Select(c => c.Trim().ToLowerInvariant()).ToArray();
		string table = m.Groups[2].Value.ToLowerInvariant();
		string where = Regex.Replace(m.Groups[3].Value, @"\s+", "").ToLowerInvariant();
		string order = m.Groups[4].Value.ToLowerInvariant();

		if (table == "link_stat")
		{
			// Public: answered with or without the player's session.
			if (columns.Length != 1 || columns[0] != "now()")
			{
				error = "(#602) Unsupported columns of link_stat: " + m.Groups[1].Value;
				return null;
			}
			long now = (long)(Engine.Now.ToUniversalTime() - new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc)).TotalSeconds;
			return list(new object[] { new Dictionary<string, object> { { "anon", now } } });
		}
		if (!sessionOpen)
		{
			error = noSessionMessage;
			return null;
		}
		if (table == "page_fan")
		{
			return list(new object[0]);
		}
		if (table != "user")
		{
			error = "(#602) Unsupported table: " + table;
			return null;
		}

		IEnumerable<User> rows;
		Match inList = Regex.Match(where, @"^uidin\(([0-9,]*)\)$");
		if (where == "uid=me()")
		{
			rows = new[] { player };
		}
		else if (where == "uidin(selectuid1fromfriendwhereuid2=me())")
		{
			rows = friends;
		}
		else if (inList.Success)
		{
			HashSet<string> ids = new HashSet<string>(inList.Groups[1].Value.Split(','));
			rows = everyone().Where(u => ids.Contains(u.id));
		}
		else
		{
			error = "(#604) Unsupported condition on user: " + m.Groups[3].Value;
			return null;
		}
		if (order == "is_app_user")
		{
			rows = rows.OrderBy(u => isAppUser(u));
		}
		else if (order.Length > 0)
		{
			error = "(#604) Unsupported order: " + order;
			return null;
		}

		List<object> result = new List<object>();
		foreach (User u in rows)
		{
			Dictionary<string, object> row = new Dictionary<string, object>();
			foreach (string c in columns)
			{
				switch (c)
				{
				case "uid": row[c] = long.Parse(u.id, CultureInfo.InvariantCulture); break;
				case "name": row[c] = u.name; break;
				case "pic_small": row[c] = u.picture; break;
				case "is_app_user": row[c] = isAppUser(u); break;
				default:
					error = "(#602) " + c + " is not a member of the user table.";
					return null;
				}
			}
			result.Add(row);
		}
		return list(result);
	}

	// The player uses the app; a friend does once they have a score in it.
	private static bool isAppUser(User u)
	{
		return u == player || u.score != null;
	}
}
