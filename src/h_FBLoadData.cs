using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Prime31;

public class h_FBLoadData : MonoBehaviour
{

	public  GUISkin 	skin;
	private Ray 		ray;
	/// <summary>
	/// Last collider hit by Update's touch raycast. Coroutines such as Facebook_LoginBtn,
	/// Facebook_LevelList, Facebook_LoginClose and Display_FBContainer read hit.transform.name
	/// after their waits, so they see the value current at that moment.
	/// </summary>
	private RaycastHit 	hit;
	/// <summary>
	/// Root of the Facebook dialog now open, or null. Its name, such as FB_LoginPage, FB_LevelList,
	/// FB_LabList, FB_OverAllList, FB_AllBragFriendList or FB_TicketList, decides how Escape,
	/// OnConnectionError and Facebook_Close close it and which screen name is reported.
	/// </summary>
	private GameObject		FBDetails;
	/// <summary>
	/// Child of FBDetails holding the friend rows, each named FB_SendContainer_&lt;n&gt;; it gets a
	/// scroller_FB once filled, and Facebook_SuccesSendLife finds rows under it by that name.
	/// </summary>
	private GameObject		FBMoveContainer;
	private GameObject		FBLoading;
	private GameObject 		FB_Note;
	private GameObject 		FB_PostLoading;
	/// <summary>
	/// Energy requests sent successfully since the current list opened, counted per request and not
	/// per friend. Closing a list and tapping invite, brag or see-who-is-playing report it and
	/// reset it to 0.
	/// </summary>
	private int 			CountSendLife=0;
	/// <summary>
	/// isSendLife, isSendAsklife, isSendInviteFrined and isTicketReq mark the app request now in
	/// flight; appRequestsEvent reads them to choose the success handler and clears all of them on
	/// failure.
	/// </summary>
	private bool			isSendLife 				= false;
	private bool			isSendAsklife 			= false;
	private bool			isSendInviteFrined 		= false;
	private bool			isTicketReq				= false;
	/// <summary>
	/// False while a list dialog is being filled; the action buttons in Update's last branch
	/// respond only when it is true, though close and OK buttons work either way.
	/// </summary>
	private bool			isLoadingOver   		= true;
	/// <summary>
	/// Main busy lock. It is set while a dialog opens or closes or a request is being made, and
	/// cleared when that work ends; while it is set, Escape and most tap handlers are ignored.
	/// </summary>
	private bool			isCloseTap 				= false;
	private bool			isBragFriendPost		= false;
	/// <summary>
	/// isInviteFriend, isAskForEnergy and isTicketReqOpen record which flow opened the connecting
	/// overlay, so checkInternetEvent knows what to run after the check and FB_InLoadingClose knows
	/// to end it through Close_NativeFacebook.
	/// </summary>
	private bool			isInviteFriend			= false;
	/// <summary>
	/// Set while a brag dialog is open; it stops a second one from opening, makes Facebook_Close
	/// resume the level-completed animation, and makes a successful brag post close the dialog.
	/// </summary>
	private bool			isAhead_Friend			= false;
	private bool			isAskForEnergy			= false;
	/// <summary>
	/// Set when an invite from the main page had to open the login page; FB_First_Login then tells
	/// the main design to refresh its lab display and clears it.
	/// </summary>
	private bool			isMainScreen			= false;
	/// <summary>
	/// True once a login in this session has been handled as successful, false after a failed one;
	/// Facebook_LoginClose uses it to pick the reported outcome and to notify the settings screen.
	/// </summary>
	private bool			isLoginStatus			= false;
	private bool			isTicketReqOpen			= false;
	/// <summary>
	/// Set when the login button or FacebookLogin opened the overlay, so checkInternetEvent runs
	/// FacebookLogin_Loading; FB_InLoadingClose clears it.
	/// </summary>
	private bool			isLoginPage				= false;
	private string 			lastText				= string.Empty;
	/// <summary>
	/// Label of the feature that sent the player to the login page, reported with the login-page
	/// display event when isLoginManual is set.
	/// </summary>
	private string			Facebook_Login_From		= string.Empty;
	/// <summary>
	/// Name of the list screen reported with list events and with invite success, set from
	/// FBDetails' name or to Main Menu by MainPage_InviteFri.
	/// </summary>
	private string			FB_Last_DisScreen		= string.Empty;
	/// <summary>
	/// Guards the overlay's cancel button btnFB_Con_Close so one tap handles it. It is false while
	/// an overlay or native request is running and set true when the overlay goes away or the tap
	/// is handled.
	/// </summary>
	private bool			isInClose				= true;
	/// <summary>
	/// Debounces the login button: cleared on tap and set again by Facebook_LoginBtn after its
	/// waits, or at once when there is no connection.
	/// </summary>
	private bool			allowClick 				= true;
	/// <summary>
	/// Rows of the friends list now shown. Item n has Index n and belongs to the row object
	/// FB_SendContainer_n, which is how Facebook_Touch and Facebook_SuccesSendLife map rows to
	/// data.
	/// </summary>
	private List<FriendsData> listFriendData;
	/// <summary>
	/// Facebook ids passed to the pending app request. Facebook_SuccesSendLife reads it to mark
	/// rows, so appRequestsEvent clears it only after the success handler returns.
	/// </summary>
	private List<string> friends_id;
	/// <summary>
	/// True when the login page was opened by a feature rather than by the connect popup; it
	/// chooses which event name login-page events are reported under.
	/// </summary>
	private bool			isLoginManual			= false;
	/// <summary>
	/// Makes Facebook_PostHighLoading_Close run its slide-out once per banner, because both the 9
	/// second timer and a posting success start it.
	/// </summary>
	private bool 			isFBPostNull			= false;
	/// <summary>
	/// Tapped lab object name passed to Facebook_LabList; Display_FBContainer takes the lab number
	/// from its second underscore-separated part, falling back to hit's name when it is empty.
	/// </summary>
	private string 			LabHitName				= string.Empty;
	private AudioClip 		tapSound;
	/// <summary>
	/// Name of the screen to return to after a Facebook dialog, such as levelComplete, levelFailed,
	/// FinallevelComplete, levelCompleteNext, NoLeftEnergy, EpisodUnlock or FBFirstLaunch.
	/// Facebook_LoginClose, Facebook_Close and Facebook_PostHighScore restore it and then set it
	/// empty.
	/// </summary>
	public static string 	FB_lastScreen = string.Empty;
	/// <summary>
	/// Set by Facebook_PostSucessfully just before it shows the posted note.
	/// </summary>
	public static string 	FB_DisplayMsg = string.Empty;
	private string 			FB_Ragdoll_StoreLink	= "https://play.google.com/store/apps/details?id=com.lannolin.zombieragdoll";
	/// <summary>
	/// True while a login or ticket request started from the lab pass popup is running; failure and
	/// cancel paths call labPassFailed, which clears it and tells the popup.
	/// </summary>
	private bool 			isLabpass 				= false;
	/// <summary>
	/// Set by FB_InLoadLoadOpen and cleared once checkInternetEvent has handled a result; only
	/// while it is set does a successful check run the pending flow.
	/// </summary>
	private bool 			isInLoading 			= false;
	/// <summary>
	/// True from FB_InLoadLoadOpen until checkInternetEvent gets a result; it makes that result
	/// count and keeps Escape from closing dialogs meanwhile.
	/// </summary>
	private bool 			isInResult 				= false;
	/// <summary>
	/// Full-screen connecting overlay made by FB_InLoadLoadOpen, with a child renamed
	/// FB_Connectiong that holds the btnFB_Con_Close cancel button.
	/// </summary>
	private GameObject 		FB_InLoading;
	private tk2dTextMesh 	txt_temp;
	/// <summary>
	/// Blocks repeat taps on btn_FB_FR_List until Facebook_Close or a lab list clears it; it is
	/// cleared at once when there is no connection.
	/// </summary>
	private bool 			isSeeWhoPlayingTap 	= false;

	private bool isBragCommMsg = false;//////For Common Brag Message

	/// <summary>
	/// Subscribes to fbModule's login, app-request, graph-request and internet-check events and to
	/// the two reauthorization events; OnDisable removes the same six handlers, so a disabled
	/// component gets none of these callbacks.
	/// </summary>
	private void OnEnable()
	{
		fbModule.loginEvent 			+= loginEvent;
		fbModule.appRequestsEvent 		+= appRequestsEvent;
		fbModule.graphRequestEvent 		+= graphRequestEvent;
		fbModule.checkInternetEvent 	+= checkInternetEvent;
		
		FacebookManager.reauthorizationFailedEvent += reauthorizationFailedEvent;
		FacebookManager.reauthorizationSucceededEvent += reauthorizationSucceededEvent;
		
		tapSound 						= (AudioClip)Resources.Load("MainButton");
	}
	/// <summary>
	/// Runs the post-login step once: only while reauthorize is still 0, it stops the 4 second
	/// fallback LoginSuccess_NotReautho, closes the overlay, sets reauthorize to 1 and calls
	/// checkReauthorized. Whichever of this, the failure event or the fallback comes first does the
	/// work; later ones find reauthorize at 1 or have been stopped.
	/// </summary>
	void reauthorizationSucceededEvent()
	{
		if(PlayerPrefs.GetInt("reauthorize",0) == 0)
		{
			StopCoroutine("LoginSuccess_NotReautho");
			FB_InLoadingClose();
			PlayerPrefs.SetInt ("reauthorize",1);
			checkReauthorized();
		}
	}	
	/// <summary>
	/// Same steps as the success handler: the outcome of reauthorization doesn't change what
	/// follows, only that it has ended.
	/// </summary>
	void reauthorizationFailedEvent( P31Error error )
	{
		if(PlayerPrefs.GetInt("reauthorize",0) == 0)
		{
			StopCoroutine("LoginSuccess_NotReautho");
			FB_InLoadingClose();
			PlayerPrefs.SetInt ("reauthorize",1);
			checkReauthorized();
		}
	}
	/// <summary>
	/// Marks the login as handled (isLoginStatus and FBLoginSuc 1), then finishes it on whichever
	/// screen is up.
	/// </summary>
	void checkReauthorized()
	{
		ShowFBLog("FBLoginSuc.......................");
		isLoginStatus = true;
		PlayerPrefs.SetInt("FBLoginSuc",1);
		// The boost screen exists only once a level was tapped (s_touch_handler makes it), so here
		// and below it is looked up among the active objects: found means it is showing.
		if(GameObject.Find("power_screen") != null)
		{
			ShowFBLog("Facebook_Loading_L.......................");
			// With the login dialog open, Facebook_Loading_L swaps its content for a loading view
			// and finishes the login; with another dialog, friends data is requested and the
			// first-login reward granted directly.
			if(FBDetails != null && FBDetails.name.Equals("FB_LoginPage"))
			{
				StartCoroutine("Facebook_Loading_L");
			}
			else 
			{
				Camera.main.SendMessage("getFriendsData");
				FB_First_Login();
			}
			transform.FindChild("power_screen").SendMessage ("FB_UpdateDetails");
		}
		else 
		{
			ShowFBLog("Facebook_Loading_L.......................");
			StartCoroutine("Facebook_Loading_L");
		}
		ShowFBLog(" is login Event compeleted Called.........");
	}//checkReauthorized
	void OnDisable()
	{
		fbModule.loginEvent 			-= loginEvent;
		fbModule.appRequestsEvent 		-= appRequestsEvent;
		fbModule.graphRequestEvent 		-= graphRequestEvent;
		fbModule.checkInternetEvent 	-= checkInternetEvent;
		
		FacebookManager.reauthorizationFailedEvent -= reauthorizationFailedEvent;
		FacebookManager.reauthorizationSucceededEvent -= reauthorizationSucceededEvent;
	}
	
	/// <summary>
	/// Answer to the InterNetCheck request sent by FB_InLoadLoadOpen. A result counts only while
	/// isInResult is set; with a connection it runs the pending flow, and without one it closes the
	/// overlay and shows the login-failed alert.
	/// </summary>
	private void checkInternetEvent(bool status)
	{
		if(isInResult)
		{
			ShowFBLog("CheckInternetEvent..... ");
			isInResult = false;
			if(status)
			{
				if(isInLoading)
				{
					isInLoading = false;
					isInClose = true;
					// Only the first set flag, in the order invite, ask for energy, ticket
					// request, common brag, login, picks the flow that runs; an open
					// ask-for-energy flow with isLoginPage also set runs Facebook_SendAskEnergy.
					if(isInviteFriend)
					{
						Facebook_InviteLoading();
					}
					else if(isAskForEnergy)
					{						
						Facebook_SendAskEnergy();
					}
					else if(isTicketReqOpen)
					{						
						Facebook_SendTicketReq();
					}
					else if(isBragCommMsg)
					{
						FB_Common_Brag_Friend();
					}
					else if(isLoginPage)
					{
						FacebookLogin_Loading();
					}
				}
			}
			else
			{
				// No connection: the overlay and any open flow are torn down and one login-failed
				// alert is shown; isloginFirstTime is cleared so a later login won't refill
				// energy.
				FB_InLoadingClose();
				LoginFailed_Dailog();
				isInLoading = false;
				isloginFirstTime = false;
			}
		}//if
		else
		{
			// A result with no check started here only tells the main camera to close its check.
			Camera.main.SendMessage("CloseInterNetCheck");
		}
		
	}//checkInternetEvent
	/// <summary>
	/// Set when the login-failed alert is shown; while set, a second failure adds no alert and
	/// Escape does nothing in Update.
	/// </summary>
	public static bool isLoginFailedCalled=false;
	/// <summary>
	/// Set by FB_Ask_For_Energy when the player has never had the first-login reward; the next
	/// successful loginEvent refills energy to full, saves it and clears the flag.
	/// </summary>
	private bool isloginFirstTime=false;
	/// <summary>
	/// Handles the end of a login. On success it records FbLoggedIn; once reauthorization has run
	/// (reauthorize 1) it finishes the login for whichever screen is open, and before that it
	/// leaves the finish to the reauthorization handlers or the 4 second fallback. On failure it
	/// shows the alert and undoes the boost screen or lab pass state.
	/// </summary>
	private void loginEvent(bool status, string msg)
	{
		ShowFBLog("h_FBLoadData loginEvent Msg======== "+msg+" ::::: "+status);
		if(status)
		{
			PlayerPrefs.SetInt("FbLoggedIn",1);
			if(isloginFirstTime)
			{
				s_mainCamera.energy=s_mainCamera.FullEnergy;
				PlayerPrefs.SetInt("TotalEnergy",s_mainCamera.FullEnergy);
				isloginFirstTime=false;
			}
			if(PlayerPrefs.GetInt("reauthorize",0) == 1)
			{
				FB_InLoadingClose();
				// FBLoginSuc 0 means this login hasn't been handled: Facebook_LoginBtn resets it
				// to 0 before each login from the button, and checkReauthorized or this branch
				// sets it to 1.
				if(PlayerPrefs.GetInt("FBLoginSuc",0) == 0)
				{					
					isLoginStatus = true;
					PlayerPrefs.SetInt("FBLoginSuc",1);
					if(GameObject.Find("power_screen") != null)
					{
						Camera.main.SendMessage("getFriendsData");
						FB_First_Login();
						transform.FindChild("power_screen").SendMessage ("FB_UpdateDetails");
					}
					else 
					{
						ShowFBLog("Facebook_Loading_L.......................");
						StartCoroutine("Facebook_Loading_L");
					}
				}
				else
				{
					ShowFBLog("Else Part is called :::: "+PlayerPrefs.GetInt("FBLoginSucFirst",0));
					// A login already handled only refreshes the lab pass popup's ticket option
					// and, past the first login, routes to the screen that is open.
					if (GameObject.Find ("labPass_pop_up(Clone)") != null) {
						GameObject.Find ("labPass_pop_up(Clone)").SendMessage ("UpdateAskTicket");
					}
					// FBLoginSucFirst tracks the first-login reward: 0 never granted, 1 granted by
					// FB_First_Login, 2 once Facebook_LoginClose has closed that login; at 0
					// nothing more happens here.
					if(PlayerPrefs.GetInt("FBLoginSucFirst",0) > 0)
					{	
						if(isLabpass)
						{
							isLoginStatus = true;
							StartCoroutine("Facebook_Loading_L");
						}//if(isLabpass)
						else 
						if(GameObject.Find("power_screen") != null)
						{
							Camera.main.SendMessage("getFriendsData");
							FB_First_Login();
							transform.FindChild("power_screen").SendMessage ("FB_UpdateDetails");
						}//if(GameObject.Find("power_screen") != null)
						else 
							if(FBDetails != null)
						{	
							isLoginStatus = true;
							if(fbModule.me != PlayerPrefs.GetString ("FBLoginId",string.Empty))
							{							
								PlayerPrefs.SetString ("FBLoginId",fbModule.me);
							}
							isCloseTap = true;
							// Renaming the dialog from FB_LoginPage to FBClose makes Escape and
							// OnConnectionError treat it as an ordinary dialog, and Facebook_Close
							// closes it now.
							FBDetails.name = "FBClose";
							StartCoroutine("Facebook_Close");
							Camera.main.SendMessage("getFriendsData");
						}
						else
						{
							Camera.main.SendMessage("getFriendsData");
						}
					}
				}
			}

			// Before the first reauthorization, LoginSuccess_NotReautho waits 4 seconds and then
			// does the reauthorization handlers' work in case neither event arrives; both handlers
			// stop it by name.
			if(PlayerPrefs.GetInt("reauthorize",0) == 0)
				
				StartCoroutine("LoginSuccess_NotReautho");
			isCloseTap = false;
		}//status 
		else 
		{
			// Failure: the overlay is closed, one alert is shown, and the boost screen is reset
			// or, without it, a lab pass login is reported as failed.
			FB_InLoadingClose();
			LoginFailed_Dailog();
			if(GameObject.Find("power_screen") != null)
				transform.FindChild("power_screen").SendMessage("FB_SetBool");
			else 
			if(isLabpass)
			{
				labPassFailed();
			}
			isLabpass = false;
			isLoginStatus = false;
			isCloseTap = false;
		}
	}
	
