/*
 * Connects the Unity game to Facebook through the Prime31 Android plugin. It logs the player in,
 * reads their id, name and score, loads friends' scores and photos, sends and reads app requests
 * (lives, asks for lives, invites and tickets) and posts Open Graph stories. A local SQLite file
 * keeps one row per sent request, stamped with Facebook's server time, and the nested data classes
 * read that file when they are built to set per-friend cooldown flags. The login chain runs
 * OnEnable, then sessionOpenedEvent, then permissionsHandler, which fetches the server time and
 * then the received requests. Results reach the rest of the game through static lists and static
 * events tagged with strings such as "friendsData", "time" or "appRequest".
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Boomlagoon.JSON;
using Prime31;
using Mono.Data.Sqlite;
using System;
using System.Linq;
using System.Text;
using System.Data;
using System.IO;

public class fbModule : MonoBehaviour
{
		/// <summary>
		/// listScore, listId and listName are parallel lists filled by parsingJsonFriends: index i
		/// in each list describes the same friend, and AddingFriendsDataToList reads them by that
		/// shared index.
		/// </summary>
		private List<string> listScore = new List<string>();
	
		private List<string> listId = new List<string>();
	
		private List<string> listName = new List<string>();
	
		private List<string> listUrl = new List<string> ();

		/// <summary>
		/// Friend ids that have a local ticket_accepted row for the current user. getTicketList
		/// fills it, and checkRequestReceivedHandler uses it once and then sets it to null.
		/// </summary>
		private List<string> listTicketAccept=new List<string>();

		/// <summary>
		/// Lab number taken from the data of the request being parsed, or 0 when the data has no
		/// "|" part.
		/// </summary>
		private int requestLab = 0;
	
		/// <summary>
		/// Static photo cache keyed by friend id, so it outlives any single instance. It is emptied
		/// on logout and when a different user logs in.
		/// </summary>
		private static Dictionary<string, Texture2D> oldTexture;

		/// <summary>
		/// profileUrl and profileUrlId are parallel lists built by photoHandler, so downloadImage
		/// pairs entry i of one with entry i of the other.
		/// </summary>
		private List<string> profileUrl = new List<string>();

		private List<string> profileUrlId = new List<string>();

		private bool broadcastCalled= false;

		/// <summary>
		/// Shared static connection opened by databaseConnection. FacebookFriendsData.set, the
		/// FriendsData constructor, the ticket methods and timeStampHandler all query it, so
		/// OnEnable must have run before any of them.
		/// </summary>
		public static SqliteConnection  dbcon;
	
		/// <summary>
		/// Sent with the app-token and token-extension calls, used as the graph path for the game's
		/// scores and placed in every Open Graph object URL.
		/// </summary>
		public static string fbId = "YOUR_FACEBOOK_APP_ID";
	
		public static string fbSecretKey = "YOUR_FACEBOOK_APP_SECRET";
		
		private static bool varBragFriends=false;

		/// <summary>
		/// Requests received by the current user. Each checkRequestReceivedHandler run rebuilds it
		/// and leaves it sorted newest first.
		/// </summary>
		public static List<Life> appRequestsData = new List<Life> ();
		
		/// <summary>
		/// Friends for the invite screen, rebuilt by getInviteFriendsDataHandler.
		/// </summary>
		public static List<FriendsData> listInviteData = new List<FriendsData> ();

		/// <summary>
		/// Friends with scores, built by AddingFriendsDataToList and sorted by level. Dialog
		/// results and photo downloads update its entries in place.
		/// </summary>
		public static List<FacebookFriendsData> data = new List<FacebookFriendsData> ();
	
		public static List<string> dialogCompleted=new List<string>();
	
		/// <summary>
		/// The value "0" means no user is loaded: gettingMeData only queries while it is "0",
		/// meHandler sets it from the "uid" field, and logout puts it back.
		/// </summary>
		public static string me = "0";
	
		public static string meName = "0";
	
		/// <summary>
		/// Set to "-1" when the score request returns an error.
		/// </summary>
		public static string meScore = "0";

		/// <summary>
		/// inviteFriendsTitle and inviteFriendsMessage are copied into every request dialog that
		/// appRequests opens.
		/// </summary>
		public static string inviteFriendsTitle=" ";

		public static string inviteFriendsMessage=" ";
	
		/// <summary>
		/// When true, AddingFriendsDataToList keeps every scores row, including the user's own and
		/// those with score "-1". When false, it drops both.
		/// </summary>
		public static bool currentUserInfo = true;
	
		/// <summary>
		/// Cooldown length in seconds: 86400 is one day. Both the one-day cooldown on requests and
		/// the cleanup of old rows compare against it.
		/// </summary>
		private static double requestCooldown=86400f;

		/// <summary>
		/// Server time in seconds from timeStampHandler. It is stored with each sent request and
		/// compared with stored rows for the one-day cooldowns, so while it is still 0 every stored
		/// request counts as inside its cooldown.
		/// </summary>
		public static double currentFbTimestamp;

		/// <summary>
		/// Number of recipients in the last completed request dialog.
		/// </summary>
		public static int sentRequestCount=0;

		/// <summary>
		/// deleteData removes accepted tickets for labs below this value, and acceptRequest stores
		/// a row only when this value is at least the request's Lab.
		/// </summary>
		public static int currentLockedLab=0;

		/// <summary>
		/// Set by appRequests and read by dialogCompletedEvent, which has no other way to tell what
		/// kind of request the finished dialog sent.
		/// </summary>
		public static string fbDialogRequestType;

		/// <summary>
		/// Becomes true once the permissions list contains publish_actions.
		/// </summary>
		private bool havePublishPermission=false;

		private static bool downloadComplete=true;

		//Internet Checking
		private static bool internetCheckAnswered=false;

		//Broadcasting Events
		public static event Action<bool,string> loginEvent;
		/// <summary>
		/// Fired with the outcome of request dialogs and of the feed dialog opened by bragFriends.
		/// </summary>
		public static event Action<bool,string> appRequestsEvent;
	
		/// <summary>
		/// The string argument names the finished request, for example "friendsData",
		/// "inviteFriends", "time", "appRequest", "pageLike", "highScore" or "levelPost".
		/// </summary>
		public static event Action<bool,string> graphRequestEvent;

		public static event Action<bool, string> timeStampEvent;

		/// <summary>
		/// Fired once per internet check: by the reply handler, by the 10-second timeout or by
		/// CloseInterNetCheck, whichever comes first.
		/// </summary>
		public static event Action<bool> checkInternetEvent;

		#region unity monobehaviour

		/// <summary>
		/// The cache is created only when it is still null, so cached photos survive a disable and
		/// re-enable. The plugin handlers are registered here and the database is opened here.
		/// </summary>
		void OnEnable()
		{
				if (oldTexture == null)
				{
					oldTexture = new Dictionary<string, Texture2D>();
				}
				registeringDelegates ();
				databaseConnection ();
		}




		/// <summary>
		/// Removes exactly the nine handlers that OnEnable added, so enabling again does not
		/// subscribe the same handler twice.
		/// </summary>
		void OnDisable()
		{
				unregisteringDelegates();
		}
#endregion
	
		#region Facebook logging in

		/// <summary>
		/// Login is only started when the device reports a network and there is no valid session.
		/// Success arrives in sessionOpenedEvent and failure in loginFailedEvent.
		/// </summary>
		public void initializeFacebook()
		{
				try
				{
						if (checkInternetConnection())
						{
								if (!userLoggedIn())
								{
										FacebookAndroid.loginWithReadPermissions(new string[]{"basic_info"});

								}
						}
						else
						{
								showLog("Unable To Connect To Internet");
						}
				}
				catch (NotSupportedException)
				{
						// A NotSupportedException from the plugin is treated as a failed login and
						// clears all user state.
						logout ();
				}
		}

		#region delegates

		/// <summary>
		/// Each handler added here must have a matching removal in unregisteringDelegates.
		/// </summary>
		public void registeringDelegates()
		{
				FacebookManager.sessionOpenedEvent+=sessionOpenedEvent;
				FacebookManager.loginFailedEvent+=loginFailedEvent;
				FacebookManager.dialogCompletedWithUrlEvent+=dialogCompletedEvent;
				FacebookManager.dialogFailedEvent+=dialogFailedEvent;
				FacebookManager.graphRequestCompletedEvent+=graphRequestCompletedEvent;
				FacebookManager.graphRequestFailedEvent+=facebookCustomRequestFailed;
				FacebookManager.facebookComposerCompletedEvent+=facebookComposerCompletedEvent;
				FacebookManager.reauthorizationFailedEvent+=reauthorizationFailedEvent;
				FacebookManager.reauthorizationSucceededEvent+=reauthorizationSucceededEvent;
		}

		public void unregisteringDelegates()
		{
				FacebookManager.sessionOpenedEvent-=sessionOpenedEvent;
				FacebookManager.loginFailedEvent-=loginFailedEvent;
				FacebookManager.dialogCompletedWithUrlEvent-=dialogCompletedEvent;
				FacebookManager.dialogFailedEvent-=dialogFailedEvent;
				FacebookManager.graphRequestCompletedEvent-=graphRequestCompletedEvent;
				FacebookManager.graphRequestFailedEvent-=facebookCustomRequestFailed;
				FacebookManager.facebookComposerCompletedEvent-=facebookComposerCompletedEvent;
				FacebookManager.reauthorizationFailedEvent-=reauthorizationFailedEvent;
				FacebookManager.reauthorizationSucceededEvent-=reauthorizationSucceededEvent;
		}
#endregion
      
		// Create Database tables
	private void databaseConnection()
	{
		try
		{
			// On the first run the file does not exist, so the bundled "newData" resource is
			// written to the persistent data path. Later runs keep the existing file, so stored
			// request rows survive restarts. A missing resource makes textAsset null, and the
			// resulting exception is logged by the catch below.
			bool dbExists = File.Exists (Application.persistentDataPath + "/newData.db");
			if (dbExists)
			{}
			else
			{
                TextAsset textAsset = Resources.Load("newData") as TextAsset;
	        	FileStream fileStream = new FileStream(Application.persistentDataPath + "/newData.db", FileMode.OpenOrCreate);
		        fileStream.Write(textAsset.bytes, 0, textAsset.bytes.Length);
		        fileStream.Flush();
		        fileStream.Close();
		        fileStream.Dispose();
			}
			var path = "URI=file:" + Application.persistentDataPath + "/newData.db";
			// A connection opened by an earlier enable is closed before it is replaced.
			if (dbcon != null)
			{
				dbcon.Close();
			}
			dbcon = new SqliteConnection(path);
			dbcon.Open();
			// One row per sent request: meId is the sender, fbId the friend, data the kind
			// ("life", "ask_life", "invite", "ticket_accepted") and reqTimeStamp the server time.
			// IF NOT EXISTS makes the statement harmless on a file that already has the table.
			String createFacebookReqQuery = "CREATE TABLE IF NOT EXISTS \"facebookReqData\" "+
			                                "(\"id\" INTEGER PRIMARY KEY  NOT NULL  UNIQUE  DEFAULT 0,"+
			                                "\"meId\" VARCHAR , \"fbId\" VARCHAR, \"data\" VARCHAR, \"reqTimeStamp\" DOUBLE)";
			SqliteCommand cmd = new SqliteCommand(createFacebookReqQuery,dbcon);
			// ExecuteReader is used only to run the statement; the returned reader is never read.
			SqliteDataReader reader = cmd.ExecuteReader();
			if(reader.HasRows){}
				
		}
		catch(Exception e)
		{
			showLog("Database error: "+e.Message);
		}
	}

		public static void closeDatabase()
		{
			dbcon.Close ();
		}


		/// <summary>
		/// Both checks must pass: a session the plugin calls valid and a non-empty access token.
		/// </summary>
		public static bool userLoggedIn()
    {
        if (!FacebookAndroid.isSessionValid() || !HaveAccessToken())
        {
            return false;
        }
        return true;
    }

    private static bool HaveAccessToken()
    {
        if (FacebookAndroid.getAccessToken().Length > 0)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Removes accepted-ticket requests for labs the player has already passed. For example, with
    /// currentLockedLab 4, a request with Lab 2 is deleted on Facebook and locally and dropped from
    /// the list, while one with Lab 5 stays.
    /// </summary>
    public static void deleteData()
    {
        showLog("daleteData is callled.....");
        var result = appRequestsData.Where(p => p.Lab < currentLockedLab);
        if (result.Count() > 0)
        {
            // The matches are copied with ToList first, so RemoveAt on appRequestsData does not
            // change the sequence being looped over.
            foreach (var res in result.ToList())
            {
				
                if (res.data.Equals("ticket_accepted"))
                {
                    int index = appRequestsData.FindIndex(delegate(Life f) { return f.request_id == res.request_id; });
                    showLog("daleteData is callled....." + res.request_id);
                    appRequestsData[index].deleteRequest();
                    appRequestsData.RemoveAt(index);
					
                }
            }
        }
    }

		/// <summary>
		/// The reply goes to checkRequestReceivedHandler, which rebuilds appRequestsData.
		/// </summary>
		public void checkRequestReceived()
		{
			Facebook.instance.graphRequest("me/apprequests",HTTPVerb.GET,checkRequestReceivedHandler);//this method checks the app request send to one application by friends.
		}

		/// <summary>
		/// Rebuilds appRequestsData from the reply. It keeps the four known request kinds, keeps
		/// only the first ticket request of a kind from each sender, removes accepted tickets
		/// already recorded locally, applies deleteData and sorts newest first. When the reply is
		/// null or has no "data" array, the list stays empty and no event fires.
		/// </summary>
		private void checkRequestReceivedHandler(string error, object result)
		{

				if (appRequestsData == null)
				{
						appRequestsData = new List<Life> ();
				}

				// The list is cleared before parsing, so requests missing from the new reply do
				// not linger.
				appRequestsData.Clear ();
				string Data=" ";
				if (result != null)
				{
						string jsonString=Prime31.Json.jsonEncode(result);
						showLog("App Request Data Received:  "+jsonString);
						JSONObject jsonObject = JSONObject.Parse (jsonString);//decoding the response received from facebook server.
						JSONArray jarray = jsonObject.GetArray ("data");
						if(jarray != null)
						{
								foreach (JSONValue j in jarray)
								{
										Life tempLife=new Life();
										JSONObject tempObj = j.Obj;

										string requestId=tempObj.GetString("id");
										string senderId = tempObj["from"].Obj.GetString("id");
										string senderName = tempObj["from"].Obj.GetString("name");
										string msg = tempObj.GetString("message");
					
										string string_data = tempObj.GetString("data");
					
					
										// Request data travels as "type|lab", as built in
										// appRequests. For example, "life|3" gives Data "life" and
										// requestLab 3. A non-numeric second part makes int.Parse
										// throw.
										string[] split = string_data.Split(new Char []{'|'});
					
										if(split.Count()>1)
										{
											Data=split[0];
											requestLab = int.Parse(split[1]);

										}
										else
										{
											Data=string_data;	
											requestLab=0;
										}
					

										string createdTime = tempObj.GetString("created_time");
					
										if(Data.Equals("ask_life"))
										{
												tempLife.set(requestId,senderId,Data, senderName, msg, createdTime, "request_received",requestLab);
										}
										else if(Data.Equals("life"))
										{
												tempLife.set(requestId,senderId,Data, senderName, msg, createdTime, "life_received",requestLab); 
										}
										else if(Data.Equals("ticket_requested"))
										{
												tempLife.set(requestId,senderId,Data, senderName, msg, createdTime, "ticket_request_received",requestLab); 
										}
										else if(Data.Equals("ticket_accepted"))
										{
												tempLife.set(requestId,senderId,Data, senderName, msg, createdTime, "ticket_request_accepted",requestLab); 
										}
					

										// A request whose kind is none of the four, for example
										// "invite|0", leaves request_id null and is skipped.
										if(tempLife.request_id!=null)
										{
												// The duplicate check runs against requests already
												// added in this pass. For example, a second
												// "ticket_requested" from sender 11 is deleted on
												// Facebook instead of being listed.
												if(Data.Equals("ticket_requested") || Data.Equals("ticket_accepted"))
												{
													//Checking whether ticket_requested or ticket_accepted is already present?
														int index=appRequestsData.FindIndex(delegate(Life f) { return f.sender_uid == senderId && f.data.Equals(Data);});
														if(index<0)
														{
																showLog(" is index is 0 : -- "+Data);
																appRequestsData.Add(tempLife);
														}
														else
														{
																showLog(" is index is 1 : -- "+Data);
																tempLife.deleteRequest();
														}
												}
												else
												{
														showLog(" is index is not 0 : -- "+Data);
														appRequestsData.Add(tempLife);
												}
										}
								}
			
								// Reloads the sender ids that acceptTicket or acceptRequest
								// recorded in the database.
								getTicketList ();

								if(listTicketAccept.Count>0)
								{					
										// Each pass of the loop below removes the first remaining
										// match, so after count passes none are left. For example,
										// with 2 matches the first pass removes one and the second
										// removes the other.
										int count=appRequestsData.Where(p=>p.data.Equals("ticket_accepted") && listTicketAccept.Contains(p.sender_uid)).Count();
										showLog(" Result value is ::: "+count);
										if(count>0)
										{
												for(int i=0;i<count;i++)
												{
														Life acceptedTicket = appRequestsData.Where(p=>p.data.Equals("ticket_accepted") && listTicketAccept.Contains(p.sender_uid)).First();
														showLog(" Result id is ::: "+acceptedTicket.request_id);
														int index=appRequestsData.FindIndex(delegate(Life f) { return f.request_id==acceptedTicket.request_id;});
														appRequestsData[index].deleteRequest();
														appRequestsData.RemoveAt(index);
												}
										}
								}
								// Runs after the ticket removal above, so the lab-based cleanup
								// sees the trimmed list.
								deleteData();
								listTicketAccept=null;
		
								// createdTime strings are compared as text and then reversed. This
								// gives newest first when all times share one fixed-width layout.
								appRequestsData.Sort((appRequests, appRequests2) => string.Compare(appRequests.createdTime.ToString(), appRequests2.createdTime.ToString()));
								appRequestsData.Reverse();

								graphRequestEvent.fire(true,"appRequest");//Broadcasting this event since friend's application meta data is received.
						}
				}
		}


		/// <summary>
		/// Records the acceptance twice. The sender id is appended to the "|"-separated PlayerPrefs
		/// "tickets" value ("" becomes "11", then "11|22"), which checkTicketsAcceptedCount counts.
		/// A database row is also written with the server time, which getTicketList and the friend
		/// data classes read.
		/// </summary>
		public static void acceptTicket(Life ticketAccepted)
		{
				string ticketRequestedIds = string.Empty;
				ticketRequestedIds = PlayerPrefs.GetString("tickets", string.Empty);

				if (ticketRequestedIds.Length > 0)
				{
						ticketRequestedIds = ticketRequestedIds + "|" + ticketAccepted.sender_uid;
				}
				else
				{
						ticketRequestedIds = ticketRequestedIds + ticketAccepted.sender_uid;
				}
				PlayerPrefs.SetString ("tickets", ticketRequestedIds);
				string query="INSERT INTO facebookReqData (meId, fbid,data,reqTimeStamp) VALUES (@meId, @fbId,'ticket_accepted',@reqTimeStamp);";
				IDbCommand command = dbcon.CreateCommand ();
				command.CommandText = query;
				command.Parameters.Add(new SqliteParameter("@meId", me));
				command.Parameters.Add(new SqliteParameter("@fbId", ticketAccepted.sender_uid));
				command.Parameters.Add(new SqliteParameter("@reqTimeStamp", currentFbTimestamp));
				SqliteDataReader reader = (SqliteDataReader)command.ExecuteReader ();
				
				if(reader.HasRows){}
		}

		/* For Sharing High Score To Current User Wall*/
		public static void postHighScore(string message,string link,string linkName,string linkToImage,string caption)
		{
			// The outcome arrives in wallPostHandler and is reported as "highScore".
			Facebook.instance.postMessageWithLinkAndLinkToImage(message,link,linkName,linkToImage,caption, wallPostHandler);
		}

		/// <summary>
		/// A non-null result counts as success; the error text is not passed on.
		/// </summary>
		private static void wallPostHandler(string error, object result)
		{
			Utils.logObject(result);
			if(result!=null){
				graphRequestEvent.fire(true,"highScore");
			}
			else{
				graphRequestEvent.fire(false,"highScore");
			}
		}

		// For Sending and Aksing for lives & Sending ticket request and sending ticket accepted
		public static void appRequests(List<string> ids, string type, string Lab, List<string> excludeList)
		{
				string exclude_ids = String.Join (",", excludeList.ToArray ());
				exclude_ids=" ";
				string friendsId = String.Empty;
				// Recipient ids are joined with commas, so ["11","22"] becomes "11,22".
				if (ids.Count > 0)
				{
						friendsId = String.Join (",", ids.ToArray ());//simple serializing the list of fbIds that will be get connected with Facebook
				}
				else
				{
						friendsId = string.Empty;
				}

				// The type is lower-cased before matching, so "Send" and "send" both give "life"
				// and "ask" gives "ask_life". An unknown type leaves fbDialogRequestType at its
				// previous value.
				string dialog_type = type.ToLower();

				switch(dialog_type)
				{
				case "send":
					fbDialogRequestType="life";
						break;
				case "ask":
					fbDialogRequestType="ask_life";
						break;

				case "invite":
					fbDialogRequestType = "invite";
						break;
				case "ticket_requested":
					fbDialogRequestType="ticket_requested";
						break;
				case "ticket_accepted":
					fbDialogRequestType="ticket_accepted";
						break;
				}

				// For example, type "send" with Lab "3" gives "life|3", which
				// checkRequestReceivedHandler splits back into "life" and 3.
				string request_type_combined_string = fbDialogRequestType+ "|" + Lab;

				Dictionary<string, string> dict;

				dict = new Dictionary<string, string> ();
				dict.Add ("to", friendsId);
				dict.Add ("title", inviteFriendsTitle);
				dict.Add ("message", inviteFriendsMessage);
				dict.Add ("data", request_type_combined_string);
				dict.Add("frictionless","1");
				// Clearing the flag makes dialogCompletedEvent treat the coming result as a
				// request dialog and not a brag.
				varBragFriends=false;
				FacebookAndroid.showDialog ("apprequests", dict);//showing dialog box for friend invite

		}

		/// <summary>
		/// Counts the ids stored in "tickets". For example, "11|22|33" with num 3 returns true and
		/// with num 4 returns false. An empty value returns false for any num, and a repeated id is
		/// counted each time it appears.
		/// </summary>
		public static bool checkTicketsAcceptedCount(int num)
		{
				string ticketRequestedIds = PlayerPrefs.GetString ("tickets", string.Empty);

				if (ticketRequestedIds .Equals(string.Empty))
				{
						return false;
				}

				string []temp_ticketRequestedIds = ticketRequestedIds.Split (new Char []{'|'});
				if (temp_ticketRequestedIds.Length >= num)
				{
						return true;
				}
				return false;
		}

		public static void resetTicketCount()
		{
				PlayerPrefs.DeleteKey ("tickets");
		}

		/* For Checking User like our page or not*/
		public static void pageLiked(string pageId)
		{
				// The FQL page_fan query returns a row only when the user is a fan of the page,
				// and pageLikedHandler treats any row as a like.
				string query="SELECT page_id FROM page_fan WHERE uid=me() AND page_id="+pageId;
				Facebook.instance.graphRequest ("fql?q=" + WWW.EscapeURL (query),HTTPVerb.GET, pageLikedHandler);	
		}

		private static void pageLikedHandler(string error, object result)
		{
				JSONObject jsonObject = JSONObject.Parse (Json.jsonEncode (result));
				JSONArray jArray = jsonObject != null ? jsonObject.GetArray ("data") : null;
				if (jArray != null && jArray.Length> 0)
				{
						graphRequestEvent.fire (true, "pageLike");
				}
				else
				{
						graphRequestEvent.fire (false, "pageLike");
				}
		}

		#endregion

		#region Delegates Handler


		/// <summary>
		/// Token and token-extension requests are sent and their replies are only logged. The login
		/// flow then continues through gettingMeData and through getPublishPermission's handler.
		/// </summary>
		private void sessionOpenedEvent()
		{
			Facebook.instance.getAppAccessToken (fbId, fbSecretKey, AppAccessTokenHandler);
			Facebook.instance.extendAccessToken (fbId, fbSecretKey, extendedAccessHandler);
				gettingMeData ();
				getPublishPermission ();//checking for user publish permission.
		}

		public void getPublishPermission()
		{
				Facebook.instance.graphRequest("me/permissions",HTTPVerb.GET,permissionsHandler);
		}

		/// <summary>
		/// Even after an error logs the user out, a non-null result is still processed. The login
		/// success event fires before any publish prompt appears.
		/// </summary>
		private void permissionsHandler(string error, object result)
		{
				if(error != null)
				{
						FacebookAndroid.logout();
						showLog("There was an Error");
				}

				if(result != null)
				{
						JSONObject jsonObject = JSONObject.Parse(Prime31.Json.jsonEncode(result));
						JSONArray jarray = jsonObject.GetArray("data");

						foreach(JSONValue j in jarray)
						{
								if(j.Obj.ContainsKey("publish_actions"))
								{
										havePublishPermission=true;
								}
						}
					
						loginEvent.fire(true,"Successfully logged in to Facebook");
						// Without publish_actions, "HavePermission" is set to 1; with it, to 0.
						// The "CheckPublishPermission" flag limits the publish prompt to one
						// showing until logout sets the flag back to 0.
						if(!havePublishPermission)
						{
								PlayerPrefs.SetInt("HavePermission",1);
								if(PlayerPrefs.GetInt("CheckPublishPermission",0)==0)
								{
									PlayerPrefs.SetInt("CheckPublishPermission",1);
									askPublishPermissions();
								}
						}
						else
						{
								PlayerPrefs.SetInt("HavePermission",0);
								showLog("ALREADY Have Publish Permission");
						}
						// The server time and the received requests are both requested here, so
						// they are fetched on every successful login.
						timeStamp();
						checkRequestReceived();
				}
		}

    public static void askPublishPermissions()
    {
        FacebookAndroid.reauthorizeWithPublishPermissions(new string[] { "publish_actions" }, FacebookSessionDefaultAudience.Friends);
    }

    /// <summary>
    /// Runs only while no user id is known, so a loaded user is not fetched again until logout
    /// resets the id.
    /// </summary>
    private void gettingMeData()
    {
    	if (me.Equals("0"))
		{			
				string query = "SELECT uid,name FROM user WHERE uid = me()";
				Facebook.instance.graphRequest ("fql?q=" + WWW.EscapeURL (query),HTTPVerb.GET, meHandler);//fetching user meta data: FbId and name
		}
    }

		/// <summary>
		/// Stores the user's id and first name, then requests their score. When the returned id
		/// differs from the one already loaded, the friend list, photo cache and received requests
		/// from the previous user are cleared first.
		/// </summary>
		private void meHandler(string error, object result)
		{
				if (result != null)
				{
						string jsonString = Json.jsonEncode(result);
						JSONObject jsonObject = JSONObject.Parse(jsonString);
						JSONArray jsonArray=jsonObject.GetArray("data");

						if(jsonArray!=null)
						{
								foreach(JSONValue j in jsonArray)
								{
										JSONObject obj = j.Obj;
										// ToString on a JSON string value keeps its quotes, which
										// is why the name goes through removeQuotes below.
										string tempId=obj["uid"].ToString();

										string tempName = obj["name"].ToString();

										if (!me.Equals("0") &&  !me.Contains(tempId))
										{
												data.Clear();
												oldTexture.Clear();
												appRequestsData.Clear();
										}

										me=tempId;//fetching my uid
				
										meName=tempName;

										meName=removeQuotes(meName);

										// Only the first word is kept, so "Ann Lee" becomes "Ann".
										meName=meName.Split(new Char[]{' '})[0];					
								}
						}
						Facebook.instance.getScores (me, userScoreHandler);//it is check the scores of the user againt the current score of the user to decide whether score is updated or not
				}
				else
				{
						showLog("gettingMeData error: "+error);
				}
		}

		private void extendedAccessHandler (DateTime? result)
		{
				showLog ("extended Access Token: " + result);
		}

		/// <summary>
		/// An exception from logout is only logged, so loginEvent still fires with false and the
		/// error text.
		/// </summary>
		private void loginFailedEvent(P31Error error)
		{
				try
				{
						logout();
				}
				catch(Exception e)
				{
						showLog(e.Message);
				}
		loginEvent.fire(false,error.ToString());
		}

		private void dialogCompletedEvent(string url)
		{

			// varBragFriends is set by bragFriends when it opens a feed dialog and cleared by
			// appRequests when it opens a request dialog, so each result takes its own dialog's
			// branch.
			if(varBragFriends)
			{
				if(url.Length>0)
				{
						appRequestsEvent.fire(true,"Brag_SuccessFull");
				}
				else
				{
						appRequestsEvent.fire(false,"Brag_Failed");
				}
			}
			else
			{			
				if(url.Length>0)
				{
						string unescapedString = WWW.UnEscapeURL (url); //For checking users details
						// The dialog URL is split on '&': the first part carries the request id
						// and every later part is "to[n]=<friend id>". For example,
						// "...?request=9&to[0]=11&to[1]=22" gives 2 recipients, 11 and 22.
						string[] urlParts = unescapedString.Split (new Char[]{ '&' });
					
					// The first part of the URL holds the request id, so recipients are parts
					// minus one. For example, 3 parts give 2. A URL with no "to" parts gives 0,
					// which is reported as cancelled below.
					sentRequestCount=0;
					sentRequestCount = urlParts.Length - 1;
						for (int i = 1; i < urlParts.Length; i++)
						{
								// Ticket kinds are not recorded here; acceptTicket and
								// acceptRequest store the ticket rows.
								if(!fbDialogRequestType.Contains("ticket_"))
								{
										// Deleting before inserting keeps one row per user, friend
										// and kind, carrying the newest server time.
										string query="DELETE FROM facebookReqData WHERE meId = @meId AND fbid=@fbId AND data=@data;";
										IDbCommand command = dbcon.CreateCommand ();
										command.CommandText = query;
										command.Parameters.Add(new SqliteParameter("@meId", me));
										command.Parameters.Add(new SqliteParameter("@fbId", urlParts [i].Split(new Char []{'='})[1]));
										command.Parameters.Add(new SqliteParameter("@data", fbDialogRequestType));
										SqliteDataReader reader = (SqliteDataReader)command.ExecuteReader ();
										if(reader.HasRows){}
				
										query="INSERT INTO facebookReqData (meId, fbid,data,reqTimeStamp) VALUES (@meId, @fbId,@data,@reqTimeStamp);";
										command = dbcon.CreateCommand ();
										command.CommandText = query;
										command.Parameters.Add(new SqliteParameter("@meId", me));
										command.Parameters.Add(new SqliteParameter("@fbId", urlParts [i].Split(new Char []{'='})[1]));
										command.Parameters.Add(new SqliteParameter("@data", fbDialogRequestType));
										command.Parameters.Add(new SqliteParameter("@reqTimeStamp", currentFbTimestamp));
										reader = (SqliteDataReader)command.ExecuteReader ();
										if(reader.HasRows){}
					
										// Updates the matching in-memory friend at once, so the
										// game can disable the button without rebuilding the
										// lists. Ids not found in the lists are ignored.
										switch(fbDialogRequestType)
										{
										case "life":
												var result = data.Where (p => p.id == (urlParts [i].Split (new Char []{ '=' })[1]));

												if (result.Count() > 0)
												{
														FacebookFriendsData resultLocal = data.Where (p => p.id == (urlParts [i].Split (new Char []{ '=' })[1])).First ();
														resultLocal.canSendLife = false;
												}
												break;
										case "ask_life":
												result = data.Where (p => p.id == (urlParts [i].Split (new Char []{'='})[1]));
												if (result.Count() > 0)
												{
														FacebookFriendsData resultLocal = data.Where (p => p.id == (urlParts [i].Split (new Char []{'='})[1])).First ();
														resultLocal.canAskForLife = false;
												}
												break;
										case "invite":
												if (listInviteData.Count > 0)
												{
														var resultInvite = listInviteData.Where (p => p.friendUid == (urlParts [i].Split (new Char []{'='})[1]));
														if (resultInvite.Count() > 0)
														{
																FriendsData resultLocal = listInviteData.Where (p => p.friendUid == (urlParts [i].Split (new Char []{'='})[1])).First ();
																resultLocal.canInviteFriend = false;
														}
												}
												break;
										}
							
								}
						}
						if(sentRequestCount>0)
						{
								appRequestsEvent.fire(true,"App Request Successfully Sent");
						}
						else
						{
								appRequestsEvent.fire(false,"App Request Cancelled");
						}
				}
				else
				{
						appRequestsEvent.fire(false,"App Request Cancelled");
				}
			}
		}

		/// <summary>
		/// A failed dialog is reported through the same event as a cancelled request.
		/// </summary>
		private void dialogFailedEvent(P31Error error)
		{
		appRequestsEvent.fire(false,error.ToString());
		}

		private void graphRequestCompletedEvent(object obj)
		{
				Utils.logObject(obj);
		}
	
		private void facebookCustomRequestFailed(P31Error error)
		{
		}

		private void restRequestCompletedEvent(object obj)
		{
				Utils.logObject( obj );
		}
	
		private void restRequestFailedEvent(P31Error error)
		{
		}

		private void facebookComposerCompletedEvent(bool didSucceed)
		{}

		private void reauthorizationSucceededEvent()
		{}
		
		private void reauthorizationFailedEvent(P31Error error)
		{}

		#endregion

    /// <summary>
    /// Clears the session, stops photo downloads, lets the publish prompt show again and drops
    /// cached photos, friends and the user's id, name and score. StopCoroutine with a name only
    /// stops coroutines started by that name, which is how downloadImage is started.
    /// </summary>
    public void logout()
    {
        FacebookAndroid.logout();
        StopCoroutine ("downloadImage");
        PlayerPrefs.SetInt("CheckPublishPermission", 0);
        // Every cached photo is dropped.
        foreach(string id in oldTexture.Keys.ToList())
        {
            oldTexture.Remove(id);
            showLog("Entry Removed");
        }
        data.Clear();
        me = "0";
        meName = "0";
        meScore = "0";
        PlayerPrefs.SetInt("FbLoggedIn", 0);
    }

	#region Friends details

		/// <summary>
		/// The server-time request is sent before the friend query. The FQL query lists all friends
		/// ordered by is_app_user.
		/// </summary>
		public void getInviteFriendsData()
		{
				timeStamp();
				string query = "SELECT name, uid,is_app_user  FROM user WHERE uid IN (SELECT uid1 FROM friend WHERE uid2=me()) ORDER BY is_app_user";
				Facebook.instance.graphRequest ("fql?q=" + WWW.EscapeURL (query),HTTPVerb.GET, getInviteFriendsDataHandler);//getting friends list from facebook
		}

		/// <summary>
		/// Each FriendsData constructor queries the database for invite cooldown and ticket state,
		/// so the list arrives with its flags already set. A reply without a "data" array reports
		/// "inviteFriends" as false.
		/// </summary>
		private void getInviteFriendsDataHandler(string error, object result)
		{
				listInviteData.Clear ();
				listInviteData = new List<FriendsData> ();

				JSONObject jsonObject = JSONObject.Parse (Prime31.Json.jsonEncode(result));
				JSONArray jarray = jsonObject != null ? jsonObject.GetArray ("data") : null;
				if (jarray == null)
				{
						graphRequestEvent.fire(false,"inviteFriends");
						return;
				}
				foreach (JSONValue val in jarray)
				{
						JSONObject tempObj = val.Obj;
						var uid = tempObj.GetValue ("uid").ToString ();
						var name = tempObj.GetString ("name");
						bool isAppInstalled = tempObj.GetBoolean ("is_app_user");

						listInviteData.Add(new FriendsData (uid, name,isAppInstalled));//adding friends fbid status and name against.
				}

				graphRequestEvent.fire(true,"inviteFriends");

		}



  /// <summary>
  /// Only the device's reachability state is checked; no request is made.
  /// </summary>
  private static bool checkInternetConnection()
  {
        if (Application.internetReachability == NetworkReachability.ReachableViaCarrierDataNetwork || 
           Application.internetReachability == NetworkReachability.ReachableViaLocalAreaNetwork)
        {
            return true;
        }
        return false;
    }

		/// <summary>
		/// The FQL now() query is used only to read Facebook's current server time; the link_stat
		/// row itself is not used.
		/// </summary>
		public static void timeStamp()
		{
				if (checkInternetConnection())
				{
						string query = "SELECT now() FROM link_stat WHERE url = '1.2'";
						Facebook.instance.offlineGraphRequest ("fql?q=" + WWW.EscapeURL (query), HTTPVerb.GET, timeStampHandler);
				}
		}

		/// <summary>
		/// Sets currentFbTimestamp from the reply, then removes the current user's non-ticket rows
		/// older than one cooldown. For example, with server time 200000 the minimum is 113600, so
		/// a row stamped 100000 is deleted and one stamped 150000 is kept. Ticket rows are never
		/// removed here.
		/// </summary>
		private static void timeStampHandler(string error, object result)
		{
				if (error == null)
				{
						JSONObject jsonObject = JSONObject.Parse (Prime31.Json.jsonEncode(result));
						JSONArray jarray = jsonObject.GetArray ("data");
						// When several rows come back, the last one's "anon" value wins.
						foreach (JSONValue val in jarray)
						{
								JSONObject tempObj = val.Obj;
								currentFbTimestamp = double.Parse (tempObj.GetValue ("anon").ToString ());
						}
				
						string query="DELETE FROM facebookReqData WHERE data not like 'ticket_%' AND meId = @meId AND reqTimeStamp < @minTimeStamp";
						SqliteCommand command = new SqliteCommand(query,dbcon);
						command.Parameters.Add(new SqliteParameter("@meId", me));
						command.Parameters.Add(new SqliteParameter("@minTimeStamp", currentFbTimestamp-requestCooldown));
				
						SqliteDataReader reader= command.ExecuteReader();

						if(reader.FieldCount>0)
						{}
						if(reader.HasRows){}
				
						graphRequestEvent.fire(true,"time");				
				}
				else
				{
						graphRequestEvent.fire(false,error);
				}
		}

    /// <summary>
    /// Reports the internet as reachable without making any request.
    /// </summary>
    private void InterNetCheck()
    {
        checkInternetEvent.fire(true);
    }

    /// <summary>
    /// Ends a pending check as a failure, unless an answer has already fired, and stops the timeout
    /// coroutine.
    /// </summary>
    private void CloseInterNetCheck()
    {
        if (!internetCheckAnswered)
        {
            internetCheckAnswered = true;
            checkInternetEvent.fire(false);
        }
        StopCoroutine("Check_Internet_Avaiable");
    }

    /// <summary>
    /// The coroutine waits 1 second, sends a probe, then waits up to 10 seconds.
    /// internetCheckAnswered is set by whichever of the reply, the timeout or CloseInterNetCheck
    /// comes first, so only that one fires checkInternetEvent.
    /// </summary>
    IEnumerator Check_Internet_Avaiable()
    {
        // The flag is reset at the start, so each check fires checkInternetEvent at most once.
        internetCheckAnswered = false;
        yield return new WaitForSeconds(1f);
        string query = "SELECT now() FROM link_stat WHERE url = '1.2'";
        Facebook.instance.offlineGraphRequest("fql?q=" + WWW.EscapeURL(query), HTTPVerb.GET, internetCheckHandler);
        yield return new WaitForSeconds(10);
        if (!internetCheckAnswered)
        {
            internetCheckAnswered = true;
            checkInternetEvent.fire(false);
        }

    }

    #endregion

    /// <summary>
    /// Stopping the coroutine first keeps the 10-second timeout from firing after a reply has
    /// arrived.
    /// </summary>
    private void internetCheckHandler(string error, object result)
    {
        StopCoroutine("Check_Internet_Avaiable");
        if (!internetCheckAnswered)
        {
            internetCheckAnswered = true;
            if (error == null)
            {
                checkInternetEvent.fire(true);
            }
            else
            {
                checkInternetEvent.fire(false);
            }
        }
    }

    /// <summary>
    /// Adds the seconds to the epoch and converts to local time. ToLocalTime treats the unspecified
    /// epoch as UTC, so 86400 gives one day after the epoch shown in local time.
    /// </summary>
    public DateTime UnixTimeStampToDateTime(double unixTimeStamp)
    {
        System.DateTime dtDateTime = new DateTime(1970, 1, 1, 0, 0, 0, 0);
        dtDateTime = dtDateTime.AddSeconds(unixTimeStamp).ToLocalTime();
        return dtDateTime;
    }

    /// <summary>
    /// The flag is set after the feed dialog opens, so its result in dialogCompletedEvent is
    /// reported as "Brag_SuccessFull" or "Brag_Failed".
    /// </summary>
    public static void bragFriends(string link, string linkName, string pictureUrl, string message)
    {
        Dictionary<string, string> dict;

        dict = new Dictionary<string, string>();
        dict.Add("link", link);
        dict.Add("name", linkName);
        dict.Add("picture", pictureUrl);
        dict.Add("caption", message);

        FacebookAndroid.showDialog("feed", dict);

        varBragFriends=true;
    }

		#region Posting Score

		/// <summary>
		/// The level is posted as the user's score, only when online and logged in. The outcome is
		/// reported as "levelPost".
		/// </summary>
		public static void postLevel(int level)
		{
				if(checkInternetConnection() && userLoggedIn())
				{
						Facebook.instance.postScore (level, postLevelHandler);
				}
		}

		#endregion


		#region Get Data
		/// <summary>
		/// The lists are cleared before the scores request, so the game sees an empty friend list
		/// until the reply is parsed.
		/// </summary>
		public void getFriendsData()
		{
				if (checkInternetConnection())
				{
						gettingMeData ();

						listScore.Clear ();
						listId.Clear ();
						listName.Clear ();
						data.Clear ();

						Facebook.instance.graphRequest (fbId+"/scores", HTTPVerb.GET, getFriendsDataHandler);	//Fetch Scores Of All Friends

				}
		}



		private void AppAccessTokenHandler (string error)
		{
				showLog (error);
		}

		/// <summary>
		/// The server time is refreshed before parsing, because the friend objects built next
		/// compare stored request times with currentFbTimestamp.
		/// </summary>
		private void getFriendsDataHandler(string error, object result)
		{
				if (result != null)
				{
						timeStamp();
						string jsonString = Prime31.Json.jsonEncode(result);
						parsingJsonFriends (jsonString, "score", "user");
				}
		}

		/// <summary>
		/// Reads the "data" entries, each holding a keyUser object and a keyScore value, into the
		/// parallel lists. It then builds the friend list, fires "friendsData" before any photo
		/// arrives and requests photos only for friends whose level is not -1. For example, friends
		/// 11, 22 (level -1) and 33 give "...IN (11,33)".
		/// </summary>
		private void parsingJsonFriends(string jsonString, string keyScore, string keyUser)
		{
    				JSONObject baseObject = JSONObject.Parse(jsonString);// decoding the response received.
        if (baseObject == null)
        {
            return;
        }
				string tempString;
				JSONArray jarray = baseObject.GetArray ("data");
				foreach (JSONValue j in jarray)
				{
						JSONObject tempObj = j.Obj;//serializing the response sent by facebook
						// The id value is quoted text, so removeQuotes turns "\"11\"" into 11.
						// Nothing is added when the id is already in listId.
						JSONObject userTempObj = tempObj[keyUser].Obj;
						tempString=userTempObj["id"].ToString();
						tempString=removeQuotes(tempString);

						// Duplicate friend ids from the scores response are skipped.
						int index = listId.FindIndex (delegate(string f) { return f.Equals (tempString);});

						if (index == -1)
						{
								listId.Add (tempString);//adding friends fbIds

								// The score is stored as written in the reply;
								// FacebookFriendsData.set later parses it as an int.
								tempString=tempObj[keyScore].ToString();
								listScore.Add (tempString);//adding friends score



								tempString = userTempObj ["name"].ToString ();
								tempString=removeQuotes(tempString);
								listName.Add (tempString);//Adding friends name
						}
						tempString=null;
				}
				AddingFriendsDataToList ();

				graphRequestEvent.fire (true, "friendsData");

				listUrl=new List<string>();
				listUrl.Clear ();

				if (data.Count > 0)//if data count is more than zero then populating image of friends
				{
						String query = "SELECT pic_small,uid FROM user WHERE uid IN (";
						for (int i = 0; i < data.Count; i++)
						{
								if(data[i].level == -1)//if score is -1 it means the friends haven't installed our game,so not populaing images for these appropariate fbIds.
								continue;
					
								query = query + data [i].id + ",";
						}
						query = query.TrimEnd (',') + ")";//each id is followed by a comma, the last one becomes the closing parenthesis
						Facebook.instance.graphRequest ("fql?q=" + WWW.EscapeURL (query),HTTPVerb.GET, photoHandler);//fetching images



				}
		}


		/// <summary>
		/// The previous photo lists are emptied. The reply's URL and uid pairs are stored, and
		/// downloadImage is started to apply them.
		/// </summary>
		private void photoHandler(string error, object result)
		{
				if (profileUrl.Count() > 0)
				{
						profileUrl.Clear();
						profileUrlId.Clear();
				}

				if (result != null)
				{
						string jsonString = Prime31.Json.jsonEncode(result);
						JSONObject jsonObject = JSONObject.Parse(jsonString);//decoding the response
						if (jsonObject == null)
						{
							showLog("JSON ERROR");
							return;
						}

						JSONArray jsonArray=jsonObject.GetArray("data");

						if(jsonArray!=null)
						{
								foreach(JSONValue j in jsonArray)
								{
										JSONObject obj = j.Obj;
										string tempUrl=obj.GetValue("pic_small").ToString();//fetching pic url
										// The quotes that ToString keeps are stripped by removing
										// the first and last characters.
										tempUrl = tempUrl.Remove(0,1);
										tempUrl = tempUrl.Remove(tempUrl.Length-1);
										profileUrl.Add(tempUrl);

										tempUrl=obj.GetValue("uid").ToString();//fetching user fbID so that images are appropriately populated in the friend list.
										profileUrlId.Add(tempUrl);
										tempUrl=null;
								}
								StartCoroutine("downloadImage");//starting image download co-routine
						}
				}
				else
				{
						showLog("error: "+error);
				}

		}

		/// <summary>
		/// Walks the URL and id pairs in order. A cached photo is reused while its friend is still
		/// in the list; otherwise the cache entry is dropped. Uncached photos are downloaded one at
		/// a time, assigned to the matching friend and cached. A failed download is logged and
		/// leaves that friend without a photo.
		/// </summary>
		IEnumerator downloadImage()//downloading image
		{
				for (int i = 0; i < profileUrl.Count(); i++)
				{

						if (oldTexture.ContainsKey (profileUrlId [i]))//printing images from cache if they already download and stored in cache memory
						{
								string tempId = profileUrlId [i];						
				
								int index = data.FindIndex (delegate(FacebookFriendsData f) { return f.id == tempId;});
				
								// The friend may have left the list since the photo query was
								// sent, so the index is checked before use.
								if (index != -1 && data.Count > index)
								{
										data [index].photoTexture = oldTexture [profileUrlId [i]];
										data [index].isImageLoaded = true;					
								}
								else
								{
										oldTexture.Remove(profileUrlId[i]);
								}
						}
		
						else
						{
								WWW tempWWW = new WWW (profileUrl [i]);
			
								yield return tempWWW;//waithing for image to get download
			
								if (tempWWW.error == null)
								{
										string tempId = profileUrlId [i];					
										int index = data.FindIndex (delegate(FacebookFriendsData f) { return f.id == tempId;});	//getting index via user Fb Id in which image is to be populate			
					
										showLog("Downloading Image: ELSE: "+index);
										if (index != -1 && data.Count > index)
										{
												data [index].photoTexture = tempWWW.texture;//confiriming and overwriting that the image is successfully donwloaded
												data [index].isImageLoaded = true;

										if (oldTexture.ContainsKey (profileUrlId [i]))
										{
												oldTexture [data [index].id] = tempWWW.texture;//storing new image in cache memory
										}
										else
										{
												oldTexture.Add (data [index].id, tempWWW.texture);
										}
									}
									
								}
			
								else
								{
										showLog("Image Download Failed : "+tempWWW.error);//printing error if the image is failed to download and populate
								}
				
						}
				}
		}

		/// <summary>
		/// An error sets the score to "-1". Each returned row overwrites meScore, so the last row
		/// wins, and an empty row list leaves the previous value.
		/// </summary>
		private void userScoreHandler(string error, object result)
		{
				if (error != null)
				{
						showLog ("Error Received");//if error received set  the score as -1;
						meScore = "-1";
				}
		
				if (result != null)
				{
						showLog("me Data: "+Json.encode(result));
						JSONObject jsonObject = JSONObject.Parse(Json.encode(result));
						if (jsonObject == null)
						{
								return;
						}
			
						JSONArray jsonArray = jsonObject.GetArray("data");
						foreach(JSONValue j in jsonArray)
						{
								JSONObject jObj = j.Obj;
								meScore=jObj["score"].ToString();//fetching users score
								showLog("meScore: "+meScore);
						}
		
			}
	}

    /// <summary>
    /// Returns new copies of the invite friends whose canSendTicket is false. Each copy reruns the
    /// FriendsData database queries; when there are none, the list is empty.
    /// </summary>
    public static List<FriendsData> alreadyAcceptedList()
    {
        var query = listInviteData.Where(p => p.canSendTicket == false);
        List<FriendsData> temp=new List<FriendsData>();
        if (query.Count() > 0)
        {
            foreach (var q in query)
            {
                temp.Add(new FriendsData(q.friendUid, q.friendName, q.isAppInstalled));
            }
            return temp;
        }
        return temp;
    }

	#endregion

		/// <summary>
		/// Builds data from the parallel lists; each set() call reads that friend's cooldown rows
		/// from the database. In the currentUserInfo branch every entry is added, so data[i]
		/// matches list index i. The other branch skips entries, so it works through tempData
		/// instead.
		/// </summary>
		private void AddingFriendsDataToList()//populating user details to the game.
		{
				if (data == null)
				{
						data = new List<FacebookFriendsData> ();
				}
	
				if (oldTexture == null)
				{
						oldTexture = new Dictionary<string, Texture2D> ();
				}

				data.Clear ();

				for (int i = 0; i < listId.Count; i++)
				{
						FacebookFriendsData tempData = new FacebookFriendsData ();
			
						if (currentUserInfo)//if true then only executing this code
						{
								showLog("score: "+listScore[i]+": \n id: "+listId[i]+": \nName : "+listName[i]);
								tempData.set (listScore [i], listId [i], listName [i]);//setting data to the list in FacebookFriendsData class

								data.Add (tempData);//adding data to the list in FacebookFriendsData class
				
								// Friends with score "-1" get no photo, matching their exclusion
								// from the photo query.
								if (listScore [i].Equals("-1"))
								{
										data [i].isImageLoaded = false;
										data [i].photoTexture = null;
								}
								else if(oldTexture.ContainsKey(listId[i]))
					            {
						            data[i].isImageLoaded = true;
						            data[i].photoTexture = oldTexture[listId[i]];
					            }

						}
						else
						{
								if (me.Equals (listId [i]) || listScore [i].Equals("-1"))//this is for those fbIds of friends that are playing our game
								{ continue;}
				
								tempData.set (listScore [i], listId [i], listName [i]);
				
								data.Add (tempData);
				
								if(oldTexture.ContainsKey(listId[i])){
					
						tempData.isImageLoaded = true;
						tempData.photoTexture = oldTexture[listId[i]];
					}
					
						}
						tempData=null;
			}
				// Levels are compared as numbers, so 9 sorts before 10.
				data.Sort((fbData, fbData2) => fbData.level.CompareTo(fbData2.level));
	}

    /// <summary>
    /// Drops the first and last characters, so "\"Ann\"" becomes Ann.
    /// </summary>
    private string removeQuotes(string tempString)
    {
        tempString = tempString.Remove(0, 1);
        tempString = tempString.Remove(tempString.Length - 1);
        return tempString;
    }

		// method to get status of posting level
		private static void postLevelHandler(bool status)
		{
				showLog("checking Post Level Status : "+ status);
				graphRequestEvent.fire (status, "levelPost");
		}

		// Get Ticket Requested By My Friends
		private void getTicketList()
		{
				// Collects every ticket_accepted friend id recorded for the current user.
				listTicketAccept=new List<string>();
				string query = "SELECT fbId FROM facebookReqData WHERE meId = @meId AND data = 'ticket_accepted'";
				SqliteCommand command = new SqliteCommand(query,dbcon);
				command.Parameters.Add(new SqliteParameter("@meId", me));
				SqliteDataReader reader = command.ExecuteReader ();


				if (reader.HasRows)
				{
						while(reader.Read())
						{
								listTicketAccept.Add (reader.GetString(0));
						}
				}
		}


		/// <summary>
		/// Sets the earliest time of the next story to now plus 28800 seconds (8 hours). For
		/// example, a local time of 1000 stores 29800.
		/// </summary>
		public static void settingTimeStamp()
		{
				var timeStamp = getLocalTimeStamp()+ 28800;
				PlayerPrefs.SetString("lastGraphStoryPosted",timeStamp.ToString());
		}

		/// <summary>
		/// Counts seconds from an epoch base shifted by 8 hours, so the result is Unix time minus
		/// 28800. Since the stored limit and the check both use this method, the shift cancels out
		/// in comparisons.
		/// </summary>
		public static double getLocalTimeStamp()
		{
				DateTime baseDate = new DateTime(1970, 1, 1,8,0,0, DateTimeKind.Utc);

				var diff = (System.DateTime.UtcNow - baseDate);
				var secondsSinceEpoch = diff.TotalSeconds;
				return double.Parse (secondsSinceEpoch.ToString());
		}


		// For posting facebook story
		public static void postingGraphStory(string title,string imgPath, string description,int checkCode)
		{
				// A missing key reads as "0", so the first story is always allowed. The timestamp
				// is stored before the branch, so the 8-hour wait starts even for a code other
				// than 1 or 2.
				double lastPostedStoryTimeStamp= double.Parse (PlayerPrefs.GetString("lastGraphStoryPosted","0"));
				if (getLocalTimeStamp() >= lastPostedStoryTimeStamp)
				{
						settingTimeStamp();
						Dictionary<string, string> dict;
						if (checkCode == 1) //For Reach Story
						{
								dict = new Dictionary<string, string>();		
								dict.Add("lab","http://www.game.example/zombie-ragdoll.html?fb:app_id="+fbId+
								         "&og:type=zombieragdoll:lab&og:url="+"http://www.game.example/zombie-ragdoll.html"+
								         "&og:title="+title+"&og:image="+imgPath+
								         "&og:description="+description);
								
								FacebookAndroid.graphRequest ("me/zombieragdoll:reach", "POST", dict);
						}

						else if (checkCode == 2)	// For Level Complete Story
						{
								dict = new Dictionary<string, string>();
								dict.Add("level","http://www.game.example/zombie-ragdoll.html?fb:app_id="+fbId+
								         "&og:type=zombieragdoll:level&og:url="+"http://www.game.example/zombie-ragdoll.html"+
								         "&og:title="+title+"&og:image="+imgPath +
								         "&og:description="+description);
								
								FacebookAndroid.graphRequest ("me/zombieragdoll:complete", "POST", dict);
						}

						else
						{
								showLog ("Invalid Code For Posting Graph Story");
						}
				}
				else
				{
						showLog ("Cannot Post Graph Story Due to Time Limit");
				}

		}

    // For posting facebook story for Unlocking New Power
    public static void postingUnlockPowerGraphStory(string title,string imgPath, string description, bool noFeedStory)
    {
        // Uses the same time gate but never calls settingTimeStamp, so posting this story does not
        // start a new wait.
        double lastPostedStoryTimeStamp = double.Parse(PlayerPrefs.GetString("lastGraphStoryPosted", "0"));
        if (getLocalTimeStamp() >= lastPostedStoryTimeStamp)
        {
            Dictionary<string, string> dict;
            // When noFeedStory is true, the object URL gets "&no_feed_story=1".
            if (noFeedStory == true) //For New Power Unlock Story
            {
                dict = new Dictionary<string, string>();
                dict.Add("power", "http://www.game.example/zombie-ragdoll.html?fb:app_id=" + fbId +
								         "&og:type=zombieragdoll:power&og:url=" + "http://www.game.example/zombie-ragdoll.html" +
								         "&og:title=" + title + "&og:image=" + imgPath + "&og:description=" + description+"&no_feed_story=1");

                FacebookAndroid.graphRequest("me/zombieragdoll:unlock", "POST", dict);
            }
            else
            {
                dict = new Dictionary<string, string>();
                dict.Add("power", "http://www.game.example/zombie-ragdoll.html?fb:app_id=" + fbId +
                         "&og:type=zombieragdoll:power&og:url=" + "http://www.game.example/zombie-ragdoll.html" +
                         "&og:title=" + title + "&og:image=" + imgPath + "&og:description=" + description);

                FacebookAndroid.graphRequest("me/zombieragdoll:unlock", "POST", dict);
            }


        }
        else
        {
            showLog("Cannot Post Graph Story Due to Time Limit");
        }

    }

    /// <summary>
    /// Logs the error text, or the encoded result when there is no error.
    /// </summary>
    private static void postingGraphStoryHandler(string error, object result)
    {
        if (error != null)
        {
            showLog("Error : " + error);
        }
        else
        {
            showLog("Graph Story Response: " + Json.jsonEncode(result));
        }

    }

    // For posting facebook story for PassAFriend
    public static void postingPassAFriendStory(string title, string imgPath, string description)
    {
        // Same 8-hour gate as postingGraphStory; a successful check starts the next wait.
        double lastPostedStoryTimeStamp = double.Parse(PlayerPrefs.GetString("lastGraphStoryPosted", "0"));
        if (getLocalTimeStamp() >= lastPostedStoryTimeStamp)
        {
            settingTimeStamp();
            Dictionary<string, string> dict;

                    dict = new Dictionary<string, string>();
                    dict.Add("friend", "http://www.game.example/zombie-ragdoll.html?fb:app_id=" + fbId +
                    "&og:type=zombieragdoll:friend&og:url=" + "http://www.game.example/zombie-ragdoll.html" +
                    "&og:title=" + title + "&og:image=" + imgPath + "&og:description=" + description);

                    FacebookAndroid.graphRequest("me/zombieragdoll:pass", "POST", dict);
        }
        else
        {
            showLog("Cannot Post Graph Story Due to Time Limit");
        }

    }

    // For posting facebook story for sending energy
    public static void postingSentEnergyStory(string title, string imgPath, string description)
    {
        // Same 8-hour gate as postingGraphStory; a successful check starts the next wait.
        double lastPostedStoryTimeStamp = double.Parse(PlayerPrefs.GetString("lastGraphStoryPosted", "0"));
        if (getLocalTimeStamp() >= lastPostedStoryTimeStamp)
        {
            settingTimeStamp();
            Dictionary<string, string> dict;

                    dict = new Dictionary<string, string>();
                    dict.Add("energy", "http://www.game.example/zombie-ragdoll.html?fb:app_id=" + fbId +
                    "&og:type=zombieragdoll:energy&og:url=" + "http://www.game.example/zombie-ragdoll.html" +
                    "&og:title=" + title + "&og:image=" + imgPath + "&og:description=" + description);

                    FacebookAndroid.graphRequest("me/zombieragdoll:send", "POST", dict);
        }
        else
        {
            showLog("Cannot Post Graph Story Due to Time Limit");
        }

    }

		#region showLog
		/// <summary>
		/// Every message gets a fixed prefix and goes to the Unity console.
		/// </summary>
		public static void showLog(string message)
		{
				Debug.Log ("Shree Ganeshay Namaha: " + message);
		}

	#endregion


			#region Public class


		/// <summary>
		/// One friend from the scores reply. Its send, ask and ticket flags come from database rows
		/// read in set().
		/// </summary>
		public class FacebookFriendsData
		{
				/// <summary>
				/// Parsed from the friend's score; -1 is the value the photo query and
				/// AddingFriendsDataToList treat specially.
				/// </summary>
				public int level = 0;

				public string id;

				public string name;

				public Texture2D photoTexture;

				public bool isImageLoaded;

				public bool canSendLife = true;

				public bool canAskForLife = true;

				public bool canSendTicket= true;

				/// <summary>
				/// Holds the last reqTimeStamp read in set(). It is reused across the queries, but
				/// each check only runs when its own query returned rows.
				/// </summary>
				private double timeStamp=0;

				public FacebookFriendsData()
				{
				}

				/// <summary>
				/// int.Parse throws on a non-numeric score. A missing row leaves the flag at its
				/// default of true. For example, with server time 200000 a "life" row at 150000
				/// gives 200000 - 236400 &lt; 0, so canSendLife is false; a row at 100000 gives
				/// 13600 &gt; 0, so it is true.
				/// </summary>
				public void set(string scr, string id1, string name1)
				{
						level = int.Parse (scr);
						showLog(scr);
						id = id1;
						name = name1;

						string query = "SELECT reqTimeStamp FROM facebookReqData WHERE meId = @meId AND fbId = @fbId AND data = 'life'";

						SqliteCommand command = new SqliteCommand(query,dbcon);
						command.Parameters.Add(new SqliteParameter("@meId", me));
						command.Parameters.Add(new SqliteParameter("@fbId", id));
						SqliteDataReader reader = command.ExecuteReader();
						if (reader.HasRows)
						{
							while(reader.Read())
							{
								timeStamp = reader.GetDouble(0);
							}

							if(((currentFbTimestamp-(timeStamp+requestCooldown))>0))
							{
								canSendLife=true;
							}
							else
							{
								canSendLife=false;
							}
						}
						reader.Close();


						query = "SELECT reqTimeStamp FROM facebookReqData WHERE meId = @meId AND fbId = @fbId AND data = 'ask_life'";

						command = new SqliteCommand(query,dbcon);
						command.Parameters.Add(new SqliteParameter("@meId", me));
						command.Parameters.Add(new SqliteParameter("@fbId", id));
						reader = command.ExecuteReader();
						if (reader.HasRows)
						{
							while(reader.Read())
							{
								timeStamp = reader.GetDouble(0);
							}
							if(((currentFbTimestamp-(timeStamp+requestCooldown))>0))
							{
								canAskForLife=true;
							}
							else
							{
								canAskForLife=false;
							}
						}
						reader.Close();

						//Checking whether ticket is already accepted by requesting user or not
						query = "SELECT reqTimeStamp FROM facebookReqData WHERE meId = @meId AND fbId = @fbId AND data = 'ticket_accepted'";

						command = new SqliteCommand(query,dbcon);
						command.Parameters.Add(new SqliteParameter("@meId", me));
						command.Parameters.Add(new SqliteParameter("@fbId", id));
						reader = command.ExecuteReader();

						// Any ticket_accepted row for this friend turns canSendTicket off,
						// whatever its timestamp.
						if (reader.HasRows)
						{
								while(reader.Read())
								{
										canSendTicket = false;
								}
						}
						reader.Close();


				}
		}

