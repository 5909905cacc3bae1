/*
 * Drives the menu's horizontal strip of lab pages. Update reads the first touch: a release after a
 * move of more than 20 pixels is a swipe, and anything else is a tap resolved by a raycast. Swipes
 * go to swipe_func, which treats the min_drag/max_drag pair as a state naming the page in view and
 * tweens this object's x to the neighbouring page. While the static menu_flag is set, the next
 * Update calls setActive, which redraws lab locks and pipes from PlayerPrefs, clears Facebook
 * dialogs and calls setlimit. Facebook friend markers are built when a friendsData graph event
 * answers the request made by FB_Update_Lab.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System;


/// <summary>
/// Controls the finger swipe functionality on menu screen to move from home screen to lab screens
/// Also checks for touch events on bottom bar and lab screen
/// </summary>
public class s_menu_scroll : MonoBehaviour {

	//For Swip Start
	void Start () {
		// Setting menu_flag here makes the first Update rebuild the menu through setActive.
		pop_up_Flag                         = false;
		s_goal.goal_active                  = false;	
		menu_flag                           = true;
	}
	//For Swip End
	
	public static int do_click              = 0;	
	/// <summary>
	/// max_drag and min_drag together encode the current page, and swipe_func matches the exact
	/// pair, so a new pair must be added both there and in setlimit; for example (-7.1, 0) is the
	/// page shown at x -0.32.
	/// </summary>
	float max_drag;
	private float min_drag                  = -7.1f;                //for lab 2
	/// <summary>
	/// -1 when the finger moved left, 1 when it moved right; it keeps its value between swipes.
	/// </summary>
	private float swipeDirection            = -1f;
	//For Swipe Start menu screen
	private bool doSwipe = false;	
	Vector2 startPos;
	Vector2 endPos; 
	//For Swip End
	Vector3 startpos2;
	Vector3 endPos2 ;
	float startTime, endTime;
	/// <summary>
	/// Names the action to run when friend data arrives; empty means nothing is pending.
	/// </summary>
	private string sendMsgLabLock           = string.Empty;  //For sending the message based on If check in update()
	/// <summary>
	/// Reset the main menu to its original form when quit a lab screen
	/// </summary>
	public static bool menu_flag            = false;
	/// <summary>
	/// While true, touches are not treated as swipes or taps and the back key does not quit.
	/// </summary>
	public static bool pop_up_Flag          = false;
	void setActive()
	{		
		menu_flag = false;
		//Set the play mode as normal
		scr_MC_Play.game_mode = 0;
		this.transform.parent.SendMessage("count_star");
		Camera.main.audio.volume = 1;
		GameObject.Find("menu").transform.FindChild("buttons").localPosition = new Vector3(-0.681f,0.62f,0f);
				
		GameObject pipe;
		// Episode 1 has no lock check and always gets its unlocked image.
		GameObject go = GameObject.Find("episod_1");
		go.renderer.material.mainTexture = Resources.Load("gameplay_material/Labs/Lab Images/episod-1-1") as Texture2D;
		go=null; 
		// For episodes 2 to 7, a PlayerPrefs status of 1 means unlocked: the -1 image, no lock,
		// the star button, and the pipe leading into it (pipe_{i-1}) shown; any other value gives
		// the -0 image, the lock and a hidden pipe.
		for (int i = 2; i <= 7; i++) 
		{					
			go = GameObject.Find("episod_" + i);
			if (PlayerPrefs.GetInt("episod_" + i + "_status") == 1)
			{
				// Any exception from this texture assignment is discarded and the loop goes on to
				// the lock and star children.
				try {
					go.renderer.material.mainTexture = Resources.Load("gameplay_material/Labs/Lab Images/episod-" + i + "-1") as Texture2D;
				} catch {}
				go.transform.FindChild("lock_image").gameObject.SetActive(false);
				go.transform.FindChild("btn_star_" + i).gameObject.SetActive(true);
				pipe = GameObject.Find("pipe_" + (i - 1));				
				if(pipe!=null)
				{
					Vector3 euler=pipe.transform.localEulerAngles;
					// Pipes with a y rotation of 0 only have their children shown; otherwise each
					// child is also set to local z 0.1.
					if(euler.y==0)
					{
						foreach (Transform child in pipe.transform) 
						{
							child.gameObject.SetActive(true);
						}
					}
					else
					{
						foreach (Transform child in pipe.transform) 
						{
							child.gameObject.SetActive(true);
							child.localPosition=new Vector3(child.localPosition.x,child.localPosition.y,0.1f);
						}
					}
				}
				pipe=null;
			}							
			else{
				try{
					go.renderer.material.mainTexture = Resources.Load("gameplay_material/Labs/Lab Images/episod-" + i +"-0") as Texture2D;
				}catch{}
					go.transform.FindChild("lock_image").gameObject.SetActive(true);
					go.transform.FindChild("btn_star_" + i).gameObject.SetActive(false);
					pipe = GameObject.Find("pipe_" + (i - 1));
					if(pipe!=null)
					{
                            foreach (Transform child in pipe.transform)
                            {
                                child.gameObject.SetActive(false);
                            }
					}
					pipe=null;
			}
					go = null;
		}	
		
		 // Episode 8 always shows the coming-soon image and its pipe_7 is always hidden.
		 go = GameObject.Find("episod_8");
                go.renderer.material.mainTexture = Resources.Load("gameplay_material/Labs/Lab Images/coming-soon") as Texture2D;
                pipe = GameObject.Find("pipe_7");
                if (pipe != null)
                {
                    foreach (Transform child in pipe.transform)
                    {
                        child.gameObject.SetActive(false);
                    }
                }
                pipe = null;
                go=null;
		
		pop_up_Flag = false;
		do_click = 0;

        this.Destory_FBDialog_Child(); // To destory the FB dialog before update from DB.

		//Counters updated
		Camera.main.SendMessage("update_Data");

		// Removes the loading screen if one is still present.
		if(GameObject.Find("loadScreen")!=null)
			UnityEngine.Object.Destroy(GameObject.Find("loadScreen"));
		
		
		// Runs last so the page state matches the active episode after the rebuild.
		setlimit();
	}
	
	/// <summary>
	/// Subscribed only while enabled, paired with the removal in OnDisable.
	/// </summary>
	void OnEnable()
	{
		fbModule.graphRequestEvent +=  new Action<bool, string>(graphRequestEvent);
	}
	
	void OnDisable()
	{
		// A new delegate for the same instance and method still removes the one added in OnEnable,
		// since delegates compare by target and method.
		fbModule.graphRequestEvent -=  new Action<bool, string>(graphRequestEvent);
	}
	
	private void graphRequestEvent(bool isStatus, string msg) {
		// Acts only on a successful friendsData result with an action pending, and clears the
		// pending action afterwards so it runs once per request.
		if(isStatus && msg == "friendsData" && sendMsgLabLock.Length > 0) {
			if(sendMsgLabLock.Contains("FB_Update_Record_Lab"))	FB_Update_Record_Lab();
			sendMsgLabLock = string.Empty;	
		}		
	}

	private void FB_Update_Lab () {
		// Needs both internet and a logged-in user; the pending name is stored before the request
		// so graphRequestEvent knows what to run when the data returns.
		if (s_mainCamera.isInternetAvailable() && fbModule.userLoggedIn()) {
			sendMsgLabLock = "FB_Update_Record_Lab";
			Camera.main.SendMessage("getFriendsData");				
		}
	}

	/// <summary>
	/// To destory the all FB_dialogs child before update it with new value.
	/// </summary>
	private void Destory_FBDialog_Child()
	{
		GameObject go;
        for (int i = 2; i <= 7; i++)
        {
            go = gameObject.transform.FindChild("episod_" + i).FindChild("FB_Dialog").gameObject;			
			foreach (Transform child in go.transform) 
			{
				UnityEngine.Object.Destroy(child.gameObject);
			}
		}
		go = null;
	}
	
	/// <summary>
	/// To update the Dialog in lab screens with FB friends count and level
	/// </summary>
	private void FB_Update_Record_Lab () {
			// Clears old dialogs first, then places one new dialog per locked episode that has
			// friends in its level band.
			Destory_FBDialog_Child();	
                GameObject go,friendDialog;
				
				// Friends whose level is above the player's lastLevel are found here and their
				// level is lowered to lastLevel, which changes the shared fbModule.data entries.
				IOrderedEnumerable<fbModule.FacebookFriendsData> friendInSameLevel = fbModule.data
					.Where(p => p.level > s_mainCamera.lastLevel)
					.OrderByDescending(p => p.level);

				if(friendInSameLevel.Count() > 0) {
					foreach(fbModule.FacebookFriendsData fd in friendInSameLevel) {
						fd.level = s_mainCamera.lastLevel;
					}
				}

				for (int i = 2; i <= 7; i++)
				{
					go = gameObject.transform.FindChild("episod_" + i).FindChild("FB_Dialog").gameObject;

						// Dialogs appear only on locked episodes (status 0) and only when
						// fbModule.me is not "0".
						if (PlayerPrefs.GetInt("episod_" + i + "_status") == 0 && fbModule.me != "0")
						{
								// Episode i covers levels 20i-19 through 20i; for example, i = 3
								// gives levels 41 to 60. The player's own entry is excluded.
								int level_end = 20 * i;
								int level_start = level_end - 19;
							    IEnumerable<fbModule.FacebookFriendsData> friends = fbModule.data.Where(p => p.level >= level_start && p.level <= level_end && p.id != fbModule.me);
								int friendCount = friends.Count();
								// A single friend gets the FB_Lab_Friend prefab with photo and
								// level; more than one gets FB_Lab_FriendCount with the count.
								// Only the FBLabDialog_ name matches the tap test in Update.
								if (friendCount > 0) {
								if(friendCount == 1) {
										friendDialog = (GameObject)Instantiate(Resources.Load("FB_Prefeb/FB_Lab_Friend"));
										friendDialog.name = "FBLabDialogF_" + i;
										friendDialog.transform.position = go.transform.position;
										// Setting the parent after the position keeps the dialog
										// at the holder's world position.
										friendDialog.transform.parent = go.transform;
									
									// friendCount is 1 here, so this loop fills the dialog from
									// exactly one friend.
									foreach(fbModule.FacebookFriendsData f in friends) {
										if(f.isImageLoaded) {
											friendDialog.transform.FindChild("FB_FR_Img").gameObject.SetActive(true);
											friendDialog.transform.FindChild("FB_FR_Img").renderer.material.mainTexture = f.photoTexture;
										}
										friendDialog.transform.FindChild("txt_FB_Level").GetComponent<tk2dTextMesh>().text = f.level.ToString();
										// Commit applies the changed text to the text mesh.
										friendDialog.transform.FindChild("txt_FB_Level").GetComponent<tk2dTextMesh>().Commit();
									}
								}
								else {
									friendDialog = (GameObject)Instantiate(Resources.Load("FB_Prefeb/FB_Lab_FriendCount"));
									friendDialog.name = "FBLabDialog_" + i;
									friendDialog.transform.position = go.transform.position;
									friendDialog.transform.parent = go.transform;
									friendDialog.transform.FindChild("txt_FB_FR_List").GetComponent<tk2dTextMesh>().text = friendCount.ToString();
									friendDialog.transform.FindChild("txt_FB_FR_List").GetComponent<tk2dTextMesh>().Commit();
								}
							}
						}
                        go = null;
				}
	}


    /// <summary>
    /// Sets only the page state, not the position: the active_episod value (default 1) maps ≤2 to
    /// (-7.1,0), 3 to (-13.3,0), 4 to (-13.3,-7.1), 5 to (-19.3,-13.3) and &gt;5 to (-28,-19.3).
    /// </summary>
    void setlimit()
    {
        int lab = PlayerPrefs.GetInt("active_episod", 1);
        if (lab <= 2)
        {
            min_drag = -7.1f;
            max_drag = 0f;
        }
        else if (lab == 3)
        {
            min_drag = -13.3f;
            max_drag = 0f;
        }
        else if (lab == 4)
        {
            min_drag = -13.3f;
            max_drag = -7.1f;
        }
        else if (lab == 5)
        {
            min_drag = -19.3f;
            max_drag = -13.3f;
        }
        else if (lab > 5)
        {
            min_drag = -28f;
            max_drag = -19.3f;
        }
    }
	void Update () 
	{
		if(menu_flag) setActive();
		
		//For Swip Start
		if ( Input.touchCount > 0)
		{              
			// Only the first touch is considered.
			Touch touch = Input.GetTouch(0);
		
 			// A goal or popup blocks swipes and taps, but the energy popup check below still runs.
 			if(!s_goal.goal_active && !pop_up_Flag)
			{
				if(touch.phase == TouchPhase.Began)
				{
					startPos = touch.position;
				}
				else if(touch.phase == TouchPhase.Moved)
				{
					endPos = touch.position;
					doSwipe = true;
				}
				else if (touch.phase == TouchPhase.Ended || touch.phase == TouchPhase.Canceled)
				{
					//	net horizontal movement of the touch
					float xDiff = startPos.x - endPos.x;
					
					// For example, a start x of 300 and an end x of 250 give xDiff 50, which is
					// over 20, so the swipe direction is -1.
					if (doSwipe && Mathf.Abs(xDiff) > 20){ //if we are swiping
						//	if the value is less than 0, means we are swipping to the left else to the right
						swipeDirection = xDiff > 0 ? -1 : 1;
						swipe_func(swipeDirection);						
					}					
					else{
						// Tap path: a ray cast from the touch point selects the object hit.
						Ray ray = Camera.main.ScreenPointToRay (touch.position);
						RaycastHit hit;
						if (Physics.Raycast (ray, out hit)) {
							if (Physics.Raycast (ray, out hit)) {
								// A tap on a friend-count dialog plays the click sound if sound is
								// on, punches the dialog, then asks the menu to list that lab's
								// friends, or opens a connection-error popup when offline.
								if ((hit.transform.name.Contains("FBLabDialog_")) && do_click == 0) {
									do_click = 1;
									if(s_SettingScreen.sound_status == 1)
										Camera.main.audio.Play();
									iTween.PunchScale(hit.transform.gameObject, new Hashtable(){{"x",0.8f},{"y",-0.8f},{"easeType","linear"},{"time",1.0f}});

                                    if (s_mainCamera.isInternetAvailable())
                                    {
                                        GameObject.Find("menu").SendMessage("Facebook_LabList", hit.transform.name);
                                    }
                                    else
                                    {
                                        GameObject new_pop_up = (GameObject)Instantiate(Resources.Load("prefab/alertPopup"));
                                        new_pop_up.AddComponent<s_connectionError>();
                                        ShopDetails_Weapon.last_Screen = string.Empty;
                                        ShopDetails_Weapon.purchaseFailed = false;
                                        s_touch_handler.openPopupTime = .7f;
                                        Camera.main.SendMessage("OpenPopUps", new_pop_up);
                                        new_pop_up = null;
                                    }
								} else if(hit.transform.tag == "GUI_Button" && do_click == 0) {
                                    do_click = 1;
                                    Camera.main.SendMessage("Btn_Clicked", hit.transform.gameObject);
                                }
							}
						}
					}

					// On every release, swipe or tap, any popup held by the parent's s_menu is
					// destroyed.
					if (this.transform.parent.GetComponent<s_menu>().pop_up != null) {
						UnityEngine.Object.Destroy(this.transform.parent.GetComponent<s_menu>().pop_up.gameObject);
					}
					doSwipe = false;
				}
			}
			
			// To check if any popups are open, if yes then destroy it.
			if(GameObject.Find("main_screen") != null && s_mainCamera.energy == 0 && GameObject.Find("main_screen").GetComponent<s_menu>().pop_up != null) {
                // With zero energy, any touch frame stores 2 under 0_energy_pop_up and destroys
                // the main screen's popup.
                PlayerPrefs.SetInt("0_energy_pop_up", 2);
					UnityEngine.Object.Destroy(GameObject.Find("main_screen").GetComponent<s_menu>().pop_up.gameObject);
			}
			
		}
		//For Swip End
		
		 if (Input.GetKeyUp (KeyCode.Escape)) {
		 	// Quits only when no tap is being handled, no popup is open and s_touch_handler allows
		 	// back presses.
		 	if(do_click == 0 && !s_menu_scroll.pop_up_Flag && s_touch_handler.allow_backPress)
		 	{
                Application.Quit();
		 	}
        }
		

	}



    /// <summary>
    /// Runs only when a move occurred and CB_show is 0. Each branch matches the exact page pair and
    /// direction, tweens x to the next page and stores that page's pair. The pages are x -0.32,
    /// -7.1, -13.3, -19.3, -25.5 and -34.5. For example, on (-13.3,0) a left swipe moves to -13.3
    /// and sets (-13.3,-7.1). The exact float compares work because the fields only ever hold these
    /// literals.
    /// </summary>
    private void swipe_func(float swipe_Direction)
    {
        string tweenEasyType = "easeOutBack";
        float tweenTime = 0.5f;
        if (doSwipe && ChartboostAndroidEventListener.CB_show == 0)
        {
			if (min_drag == -7.1f && max_drag == 0f && swipe_Direction  == -1 )
						{
							iTween.MoveTo(this.gameObject, iTween.Hash("x", -7.1f, "time", tweenTime, "easeType", tweenEasyType));
							min_drag = -13.3f;
							max_drag = 0f;
						}
						else if (min_drag == -13.3f && max_drag == 0f && swipe_Direction  == 1 )
						{
							iTween.MoveTo(this.gameObject, iTween.Hash("x", -0.32f, "time", tweenTime, "easeType", tweenEasyType));
							min_drag = -7.1f;
							max_drag = 0f;
						}
						else if (min_drag == -13.3f && max_drag == 0f &&  swipe_Direction  == -1)
						{
							iTween.MoveTo(this.gameObject, iTween.Hash("x", -13.3f, "time", tweenTime, "easeType", tweenEasyType));
							min_drag = -13.3f;
							max_drag = -7.1f;
						}
						else if (min_drag == -13.3f && max_drag == -7.1f && swipe_Direction  == 1 )
						{
							iTween.MoveTo(this.gameObject, iTween.Hash("x", -7.1f, "time", tweenTime, "easeType", tweenEasyType));
							min_drag = -13.3f;
							max_drag = 0f;
						}
						else if (min_drag == -13.3f && max_drag == -7.1f &&  swipe_Direction  == -1)
						{
							iTween.MoveTo(this.gameObject, iTween.Hash("x", -19.3f, "time", tweenTime, "easeType", tweenEasyType));
							min_drag = -19.3f;
							max_drag = -13.3f;
						} 
						else if (min_drag == -19.3f && max_drag == -13.3f && swipe_Direction  == -1 )
						{
							// Moving from the -19.3 page to the -25.5 page advances the scrollLab
							// goal.
							checkScorllGoal();
							iTween.MoveTo(this.gameObject, iTween.Hash("x", -25.5f, "time", tweenTime, "easeType", tweenEasyType));
							min_drag = -28f;
							max_drag = -19.3f;
						}
						else if (min_drag == -28f && max_drag == -19.3f && swipe_Direction  == 1 )
						{
							iTween.MoveTo(this.gameObject, iTween.Hash("x", -19.3f, "time", tweenTime, "easeType", tweenEasyType));
							min_drag = -19.3f;
							max_drag = -13.3f;
						}
						else if (min_drag == -19.3f && max_drag == -13.3f &&  swipe_Direction  == 1)
						{
							iTween.MoveTo(this.gameObject, iTween.Hash("x", -13.3f, "time", tweenTime, "easeType", tweenEasyType));
							min_drag = -13.3f;
							max_drag = -7.1f;
						}
						else if (min_drag == -28f && max_drag == -19.3f && swipe_Direction  == -1 )
						{
							iTween.MoveTo(this.gameObject, iTween.Hash("x", -34.5f, "time", tweenTime, "easeType", tweenEasyType));
							min_drag = -34.5f;
							max_drag = -28f;
						}
						else if (min_drag == -34.5f && max_drag == -28f &&  swipe_Direction  == 1)
						{
							iTween.MoveTo(this.gameObject, iTween.Hash("x", -25.5f, "time", tweenTime, "easeType", tweenEasyType));
							min_drag = -28f;
							max_drag = -19.3f;
						}
		
			else if(swipeDirection == 1)
			{
				if(this.transform.position.x < -15f){
					iTween.MoveTo(this.gameObject, iTween.Hash("x", -13.3f, "time", 0.5f));
					min_drag = -13.3f;
					max_drag = -7.1f;
				}
			}
		}
    }

    /// <summary>
    /// Completes at most one goal: the first unfinished scrollLab goal with status 0 and a value
    /// under its limit gets currentValue 1, and the camera is sent its list index through
    /// goal_Complete.
    /// </summary>
    private void checkScorllGoal()
    {
        if (s_mainCamera.mlist_notCompletedGoals != null)
        {
            foreach (goals data in s_mainCamera.mlist_notCompletedGoals)
            {
                if (data.shortName == "scrollLab" && data.status == 0 && data.currentValue < data.limit)
                {
                    data.currentValue = 1;
                    s_mainCamera.mlist_notCompletedGoals.IndexOf(data);
                    Camera.main.SendMessage("goal_Complete", s_mainCamera.mlist_notCompletedGoals.IndexOf(data));
                    break;
                }
            }

        }
    }
}