	/// <summary>
	/// Result of a native request dialog. Success runs the handler for the first set flag, in the
	/// order invite, ask, ticket, send energy, brag; failure or cancel ends any invite, ask, ticket
	/// or common-brag flow and clears every request flag and the lock so a new request can start.
	/// </summary>
	private void appRequestsEvent(bool status, string msg)
	{
		if(status)
		{
			if(isSendInviteFrined)
			{	
				isInClose = false;
				if(GameObject.Find("power_screen") != null)
				{
					transform.FindChild("power_screen").SendMessage("FB_SetBool");
				}
				Facebook_SuccessInviteFriend();
				isSendInviteFrined = false;
			}//isSendInviteFrined
			else 
			if(isSendAsklife)
			{
				isInClose = false;
				Facebook_SuccessAskLife();
				isSendAsklife = false;
			}
			else 
			if(isTicketReq)
			{
				isInClose = false;
				Facebook_SuccessSendTicket();
				isTicketReq = false;
			}
			else if(isSendLife)
			{
				isSendLife = false;
				Facebook_SuccesSendLife();
			}
			else if(isBragFriendPost)
			{
				isBragFriendPost = false;
				Facebook_BragPostSucessfully();
			}
			// Cleared after the handlers above, since Facebook_SuccesSendLife reads friends_id to
			// mark the rows it sent to.
			sendMsgFbLoad 	= string.Empty;
			friends_id 		= null;
		}//status
		else
		{
			isInClose = false;
			if(isSendInviteFrined || isSendAsklife || isTicketReq || isBragCommMsg)
			{
				// A failed invite also resets the boost screen before the native flow is closed.
				if(isSendInviteFrined && GameObject.Find("power_screen") != null)
				{
					transform.FindChild("power_screen").SendMessage("FB_SetBool");
				}
				Close_NativeFacebook();
			}
			isSendLife 			= false;
			isSendAsklife 		= false;
			isSendInviteFrined	= false;
			isTicketReq			= false;
			isCloseTap 			= false;
			isBragCommMsg 		= false;
			isBragFriendPost 	= false;
		}//status
	}//appRequestsEvent
	
	private string sendMsgFbLoad = string.Empty;
	private bool isLoadAppRequest = false;
	/// <summary>
	/// Only successful graph requests are handled: friends data finishes a login when sendMsgFbLoad
	/// contains FB_LoginDetails, and a highScore result shows the posted note.
	/// </summary>
	private void graphRequestEvent(bool isStatus, string msg ) 
	{
		if( isStatus ) 
		{
			if(msg == "friendsData" && sendMsgFbLoad.Length > 0) 
			{
				if( sendMsgFbLoad.Contains("FB_LoginDetails")) 
				{
					isLoadAppRequest = true;
					ShowFBLog("FB_ Login Details Success");
					StartCoroutine("Facebook_SuccessLogin");
					sendMsgFbLoad = string.Empty;
				}//FB_LoginDetails
			}//frienddatas
			else if(msg == "highScore")
			{
				Facebook_PostSucessfully();
			}
		}//isStatus
	}//graphRequestEvent
	
	/// <summary>
	/// Keeps the current dialog name on the error popup so OnConnectionError knows whether to close
	/// the login page or a list dialog. A tap made with no dialog open (a level list's friends)
	/// leaves the name empty.
	/// </summary>
	private void callConnectionError()
	{
		// The lock stays set while the error popup is shown; OnConnectionError clears it and then
		// closes the dialog.
		isCloseTap = true;
		GameObject fBConnectionError = (GameObject)Instantiate(Resources.Load("prefab/FBConnectionError"));
		if(FBDetails != null)
		{
			ShowFBLog(FBDetails.name+ "   FBDetails.name in callConnectioinError");
			fBConnectionError.GetComponent<s_FBconnectionPopup>().FB_Name = FBDetails.name;
		}
		// Slides the popup to x 0 in 0.3 s with ignoretimescale, so it moves even while
		// Time.timeScale is 0.
		iTween.MoveTo(fBConnectionError, iTween.Hash("x",0,"easeType","linear","ignoretimescale",true,"time",0.3f));
		fBConnectionError=null;
	}//callConnectionError
	/// <summary>
	/// Closes the dialog that was open when callConnectionError showed its popup.
	/// </summary>
	private void OnConnectionError()
	{
		isCloseTap = false;
		// Restores FBDetails' name from the error popup; with no dialog open there is nothing to
		// close.
		if(FBDetails == null)
		{
			return;
		}
		FBDetails.name = GameObject.Find("FBConnectionError(Clone)").GetComponent<s_FBconnectionPopup>().FB_Name;
		// The login page closes through Facebook_LoginClose, which also reports the login outcome
		// and restores the return screen; any other dialog goes through Facebook_Close.
		if(FBDetails != null && FBDetails.name.Contains("FB_LoginPage"))
		{
			isCloseTap = true;
			StartCoroutine("Facebook_LoginClose");
		}
		else 
		{
			isCloseTap = true;
			StartCoroutine("Facebook_Close");
		}
	}
	  
	/// <summary>
	/// Handles Escape and the end of the first touch for every Facebook button, matched by the hit
	/// object's name.
	/// </summary>
	private void Update () 
	{	
		// Escape closes the open dialog unless the lock is held, s_touch_handler.allow_backPress
		// is set, an internet check is pending or the login-failed alert is up.
		if(Input.GetKeyDown(KeyCode.Escape) && !isCloseTap && !s_touch_handler.allow_backPress && !isInResult && !isLoginFailedCalled)
		{
			if(FBDetails != null)
			{
				if(FBDetails.name.Contains("FB_LoginPage"))
				{
					isCloseTap = true;
					StartCoroutine("Facebook_LoginClose");
				}
				else 
				{					
					isCloseTap = true;
					StartCoroutine("Facebook_Close");
				}
			}
		}
		// Only the first touch is read, and a button acts when that touch ends over it, found by a
		// raycast of at most 20 units from the main camera.
		if(Input.touchCount > 0)
		{
			Touch touch = Input.GetTouch(0);
			ray = Camera.main.ScreenPointToRay(touch.position);
			if(Physics.Raycast (ray, out hit, 20))
			{
				if (touch.phase == TouchPhase.Ended) 
				{
					// The overlay's cancel button is checked on its own before the chain below;
					// isInClose lets a tap on it act once, and FB_InLoadingCloseTap then abandons
					// the pending flow.
					if(hit .transform.name == "btnFB_Con_Close" && !isInClose)
					{
						isInClose = true;
						iTween.PunchScale (hit.transform.gameObject,iTween.Hash("x",0.8f,"y",-0.8f,"easeType","linear","time",1f));
						if(s_SettingScreen.sound_status == 1)
						    Camera.main.audio.PlayOneShot (tapSound);				
						FB_InLoadingCloseTap();
					}//if
					// From here at most one button acts per tap. Close and OK come before the
					// isLoadingOver test, so a dialog can be closed while its list is still being
					// built.
					if(hit .transform.name == "btnFBLoginClose" && !isCloseTap)
					{
						iTween.PunchScale (hit.transform.gameObject,iTween.Hash("x",0.8f,"y",-0.8f,"easeType","linear","time",1f));
						isCloseTap = true;
						if(s_SettingScreen.sound_status == 1)
						    Camera.main.audio.PlayOneShot (tapSound);
						StartCoroutine("Facebook_LoginClose");
					}//isCloseTap == false
					else if(hit.transform.name.Contains("FB_Close") && !isCloseTap)
					{
						isCloseTap = true;
						if(s_SettingScreen.sound_status == 1)
						    Camera.main.audio.PlayOneShot (tapSound);
						iTween.PunchScale (hit.transform.gameObject,iTween.Hash("x",0.8f,"y",-0.8f,"easeType","linear","time",1f));
						StartCoroutine("Facebook_Close");
					}//if
					else if(hit.transform.name.Contains("FB_BtnOk") && !isCloseTap)
					{
						if(s_SettingScreen.sound_status == 1)
						    Camera.main.audio.PlayOneShot (tapSound);
						iTween.PunchScale (hit.transform.gameObject,iTween.Hash("x",0.8f,"y",-0.8f,"easeType","linear","time",1f));
						Facebook_NoteOk();
					}//isCloseTap == false
					else if(isLoadingOver && !isCloseTap)
					{
						// allowClick blocks a second login tap; Facebook_LoginBtn frees it after
						// its waits, or it is freed here when offline.
						if(hit.transform.name == "btnFbLogin" && allowClick)
						{	
							allowClick = false;
							if(s_SettingScreen.sound_status == 1)
							    Camera.main.audio.PlayOneShot (tapSound);
							if(s_mainCamera.isInternetAvailable())
							{
								StartCoroutine("Facebook_LoginBtn");								
							}
							else
							{
								allowClick = true;
								StartCoroutine("callConnectionError");
							}
						}
						else if(hit.transform.name.Contains("FB_Btn_DontShow"))
						{	
							if(!isBragFriendPost)
							{	
								if(s_SettingScreen.sound_status == 1)
								    Camera.main.audio.PlayOneShot (tapSound);
								// bragEnabledFB defaults to 1. A tap flips it, and the
								// FB_Accept_Done mark is shown when it becomes 0 and hidden when
								// it becomes 1.
								if(PlayerPrefs.GetInt("bragEnabledFB",1) == 0)
								{										
									PlayerPrefs.SetInt("bragEnabledFB",1);
									FBDetails.transform.FindChild("FB_Btn_DontShow").FindChild("FB_Accept_Done").gameObject.SetActive (false);
								}
								else 
								{								
									PlayerPrefs.SetInt("bragEnabledFB",0);		
									FBDetails.transform.FindChild("FB_Btn_DontShow").FindChild("FB_Accept_Done").gameObject.SetActive (true);
								}
							}//!isBragFriendPost
						}
						else if(hit.transform.name.Contains("FB_Btn_Brag_Fr"))
						{
							
							if(!isBragFriendPost)
							{	
								if(s_SettingScreen.sound_status == 1)
								    Camera.main.audio.PlayOneShot (tapSound);
								iTween.PunchScale (hit.transform.gameObject,iTween.Hash("x",0.8f,"y",-0.8f,"easeType","linear","time",1f));
								if(s_mainCamera.isInternetAvailable())
								{
									StartCoroutine("Facebook_Send_Brag");
								}
								else
								{
									StartCoroutine("callConnectionError");
								}
							}//!isBragFriendPost
						}
						else if(hit.transform.name.Contains("FB_Btn_AllBrag_Fr"))
						{
							
							if(!isBragFriendPost)
							{	
								if(s_SettingScreen.sound_status == 1)
								    Camera.main.audio.PlayOneShot (tapSound);	
								iTween.PunchScale (hit.transform.gameObject,iTween.Hash("x",0.8f,"y",-0.8f,"easeType","linear","time",1f));
								if(s_mainCamera.isInternetAvailable())
								{
									Facebook_Send_AllBrag();
								}
								else
								{
									StartCoroutine("callConnectionError");
								}
							}//!isBragFriendPost
						}
						else if(hit.transform.name.Contains("btn_FB_Brag_FR") && !isCloseTap)
						{
							
							if(!isBragFriendPost)
							{	
								if(s_SettingScreen.sound_status == 1)
								    Camera.main.audio.PlayOneShot (tapSound);
								iTween.PunchScale (hit.transform.gameObject,iTween.Hash("x",0.8f,"y",-0.8f,"easeType","linear","time",1f));
								if(s_mainCamera.isInternetAvailable() )
								{	
									isCloseTap = true;
									Facebook_Send_Brag_Common();
								}
								else
								{
									StartCoroutine("callConnectionError");
								}
							}//!isBragFriendPost
						}
						else if(hit.transform.name.Contains("FBLabDialogF_"))
						{
							int Curlevel = PlayerPrefs.GetInt("last_played_level",1);	
							SocialHandler.FLURRYHALPER("Facebook Episode Locked But See Friends Ahead",
							                                   "User_Current_Level","Level "+Curlevel.ToString("000"));
							SocialHandler.FLURRYHALPER("Facebook Episode Locked But See Friends Ahead","Facebook_Button_Tap","Tap 1");
						}
						else if(hit.transform.name.Contains("FB_Btn_SendEnergy") && isAskForEnergy)
						{							
							if(!isSendAsklife)
							{
								if(s_SettingScreen.sound_status == 1)
								    Camera.main.audio.PlayOneShot (tapSound);
								iTween.PunchScale (hit.transform.gameObject,iTween.Hash("x",0.8f,"y",-0.8f,"easeType","linear","time",1f));
								if(s_mainCamera.isInternetAvailable())
								{	
									Facebook_SendAskEnergy();				
								}
								else
								{
									StartCoroutine("callConnectionError");
								}
							}//!isSendAsklife
						}
						else if(hit.transform.name.Contains("FBLevelDialog_"))
						{							
							if(s_SettingScreen.sound_status == 1)
							    Camera.main.audio.PlayOneShot (tapSound);
							iTween.PunchScale (hit.transform.gameObject,iTween.Hash("x",0.8f,"y",-0.8f,"easeType","linear","time",1f));
							if(s_mainCamera.isInternetAvailable())
							{								
								StartCoroutine("Facebook_LevelList");	
							}
							else
							{
								StartCoroutine("callConnectionError");
							}
						}
						else if(hit.transform.name.Contains("btn_FB_FR_List") && !isSeeWhoPlayingTap && !isCloseTap)
						{	
							isSeeWhoPlayingTap = true;
							if(s_SettingScreen.sound_status == 1)
							    Camera.main.audio.PlayOneShot (tapSound);
							iTween.PunchScale (hit.transform.gameObject,iTween.Hash("x",0.8f,"y",-0.8f,"easeType","linear","time",1f));
							if(s_mainCamera.isInternetAvailable() )
							{								
								isCloseTap = true;
								StartCoroutine("Facebook_Who_Friend");
							}
							else
							{
								isSeeWhoPlayingTap = false;
								StartCoroutine("callConnectionError");
							}
						}
						else if(hit.transform.name.Contains("btn_FB_InviteFri") && !isInviteFriend && !isCloseTap)
						{
							if(s_SettingScreen.sound_status == 1)
							    Camera.main.audio.PlayOneShot (tapSound);
							iTween.PunchScale (hit.transform.gameObject,iTween.Hash("x",0.8f,"y",-0.8f,"easeType","linear","time",1f));
							if(s_mainCamera.isInternetAvailable() )
							{								
								isCloseTap = true;
								StartCoroutine("Facebook_BtnInvite");
							}
							else
							{
								StartCoroutine("callConnectionError");
							}
						}
					}//if
				}//if
			}//Physics.Raycast
		}//if
	}//Update
	