#endregion

#region MyRegion

		/// <summary>
		/// One received request. data is the parsed kind and Lab the parsed lab number; requestType
		/// is the label chosen in checkRequestReceivedHandler, for example "life_received".
		/// </summary>
		public class Life
		{

				public string request_id;

				public string sender_uid;

				public string data;

				public string SenderName;

				public string message;

				public string createdTime;

				public string requestType;

				public int Lab=0;

				public Life()
				{}

				public void set(string reqId, string sUid, string Data, string senderName, string msg, string time, string type,int lab)
				{
						request_id = reqId;

						sender_uid = sUid;

						data = Data;

						SenderName = senderName;

						message = msg;

						createdTime = time;

						requestType = type;

						Lab = lab;
				}

				/// <summary>
				/// Appends the sender to the PlayerPrefs "tickets" value in the same way as
				/// acceptTicket, for every request kind. A database row, with a null timestamp, is
				/// written only for an accepted ticket whose Lab is not above currentLockedLab.
				/// </summary>
				public void acceptRequest()
				{
					string ticketRequestedIds = string.Empty;
					ticketRequestedIds = PlayerPrefs.GetString("tickets", string.Empty);
					
					if (ticketRequestedIds.Length > 0)
					{
						ticketRequestedIds = ticketRequestedIds + "|" + sender_uid;
					}
					else
					{
						ticketRequestedIds = ticketRequestedIds + sender_uid;
					}
					PlayerPrefs.SetString ("tickets", ticketRequestedIds);
						if (data.Equals ("ticket_accepted") && currentLockedLab>=Lab)
						{
								string query="INSERT INTO facebookReqData (meId, fbid,data) VALUES (@meId, @fbId,'ticket_accepted');";
								IDbCommand command = dbcon.CreateCommand ();
								command.CommandText = query;
								command.Parameters.Add(new SqliteParameter("@meId", me));
								command.Parameters.Add(new SqliteParameter("@fbId", sender_uid));
								SqliteDataReader reader = (SqliteDataReader)command.ExecuteReader ();

								if(reader.HasRows){}
						}
				}

				/// <summary>
				/// The Facebook deletion is sent for every kind of request; the database row is
				/// removed only for ticket_accepted. The reply is only logged.
				/// </summary>
				public void deleteRequest()
				{
						Facebook.instance.graphRequest (request_id+"?access_token="+Facebook.instance.accessToken+"&method=delete",deleteRequestHandler);//deleting request that has been unsent

						if (data.Equals ("ticket_accepted"))
						{
								// This clears the current user's ticket_accepted row for this
								// sender only.
								var query="DELETE FROM facebookReqData WHERE meId = @meId AND fbid=@fbId AND data=@data;";
								IDbCommand command = dbcon.CreateCommand ();
								command.CommandText = query;
								command.Parameters.Add(new SqliteParameter("@meId", me));
								command.Parameters.Add(new SqliteParameter("@fbId", sender_uid));
								command.Parameters.Add(new SqliteParameter("@data", data));
								SqliteDataReader reader = (SqliteDataReader)command.ExecuteReader ();
						}
				}

				private void deleteRequestHandler(string error, object result)
				{
						Utils.logObject (result);
				}
		}

		/// <summary>
		/// One friend for the invite screen. The constructor reads the invite cooldown and ticket
		/// state from the database.
		/// </summary>
		public class FriendsData
		{
				public string friendUid;//to get friends fb userId

				public string friendName;//to get friend fb Name

				/// <summary>
				/// Set to true only when the cooldown check below passes; it is never set to false.
				/// </summary>
				public bool canInviteFriend;

				public bool isAppInstalled=false;

				private double inviteFriendTimeStamp=0;

				public bool canSendTicket= true;
	
				public FriendsData(string uid, string name,bool is_App_Installed)
				{
					friendUid = uid;
					friendName = name;
					isAppInstalled = is_App_Installed;

						string query = "SELECT reqTimeStamp FROM facebookReqData WHERE meId = @meId AND fbId = @fbId AND data = 'invite'";
						
						SqliteCommand command = new SqliteCommand(query,dbcon);
						command.Parameters.Add(new SqliteParameter("@meId", me));
						command.Parameters.Add(new SqliteParameter("@fbId", friendUid));
						SqliteDataReader reader = command.ExecuteReader();
						if (reader.HasRows)
						{
								while(reader.Read())
								{
										inviteFriendTimeStamp=reader.GetDouble (0);
								}
						}
						
						// With no invite row the stored time stays 0, so the test becomes
						// currentFbTimestamp - 86400 > 0: true once server time is known, false
						// while it is still 0. A row at 150000 with server time 200000 gives a
						// negative result, so the flag stays false.
						if (currentFbTimestamp - (inviteFriendTimeStamp + requestCooldown) > 0)
						{
								canInviteFriend = true;
						}


						//Checking whether ticket is already accepted by requesting user or not
						query = "SELECT reqTimeStamp FROM facebookReqData WHERE meId = @meId AND fbId = @fbId AND data = 'ticket_accepted'";
						
						command = new SqliteCommand(query,dbcon);
						command.Parameters.Add(new SqliteParameter("@meId", me));
						command.Parameters.Add(new SqliteParameter("@fbId", friendUid));
						reader = command.ExecuteReader();
						
						if (reader.HasRows)
						{
								while(reader.Read())
								{
										canSendTicket = false;
								}
						}
				}
		}

    #endregion
}