	/// <summary>
	/// Starts a flow that needs a connection; nothing happens while the lock is held or the device
	/// is offline. On Android and iPhone it shows the connecting overlay and asks the main camera
	/// for an internet check, and checkInternetEvent continues the flow.
	/// </summary>
	void FB_InLoadLoadOpen()
	{
		if(!isCloseTap && s_mainCamera.isInternetAvailable())
		{
			if(Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer)
			{
				FB_InLoading = (GameObject)Instantiate(Resources.Load ("FB_Prefeb/FB_Loading_Black"));
				FB_InLoading.transform.localPosition = new Vector3(0f,0f,-9.3f);
				GameObject connecting = (GameObject)Instantiate(Resources.Load ("FB_Prefeb/FB_Connecting"));
				// FB_InCloseDisplay and LoginSuccess_NotReautho find this child by the exact name
				// FB_Connectiong.
				connecting.name = "FB_Connectiong";
				connecting.transform.parent = FB_InLoading.transform;
				// After 2 seconds the cancel button appears, and after 3 seconds an active
				// level_completed child gets setBool.
				StartCoroutine("FB_InCloseDisplay");
				StartCoroutine("FB_CompletedDisplay");
				// isInResult makes the coming check result count, isInLoading lets a successful
				// result start the flow, and isInClose false arms the cancel button.
				isInResult 	 = true;
				isInLoading  = true;
				isInClose	 = false;
				// Stops the friends list from scrolling under the overlay; FB_InLoadingClose turns
				// scrolling back on.
				if(FBMoveContainer != null && FBMoveContainer.GetComponent<scroller_FB>() != null)
				{
					scroller_FB.startTouch 	 = false;
				}
				ShowFBLog(" FB_InLoadLoadOpen..InterNetCheck");
				Camera.main.SendMessage("InterNetCheck");
				if(GameObject.Find("power_screen") != null)
					GameObject.Find("power_screen").SendMessage("showData");
			}
			else
			{
				// On other platforms no overlay is shown: the lock is freed and a lab pass attempt
				// is reported as failed, so the flow stops here.
				isCloseTap = false;
				if(isLabpass)
				{
					labPassFailed();
				}
				isLabpass = false;
			}
		}		
	}//FB_InLoadLoadOpen
	/// <summary>
	/// Cancels the overlay from its close button or from LoginFailed_Dailog: the camera's internet
	/// check is closed, the lock freed, the overlay and its close-button timer removed, the boost
	/// screen reset and a lab pass attempt reported as failed.
	/// </summary>
	void FB_InLoadingCloseTap()
	{
		Camera.main.SendMessage("CloseInterNetCheck");
		isCloseTap = false;
		if(FB_InLoading!= null)
		{
			StopCoroutine("FB_InCloseDisplay");
			Destroy(FB_InLoading);
			FB_InLoading = null;
			
			if(GameObject.Find("power_screen") != null)
			{
				transform.FindChild("power_screen").SendMessage("FB_SetBool");
			}
			
		}//if(FB_InLoading!= null)
		if(isLabpass)
		{
			labPassFailed();
		}
	}//FB_InLoadingCloseTap
	/// <summary>
	/// Shows the overlay's cancel button after 2 seconds if the overlay is still there, so a slow
	/// check can be abandoned; it also sends setBool to level_completed when that child is active.
	/// </summary>
	IEnumerator FB_InCloseDisplay()
	{
		yield return new WaitForSeconds(2f);
		if(FB_InLoading != null)
		{
			FB_InLoading.transform.FindChild("FB_Connectiong").FindChild("btnFB_Con_Close").gameObject.SetActive(true);		
		}
		if(transform.FindChild("level_completed").gameObject.activeSelf)
		{
			transform.FindChild("level_completed").SendMessage("setBool");
		}
	}//FB_InCloseDisplay
	/// <summary>
	/// Shared teardown of the connecting overlay after a flow ends or fails. It restores the energy
	/// popup when the player came from an empty-energy screen, turns list scrolling back on, rearms
	/// the cancel guard, clears isLoginPage and destroys the overlay, then ends an open native flow
	/// or a lab pass attempt.
	/// </summary>
	void FB_InLoadingClose()
	{
		// With NoLeftEnergy as return screen and no NoEnergyLastScreen stored, the energy popup is
		// shown in ask-friend mode, created if it isn't open; a stored NoEnergyLastScreen is left
		// for Facebook_LoginClose's NoLeftEnergy branch.
		if(FB_lastScreen.Equals("NoLeftEnergy"))
		{
			if(PlayerPrefs.GetString("NoEnergyLastScreen",string.Empty) != string.Empty)
			{}
			else
			if(GameObject.Find("energy_pop_up(Clone)") == null)
			{
				GameObject EnergyPopUp = (GameObject)Instantiate(Resources.Load("prefab/energy_pop_up"));
				s_touch_handler.openPopupTime = 0.7f;
				Camera.main.SendMessage("OpenPopUps",EnergyPopUp);
				GameObject.Find("otherScreen").transform.FindChild("balck_back").gameObject.SetActive(true);
				EnergyPopUp.SendMessage("DisplayAskFriend");
				EnergyPopUp=null;
			}//GameObject.Find("energy_pop_up(Clone)") == null
			else 
			{
				GameObject.Find("energy_pop_up(Clone)").SendMessage("DisplayAskFriend");
			}
		}
		if(FBMoveContainer != null && FBMoveContainer.GetComponent<scroller_FB>() != null)
		{
			scroller_FB.startTouch 	 = true;
		}
		isInClose	 = true;
		isLoginPage = false;
		if(FB_InLoading!= null)
		{
			Destroy(FB_InLoading);
		}
		// Close_NativeFacebook clears these three flags before calling back here, so the two
		// methods don't recurse; called from elsewhere with a flow open, this ends that flow
		// through Close_NativeFacebook.
		if(isInviteFriend || isAskForEnergy || isTicketReqOpen)
		{
			Close_NativeFacebook();
		}
		else 
		if(isLabpass)
		{
			labPassFailed();
		} 
	}//FB_InLoadingClose
	/// <summary>
	/// Cancels the overlay and shows a single login-failed alert; isLoginFailedCalled keeps a
	/// second failure from adding another alert.
	/// </summary>
	void LoginFailed_Dailog()
	{
		FB_InLoadingCloseTap();
		if(!isLoginFailedCalled)
		{
			isLoginFailedCalled=true;
			GameObject alertPopue = (GameObject)Instantiate (Resources.Load ("prefab/alertPopup"));						
			alertPopue.transform.position = new Vector3(alertPopue.transform.position.x,alertPopue.transform.position.y,-9.7f);
			s_touch_handler.openPopupTime = 0.7f;
			Camera.main.SendMessage ("OpenFbPopUp",alertPopue);
			alertPopue.AddComponent<s_loginFailed>();
		}
	}//LoginFailed_Dailog
	/// <summary>
	/// Three seconds after the overlay opens, an active level_completed child gets setBool.
	/// </summary>
	IEnumerator FB_CompletedDisplay()
	{
		yield return new WaitForSeconds(3f);
		if(transform.FindChild("level_completed").gameObject.activeSelf)
		{
			transform.FindChild("level_completed").SendMessage ("setBool"); 				
		}
		StopCoroutine("FB_CompletedDisplay");
	}//FB_CompletedDisplay
	
	/// <summary>
	/// Reads the tapped row from the hit field and sends energy only to a row still able to receive
	/// it.
	/// </summary>
	private void Facebook_Touch(string hitName)
	{		
		if( hit.transform.name.Contains("FB_SendContainer_")  && !isCloseTap) 
		{
			// Row names are FB_SendContainer_<n>: splitting FB_SendContainer_5 on '_' gives FB,
			// SendContainer and 5, so index 5, which is also the list position of that row's data.
			int index = int.Parse(hit.transform.name.Split('_')[2]);
			// Only EnergyState 1 rows, the ones still able to receive energy, respond to the tap.
			if(listFriendData[index].EnergyState == 1)
			{
				// The lock holds until the request's result arrives in appRequestsEvent.
				isCloseTap = true;
				iTween.PunchScale (hit.transform.gameObject,iTween.Hash("x",0.5f,"y",-0.5f,"easeType","linear","time",0.5f));
				if(s_SettingScreen.sound_status == 1)
				    Camera.main.audio.PlayOneShot (tapSound);
				Facebook_SendEnergy(index);
			}//.EnergyState == 1
		}
	}
	
	/// <summary>
	/// Returns, as text, the first lab from 1 to 7 whose episod_&lt;i&gt;_status is 0; with labs 1
	/// and 2 nonzero and lab 3 at 0 it returns 3, and with all seven nonzero it returns 1.
	/// </summary>
	private string Facebook_LabNumber()
	{
		for (int i = 1; i <=7; i++) 
		{							
			if (PlayerPrefs.GetInt ("episod_" + i + "_status", 0) == 0) 
			{						
				return i.ToString ();
			}
		}
		return "1";
	}//Facebook_LabNumber
	
	/// <summary>
	/// Fallback for the post-login step when no reauthorization event arrives within 4 seconds; the
	/// reauthorization handlers stop it by name and do the same work themselves.
	/// </summary>
	private IEnumerator LoginSuccess_NotReautho()
	{
		ShowFBLog ("LoaginSuccess_NotReautho");
		if(FB_InLoading!= null)
		{
			// Hides the overlay's cancel button so the 4 second wait can't be cut short from
			// there.
			FB_InLoading.transform.FindChild("FB_Connectiong").FindChild("btnFB_Con_Close").gameObject.SetActive(false);
		}
		yield return new WaitForSeconds(4f);
		FB_InLoadingClose();
		PlayerPrefs.SetInt ("reauthorize",1);
		checkReauthorized();
	}//LoginSuccess_NotReautho()
	
	/// <summary>
	/// Opens the login dialog. Its name FB_LoginPage is what Update, OnConnectionError and
	/// checkReauthorized test to treat it as the login page.
	/// </summary>
	private void Facebook_LoginPage()
	{		
		isLoadingOver = true;
		PlayerPrefs.SetInt("FBAtLaunch",1);		
		FBDetails = (GameObject)Instantiate (Resources.Load ("prefab/FaceBookScreen"));
		FBDetails.name = "FB_LoginPage";
		if(isLoginManual)
		{
			SocialHandler.FLURRYHALPER("Facebook Login Without Popup","Total_Times_Display","Display 1");
			SocialHandler.FLURRYHALPER("Facebook Login Without Popup","Facebook_Login_From",Facebook_Login_From);
		}
		else 
		{
			SocialHandler.FLURRYHALPER("Facebook Connect Popup","Total_Times_Display","Display 1");
		}
		s_touch_handler.openPopupTime = 0.7f;
		isCloseTap = false;
		Camera.main.SendMessage ("OpenFbPopUp",FBDetails);				
	}	//Facebook_LoginPage
	/// <summary>
	/// Runs on the login button: after 0.5 seconds of the press animation it resets FBLoginSuc so
	/// loginEvent handles the coming login as new, marks isLoginPage and opens the overlay; one
	/// second later the button is enabled again even if the lock was held.
	/// </summary>
	IEnumerator Facebook_LoginBtn()
	{
		if(!isCloseTap)
		{
			iTween.PunchScale (hit.transform.gameObject,iTween.Hash("x",0.8f,"y",-0.8f,"easeType","linear","time",1f));
			yield return new WaitForSeconds(0.5f);								
			PlayerPrefs.SetInt("FBLoginSuc",0);
			PlayerPrefs.SetInt("FBAtLaunch",1);	
			isLoginPage = true;
			FB_InLoadLoadOpen();
		}
		yield return new WaitForSeconds(1f);
		allowClick 			= true ;
		s_touch_handler.closePopupTime = 0.5f;
	}//Facebook_LoginBtn
	/// <summary>
	/// Login for flows that find the user logged out; unlike the button path it leaves FBLoginSuc
	/// as it is.
	/// </summary>
	void FacebookLogin()
	{
		isLoginPage = true;
		FB_InLoadLoadOpen();
	}//FacebookLogin
	/// <summary>
	/// Reached from checkInternetEvent once the connection is confirmed; it sends
	/// initializeFacebook to the main camera and holds the lock until loginEvent or a close
	/// releases it.
	/// </summary>
	void FacebookLogin_Loading()
	{
		ShowFBLog(" FacebookLogin_loading Called...");
		if(!isCloseTap)
		{
			isCloseTap = true;
			Camera.main.SendMessage("initializeFacebook");		
			isInClose	 = false;
		}
	}//FacebookLogin_Loading
	
	/// <summary>
	/// Closes the login dialog: reports the outcome, lets the settings screen know of a success,
	/// returns to FB_lastScreen and moves FBLoginSucFirst from 1 to 2, then after 0.5 s asks the
	/// camera to close the dialog and destroys it 0.5 s later.
	/// </summary>
	private IEnumerator Facebook_LoginClose()
	{
		
		isCloseTap 		= true;
		isMainScreen	= false;
		string EventName = string.Empty;
		if(isLoginManual)
		{
			EventName = "Facebook Login Without Popup";
		}
		else 
		{
			EventName = "Facebook Connect Popup";
		}
		// Reported outcome: not logged in while FBLoginSucFirst is below 2 gives Not Logged In;
		// logged in with FBLoginSucFirst 0 after a close-button tap gives Cancel; FBLoginSucFirst
		// 1 gives Logged In. A logged-in player already at 2 reports nothing.
		if(!isLoginStatus && PlayerPrefs.GetInt("FBLoginSucFirst",0) < 2)
		{
			SocialHandler.FLURRYHALPER(EventName,"FB_Connect_Action","Not Logged In");
		}
		else if(PlayerPrefs.GetInt("FBLoginSucFirst",0) == 0 && hit.transform.name.Contains("btnFBLoginClose"))
		{
			SocialHandler.FLURRYHALPER(EventName,"FB_Connect_Action","Cancel");
		}
		else if(PlayerPrefs.GetInt("FBLoginSucFirst",0) == 1)
		{
			SocialHandler.FLURRYHALPER(EventName,"FB_Connect_Action","Logged In");
		}
		EventName = null;
		// With the settings screen open, only that screen is told of the login and the return
		// screen is dropped, so none of the restores below run.
		if(GameObject.Find("SettingScreen(Clone)") != null)
		{	
			if(isLoginStatus)
			{
				GameObject.Find("SettingScreen(Clone)").SendMessage ("Successfully_FBLogin");	
				Camera.main.SendMessage("checkRequestReceived");
			}
			FB_lastScreen = string.Empty;
		}
		// Restores the screen named by FB_lastScreen and then clears it; for example levelComplete
		// sends setBool and reassignData to level_completed, and levelCompleteNext reactivates the
		// boost screen and reopens it over the dark backdrop.
		if(FB_lastScreen.Length > 0)
		{
			if(FB_lastScreen.Equals ("FBFirstLaunch"))
			{
				transform.FindChild("level_completed").SendMessage ("setBool");
			}
			else if(FB_lastScreen.Equals ("levelComplete"))
			{
				transform.FindChild("level_completed").SendMessage ("setBool");
				transform.FindChild("level_completed").SendMessage("reassignData");
			}
			else if(FB_lastScreen.Equals ("FinallevelComplete"))
			{
				GameObject.Find("allLevelComplete(Clone)").SendMessage ("setBool"); 		
				GameObject.Find("allLevelComplete(Clone)").SendMessage("reassignData");
			}
			else if(FB_lastScreen.Equals ("levelCompleteNext"))
			{					
				GameObject power_screen			= GameObject.Find("menu").transform.FindChild("power_screen").gameObject;
				power_screen.SetActiveRecursively(true);
				power_screen.SendMessage("checkForPowerUnlock");
				s_touch_handler.openPopupTime = 0.7f;
				Camera.main.SendMessage ("OpenPopUps", power_screen);
				GameObject.Find("otherScreen").transform.FindChild("balck_back").gameObject.SetActive(true);
				power_screen  					= null;
			}
			else if(FB_lastScreen.Equals ("NoLeftEnergy"))
			{
				// A stored NoEnergyLastScreen is copied to ShopDetails_Weapon.last_Screen, the
				// in-app screen is activated and sent OnBackPress with a new energy popup, and the
				// stored name is cleared.
				if(PlayerPrefs.GetString("NoEnergyLastScreen",string.Empty) != string.Empty)
				{
					ShopDetails_Weapon.last_Screen = PlayerPrefs.GetString("NoEnergyLastScreen");
					GameObject EnergyPopUp = (GameObject)Instantiate(Resources.Load("prefab/energy_pop_up"));
					GameObject.Find("otherScreen").transform.FindChild("inapp").gameObject.SetActive(true);
					GameObject.Find("otherScreen").transform.FindChild("inapp").gameObject.SendMessage("OnBackPress",EnergyPopUp);
					PlayerPrefs.SetString("NoEnergyLastScreen",string.Empty);
				}
				else
				if(GameObject.Find("energy_pop_up(Clone)") == null)
				{
					GameObject EnergyPopUp = (GameObject)Instantiate(Resources.Load("prefab/energy_pop_up"));
					s_touch_handler.openPopupTime = 0.7f;
					Camera.main.SendMessage("OpenPopUps",EnergyPopUp);
					GameObject.Find("otherScreen").transform.FindChild("balck_back").gameObject.SetActive(true);
					EnergyPopUp.SendMessage("DisplayAskFriend");
					EnergyPopUp=null;
				}//GameObject.Find("energy_pop_up(Clone)") == null
				else 
				{
					GameObject.Find("energy_pop_up(Clone)").SendMessage("DisplayAskFriend");
				}
			}//NoLeftEnergy
			else if(FB_lastScreen.Equals ("EpisodUnlock"))
			{
				if(GameObject.Find("labPass_pop_up(Clone)") != null)
				{
					s_touch_handler.closePopupTime = 0.5f;
					Camera.main.SendMessage("ClosePopUps",GameObject.Find("labPass_pop_up(Clone)"));
				}				
				transform.FindChild("main_screen").GetComponent<s_menu>().enabled = true;
				transform.FindChild("main_screen").FindChild("main_design").GetComponent<s_menu_scroll>().enabled = true;					
				s_menu.episod_no				= PlayerPrefs.GetInt("active_episod",1);
				s_menu_scroll.menu_flag			= true;
				s_menu.episod_rays				= true;
				s_menu_scroll.pop_up_Flag		= false;
				s_menu_scroll.do_click			= 0;
				// On the first login with the reward just granted, EpisodUnlock sends
				// unlockNewEpisod to the camera and advances FBLoginSucFirst to 2; a lab pass
				// login without that fades out and hides the dark backdrop instead.
				if(PlayerPrefs.GetInt("FBLoginSucFirst",0) == 1)
				{
					PlayerPrefs.SetInt("FBLoginSucFirst",2);
					Camera.main.SendMessage("unlockNewEpisod");
				}///Login Sucussful first
				else 
				if(isLabpass)
				{
					s_touch_handler.closePopupTime = 0.5f;
					GameObject black_back = GameObject.Find("otherScreen").transform.FindChild("balck_back").gameObject;
					iTween.FadeTo(black_back, iTween.Hash("a", 0, "time", 0.1f, "ignoretimescale", true, "easeType","linear"));
					black_back.SetActive(false);
					black_back = null;
				}
			}//EpisodUnlock
			else if(FB_lastScreen.Equals ("levelFailed"))
			{
				GameObject.Find("level_failed(Clone)").SendMessage ("setBool");
			}
			
			FB_lastScreen = string.Empty;
		}//FB_lastScreen.Length > 0
		// Any other path also finishes the first-login state here, 1 becoming 2, so the
		// EpisodUnlock unlock can't run on a later close.
		if(PlayerPrefs.GetInt("FBLoginSucFirst",0) == 1)
		{
			PlayerPrefs.SetInt("FBLoginSucFirst",2);
		}
		isloginFirstTime=false;
		if(FBDetails != null)
		{
			// CloseFbPopUp gets 0.5 s, matching closePopupTime, before the dialog is destroyed.
			yield return new WaitForSeconds(0.5f);
			s_touch_handler.closePopupTime = 0.5f;
			Camera.main.SendMessage ("CloseFbPopUp",FBDetails);						
			yield return new WaitForSeconds(0.5f);
			Destroy(FBDetails);	
		}
		if(GameObject.Find("SettingScreen(Clone)") != null)
		{						
			s_menu_scroll.pop_up_Flag		= true;
		}
		isCloseTap = false;	
		isLabpass = false;
	
	}//Facebook_LoginClose
	/// <summary>
	/// Grants the first-login reward only while FBLoginSucFirst is 0 and sets it to 1 at once, so a
	/// second call grants nothing.
	/// </summary>
	private void FB_First_Login()
	{
		if(PlayerPrefs.GetInt("FBLoginSucFirst",0) == 0)
		{			
			//Free Gems = 2 and Free Coins = 50 if logged in for the first time
			PlayerPrefs.SetInt("FBLoginSucFirst",1);
			s_mainCamera.Gems 	+= 2;
			s_mainCamera.Coins 	+= 50;
			
			PlayerPrefs.SetFloat("TotalCoins",s_mainCamera.Coins);
			PlayerPrefs.SetFloat("TotalGems",s_mainCamera.Gems);
			// game_mode 0 refreshes through update_Data and other modes through updateData, both
			// sent to the main camera.
			if(scr_MC_Play.game_mode == 0)
			{
				Camera.main.SendMessage("update_Data");
			}
			else
			{
				Camera.main.SendMessage("updateData");
			}
			
			if(isMainScreen)
			{
				isMainScreen = false;
				transform.FindChild("main_screen").FindChild("main_design").SendMessage("FB_Update_Lab");
			}//isMainScreen
		}//FBLoginSucFirst == 0
		
	}//FB_First_Login
	
	private GameObject labPass_pop_up;
	/// <summary>
	/// Shows a loading view after login and starts Facebook_SuccessLogin. From the lab pass popup
	/// the view stands alone and the popup is destroyed; otherwise it replaces the login dialog's
	/// content, so FBDetails must be set in that case.
	/// </summary>
	private IEnumerator Facebook_Loading_L()
	{
		// The lab pass popup being open is what marks this as a lab pass login.
		if(GameObject.Find ("labPass_pop_up(Clone)") != null)
		{
			SocialHandler.FLURRYHALPER("Facebook Lab Pass","Lab_Pass_For_Lab_"+Facebook_LabNumber(),
			                           "Connected To Facebook");
			isLabpass = true;
		}
		 
		if(!isLabpass)
		{		
			// Removes every child whose name lacks Backgrou, keeping the dialog's background while
			// the content changes.
			foreach(Transform child in FBDetails.transform)
			{
				if(!child.name.Contains("Backgrou"))
				{
					Destroy(child.gameObject);
				}//Backgrou
			}//Removing Old Orverall list
			
			FBLoading = (GameObject)Instantiate (Resources.Load ("FB_Prefeb/FB_Loading"));
			FBLoading.transform.parent = FBDetails.transform;	
			FBLoading.transform.localPosition = new Vector3(0f,0f,FBLoading.transform.localPosition.z);
			FBLoading.transform.localScale = new Vector3(1.5f,1.5f,1.5f);
			
			tk2dTextMesh txt_Loading = FBLoading.transform.FindChild("txt_Loading").GetComponent<tk2dTextMesh>();
			txt_Loading.text = "Loading......";
			txt_Loading.Commit();
			txt_Loading			= null;
			FBLoading.transform.FindChild("FB_Load1").renderer.enabled = false;
		}//!isLabpass
		else 
		{
			FBLoading = (GameObject)Instantiate (Resources.Load ("FB_Prefeb/FB_Loading"));
			FBLoading.transform.localPosition = new Vector3(0f,0f,FBLoading.transform.localPosition.z);
			FBLoading.transform.localScale = new Vector3(1.5f,1.5f,1.5f);
			
			tk2dTextMesh txt_Loading = FBLoading.transform.FindChild("txt_Loading").GetComponent<tk2dTextMesh>();
			txt_Loading.text = "Loading......";
			txt_Loading.Commit();
			txt_Loading			= null;
			FBLoading.transform.FindChild("FB_Load1").renderer.enabled = false;
			if(GameObject.Find ("labPass_pop_up(Clone)") != null)
			{
				Destroy(GameObject.Find ("labPass_pop_up(Clone)"));
			}
		}
		// The reward, Facebook_SuccessLogin and the friends data request follow in that order;
		// Facebook_SuccessLogin runs up to its first wait before the friends request is sent.
		FB_First_Login();
		ShowFBLog("FB_ Login Details Success");
		StartCoroutine("Facebook_SuccessLogin");
		sendMsgFbLoad = string.Empty;
		Camera.main.SendMessage("getFriendsData");
		yield return new WaitForSeconds(1f);
	}//Facebook_Loading_L()
	
	void FB_LoginGoal()
	{
	}//FB_LoginGoal
	
	/// <summary>
	/// Compares the level stored on Facebook (fbModule.meScore) with local progress and stores the
	/// player id. If Facebook is ahead and a dialog is open, it shows a note naming that level; if
	/// Facebook has no level above 1, it posts the local unlocked level. Then it either closes the
	/// login dialog or leaves the note up.
	/// </summary>
	private IEnumerator Facebook_SuccessLogin()
	{
		ShowFBLog("Successfully called Facebook_SuccessLogin");
		bool isFB_NoteCalled = false;
		
		// A missing score counts as 0, and anything below 1 becomes 1; so with no score the else
		// branch below posts the local level.
		if(fbModule.meScore == null)
		{
			fbModule.meScore = "0";
		}
		int FinalLevel = int.Parse(fbModule.meScore);		
		if(FinalLevel < 1)
		{
			FinalLevel = 1;
		}
		PlayerPrefs.SetString ("FBLoginId",fbModule.me);
		// Facebook ahead: with last_played_level 20, a score of 35 and lastLevel at least 35, the
		// note names level 35; with lastLevel 30 it names 30.
		if(PlayerPrefs.GetInt("last_played_level",1) < FinalLevel)
		{
			if(FBDetails != null)
			{
				isFB_NoteCalled = true;
				foreach(Transform child in FBDetails.transform)
				{
					if(!child.name.Contains("Backg"))
					{
						Destroy(child.gameObject);
					}//Backgrou
				}//Removing Old Orverall list
				
				if(FinalLevel >= s_mainCamera.lastLevel)
				{
					FinalLevel = s_mainCamera.lastLevel;
				}//FinalLevel >= s_mainCamera.lastLevel
				FB_Note = (GameObject)Instantiate (Resources.Load ("FB_Prefeb/FB_User_Info"));
				FB_Note.transform.parent = FBDetails.transform;
				
				tk2dTextMesh txt_Info = FB_Note.transform.FindChild("txtFBInfo").GetComponent<tk2dTextMesh>();
				txt_Info.text = "will be updated once you reach level "+FinalLevel+".";
				txt_Info.Commit();
				txt_Info			= null;
			}//FBDetails != null
		}//PlayerPrefs.GetInt("last_played_level",1) < FinalLevel
		else
		{
			// When Facebook already holds a level above 1 and local progress has caught up,
			// nothing is posted.
			if(FinalLevel > 1) {}
			else
			{
					ShowFBLog("Post Level.........");
					// Posts last_unlocked_level capped at lastLevel, then waits 0.5 s.
					int levelNo = PlayerPrefs.GetInt("last_unlocked_level",1);
					if(levelNo>s_mainCamera.lastLevel)
					{
						levelNo = s_mainCamera.lastLevel;
					}
					fbModule.postLevel(levelNo);
					yield return new WaitForSeconds(0.5f);
			}//else		
		}//PlayerPrefs.GetInt("last_played_level",1) >= FinalLevel
		// A lab pass login removes the loading view and then closes through Facebook_LoginClose;
		// without a note or lab pass the login dialog closes at once, and with a note it stays up
		// until FB_BtnOk.
		if(isLabpass)
		{
			isFB_NoteCalled = true;
		}//isLabpass
		if(!isFB_NoteCalled)
		{
			ShowFBLog(".......isFB_NoteCalled false ::"+isLabpass);
			StartCoroutine("Facebook_LoginClose");
			yield return new WaitForSeconds(0.5f);				
		}//isFB_NoteCalled
		else 
		{
			ShowFBLog("FB Data is remove.......isFB_NoteCalled true :: "+isLabpass);
			Destroy(FBLoading);
			isCloseTap 		= false;
			FBLoading		= null;
			if(isLabpass)
			{
				StartCoroutine("Facebook_LoginClose");
			}
		}//else isFB_NoteCalled
		isLoadingOver   = true;
	}//Facebook_SuccessLogin()
	
	 
	/// <summary>
	/// The OK button on the level note closes the login dialog.
	/// </summary>
	private void Facebook_NoteOk()
	{
		StartCoroutine("Facebook_LoginClose");
	}//Facebook_NoteOk()
	
	
	/// <summary>
	/// Opens the overall friends list when logged in, after Facebook_OverAllList's 0.5 s wait;
	/// otherwise the login page, labelled See Who is Playing.
	/// </summary>
	private void FBLevelComplete()
	{
		if(fbModule.userLoggedIn())
		{
			s_touch_handler.openPopupTime = 0.7f;
			StartCoroutine("Facebook_OverAllList");
		}
		else
		{	
			isLoginManual = true;
			isLoadingOver = true;
			Facebook_Login_From = "See Who is Playing";
			Facebook_LoginPage();
		}//userLoggedIn()
	}//FBLevelComplete
	 
	
	/// <summary>
	/// Closes any non-login Facebook dialog. After 0.4 s it stops the list coroutines, reports the
	/// screen and energy count, restores FB_lastScreen, finishes brag and ask-for-energy cases,
	/// asks the camera to close the dialog and, 0.5 s later, resets the flags and destroys it.
	/// FBDetails must be set when it runs.
	/// </summary>
	private IEnumerator Facebook_Close()
	{
		isCloseTap = true;
		yield return new WaitForSeconds(0.4f);
		// Stopping the list builders keeps them from adding rows to a dialog about to be
		// destroyed; StopCoroutine by name works because they were started by name.
		StopCoroutine("Facebook_LabList");
		StopCoroutine("Facebook_LevelList");
		StopCoroutine("Facebook_Who_Friend");
		StopCoroutine("Facebook_OverAllList");
		if(GameObject.Find("power_screen") != null)
		{
			transform.FindChild("power_screen").SendMessage("FB_SetBool");
		}
		// Stops tweens on the dialog and removes the scroller so the rows stop moving before
		// closing.
		if(FBMoveContainer != null)
		{
			iTween.Stop(FBDetails, true);
			Destroy(FBMoveContainer.GetComponent("scroller_FB"));
		}//FBMoveContainer != null
		lastText = string.Empty;
		
		
		FB_Last_DisScreen = string.Empty;
		// Only the three list dialogs are reported; other names leave FB_Last_DisScreen empty and
		// skip the reporting.
		if(FBDetails.name.Contains("FB_LabList"))
		{
			FB_Last_DisScreen = "Facebook Friends At Lab";
		}
		else if(FBDetails.name.Contains("FB_LevelList"))
		{
			FB_Last_DisScreen = "Facebook Friends At Level";
		}
		else if(FBDetails.name.Contains("FB_OverAllList"))
		{
			FB_Last_DisScreen = "Facebook See Who is Playing";
		}
		if(FB_Last_DisScreen.Length > 0)
		{
			SocialHandler.FLURRYHALPER(FB_Last_DisScreen,"Action","Close");
			// The count goes into buckets: 4 is reported as Send Life Count 04, anything above 10
			// as more than 10.
			if(CountSendLife>10)
				SocialHandler.FLURRYHALPER(FB_Last_DisScreen,"Action","Send Life Count More Than 10");
			else
				SocialHandler.FLURRYHALPER(FB_Last_DisScreen,"Action","Send Life Count "+CountSendLife.ToString("00"));
		}
		CountSendLife = 0;
		FB_Last_DisScreen = string.Empty;
		ShowFBLog("Facebook_Close 6");
		if(FB_lastScreen.Length > 0)
		{
			if(FB_lastScreen.Equals ("levelComplete"))
			{ShowFBLog("Facebook_Close 6_1_1");
				transform.FindChild("level_completed").SendMessage ("setBool");
				transform.FindChild("level_completed").SendMessage("reassignData");
				ShowFBLog("Facebook_Close 6_1_2");
			}
			else if(FB_lastScreen.Equals ("levelFailed"))
			{ShowFBLog("Facebook_Close 6_2_1");
				if(GameObject.Find("level_failed(Clone)") != null)
				{
					GameObject.Find("level_failed(Clone)").SendMessage ("setBool");
				}
				ShowFBLog("Facebook_Close 6_2_2");
			}
			else if(FB_lastScreen.Equals ("FinallevelComplete"))
			{ShowFBLog("Facebook_Close 6_3_1");
				if(GameObject.Find("allLevelComplete(Clone)") != null)
				{
					GameObject.Find("allLevelComplete(Clone)").SendMessage ("setBool"); 		
					GameObject.Find("allLevelComplete(Clone)").SendMessage("reassignData");
				}
				ShowFBLog("Facebook_Close 6_3_2");
			}
			else if(FB_lastScreen.Equals ("levelCompleteNext"))
			{
				ShowFBLog("Facebook_Close 6_4_1");
				GameObject power_screen			= GameObject.Find("menu").transform.FindChild("power_screen").gameObject;
				power_screen.SetActiveRecursively(true);
				power_screen.SendMessage("checkForPowerUnlock");
				s_touch_handler.openPopupTime = 0.7f;
				ShowFBLog("Facebook_Close 6_4_2");
				Camera.main.SendMessage ("OpenPopUps", power_screen);
				GameObject.Find("otherScreen").transform.FindChild("balck_back").gameObject.SetActive(true);
				power_screen  					= null;
				ShowFBLog("Facebook_Close 6_4_3");
			}
			FB_lastScreen = string.Empty;
			ShowFBLog("Facebook_Close 6_5");
		}//FB_lastScreen.Length > 0
		ShowFBLog("Facebook_Close 7");
		// After a brag dialog, the don't-show choice is reported when brag has been shown more
		// than once and the box is set, and level_completed resumes its animation.
		if(isAhead_Friend)
		{
			int bragCount = PlayerPrefs.GetInt("bragToFriendsCount");
			if(bragCount > 1)
			{
				ShowFBLog("Facebook_Close 7_1_1");
				if(FBDetails.transform.FindChild("FB_Btn_DontShow")!= null)
				{
					ShowFBLog("Facebook_Close 7_1_2");
					if(PlayerPrefs.GetInt("bragEnabledFB",1) == 0)
					{
						ShowFBLog("Facebook_Close 7_1_3");
						string SName = "Level Beat";
						if(FBDetails.name == "FB_AllBragFriendList")
						{
							SName = "Ahead Of All Friends";
						}
						SocialHandler.FLURRYHALPER("Facebook Brag Friends","Dont_Show_Again_Checked_At",SName);
						SName = null;
						ShowFBLog("Facebook_Close 7_1_4");
					}
				}
				ShowFBLog("Facebook_Close 7_1_5");
			}
			transform.FindChild("level_completed").gameObject.SendMessage("continue_animation");	
			ShowFBLog("Facebook_Close 7_1_6");
		}//isAhead_Friend
		ShowFBLog("Facebook_Close 8");
		// Closing the ask-for-energy dialog without a send is reported as a cancel, and a new
		// energy popup appears over the dark backdrop.
		if(isAskForEnergy)
		{
			ShowFBLog("Facebook_Close 8_1");
			SocialHandler.FLURRYHALPER("Facebook Out Of Energy","Ask_Friends_Action","Cancel");
			GameObject energy_pop_up = (GameObject)Instantiate (Resources.Load ("prefab/energy_pop_up"));
			GameObject.Find("otherScreen").transform.FindChild("balck_back").gameObject.SetActive(true);
			energy_pop_up = null;
			ShowFBLog("Facebook_Close 8_2");
		}//isAskForEnergy
		listFriendData 		= null;
		isInviteFriend 		= false;
		isTicketReqOpen		= false;
		ShowFBLog("Facebook_Close 9");
		// Closing the ticket dialog sends continueGameplay to the main camera.
		if(FBDetails.name == "FB_TicketList")
		{
			Camera.main.SendMessage("continueGameplay");
			ShowFBLog("Facebook_Close 9_1");
		}//FB_TicketList
		s_touch_handler.closePopupTime = 0.5f;
		Camera.main.SendMessage ("CloseFbPopUp", FBDetails);
		ShowFBLog("Facebook_Close 10");
		// Flags are reset only after the 0.5 s close, so the lock keeps taps off until the dialog
		// is destroyed.
		yield return new WaitForSeconds(0.5f);
		isAhead_Friend 		= false;
		isAskForEnergy 		= false;
		isCloseTap = false;
		isSeeWhoPlayingTap	= false;
		isLoadingOver 		= true;
		ShowFBLog("Facebook_Close 11");
		Destroy(FBDetails);
		FBDetails			= null;
		ShowFBLog("Facebook_Close 12");
	}//Facebook_Close
	/// <summary>
	/// Posts a high score with the given star count when logged in; otherwise opens the login page
	/// labelled Publish High Score.
	/// </summary>
	private void Facebook_LevelCom_highScore(int star)
	{	
		if(fbModule.userLoggedIn())
		{
			isLoadingOver = true;
			Facebook_PostHighScore(star);
		}
		else
		{
			isLoginManual = true;
			isLoadingOver = true;
			Facebook_Login_From = "Publish High Score";
			Facebook_LoginPage();
		}
	}//Facebook_LevelCom_highScore
	
	/// <summary>
	/// Posts the high-score story, reports the level, shows the posting banner and, from
	/// levelComplete, resets that screen.
	/// </summary>
	private void Facebook_PostHighScore(int star)
	{
		// Score formatting uses ##,# with the invariant culture, so 12345 becomes 12,345.
		string description = ("I Just Beat Level "+LevelEditor.EditLevel_ID+" With New High Score Of "+
		                      scr_MC_Play.newScore.ToString("##,#", System.Globalization.CultureInfo.InvariantCulture)+
		                      " Points And Got "+star+" Stars.");
		string message = "Wooho! I Beat My Own High Score In Level "+LevelEditor.EditLevel_ID;
			fbModule.postHighScore(description,
		                           FB_Ragdoll_StoreLink,
		                           "Zombie Ragdoll",			                          
		                           "http://www.garteria.com/zr/zr-zombie-ragdoll-icon-90.jpg",message);
		
		int CurLevel = PlayerPrefs.GetInt("last_played_level",1);
		SocialHandler.FLURRYHALPER("Facebook HighScore Published","Published_At_Level","Level "+CurLevel.ToString("000"));
		StartCoroutine("Facebook_PostHighLoading");
		if(FB_lastScreen.Length > 0)
		{
			if(FB_lastScreen.Equals ("levelComplete"))
			{
				transform.FindChild("level_completed").SendMessage ("setBool"); 				
				transform.FindChild("level_completed").SendMessage("reassignData");
			}
			FB_lastScreen = string.Empty;
		}//FB_lastScreen.Length > 0
	}//Facebook_PostHighScore
	
	/// <summary>
	/// Runs on a successful highScore graph request: stops the banner's 9 second timer, slides the
	/// banner out, shows the posted note and switches level_completed's high-score image.
	/// </summary>
	private void Facebook_PostSucessfully()
	{
		StopCoroutine("Facebook_PostHighLoading");
		StartCoroutine("Facebook_PostHighLoading_Close");
		ShowFBLog("Facebook Post Sucessfully....  ");
		FB_DisplayMsg = "Successfully Posted On Facebook.";
		GameObject postedNote = (GameObject)Instantiate(Resources.Load("prefab/goal_notIntroduced"));
		postedNote.AddComponent<s_notintroducedGoal>();
		postedNote.SendMessage("showFBPost");
		postedNote = null;
		if(transform.FindChild("level_completed") != null)
		{
			transform.FindChild("level_completed").SendMessage("changeHighScoreImage",1);
		}
	}//Facebook_PostSucessfully
	/// <summary>
	/// Slides the banner up to y 7 and destroys it after 0.5 s; isFBPostNull lets only the first of
	/// its two callers do it.
	/// </summary>
	private IEnumerator Facebook_PostHighLoading_Close()
	{
		if(FB_PostLoading!= null && !isFBPostNull)
		{
			isFBPostNull = true;
			iTween.MoveTo(FB_PostLoading,iTween.Hash("y",7f,"easeType","easeOutBounce","time",0.5f));
			yield return new WaitForSeconds(0.5f);
			Destroy(FB_PostLoading);
			FB_PostLoading 	= null;
		}//FB_PostLoading
	}//Facebook_PostHighLoading_Close
	
	/// <summary>
	/// Drops the banner in to y 5.2 and clears isFBPostNull; if no success arrives within 9 seconds
	/// it closes the banner itself.
	/// </summary>
	private IEnumerator Facebook_PostHighLoading()
	{
		FB_PostLoading = (GameObject)Instantiate(Resources.Load("FB_Prefeb/FB_PostLoading"));
		iTween.MoveTo(FB_PostLoading,iTween.Hash("y",5.2f,"easeType","easeOutBounce","time",0.5f));
		isFBPostNull = false;
		yield return new WaitForSeconds(9f);
		StartCoroutine("Facebook_PostHighLoading_Close");
	}//Facebook_PostHighLoading
	
	/// <summary>
	/// Sends energy through one app request to the rows picked below; it needs a connection and a
	/// login, and nothing is sent while another send is pending or when no row qualifies.
	/// </summary>
	private void Facebook_SendEnergy(int index)
	{
		ShowFBLog("Facebook_SendEnergy Called: "+isSendLife);
		if(s_mainCamera.isInternetAvailable())
		{
			if(fbModule.userLoggedIn() )
			{
				if(!isSendLife)
				{
					// Picks the EnergyState 1 friends to receive energy. An index of -1 means all of them;
					// any other index picks just that row.
					IEnumerable<FriendsData> data = from p in listFriendData where p.EnergyState == 1  select	 p;
					if(index == -1)
					{
						data = from p in listFriendData where p.EnergyState == 1 select p;
					}
					else 
					{
						data = from p in listFriendData where p.EnergyState == 1 && p.Index == index select p;
					}//index != -1
					
					
					int count = data.Count();
					if(count>0)
					{
						friends_id 								= new List<string>();
						fbModule.inviteFriendsTitle 			= "You Just Got An Energy In Zombie Ragdoll.";
						// The message uses the player's own entry in fbModule.data, looked up by
						// fbModule.me.
						fbModule.FacebookFriendsData user 		= (from p in fbModule.data where p.id == fbModule.me	select  p) .First<fbModule.FacebookFriendsData>();
						fbModule.inviteFriendsMessage 			= user.name + " Sent You An Energy In Zombie Ragdoll! Have Fun & Kill More Zombies.";
						foreach(FriendsData fd1	in data)
						{
							friends_id.Add (fd1.friendUid);
						}//foreach listFriendData
						// isSendLife stays set until appRequestsEvent reports, blocking a second
						// send.
						isSendLife = true;
						var excludeIds = new List<string>(); 
						fbModule.appRequests(friends_id,"send", Facebook_LabNumber(),excludeIds);		
						excludeIds.Clear();
						excludeIds 	= null; 					
					}//count >0
				}//isSendLife 
			}//fbModule.userLoggedIn()
			else
			{
				FacebookLogin();
			}//fbModule.userLoggedIn()
		}
		else
		{
			StartCoroutine("callConnectionError");
		}//if
	}//Facebook_SendEnergy
	
	/// <summary>
	/// Runs after a successful send: posts the sent-energy story when logged in, reports it, then
	/// marks the rows. The Post event is counted only when the local timestamp has reached
	/// lastGraphStoryPosted, which defaults to 0.
	/// </summary>
	private void Facebook_SuccesSendLife()
	{
		if(s_mainCamera.isInternetAvailable())
		{
			if(fbModule.userLoggedIn())
			{				
				fbModule.postingSentEnergyStory(" ","http://garteria.com/fb/Send-energy-To-Friends.png","Use energy to play & shoot some zombies.");
			}//userLoggedIn()
			SocialHandler.FLURRYHALPER("Open Graph FB","Open_FB_Con_6_Send_Energy","Count");
			if(fbModule.getLocalTimeStamp() >= double.Parse(PlayerPrefs.GetString("lastGraphStoryPosted","0")))
			{
				SocialHandler.FLURRYHALPER("Open Graph FB","Open_FB_Con_6_Send_Energy","Post");
			}//(fbModule.getLocalTimeStamp() >= double.Parse(PlayerPrefs.GetString("lastGraphStoryPosted","0")))
		}
		// Marks every friend who was sent energy as EnergyState 3 and removes their collider, so
		// the same row cannot be tapped twice in this session.
		IEnumerable<FriendsData> data = from p in listFriendData where friends_id.Contains(p.friendUid) select p;
		// Counted once per request: sending to three friends at once adds 1.
		CountSendLife++;
		
		foreach(FriendsData fd in data)
		{
			// fd.Index is also the list position and the row name suffix, so both the data and the
			// row object are found directly.
			listFriendData[fd.Index].EnergyState = 3;
			Destroy (FBMoveContainer.transform.FindChild("FB_SendContainer_"+fd.Index).GetComponent("BoxCollider"));
			FBMoveContainer.transform.FindChild("FB_SendContainer_"+fd.Index).FindChild("FB_Btn_Energy").GetComponent<tk2dSprite>().spriteId
			= FBMoveContainer.transform.FindChild("FB_SendContainer_"+fd.Index).FindChild("FB_Btn_Energy").GetComponent<tk2dSprite>().GetSpriteIdByName("energy-sent");
		}//foreach listFriendData
		friends_id = null;
		// Frees the lock taken by Facebook_Touch.
		isCloseTap = false;
	}//Facebook_SuccesSendLife()
	
	/// <summary>
	/// Starts a login for the lab pass popup once; isLabpass stays set until labPassFailed or
	/// Facebook_LoginClose clears it.
	/// </summary>
	private void labPassLogin()
	{
		if(!isLabpass)
		{
			isLabpass = true;
			isLoginManual = false;
			FacebookLogin ();
		}//!isLabpass
	}//labPassLogin()
	
	/// <summary>
	/// Tells the lab pass popup the attempt ended, only while isLabpass is set; clearing the flag
	/// first means repeated calls from the many failure paths reach the popup once.
	/// </summary>
	private void labPassFailed()
	{
		if(isLabpass)
		{
			isLabpass = false;
			isCloseTap = false;
			GameObject.Find("labPass_pop_up(Clone)").SendMessage ("setBool");
		}//isLabpass
	}//labPassFailed
	
	/// <summary>
	/// Ticket request from the lab pass popup: logged in, it opens the overlay with isTicketReqOpen
	/// so checkInternetEvent runs Facebook_SendTicketReq; logged out, it starts a lab pass login.
	/// </summary>
	private void FB_Ticket_Req()
	{
		if(fbModule.userLoggedIn())
		{
			if(!isTicketReqOpen)
			{
				isLabpass = true;
				isTicketReqOpen = true;
				FB_InLoadLoadOpen();
			}
		}
		else
		{
			labPassLogin();
		}
	}
	
	/// <summary>
	/// Opens the ticket request dialog with an empty target list and, as exclusions, every friend
	/// whose canSendTicket is false; the result reaches Facebook_SuccessSendTicket through
	/// isTicketReq.
	/// </summary>
	private void Facebook_SendTicketReq()
	{
		if(s_mainCamera.isInternetAvailable())
		{
			if(fbModule.userLoggedIn() )
			{			
				friends_id 				= new List<string>();
				fbModule.inviteFriendsTitle 	= "I need Your Help To Unlock Lab "+Facebook_LabNumber()+" In Zombie Ragdoll";
				fbModule.inviteFriendsMessage 	= "I Need To Unlock Lab "+Facebook_LabNumber()+"! Can You Please Help Me Out?";
				isTicketReq 					= true;
				var data 						= from p in fbModule.data where p.canSendTicket == false select p;
				var excludeIds 						= new List<string>();
				foreach(fbModule.FacebookFriendsData f1 in data)
				{					
					excludeIds.Add(f1.id);
				}//fbModule.FacebookFriendsData
				fbModule.appRequests(friends_id,"ticket_requested", Facebook_LabNumber(),excludeIds);
				isInClose 		= false;
				excludeIds.Clear();
				excludeIds 			= null;
			}//fbModule.userLoggedIn()
		}
	}//Facebook_SendTicketReq
	
	/// <summary>
	/// Reports the ticket request and the number sent, padded to three digits (7 becomes 007, above
	/// 10 bucketed), then ends the lab pass attempt and the native flow.
	/// </summary>
	private void Facebook_SuccessSendTicket()
	{
		SocialHandler.FLURRYHALPER("Facebook Lab Pass","Lab_Pass_For_Lab_"+Facebook_LabNumber(),"Asked To Facebook Friend");
		if(fbModule.sentRequestCount>10)
			SocialHandler.FLURRYHALPER("Facebook Lab Pass","Lab_Pass_For_Lab_"+Facebook_LabNumber(),"Number Of Friends Request Sent More Than 10");
		else 
			SocialHandler.FLURRYHALPER("Facebook Lab Pass","Lab_Pass_For_Lab_"+Facebook_LabNumber(),
			                           "Number Of Friends Request Sent "+fbModule.sentRequestCount.ToString("000"));
		
		friends_id 		= null;
		isTicketReq 	= false;
		if(isLabpass)
		{
			labPassFailed();
		} 
		Close_NativeFacebook();
	}//Facebook_SuccessSendTicket
	
	//End Facebook Ticket List////////////////////////////////////////////////////////
	
	private void Close_NativeFacebook()
	{
		// Ends a native request flow: a lab pass attempt is reported, the flow flags and lock are
		// cleared, the main menu state is reset, and the overlay is torn down last.
		if(isLabpass)
		{
			labPassFailed();
		}
		isTicketReqOpen 	= false;
		isCloseTap			= false;
		isAskForEnergy 		= false;
		isInviteFriend 		= false;
		isBragCommMsg		= false;
		// If Scroller.ScreenCalled is FaceBook, setMainScreenVar clears it and the menu pop-up
		// flag 0.3 s later.
		if(Scroller.ScreenCalled == "FaceBook")
		{
			StartCoroutine(setMainScreenVar());
		}//if(Scroller.ScreenCalled == "FaceBook")
		if(scr_MC_Play.game_mode == 0)
		{
			s_menu_scroll.do_click = 0;
		}//if(scr_MC_Play.game_mode == 0)	
		FB_InLoadingClose();
		
	}//Close_NativeFacebook
	
	IEnumerator setMainScreenVar()
	{
		yield return new WaitForSeconds(0.3f);
		Scroller.ScreenCalled 					= string.Empty;//set main page attribs
		s_menu_scroll.pop_up_Flag 				= false;//set main page attribs
		if(scr_MC_Play.game_mode == 0)
		{
			s_menu_scroll.do_click = 0;
		}//if(scr_MC_Play.game_mode == 0)		
	}//setMainScreenVar;
	/// <summary>
	/// Ask for energy: logged in, it opens the overlay once with isAskForEnergy so
	/// checkInternetEvent runs Facebook_SendAskEnergy; logged out, it opens the login page.
	/// </summary>
	void FB_Ask_For_Energy()
	{
		if(fbModule.userLoggedIn())
		{
			if(!isAskForEnergy)
			{
				isAskForEnergy 	= true;			
				FB_InLoadLoadOpen();
			}
		}
		else 
		{
			isLoginManual = true;
			isLoadingOver = true;
			Facebook_Login_From = "Ask for Energy";
			// Before any first-login reward, marks isloginFirstTime so that login also refills
			// energy to full.
			if(PlayerPrefs.GetInt("FBLoginSucFirst",0) == 0)
			{
				isloginFirstTime=true;
			}
			Facebook_LoginPage();
		}//!fbModule.userLoggedIn()
	}//FB_Ask_For_Energy
	
	/// <summary>
	/// Opens the ask-for-energy request, excluding friends whose canAskForLife is false; its result
	/// reaches Facebook_SuccessAskLife through isSendAsklife.
	/// </summary>
	void Facebook_SendAskEnergy()
	{
		if(s_mainCamera.isInternetAvailable())
		{
			if(fbModule.userLoggedIn() )
			{				
				friends_id 									= new List<string>();
				fbModule.inviteFriendsTitle 				= "Ask For Energy";
				fbModule.inviteFriendsMessage 				= fbModule.meName + " Has Asked For Energy To Continue Playing.";
				isSendAsklife 		= true;
				var data 									= from p in fbModule.data where p.canAskForLife == false select p;
				var excludeIds = new List<string>(); 
				foreach(fbModule.FacebookFriendsData f1 in data)
				{
					excludeIds.Add(f1.id);
				}//fbModule.FacebookFriendsData
				fbModule.appRequests(friends_id,"ask", Facebook_LabNumber(),excludeIds);
				isInClose	 = false;
				excludeIds.Clear();
				excludeIds 		 = null;	
				isInClose	 = false;		
			}//fbModule.userLoggedIn()
		}
	}//Facebook_SendAskEnergy
	
	/// <summary>
	/// Reports how many requests were sent, clears the ask state and ends the native flow.
	/// </summary>
	private void Facebook_SuccessAskLife()
	{		
		if(fbModule.sentRequestCount>10)
			SocialHandler.FLURRYHALPER("Facebook Out Of Energy","Ask_Friends_Action","Number Of Request Sent More Than 10");
		else 
			SocialHandler.FLURRYHALPER("Facebook Out Of Energy","Ask_Friends_Action",
			                           "Number Of Request Sent "+fbModule.sentRequestCount.ToString("000"));
		friends_id 		= null;
		isSendAsklife	= false;
		isAskForEnergy  = false;
		
		ShowFBLog("Facebook_SuccesskLife...Close_NatiFacebook..");
		Close_NativeFacebook();
	}//Facebook_SuccessAskLife
	
	/// <summary>
	/// Opens the ahead-of-all-friends brag dialog once per isAhead_Friend, posting the
	/// pass-a-friend story first when online and logged in, and shows the player's photo if loaded.
	/// </summary>
	private void Facebook_AllBrag_Friend()
	{
		if(!isAhead_Friend)
		{
			isAhead_Friend 		= true;
			if(s_mainCamera.isInternetAvailable())
			{
				if(fbModule.userLoggedIn() )
				{
					fbModule.postingPassAFriendStory(" ","http://garteria.com/fb/brag-to-friends-8.png","I have reached level "+LevelEditor.EditLevel_ID+".  Beat that!");
				}//userLoggedIn()
				SocialHandler.FLURRYHALPER("Open Graph FB","Open_FB_Con_7_Pass_Friend","Count");
				if(fbModule.getLocalTimeStamp() >= double.Parse(PlayerPrefs.GetString("lastGraphStoryPosted","0")))
				{
					SocialHandler.FLURRYHALPER("Open Graph FB","Open_FB_Con_7_Pass_Friend","Post");
				}//(fbModule.getLocalTimeStamp() >= double.Parse(PlayerPrefs.GetString("lastGraphStoryPosted","0")))
			}
			isCloseTap 			= false;
			isAhead_Friend		= true;
			FBDetails 			= (GameObject)Instantiate(Resources.Load("FB_Prefeb/FB_Brag_All_Friend"));
			FBDetails.name 		= "FB_AllBragFriendList";
			FBDetails.transform.position = new Vector3(0f,0f,-7f);
			SocialHandler.FLURRYHALPER("Facebook Brag Friends","Brag_Friends_By","Ahead Of All");
			s_touch_handler.openPopupTime = 0.7f;
			Camera.main.SendMessage ("OpenFbPopUp",FBDetails);			
			int bragCount = PlayerPrefs.GetInt("bragToFriendsCount");
			GameObject tempStar;
			// Stars FB_Star_0 to FB_Star_4 spin in a loop, even indices to -720 degrees and odd
			// ones to 720, each over 2 seconds.
			for( int i = 0; i < 5; i++ )
			{
				tempStar = FBDetails.transform.FindChild("FB_ME").FindChild("FB_Star_"+i).gameObject;
				if(i%2== 0)
				{
					iTween.RotateTo(tempStar,iTween.Hash("z",-720f,"EaseType","linear","time",2f,"looptype","loop"));
				}//i%2 == 0
				else 
				{
					iTween.RotateTo(tempStar,iTween.Hash("z",720f,"EaseType","linear","time",2f,"looptype","loop"));
				}
			}//for
			tempStar 			= null;
			// bragToFriendsCount counts brag dialogs up to 2: the first two, at 0 and 1, lose the
			// don't-show button and raise the count; from the third on the button stays unless
			// bragEnabledFB is 0.
			if(bragCount < 2)
			{
				Destroy(FBDetails.transform.FindChild("FB_Btn_DontShow").gameObject);
				bragCount++;
				PlayerPrefs.SetInt("bragToFriendsCount",bragCount);
			}//bragCount < 2
			else if(PlayerPrefs.GetInt("bragEnabledFB",1) == 0)
			{
				Destroy(FBDetails.transform.FindChild("FB_Btn_DontShow").gameObject);
			}//bragCount > 1
			FBDetails.transform.FindChild("FB_ME").FindChild("FB_ME_Img").gameObject.SetActive (false);
			var data	= from p in fbModule.data 
				where p.id == fbModule.me
					select p;			
						

			foreach(fbModule.FacebookFriendsData fr in data)
			{
				if(fr.isImageLoaded)
				{
					FBDetails.transform.FindChild("FB_ME").FindChild("FB_ME_Img").gameObject.SetActive(true);
					FBDetails.transform.FindChild("FB_ME").FindChild("FB_ME_Img").renderer.material.mainTexture = fr.photoTexture;
				}//fr.isImageLoaded
			}//foreach	
			
		}//isAhead_Friend == false
	}//Facebook_AllBrag_Friend
	
	/// <summary>
	/// Posts the ahead-of-all brag once per isBragFriendPost, naming last_played_level minus one
	/// (15 gives 14, 1 stays 1), capped at lastLevel.
	/// </summary>
	private void Facebook_Send_AllBrag()
	{
		if(s_mainCamera.isInternetAvailable())
		{
			if(fbModule.userLoggedIn() && !isBragFriendPost)
			{
				isBragFriendPost = true;
				
				int Curlevel 		= PlayerPrefs.GetInt("last_played_level",1);
				
				if(Curlevel > 1)
				{	
					Curlevel--;
				}
				if(Curlevel >= s_mainCamera.lastLevel)
				{
					Curlevel = s_mainCamera.lastLevel;	
				}//Curlevel >= s_mainCamera.lastLevel
				
				string msg 			= "I Just Passed Level "+Curlevel+" And Got Ahead Of All My Friends";
				string Details 		= "Yeah! I Just Got Ahead Of All My Friends.";
				fbModule.bragFriends(FB_Ragdoll_StoreLink,
		                             Details,
		                             "http://www.garteria.com/zr/zr-Ahead-To-All-Friends.jpg",msg);
				msg = null;
			}//fbModule.userLoggedIn()
		}
	}//Facebook_Send_AllBrag
	
	/// <summary>
	/// Opens the beaten-friend brag dialog for friends at exactly the current level. The title
	/// names the first friend and how many more there are, and only that first friend goes into
	/// listFriendData, for Facebook_Send_Brag to read.
	/// </summary>
	private void Facebook_Brag_Friend()
	{
		if(!isAhead_Friend)
		{
			isAhead_Friend 		= true;
			isCloseTap 			= false;
			SocialHandler.FLURRYHALPER("Facebook Brag Friends","Brag_Friends_By","Level Beat");
			int shownFriends 		= 0;
			var data	= from p in fbModule.data 
				where p.id != fbModule.me && p.level == int.Parse(LevelEditor.EditLevel_ID) 
					select p;
			
			int data_Count = data.Count();			
			FBDetails 			= (GameObject)Instantiate(Resources.Load("FB_Prefeb/FB_Brag_Friend"));
			FBDetails.name 		= "FB_BragFriendList";
			FBDetails.transform.position = new Vector3(0f,0f,-7f);
			s_touch_handler.openPopupTime = 0.7f;
			Camera.main.SendMessage ("OpenFbPopUp",FBDetails);
			//Brag Count
			int bragCount = PlayerPrefs.GetInt("bragToFriendsCount");
			if(bragCount < 2)
			{
				Destroy(FBDetails.transform.FindChild("FB_Btn_DontShow").gameObject);
				bragCount++;
				PlayerPrefs.SetInt("bragToFriendsCount",bragCount);
			}//bragCount < 2
			else if(PlayerPrefs.GetInt("bragEnabledFB",1) == 0)
			{
				Destroy(FBDetails.transform.FindChild("FB_Btn_DontShow").gameObject);
			}//bragCount > 1
			
			listFriendData 		= new List<FriendsData>();
			listFriendData.Clear();
			FBDetails.transform.FindChild("FB_FR").FindChild("FB_FR_Img").gameObject.SetActive (false);
			// The $ marker stays when there is no friend or more than one; then the story is
			// posted with a blank name.
			string storyFriendName = "$";
			foreach (fbModule.FacebookFriendsData result in data)
			{	
				listFriendData.Add(new FriendsData(0,shownFriends,result.name,result.name));
				
				if(shownFriends == 0)
				{
					string Fr_Name = "\" "+result.name+" \"";
					
					String ExtraNm = string.Empty;
					// Three friends give a title of the first name in quotes followed by & 2
					// More.
					if(data_Count > 1)
					{
						ExtraNm = " & "+(data_Count-1)+"  More.";	
					}
					else
					{
						storyFriendName = result.name;
					}
					FBDetails.transform.FindChild("txtFB_Main").GetComponent<tk2dTextMesh>().text = Fr_Name+ExtraNm;
					FBDetails.transform.FindChild("txtFB_Main").GetComponent<tk2dTextMesh>().Commit();
					ExtraNm 		= null;
					Fr_Name 		= null;
					
					if(result.isImageLoaded)
					{
						FBDetails.transform.FindChild("FB_FR").FindChild("FB_FR_Img").gameObject.SetActive(true);
						FBDetails.transform.FindChild("FB_FR").FindChild("FB_FR_Img").renderer.material.mainTexture 
						= result.photoTexture;
					}//result.isImageLoaded
					shownFriends++;
				}//shownFriends == 0
				else
				{
					break;
				}
			}//fbModule.FacebookFriendsData
			if(s_mainCamera.isInternetAvailable() && fbModule.userLoggedIn() )
			{
				if(storyFriendName.Equals("$"))
				{
					fbModule.postingPassAFriendStory(" ","http://garteria.com/fb/brag-to-friends-2.png",
					                                   "I have reached level "+LevelEditor.EditLevel_ID+".  Beat that!");
				}
				else
				{
					fbModule.postingPassAFriendStory(storyFriendName,"http://garteria.com/fb/brag-to-friends-2.png",
					                                   "I have reached level "+LevelEditor.EditLevel_ID+".  Beat that!");
				}//storyFriendName.Equals("$")
				SocialHandler.FLURRYHALPER("Open Graph FB","Open_FB_Con_7_Pass_Friend","Count");
				if(fbModule.getLocalTimeStamp() 
				   >= double.Parse(PlayerPrefs.GetString("lastGraphStoryPosted","0")))
				{
					SocialHandler.FLURRYHALPER("Open Graph FB","Open_FB_Con_7_Pass_Friend","Post");
				}//(fbModule.getLocalTimeStamp() >= double.Parse(PlayerPrefs.GetString("lastGraphStoryPosted","0")))
			}
			
			FBDetails.transform.FindChild("FB_ME").FindChild("FB_ME_Img").gameObject.SetActive (false);
			var data1	= from p in fbModule.data 
					where p.id == fbModule.me
						select p;
							
						foreach(fbModule.FacebookFriendsData fr in data1)
						{
							if(fr.isImageLoaded)
							{
								FBDetails.transform.FindChild("FB_ME").FindChild("FB_ME_Img").gameObject.SetActive(true);
								FBDetails.transform.FindChild("FB_ME").FindChild("FB_ME_Img").renderer.material.mainTexture = fr.photoTexture;
							}//fr.isImageLoaded
						}//foreach				
			
		}//isAhead_Friend == false
	}//Facebook_Brag_Friend
	
	/// <summary>
	/// Posts the beaten-friend brag once per isBragFriendPost, naming the first friend in
	/// listFriendData and the current score.
	/// </summary>
	private void Facebook_Send_Brag()
	{
		if(!isBragFriendPost)
		{
			var data			= from p in listFriendData
								  							select p;
			int count				= 0;
			string friendName = string.Empty;
			foreach(FriendsData fb in data)
			{			
				if(count < 1)
				{
					friendName = friendName+fb.friendName;	
				}
				else
				{
					break;
				}
				count++;
			}//fbModule.FacebookFriendsData
			// EditLevel_ID 12 with zombiTarget -1 gives 11; at 2 or below, or with another
			// zombiTarget, the level stays; either way it is capped at lastLevel.
			int Curlevel 		= int.Parse(LevelEditor.EditLevel_ID);
			if(scr_MC_Play.zombiTarget == -1 && Curlevel >2)
			{
				Curlevel--;
			}
			if(Curlevel >= s_mainCamera.lastLevel)
			{
				Curlevel = s_mainCamera.lastLevel;
			}
			
			if(count > 1)
			{
				friendName = friendName+" & "+(count-1)+" Others";
			}//count > 1
			string msg 			= "I Just Passed Level "+Curlevel+" And Got Ahead Of You With Score Of "+scr_MC_Play.newScore.ToString("##,#", System.Globalization.CultureInfo.InvariantCulture)+".";
			string Details 		= "Yeah! I Just Got Ahead Of "+friendName;
			isBragFriendPost = true;
			fbModule.bragFriends(FB_Ragdoll_StoreLink,
		                         Details,
		                         "http://www.garteria.com/zr/zr-Ahead-To-perticular-Friends.jpg",msg);
			friendName 		= null;
			msg 			= null;
			Details			= null;
		}//!isBragFriendPost
	}//Facebook_Send_Brag
	
	/// <summary>
	/// Posts a general brag for the highest level reached, with that level's local score when one
	/// is stored.
	/// </summary>
	private void FB_Common_Brag_Friend()
	{
		if(!isBragFriendPost)
		{
			SocialHandler.FLURRYHALPER("Facebook See Who is Playing","Action","Brag Friends");
			SocialHandler.FLURRYHALPER("Facebook Brag Friends","Brag_Friends_By","General");
			isBragFriendPost = true;
			// Starts from last_unlocked_level, raised to the player's Facebook level if that is
			// higher; above lastLevel it is capped, otherwise one is subtracted. For
			// last_unlocked_level 10 and a Facebook level of 8 the result is 9.
			int Curlevel = PlayerPrefs.GetInt("last_unlocked_level",1);
			var data		= from p in fbModule.data 
					where p.id.Equals (fbModule.me) 
						select p;
						foreach(fbModule.FacebookFriendsData fr in data)
						{
							if(fr.id.Equals (fbModule.me))
							{
								if(fr.level > Curlevel)
								{
									Curlevel = fr.level;	
								}
							}//fr.id.Equals (fbModule.me)
						}//fbModule.FacebookFriendsData
						if(Curlevel > s_mainCamera.lastLevel)
						{
							Curlevel = s_mainCamera.lastLevel;	
						}
						else 
						{
							Curlevel--;
						}//Curlevel > s_mainCamera.lastLevel
						
						int scoreCount = 0;
						// Reads levelScore for that level id from levelInfo through a
						// parameterized command; if several rows match, the last one read wins,
						// and none leaves 0.
						using (var command2 = s_mainCamera.dbcon.CreateCommand()) 
						{
							String query="select levelScore from levelInfo where id = @id";
							command2.CommandText=query;
							System.Data.IDbDataParameter idParam = command2.CreateParameter();
							idParam.ParameterName = "@id";
							idParam.Value = Curlevel;
							command2.Parameters.Add(idParam);
							using(var reader2 = command2.ExecuteReader())
							{
								while(reader2.Read()) 
								{  	
									scoreCount = reader2.GetInt32(0);
								}
							}
						}
						// With ##,#, 0 formats as an empty string; a score of 0 switches to a
						// message without points.
						string msg 			= "I Just Scored " +scoreCount.ToString("##,#", System.Globalization.CultureInfo.InvariantCulture)+" Points And Beat Level "+Curlevel+".";
						if(scoreCount == 0)
						{
							msg 			= "I Just Beat Level "+Curlevel+" in Zombie Ragdoll.";
						}
						fbModule.bragFriends(FB_Ragdoll_StoreLink,
			                             "Level "+Curlevel+" Completed In Zombie Ragdoll!",
			                             "http://www.garteria.com/zr/zr-zombie-ragdoll-icon-90.jpg",msg);
			msg 			= null;
		}//!isBragFriendPost
	}//FB_Common_Brag_Friend
	
	/// <summary>
	/// Brag button inside a list dialog: when logged in and not already bragging, reports the list
	/// screen and energy count, resets the count and posts through FB_Common_Brag_Friend; logged
	/// out, starts FacebookLogin.
	/// </summary>
	private void Facebook_Send_Brag_Common()
	{
		if(fbModule.userLoggedIn())
		{
			if(!isBragCommMsg)
			{
				// isBragCommMsg stays set until the request fails or Close_NativeFacebook clears
				// it, and lets checkInternetEvent resume this brag.
				isBragCommMsg = true;
				if(FBDetails != null)
				{
					if(FBDetails.name.Contains("FB_LabList"))
					{
						FB_Last_DisScreen = "Facebook Friends At Lab";
					}
					else if(FBDetails.name.Contains("FB_LevelList"))
					{
						FB_Last_DisScreen = "Facebook Friends At Level";
					}
					else if(FBDetails.name.Contains("FB_OverAllList"))
					{
						FB_Last_DisScreen = "Facebook See Who is Playing";
					}
					SocialHandler.FLURRYHALPER(FB_Last_DisScreen,"Action","Brag Friend");
					SocialHandler.FLURRYHALPER(FB_Last_DisScreen,"Action","Send Life Count "+CountSendLife.ToString("00"));
					CountSendLife = 0;
				}
				FB_Common_Brag_Friend();
			}//!isBragCommMsg
		}
		else
		{
			FacebookLogin();
		}//userLoggedIn
	}//Facebook_Send_Brag_Common
	
	/// <summary>
	/// Posts the all-levels-beaten brag once per isBragFriendPost.
	/// </summary>
	private void Facebook_FinalComp_Brag_FR()
	{
		if(!isBragFriendPost)
		{
			SocialHandler.FLURRYHALPER("Facebook Brag Friends","Brag_Friends_By","Game Complete");
			isBragFriendPost = true;
			string msg 			= "Awesome Game! I Just Beat All Levels Of Zombie Ragdoll. Download it now!";
			fbModule.bragFriends(FB_Ragdoll_StoreLink,
		                             "I Just Beat Zombie Ragdoll Game",
		                             "http://www.garteria.com/zr/zr-complete-140-levels.jpg",msg);
			msg 			= null;
		}//!isBragFriendPost
	}//Facebook_FinalComp_Brag_FR
	/// <summary>
	/// Success of any brag post: frees the brag and the lock, ends the native flow and, for a brag
	/// dialog, closes it too.
	/// </summary>
	private void Facebook_BragPostSucessfully()
	{
		isBragFriendPost = false;		
		isCloseTap = false;
		Close_NativeFacebook();
		if(isAhead_Friend)
		{
			StartCoroutine("Facebook_Close");
		}
	}//Facebook_BragPostSucessfully
	
	/// <summary>
	/// Invite from the main page: logged in, it opens the overlay with isInviteFriend so
	/// checkInternetEvent runs Facebook_InviteLoading; logged out, it opens the login page with
	/// isMainScreen set.
	/// </summary>
	private void MainPage_InviteFri()
	{
		if(fbModule.userLoggedIn())
		{
			s_touch_handler.openPopupTime = 0.7f;
			isInviteFriend = true;
			FB_Last_DisScreen = "Main Menu";
			FB_InLoadLoadOpen();
		}
		else 
		{
			isMainScreen		= true;
			isLoginManual 		= true;
			Facebook_Login_From = "Invite Friend";
			Facebook_LoginPage();
		}//userLoggedIn()		
	}//MainPage_InviteFri
	
	/// <summary>
	/// Opens the message dialog FB_EmailList when logged in, otherwise the login page labelled
	/// Check Messages.
	/// </summary>
	private void MainPage_Email()
	{
		if(fbModule.userLoggedIn())
		{
			GameObject FB_EmailList 	= (GameObject)Instantiate(Resources.Load("FB_Prefeb/FB_Message"));
			FB_EmailList.name 			= "FB_EmailList";
			s_touch_handler.openPopupTime = 0.7f;
			Camera.main.SendMessage ("OpenFbPopUp",FB_EmailList);
			FB_EmailList = null;
		}
		else 
		{
			isLoginManual 		= true;
			Facebook_Login_From = "Check Messages";
			isLoadingOver 		= true;
			Facebook_LoginPage();
		}//userLoggedIn()		
	}//MainPage_Email
	
	/// <summary>
	/// Invite button inside a list dialog: after 0.3 s, if logged in and no invite is open, reports
	/// the list screen and energy count and opens the invite request directly, without the overlay
	/// check.
	/// </summary>
	private IEnumerator Facebook_BtnInvite()
	{	
		yield return new WaitForSeconds(0.3f);
		if(fbModule.userLoggedIn())
		{
			if(!isInviteFriend)
			{	
				isInviteFriend = true;
				if(FBDetails != null)
				{
					if(FBDetails.name.Contains("FB_LabList"))
					{
						FB_Last_DisScreen = "Facebook Friends At Lab";
					}
					else if(FBDetails.name.Contains("FB_LevelList"))
					{
						FB_Last_DisScreen = "Facebook Friends At Level";
					}
					else if(FBDetails.name.Contains("FB_OverAllList"))
					{
						FB_Last_DisScreen = "Facebook See Who is Playing";
					}
					SocialHandler.FLURRYHALPER(FB_Last_DisScreen,"Action","Invite Friends");
					SocialHandler.FLURRYHALPER(FB_Last_DisScreen,"Action","Send Life Count "+CountSendLife.ToString("00"));
					CountSendLife = 0;
				}//FBDetails != null
				Facebook_InviteLoading();
			}//!isInviteFriend
		}
		else
		{
			FacebookLogin();
		}//userLoggedIn()
	}//Facebook_BtnInvite
	/// <summary>
	/// Opens the invite request with empty target and exclusion lists and the player's name in its
	/// title and text; appRequestsEvent routes the result through isSendInviteFrined.
	/// </summary>
	void Facebook_InviteLoading()
	{
		isSendInviteFrined 					= true;
		friends_id 							= null;
		friends_id							= new List<string>();
		friends_id.Clear();
		fbModule.inviteFriendsTitle 		= fbModule.meName + " Has Invited You To Play ZR!";
		fbModule.inviteFriendsMessage 		= fbModule.meName + " Has Invited You To Play Zombie Ragdoll - An Exciting Zombie Killing Game.";
		var data 							= new List<string>(); 
		fbModule.appRequests(friends_id, "invite", Facebook_LabNumber(),data);
		isInClose	 						= false;
		data.Clear();
		data 								= null;
	}
	/// <summary>
	/// Reports a successful invite. The first ever (InvitedOnce 0) also adds 50 coins and 2 gems,
	/// saves them, removes the FB_InviGems badge and refreshes the display; later invites go under
	/// a separate event. Then InvitedOnce is set and the native flow ends.
	/// </summary>
	private void Facebook_SuccessInviteFriend()
	{
		ShowFBLog("FB_ Invite Friend Goal....");
		if(PlayerPrefs.GetInt("InvitedOnce",0) == 0)
		{
			int last_level	= PlayerPrefs.GetInt("last_played_level",1);
			int times_loaded = PlayerPrefs.GetInt("gameLoadCount",0);
			SocialHandler.FLURRYHALPER("Facebook Invite First Time","Last_Level_Unlocked","Level "+last_level.ToString("000"));
			SocialHandler.FLURRYHALPER("Facebook Invite First Time","Gems_Balance",s_mainCamera.Gems.ToString()+" Gems");
			SocialHandler.FLURRYHALPER("Facebook Invite First Time","Coins_Balance",s_mainCamera.Coins.ToString()+" Coins");
			SocialHandler.FLURRYHALPER("Facebook Invite First Time","Total_Game_Play_Sessions",times_loaded.ToString()+" Sessions");
			if(fbModule.sentRequestCount>10)
				SocialHandler.FLURRYHALPER("Facebook Invite First Time","Invitation_Sent_To_Number_Of_Friends","More Than 10 Friends");
			else
				SocialHandler.FLURRYHALPER("Facebook Invite First Time","Invitation_Sent_To_Number_Of_Friends",fbModule.sentRequestCount.ToString()+" Friends");
			SocialHandler.FLURRYHALPER("Facebook Invite First Time","Invite_Sent_From_Screen",FB_Last_DisScreen);
			s_mainCamera.Coins +=50;
			s_mainCamera.Gems +=2;
			if(FBDetails != null)
			{
				if(FBDetails.transform.FindChild("FB_InviGems") != null)
				   Destroy(FBDetails.transform.FindChild("FB_InviGems").gameObject);
			}
			PlayerPrefs.SetFloat("TotalCoins",s_mainCamera.Coins);	
			PlayerPrefs.SetFloat("TotalGems",s_mainCamera.Gems);
			if(scr_MC_Play.game_mode == 0)
			{
				Camera.main.SendMessage("update_Data");
			}
			else
			{
				Camera.main.SendMessage("updateData");
			}	
		}
		else 
		{
			int times_loaded = PlayerPrefs.GetInt("gameLoadCount",0);
			SocialHandler.FLURRYHALPER("Facebook Invite Friends","Invite_Friends_From",FB_Last_DisScreen);
			if(fbModule.sentRequestCount>10)
				SocialHandler.FLURRYHALPER("Facebook Invite Friends","Total_Friends_Invited","More Than 10 Friends");
			else
				SocialHandler.FLURRYHALPER("Facebook Invite Friends","Total_Friends_Invited",fbModule.sentRequestCount.ToString()+" Friends");
			SocialHandler.FLURRYHALPER("Facebook Invite Friends","Total_Game_Play_Sessions",times_loaded.ToString()+" Sessions");
		}//PlayerPrefs.GetInt("InvitedOnce",0) == 0
		PlayerPrefs.SetInt("InvitedOnce",1);
		isSendInviteFrined = false;		
		Close_NativeFacebook();
	}//Facebook_SuccessInviteFriend	
	
	/// <summary>
	/// Lab friends list: hit_Name keeps the tapped lab object's name for Display_FBContainer;
	/// logged out, it opens the login page and, in game_mode 0, updates the main screen and removes
	/// its Facebook dialog child.
	/// </summary>
	private IEnumerator Facebook_LabList(string hit_Name)
	{
		if(s_mainCamera.isInternetAvailable())
		{
			if(fbModule.userLoggedIn())
			{
				int CurLevel = PlayerPrefs.GetInt("last_played_level",1);
				SocialHandler.FLURRYHALPER("Facebook Episode Locked But See Friends Ahead","User_Current_Level","Level "+CurLevel.ToString("000"));
				SocialHandler.FLURRYHALPER("Facebook Episode Locked But See Friends Ahead","Facebook_Button_Tap","Tap 1");
				LabHitName = hit_Name;
				StartCoroutine("Display_FBContainer","FB_LabList");				
				yield return new WaitForSeconds(0.5f);
			}
			else
			{
				isLoginManual = true;
				isLoadingOver = true;
				if(scr_MC_Play.game_mode == 0)
				{
					GameObject.Find("menu").transform.FindChild("main_screen").SendMessage("UpdateFB_Msg");
					GameObject.Find("menu").transform.FindChild("main_screen").FindChild("main_design").SendMessage("Destory_FBDialog_Child");
				}
				Facebook_LoginPage();
			}
		}
		else
		{
			allowClick = true;
			StartCoroutine("callConnectionError");
		}//if
	}//Facebook_LabList
	
	/// <summary>
	/// Builds the friends-at-level dialog for the tapped level: rows two per line with each
	/// friend's photo and energy button, scrolling when there are more than eight friends.
	/// </summary>
	private IEnumerator Facebook_LevelList()
	{		
		if(s_mainCamera.isInternetAvailable())
		{
			if(fbModule.userLoggedIn())
			{
				int CurLevel = PlayerPrefs.GetInt("last_played_level",1);
				SocialHandler.FLURRYHALPER("Facebook Level Selection Multiple Friends Ahead","User_Current_Level","Level "+CurLevel.ToString("000"));
				SocialHandler.FLURRYHALPER("Facebook Level Selection Multiple Friends Ahead","Facebook_Button_Tap","Tap 1");
				yield return new WaitForSeconds(0.3f);		
				
				// Tapped name FBLevelDialog_5 in episode 3 gives 5 + 2 × 20 = level 45.
				int LevelNo 			= int.Parse(hit.transform.name.Split('_')[1])+(s_menu.episod_no-1)*20;
				
				// The query is lazy: the loop and Count() below each enumerate it again, reading
				// fbModule.data at those times.
				var SomeonePlaying		= from p in fbModule.data
					where p.level == LevelNo && p.id != fbModule.me
						select p;
				
				FBDetails 			= (GameObject)Instantiate(Resources.Load("FB_Prefeb/FB_Episode"));
				FBDetails.name		= "FB_LevelList";
				txt_temp = FBDetails.transform.FindChild("FB_Banner").FindChild("txtFB_Title").GetComponent<tk2dTextMesh>();
				txt_temp.text 		= "Friends At Level "+LevelNo;
				txt_temp.Commit();
				txt_temp			= null;
				FBDetails.transform.FindChild("btn_FB_FR_List").gameObject.SetActiveRecursively(true);
				FBDetails.transform.FindChild("btn_FB_Brag_FR").gameObject.SetActiveRecursively(false);
				FBDetails.transform.FindChild("FB_Layout_Devider").gameObject.SetActiveRecursively(false);
				if(PlayerPrefs.GetInt("InvitedOnce",0) == 0)
				{
					FBDetails.transform.FindChild("FB_InviGems").gameObject.SetActiveRecursively(true);
				}
				else
				{
					PlayerPrefs.SetInt("InvitedOnce",1);
					if(FBDetails.transform.FindChild("FB_InviGems").gameObject != null)
						Destroy(FBDetails.transform.FindChild("FB_InviGems").gameObject);
				}
				FBDetails.transform.position = new Vector3(0f,0f,-7f);
				// isLoadingOver false keeps the action buttons inert until the rows are shown.
				isLoadingOver		= false;
				FBLoading 			= (GameObject)Instantiate(Resources.Load("FB_Prefeb/FB_Loading"));
				FBLoading.transform.parent = FBDetails.transform;
				tk2dTextMesh txt_Loading = FBLoading.transform.FindChild("txt_Loading").GetComponent<tk2dTextMesh>();
				txt_Loading.text = "Loading......";
				txt_Loading.Commit();
				txt_Loading			= null;
				s_touch_handler.openPopupTime = 0.7f;
				Camera.main.SendMessage ("OpenFbPopUp",FBDetails);				
				yield return new WaitForSeconds(1f);
				int Container 			= 0;
				int SpriteChg 			= 0;
				int Count 				= 0;				
				float XPosition 		= -3.1f;
				float Yposition 		= 2.5f;
				
				// Rows are built under a hidden container and shown together once the loading view
				// goes.
				FBMoveContainer 		= new GameObject("LevelMoveContainer");
				FBMoveContainer.transform.parent = FBDetails.transform;
				FBMoveContainer.SetActiveRecursively(false);
				
				listFriendData 			= new List<FriendsData>();
				listFriendData.Clear();
				foreach (fbModule.FacebookFriendsData result in SomeonePlaying)
				{   
					GameObject FBData 	= (GameObject)Instantiate(Resources.Load("FB_Prefeb/FB_Level_Tab_Container"));
					// The background alternates by line: both rows of a line share Withlist-1 or
					// Withlist-2.
					if(SpriteChg == 0)
					{
						FBData.GetComponent<tk2dSprite>().spriteId = FBData.GetComponent<tk2dSprite>().GetSpriteIdByName("Withlist-1");
					}
					else 
					{
						FBData.GetComponent<tk2dSprite>().spriteId = FBData.GetComponent<tk2dSprite>().GetSpriteIdByName("Withlist-2");
					}//SpriteChg == 0
					FBData.name 				= "FB_SendContainer_"+Container;
					FBData.transform.parent 	= FBMoveContainer.transform;
					FBData.transform.position 	= new Vector3(XPosition,Yposition,-7.5f);
					string FriendName 			= result.name;
					// Names longer than 12 characters keep 12 and gain two dots, so a 15-letter
					// name shows 12 letters plus the dots.
					if(FriendName.Length > 12)
					{
						FriendName 				= FriendName.Substring(0,12)+"..";						
					}//FriendName.Length > 12
					txt_temp			 		= FBData.transform.FindChild("txtFB_FR_Name").GetComponent<tk2dTextMesh>();
					txt_temp.text 				= FriendName;
					txt_temp.Commit();
					txt_temp			= null;
					FriendName 					= string.Empty;
					FBData.transform.FindChild("FB_FR_Img").gameObject.SetActive (false);
					if(result.isImageLoaded)
					{
						FBData.transform.FindChild("FB_FR_Img").gameObject.SetActive (true);
						FBData.transform.FindChild("FB_FR_Img").renderer.material.mainTexture = result.photoTexture;
					}//result.isImageLoaded
					
					int SendEnergy 					= 3;
					
					// Friends who can receive energy get state 1 and keep their collider; the rest
					// get state 3, no collider and the energy-sent sprite.
					if(result.canSendLife)
					{
						SendEnergy 					= 1;
					}//result.canSendLife
					else 
					{
						SendEnergy 					= 3; 
						Destroy(FBData.GetComponent("BoxCollider"));
						FBData.transform.FindChild("FB_Btn_Energy").GetComponent<tk2dSprite>().spriteId 
						= FBData.transform.FindChild("FB_Btn_Energy").GetComponent<tk2dSprite>().GetSpriteIdByName("energy-sent");
					}//else
					listFriendData.Add(new FriendsData(Container,SendEnergy,result.id,result.name));	
					Count++;
					Container++;					
					// Two rows per line: x goes -3.1 then 2.9, then the next line starts 1.7
					// lower, back at -3.1. Nine friends end on the fifth line at y -4.3.
					if(Count > 1)
					{							
						Count 				= 0;
						XPosition 			= -3.1f;
						Yposition 			-= 1.7f;
						if(SpriteChg == 0)
						{
							SpriteChg = 1;
						}//SpriteChg == 0
						else 
						{
							SpriteChg = 0;
						}//SpriteChg == 0
					}//Count > 1
					else 
					{
						XPosition 				+= 6f;
					}
					FBData = null;
				}//foreach
				FBMoveContainer.AddComponent<scroller_FB>();
				FBMoveContainer.GetComponent<scroller_FB>().allow_scroll = false;
				// More than eight friends enable scrolling, with the limit one line below the
				// last; for nine friends setPos1 gets -6.0.
				if(SomeonePlaying.Count() > 8)
				{
					FBMoveContainer.GetComponent<scroller_FB>().allow_scroll = true;
					Yposition 			-= 1.7f;
					FBMoveContainer.GetComponent<scroller_FB>().setPos1(Yposition);
				}
				yield return new WaitForSeconds(0.7f);
					
				Destroy(FBLoading);
				FBLoading			= null;
				isLoadingOver 		= true;
				isCloseTap 			= false;		
				FBDetails.transform.FindChild("FB_Layout_Devider").gameObject.SetActiveRecursively(true);
				FBMoveContainer.SetActiveRecursively(true);
			}//fbModule.userLoggedIn()
			else
			{
				FacebookLogin();
			}//fbModule.userLoggedIn()
		}
		else
		{
			allowClick 		= true;
			StartCoroutine("callConnectionError");
		}//if
	}//Facebook_LevelList
	
	/// <summary>
	/// See who is playing from a lab or level list: after 0.3 s it reports that screen and energy
	/// count, destroys the current dialog at once without the close animation, and opens the
	/// overall list.
	/// </summary>
	private IEnumerator Facebook_Who_Friend()
	{		
		yield return new WaitForSeconds(0.3f);
		if(s_mainCamera.isInternetAvailable())
		{
			if(fbModule.userLoggedIn())
			{
				if(FBDetails != null)
				{
					string SName= "Facebook Friends At Lab";
					if(FBDetails.name.Contains("FB_LabList"))
					{
						SName = "Facebook Friends At Lab";
					}
					else if(FBDetails.name.Contains("FB_LevelList"))
					{
						SName = "Facebook Friends At Level";
					}
					SocialHandler.FLURRYHALPER(SName,"Action","See Who is Playing");
					SocialHandler.FLURRYHALPER(SName,"Action","Send Life Count "+CountSendLife.ToString("00"));
					CountSendLife = 0;
					iTween.Stop(FBDetails, true);
					SName 							= null;
					Destroy(FBDetails);	
					FBDetails 						= null;
					isCloseTap 						= false;					
				}//FBDetails != null
				StartCoroutine("Facebook_OverAllList");
			}//fbModule.userLoggedIn()
			else
			{
				FacebookLogin();
			}//fbModule.userLoggedIn()
		}
		else
		{
			allowClick 		= true;
			StartCoroutine("callConnectionError");
		}//if
	}//Facebook_Who_Friend
	/// <summary>
	/// Overall list including the player: first raises the player's own fbModule entry to the
	/// highest of the current level, last_unlocked_level and its stored level, then builds
	/// FB_OverAllList_ViewAll.
	/// </summary>
	private IEnumerator Facebook_Who_Friend_ViewAll()
	{		
		yield return new WaitForSeconds(0.3f);
		if(s_mainCamera.isInternetAvailable())
		{
			if(fbModule.userLoggedIn())
			{
				int MeLevelNumber				= 1;
				int current_level				= int.Parse(LevelEditor.EditLevel_ID);
				int DisplayLevel				= PlayerPrefs.GetInt("last_unlocked_level",1);
				
				var data						= from p in fbModule.data where p.id.Equals(fbModule.me)	select  p;
				
				foreach(fbModule.FacebookFriendsData result in data)
				{
					if(result.id == fbModule.me )
					{
						MeLevelNumber			= result.level;
						// The nested test picks the largest of the three: current 12, unlocked 15
						// and stored 10 give 15.
						MeLevelNumber 			=  current_level > DisplayLevel ? 
						(current_level > MeLevelNumber ? current_level : MeLevelNumber) : 
							(DisplayLevel > MeLevelNumber ? DisplayLevel : MeLevelNumber);
						result.level 			= MeLevelNumber;
					}//result.id == fbModule.me
				}//fbModule.FacebookFriendsData
				StartCoroutine("Display_FBContainer","FB_OverAllList_ViewAll");
			}//fbModule.userLoggedIn()
			else
			{
				FacebookLogin();
			}//fbModule.userLoggedIn()
		}
		else
		{
			allowClick 		= true;
			StartCoroutine("callConnectionError");
		}//if
	}//Facebook_Who_Friend_ViewAll()
	
	/// <summary>
	/// Opens FB_OverAllList after 0.5 s when online and logged in; otherwise starts a login or
	/// shows the connection error.
	/// </summary>
	private IEnumerator Facebook_OverAllList()
	{
		yield return new WaitForSeconds(0.5f);
		if(s_mainCamera.isInternetAvailable())
		{
			if(fbModule.userLoggedIn())
			{	
					StartCoroutine("Display_FBContainer","FB_OverAllList");
			}//fbModule.userLoggedIn()
			else
			{
				FacebookLogin();
			}//fbModule.userLoggedIn()
		}
		else
		{
			allowClick 		= true;
			StartCoroutine("callConnectionError");
		}//if
	}//Facebook_OverAllList
	void ShowFBLog(string Message)
	{
	}//ShowFBLog
	/// <summary>
	/// Builds one of three list dialogs named by FBDetailsName: FB_OverAllList (friends only),
	/// FB_OverAllList_ViewAll (player included) or FB_LabList (friends in one lab). After 1.5 s of
	/// loading it lays rows in two columns ranked by level with medal backgrounds, or shows an
	/// invite message when empty.
	/// </summary>
	IEnumerator Display_FBContainer(string FBDetailsName)
	{
		s_touch_handler.openPopupTime = 0.5f;
		FBDetails 							= (GameObject)Instantiate(Resources.Load("FB_Prefeb/FB_Episode"));
		string txtFBTitle 					= string.Empty;
		string txtFBMoveContainer 			= string.Empty;
		int Episode							= 1;
		if(FBDetailsName.Equals("FB_OverAllList"))
		{
			txtFBTitle 						= "Friends Levels Completed";
			txtFBMoveContainer 				= "OverAllMoveContainer";
			FBDetails.transform.FindChild("btn_FB_Brag_FR").gameObject.SetActiveRecursively(true);
			FBDetails.transform.FindChild("btn_FB_FR_List").gameObject.SetActiveRecursively(false);
		}
		else if(FBDetailsName.Equals("FB_OverAllList_ViewAll"))
		{
			txtFBTitle 						= "Friends Levels Completed";
			txtFBMoveContainer 				= "OverViewAllMoveContainer";
			FBDetails.transform.FindChild("btn_FB_FR_List").gameObject.SetActiveRecursively(false);
			FBDetails.transform.FindChild("btn_FB_Brag_FR").gameObject.SetActiveRecursively(true);
		}
		else if(FBDetailsName.Equals("FB_LabList"))
		{
			FBDetails.transform.FindChild("btn_FB_Brag_FR").gameObject.SetActiveRecursively(false);
			FBDetails.transform.FindChild("btn_FB_FR_List").gameObject.SetActiveRecursively(true);
			if(LabHitName.Length > 0)
			{
				Episode 					= int.Parse(LabHitName.Split('_')[1]);
			}//LabHitName.Length > 0
			else 
			{
				Episode 					= int.Parse(hit.transform.name.Split('_')[1]);
			}//LabHitName.Length > 0
			int CurrentLab 					= Episode;
			txtFBTitle 						= "Friends At Lab "+CurrentLab;
			txtFBMoveContainer 				= "LabMoveContainer";
		}
		FBDetails.name						= FBDetailsName;
		txt_temp 				= FBDetails.transform.FindChild("FB_Banner").FindChild("txtFB_Title").GetComponent<tk2dTextMesh>();
		txt_temp.text 			= txtFBTitle;
		txt_temp.Commit();
		txt_temp 				= null;		
		FBDetails.transform.FindChild("FB_Layout_Devider").gameObject.SetActiveRecursively(false);
		if(PlayerPrefs.GetInt("InvitedOnce",0) == 0)
		{
			FBDetails.transform.FindChild("FB_InviGems").gameObject.SetActiveRecursively(true);
		}
		else
		{
			Destroy(FBDetails.transform.FindChild("FB_InviGems").gameObject);
		}
		FBDetails.transform.position = new Vector3(0f,0f,-7f);
		isLoadingOver				= false;
		FBLoading 					= (GameObject)Instantiate(Resources.Load("FB_Prefeb/FB_Loading"));
		FBLoading.transform.parent 	= FBDetails.transform;
		tk2dTextMesh txt_Loading = FBLoading.transform.FindChild("txt_Loading").GetComponent<tk2dTextMesh>();
		txt_Loading.text 			= "Loading......";
		txt_Loading.Commit();
		txt_Loading	= null;
		Camera.main.SendMessage ("OpenFbPopUp",FBDetails);
		yield return new WaitForSeconds(1.5f);
		// Levels at or above lastLevel are written back into fbModule.data as lastLevel, so later
		// lists and queries see the cap.
		IEnumerable<fbModule.FacebookFriendsData> data =  
			from p in fbModule.data 
				where p.level >= s_mainCamera.lastLevel 
					orderby p.level descending 
						select  p;;
		if(data.Count() > 0)
		{
			foreach (fbModule.FacebookFriendsData result in data)
			{				
				result.level = s_mainCamera.lastLevel;
			}//foreach
		}//data.Count() > 0		
		IEnumerable<fbModule.FacebookFriendsData> Friends = 
			from p in fbModule.data
				select  p;;
		if(FBDetailsName.Equals("FB_OverAllList"))
		{
			Friends =  
				from p in fbModule.data 
					where p.id != fbModule.me && p.level > 0
						orderby p.level descending 
							select  p;;
		}
		else if(FBDetailsName.Equals("FB_OverAllList_ViewAll"))
		{
			Friends =  
				from p in fbModule.data 
					where p.level > 0
						orderby p.level descending 
							select  p;;
		}
		else if(FBDetailsName.Equals("FB_LabList"))
		{
			isSeeWhoPlayingTap 			= false;
			// Lab 3 gives 40, so the lab list holds levels 41 to 60.
			Episode   = 20*(Episode - 1);
			Friends =  
				from p in fbModule.data 
					where p.level > Episode && p.level <= (Episode+20) && p.id != fbModule.me
						orderby p.level descending 
							select  p;;
		}
		int Count							= 0;				
		if(Friends.Count() > 0)
		{		
			FBMoveContainer					= new GameObject(txtFBMoveContainer);
			FBMoveContainer.transform.parent = FBDetails.transform;	
			FBMoveContainer.SetActiveRecursively(false);
			
			listFriendData					= new List<FriendsData>();
			listFriendData.Clear();
			
			int SpriteChg 					= 0;
			string SpriteName 				= "list-1";
			int RankCount					= 0;
			int RankLevel					= 0;
			int Remainder					= 0;
			float XPosition 				= -3.1f;
			float diffYPosition				= 1.7f;
			float Yposition 				= 2.2f;
			float defaultYpostion 			= 2.2f;
			float MoveYPostion 				= 0f;
			int Container 					= 0;
			int TotalCount 					= Friends.Count();
			bool isLoopOver 				= false ;
			int LoopCount 					= 0;
			// Rows in the left column: under 9 friends all of them, up to 4; from 9 on, half
			// rounded up. So 7 friends split 4 and 3, 11 split 6 and 5, and 3 stay in one column.
			if(TotalCount < 9)
			{
				LoopCount 					= TotalCount;
				if(TotalCount > 4)
				{
					LoopCount 				= 4;
				}
			}
			else 
			{
				LoopCount 					= TotalCount/2;
				Remainder 					= TotalCount%2;
				LoopCount 					+= Remainder;
			}//TotalCount > 9	
			GameObject FBtxtLevel 			= (GameObject)Instantiate(Resources.Load("FB_Prefeb/txtFB_Level"));
			FBtxtLevel.transform.position 	= new Vector3(-5.9f,3.3f,-7.52f);
			FBtxtLevel.transform.parent		= FBMoveContainer.transform;
			GameObject FBData;
			foreach (fbModule.FacebookFriendsData result in Friends)
			{   
				// Friends come sorted by level descending, and each new level raises RankCount:
				// the first level gets gold, the second silver, the third bronze, so equal levels
				// share a medal. Levels 50, 50, 40, 30 give gold, gold, silver, bronze.
				if(RankLevel != result.level)
				{
					RankLevel				= result.level;
					RankCount++;
					if(RankCount == 1)
					{
						SpriteName 			= "gold-bg";
					}
					else if(RankCount == 2)
					{
						SpriteName 			= "silver-bg";
					}
					else if(RankCount == 3)
					{
						SpriteName 			= "bronze-bg";
					}
				}//RankLevel != result.level
				// When the left column is full, the right column starts at x 3.1 back at the top y
				// 2.2 with its own level header; MoveYPostion keeps where the left column ended.
				if(!isLoopOver && LoopCount == Container)
				{
					isLoopOver 				= true;
					MoveYPostion 			= Yposition;
					Yposition 				= defaultYpostion;
					XPosition 				= 3.1f;
					SpriteChg 				= 0;
					FBtxtLevel 				= (GameObject)Instantiate(Resources.Load("FB_Prefeb/txtFB_Level"));
					FBtxtLevel.transform.position = new Vector3(0.3f,3.25f,-7.52f);
					FBtxtLevel.transform.parent		= FBMoveContainer.transform;
				}
				// Past the third rank, rows alternate list-2 and list-1 within each column.
				if(SpriteChg == 0)
				{
					SpriteChg 				= 1;
					if(RankCount > 3)
					{
						SpriteName 			= "list-2";
					}
				}//SpriteChg == 0
				else 
				{
					SpriteChg 				= 0;
					if(RankCount > 3)
					{
						SpriteName 			= "list-1";
					}
				}//SpriteChg == 0
				
				FBData 						= (GameObject)Instantiate(Resources.Load("FB_Prefeb/FB_All_FR_Container"));
				FBData.name 				= "FB_SendContainer_"+Container;
				FBData.transform.parent 	= FBMoveContainer.transform;
				FBData.transform.position 	= new Vector3(XPosition,Yposition,-7.5f);
				FBData.GetComponent<tk2dSprite>().spriteId = FBData.GetComponent<tk2dSprite>().GetSpriteIdByName(SpriteName);
				String FriendName 			= string.Empty;
				// The player's own row shows You when fbModule.me isn't 0; other rows show the
				// first word of the friend's name.
				if(result.id.Contains(fbModule.me )  && !fbModule.me.Equals("0"))
				{
					FriendName 				= "You";
				}
				else 
				{
					FriendName 				= result.name.Split(' ')[0];
				}
				
				// A word over 8 characters keeps 9 of them plus two dots, so Abcdefghijk shows as
				// Abcdefghi followed by the dots.
				if(FriendName.Length > 8)
				{
					FriendName 				= FriendName.Substring(0,9)+"..";						
				}//FriendName.Length > 8		
				txt_temp				 	= FBData.transform.FindChild("txtFB_FR_Name").GetComponent<tk2dTextMesh>();
				txt_temp.text 				= FriendName;
				txt_temp.Commit();
				txt_temp			 		= FBData.transform.FindChild("txtFB_FR_Level").GetComponent<tk2dTextMesh>();
				txt_temp.text 				= result.level.ToString();
				txt_temp.Commit();
				txt_temp			= null;
				FriendName 					= string.Empty;
				
				FBData.transform.FindChild("FB_FR_Img").gameObject.SetActive (false);
				if(result.isImageLoaded)
				{
					FBData.transform.FindChild("FB_FR_Img").gameObject.SetActive (true);
					FBData.transform.FindChild("FB_FR_Img").renderer.material.mainTexture = result.photoTexture;
				}//result.isImageLoaded
				
				int SendEnergy 				= 3;
				// EnergyState 1 marks a friend who can be sent energy, and 3 one who cannot or has
				// already been sent it. The player's own row is always 3, and its energy button is
				// hidden.
				if(result.canSendLife && result.id != fbModule.me )
				{
					SendEnergy 				= 1;
				}
				else 
				{
					SendEnergy 				= 3; 
					Destroy(FBData.GetComponent("BoxCollider"));
					FBData.transform.FindChild("FB_Btn_Energy").GetComponent<tk2dSprite>().spriteId 
					= FBData.transform.FindChild("FB_Btn_Energy").GetComponent<tk2dSprite>().GetSpriteIdByName("energy-sent");
					if(result.id.Equals(fbModule.me))
					{
						GameObject energyButton 	= FBData.transform.FindChild("FB_Btn_Energy").gameObject;
						energyButton.renderer.enabled  = false;
						energyButton		= null;
					}
				}//else
				listFriendData.Add(new FriendsData(Container,SendEnergy,result.id,result.name));	
				Yposition 					-= diffYPosition;
				Container++;
			}//foreach
			FBtxtLevel 						= null;
			FBMoveContainer.AddComponent<scroller_FB>();
			FBMoveContainer.GetComponent<scroller_FB>().allow_scroll = false;
			ShowFBLog(txtFBTitle+" Result count "+Friends.Count());
			// More than three friends enable scrolling, limited 1.7 below the lower column end.
			// For 11 friends the left column ends at -8.0 and the right at -6.3, so setPos1 gets
			// -9.7; with no second column MoveYPostion stays 0 and the single column's end is
			// used.
			if(Friends.Count() > 3)
			{
				FBMoveContainer.GetComponent<scroller_FB>().allow_scroll = true;
				if(MoveYPostion < Yposition)
				{
					ShowFBLog("MoveYPostion is called");
					MoveYPostion 			-= 1.7f;
					FBMoveContainer.GetComponent<scroller_FB>().setPos1(MoveYPostion);
				}
				else 
				{
					ShowFBLog("Yposition is called");
					Yposition 				-= 1.7f;
					FBMoveContainer.GetComponent<scroller_FB>().setPos1(Yposition);
				}
			}//Friends.Count() > 3
			SpriteName						= null;
			FBData 							= null;
			FBDetails.transform.FindChild("FB_Layout_Devider").gameObject.SetActiveRecursively(true);
			FBMoveContainer.SetActiveRecursively(true);			
		}//Friends.Count() > 0
		else
		{
			// No matching friends: the invite message is shown and the divider hidden.
			FBDetails.transform.FindChild("txtFB_NoMsg").gameObject.SetActive (true);
			txt_temp 				= FBDetails.transform.FindChild("txtFB_NoMsg").GetComponent<tk2dTextMesh>();
			txt_temp.text 			= "Invite Your Friends To Play & Compete In Zombie Ragdoll!";
			txt_temp.Commit();
			txt_temp 				= null;		
			FBDetails.transform.FindChild("FB_Layout_Devider").gameObject.SetActive(false);
		}//else Friends.Count() > 0
		// Either way the loading view goes, and the action buttons and taps are enabled again.
		Destroy(FBLoading);
		FBLoading					= null;
		isLoadingOver 				= true;
		isCloseTap 					= false;		
	}//Display_FBContainer
	
	/// <summary>
	/// One row in a friends list. Index is the row's container number. EnergyState is a state code:
	/// 1 means energy can be sent, 3 means it cannot or has been sent, and the brag list uses 0.
	/// </summary>
	public class FriendsData
	{
		public int EnergyState;
		public int Index;
		public string friendUid;
		public string friendName;
		public bool isAppinstalled;
		/// <summary>
		/// Arguments come as row index, energy state, id, display name; Facebook_Brag_Friend passes
		/// the friend's name as the id.
		/// </summary>
		public FriendsData(int index,int energyState, string uid,string fname)
		{
			Index 			= index;
			EnergyState 	= energyState;
			friendUid 		= uid;
			friendName 		= fname;
		}//FriendsData()
	}//FriendsData
}//h_FBLoadData
