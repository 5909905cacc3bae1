/*
 * Runs a settings popup. On Start it shifts platform-specific buttons, loads play totals from the
 * SQLite levelInfo table and PlayerPrefs into the stats labels, and restores the music slider and
 * the sound, blood, brag and login switches from PlayerPrefs and static flags. Update reads only
 * the first touch each frame. A touch that begins on sliderBtn starts a drag that moves the slider
 * and sets the menu's music volume, and a touch that ends raycasts for a button and flips that
 * setting in PlayerPrefs. The allow_click flag gates most buttons and the Escape key, and onClose
 * saves the volume and slider position before handing control back through Camera.main messages.
 */
using UnityEngine;
using System;
using System.Collections;
using Mono.Data.Sqlite;
using System.Data;

public class s_SettingScreen : MonoBehaviour {

	/// <summary>
	/// World-space touch points of the slider drag. oldposition is only set when a drag begins,
	/// while newposition follows each Moved touch and decides the volume.
	/// </summary>
	Vector3 oldposition;
	Vector3 newposition;
	/// <summary>
	/// Last x the volume was computed from during a drag. Start takes it from the slider's world
	/// position, setSoundSlider replaces it with a local position, and each touch end resets it to
	/// the stored slider position.
	/// </summary>
	Vector3 startPosition;
	/// <summary>
	/// True from a touch that began on sliderBtn until the first touch ends or is cancelled; Moved
	/// touches only act on the slider while it holds.
	/// </summary>
	bool musicBtnDrag;
	
	GameObject musicBtn;
	GameObject SoundBtn;
	GameObject musicSlider;
	GameObject sliderContainer;
	GameObject menu;

	/// <summary>
	/// Totals filled by get_Data and written to the labels by editTxt; txtTimePlayed is in seconds.
	/// </summary>
	int txtLevelPlayed;
	int txtStarCollected;
	int txtLevelFailed;
	float txtTimePlayed;
	/// <summary>
	/// Mirror the PlayerPrefs keys setVolume (default 1) and setSliderPosition (default 9.47, the
	/// slider x that Update uses for full volume).
	/// </summary>
	float savedVolume;
	float sliderPosition;
	
	// variable to store sound  status
	public static int sound_status;
	/// <summary>
	/// Set to 0 when a drag reaches the low end of the slider and to 1 for any other drag position.
	/// </summary>
	public static int music_status;
	/// <summary>
	/// Gate for button touches and Escape. Buttons that open or close a popup set it false; it
	/// turns true again only in Start, inside the blood toggle, and in setBool.
	/// </summary>
	private bool allow_click;
	/// <summary>
	/// Slider position whose x is saved to setSliderPosition when a touch ends or the popup closes.
	/// After a drag it holds the slider's local position.
	/// </summary>
	private Vector3 storeSliderPosition;
	private float savedSliderPosition;
	/// <summary>
	/// Scratch reference reused for whichever tk2dTextMesh label is being written, and cleared
	/// after each use.
	/// </summary>
	private tk2dTextMesh status_text;
	private IDbCommand dbcmd;
	private IDataReader reader;
	/// <summary>
	/// Sound switch and music volume as they stood when Start ran; onClose compares them with the
	/// current values so it reports only real changes.
	/// </summary>
	private int soundStatus;
	private float musicStatus;
	
	void Start () {
		// On Android and Windows, the brag, reset and divider items shift sideways, the Facebook
		// and Google buttons move to fixed spots, and the push notification row is hidden.
		if( Application.platform == RuntimePlatform.Android  || 
		   Application.platform == RuntimePlatform.WindowsEditor || 
			Application.platform == RuntimePlatform.WindowsPlayer)
		{
			transform.FindChild("bragToFriends").localPosition = new Vector3(-7.3f,transform.FindChild("bragToFriends").localPosition.y,0);
			transform.FindChild("reset").localPosition = new Vector3(-0.72f,transform.FindChild("reset").localPosition.y,0);
			transform.FindChild("middleLine").localPosition = new Vector3(1,transform.FindChild("middleLine").localPosition.y,-0.5f);
			
			transform.FindChild("btn_fb").localPosition = new Vector3(3.3f,0.3f,-0.5f);
			transform.FindChild("btn_google").localPosition = new Vector3(3.3f,-0.95f,-0.5f);
			
			transform.FindChild("pushNotification").gameObject.SetActive(false);

		}
		allow_click = true;
		musicBtn = GameObject.Find ("sliderBtn");
		sliderContainer = GameObject.Find ("sliderContainer");
		
		// Taken before setSoundSlider can move the slider, so it holds the scene placement unless
		// a saved position replaces it.
		startPosition = sliderContainer.transform.position;
		get_Data ();
		
		menu = GameObject.Find("menu");
		savedVolume = PlayerPrefs.GetFloat("setVolume",1);
		
		// A saved slider x of exactly 0 skips setSoundSlider and leaves the slider where the scene
		// put it. The default of 9.47 matches the full-volume end used in Update.
		sliderPosition = PlayerPrefs.GetFloat("setSliderPosition",9.47f);
		if(sliderPosition != 0)
		{
			setSoundSlider();
		}
		
		savedSliderPosition = PlayerPrefs.GetFloat("setSliderPosition",9.47f);
		// Pairs the saved x with the slider's current y and z, so closing without a drag writes
		// the same x back.
		storeSliderPosition = new Vector3(savedSliderPosition, sliderContainer.transform.position.y, sliderContainer.transform.position.z);
		
		// Both branches set the volume to savedVolume, the saved "setVolume" value (default 1).
		if(savedVolume == 0)
		{
			menu.audio.volume = 0;
		}
		else
		{
			menu.audio.volume = savedVolume;
		}
		musicStatus = menu.audio.volume;
		
		// sound_status is static, so the switch shows whatever was last set by this or another
		// script. A value other than 0 or 1 leaves the switch untouched and soundStatus at 0.
		if(sound_status == 1)
		{
			tk2dSprite sound_sprite = GameObject.Find("sound_icon").GetComponent<tk2dSprite>();
			sound_sprite.spriteId=sound_sprite.GetSpriteIdByName("on-switch");
			status_text = sound_sprite.transform.FindChild("txt_status").GetComponent<tk2dTextMesh>();
			status_text.text =  "ON";
			status_text.Commit();
			status_text = null;
			sound_sprite=null;
			soundStatus = 1;
			
		}
		else if (sound_status == 0)
		{
			 tk2dSprite sound_sprite = GameObject.Find("sound_icon").GetComponent<tk2dSprite>();
			 sound_sprite.spriteId=sound_sprite.GetSpriteIdByName("off-switch");
			 status_text = sound_sprite.gameObject.transform.FindChild("txt_status").GetComponent<tk2dTextMesh>();
			status_text.text =  "OFF";
			status_text.Commit();
			status_text = null;
			sound_sprite=null;
			soundStatus = 0;
		}

		
		// The fb_text label is fetched before the main-screen messages go out. When online it
		// follows the live login state; offline it always shows Log In and FbLoggedIn is cleared.
		status_text =  GameObject.Find("btn_fb").transform.FindChild("fb_text").GetComponent<tk2dTextMesh> ();
		if(scr_MC_Play.game_mode == 0 && GameObject.Find("menu").transform.FindChild("main_screen").gameObject != null)
		{
			GameObject.Find("menu").transform.FindChild("main_screen").SendMessage("UpdateFB_Msg");
			GameObject.Find("menu").transform.FindChild("main_screen/main_design").SendMessage("Destory_FBDialog_Child");
		}
		if (s_mainCamera.isInternetAvailable())
		{
			if(fbModule.userLoggedIn()){
				PlayerPrefs.SetInt("FbLoggedIn",1);
				status_text.text = "Log Out";
				status_text.Commit();
			}else{
				PlayerPrefs.SetInt("FbLoggedIn",0);
				status_text.text = "Log In";
				status_text.Commit();
			}
		}
		else
		{
			PlayerPrefs.SetInt("FbLoggedIn",0);
			status_text.text = "Log In";
			status_text.Commit();
		}
	
		status_text = null;
		
		
		// The Google label depends only on the GoogleSignIn pref, which defaults to 0 (Log In).
		status_text = GameObject.Find("btn_google").transform.FindChild("google_text").GetComponent<tk2dTextMesh> ();
		if (PlayerPrefs.GetInt ("GoogleSignIn", 0) == 0) {
			status_text.text = "Log In";
			status_text.Commit();
		} else {
			status_text.text = "Log Out";
			status_text.Commit();
		}
		status_text = null;
		
		
		
		
		// The blood switch defaults to off, because BloodStatus defaults to 0.
		if(PlayerPrefs.GetInt("BloodStatus",0) == 1)
		{
			tk2dSprite btn_blood = GameObject.Find("btn_blood").GetComponent<tk2dSprite>();
			btn_blood.spriteId=btn_blood.GetSpriteIdByName("on-switch");
			status_text = btn_blood.gameObject.transform.FindChild("txt_status").GetComponent<tk2dTextMesh>();
			status_text.text =  "ON";
			status_text.Commit();
			status_text = null;
			btn_blood=null;
			
			
		}
		else if (PlayerPrefs.GetInt("BloodStatus",0) == 0)
		{
			tk2dSprite btn_blood =  GameObject.Find("btn_blood").GetComponent<tk2dSprite>();
			btn_blood.spriteId=btn_blood.GetSpriteIdByName("off-switch");
			status_text = btn_blood.gameObject.transform.FindChild("txt_status").GetComponent<tk2dTextMesh>();
			status_text.text =  "OFF";
			status_text.Commit();
			status_text = null;
			btn_blood=null;
			
		}		
		
		GameObject btnBrag = GameObject.Find("btn_brag");

		tk2dSprite tkDrag =  btnBrag.GetComponent<tk2dSprite>();
		status_text = tkDrag.transform.FindChild("txt_status").GetComponent<tk2dTextMesh>();		
		 // The brag switch defaults to on, because bragEnabledFB defaults to 1.
		 if(PlayerPrefs.GetInt("bragEnabledFB",1) == 1)
		{
			tkDrag.spriteId=tkDrag.GetSpriteIdByName("on-switch");
			status_text.text =  "ON";
			status_text.Commit();			
		}
		else
		{
			tkDrag.spriteId=tkDrag.GetSpriteIdByName("off-switch");
			status_text.text =  "OFF";
			status_text.Commit();						
		}
		
		status_text = null;
		tkDrag = null;
		 btnBrag = null;
		
		StartCoroutine (setvar ());
	}
	
		
	/// <summary>
	/// Waits half a second, then in game_mode 1 sets scr_CannonMove.allowCannonMove to 0.
	/// </summary>
	IEnumerator setvar()
	{
		yield return new WaitForSeconds(.5f);
		if(scr_MC_Play.game_mode == 1)
		{
			scr_CannonMove.allowCannonMove = 0;			
		}
	}
	
	/// <summary>
	/// Sums status, totalRetry, levelTime and totalStar over levelInfo rows that have at least one
	/// star. The aggregate gives a single row; SQL SUM over no rows is NULL, so before any level
	/// earns a star the NULL check zeroes all three shown totals.
	/// </summary>
	void get_Data(){
		dbcmd = s_mainCamera.dbcon.CreateCommand();
		string sqlQuery = "SELECT SUM(status),SUM(totalRetry),SUM(levelTime),SUM(totalStar) FROM levelInfo where totalStar > 0";
		dbcmd.CommandText = sqlQuery;
		reader = dbcmd.ExecuteReader();
		int nullFound = 0;

		while(reader.Read())
		{
			// The first NULL column stops the scan; one NULL is enough to zero every total.
			for (int i = 0; i <= reader.FieldCount - 1; i++) {
				if (reader.IsDBNull(i)) {
					nullFound = 1;
					break;
				}
			}
			
			if(nullFound == 1)
			{
				txtLevelPlayed = 0;
				txtTimePlayed = 0;
				txtStarCollected = 0;
			}
			else
			{
				// Columns 0, 2 and 3 fill the counters; column 1 only takes part in the NULL
				// check.
				txtLevelPlayed = reader.GetInt32(0);
				txtTimePlayed = reader.GetFloat(2);
				txtStarCollected =reader.GetInt32(3);
			}
		}
		// The reader is closed and the command disposed, but the shared s_mainCamera.dbcon
		// connection stays open.
		reader.Close();
		reader = null;
		sqlQuery = null;
		dbcmd.Dispose();
		dbcmd = null;
		
		// Runs last so the labels show the values just read.
		editTxt ();

	}
	
	void editTxt()
	{
		// Each label is found by its child path under this popup. Zombie kills come from the
		// TotalKilledZombie pref instead of the database.
		tk2dTextMesh txtlevelPlayed =  transform.FindChild("LevelPlayed").FindChild("txtLevelPlayed").GetComponent<tk2dTextMesh>();
		txtlevelPlayed.text = txtLevelPlayed.ToString();
		txtlevelPlayed.Commit();
		txtlevelPlayed=null;
		
		tk2dTextMesh Starcollected =  transform.FindChild("StarCollected").FindChild("txtStarCollected").GetComponent<tk2dTextMesh>();
		Starcollected.text = txtStarCollected.ToString();
		Starcollected.Commit();
		Starcollected=null;

		// Fractions of a second are dropped: 3725.6 s shows as 01:02:05.
		tk2dTextMesh txtTimePlayed2 = transform.FindChild("TimePlayed").FindChild("txtTimePlayed").GetComponent<tk2dTextMesh>();
		// The whole hours are shown, so totals of a day or more keep their days: 90000 s shows as
		// 25:00:00.
		txtTimePlayed2.text = string.Format("{0:D2}:{1:D2}:{2:D2}", (int)TimeSpan.FromSeconds(txtTimePlayed).TotalHours, TimeSpan.FromSeconds(txtTimePlayed).Minutes,TimeSpan.FromSeconds(txtTimePlayed).Seconds);
		txtTimePlayed2.Commit();
		txtTimePlayed2=null;
		
		tk2dTextMesh txtZombiesKilled = transform.FindChild("zombies_killed").FindChild("txtzombiesKilled").GetComponent<tk2dTextMesh>();
		txtZombiesKilled.text = PlayerPrefs.GetInt("TotalKilledZombie",0).ToString();
		txtZombiesKilled.Commit();
		txtZombiesKilled=null;
		
	}
	
	void Update () {
		if(Input.touchCount > 0)
		{
			// Only the first touch is read, so a second finger cannot drag the slider or press
			// buttons.
			Touch touch = Input.GetTouch(0);
			// A Began touch that hits sliderBtn within 10 units starts the drag, with both points
			// set to the touch's world position.
			if (touch.phase == TouchPhase.Began) {
				Ray ray = Camera.main.ScreenPointToRay(touch.position);
				RaycastHit hit;
				//Check if the ray intersects with any Collider, and if it does, output the name off the GameObject it intersects with and the point that it intersects at.
				if (Physics.Raycast(ray, out hit, 10.0F))
				{
					if(hit.transform.name == "sliderBtn")
					{
						musicBtnDrag = true;	
						oldposition = Camera.main.ScreenToWorldPoint(new Vector3(touch.position.x,touch.position.y,0));
						newposition = Camera.main.ScreenToWorldPoint(new Vector3(touch.position.x,touch.position.y,0));
					}
				}
			} else if(touch.phase == TouchPhase.Moved) {
				if(musicBtnDrag)
				{
						newposition = Camera.main.ScreenToWorldPoint(new Vector3(touch.position.x,touch.position.y,0));
						
					// At x of -3.8 or lower the music mutes and the slider snaps to local x 5.87;
					// at -0.3 or higher the volume is 1 and the slider snaps to 9.47. In between,
					// the slider follows the finger 2.3 units to its right and the volume is (x +
					// 4) / 3, so x = -2.5 gives 0.5.
					if(newposition.x <= -3.8f) {
						menu.audio.volume = 0;
						music_status = 0;
						sliderContainer.transform.localPosition = new Vector3(5.87f,sliderContainer.transform.localPosition.y,sliderContainer.transform.localPosition.z);
						storeSliderPosition = sliderContainer.transform.localPosition;
					} else if(newposition.x >= -0.3f) {
						menu.audio.volume = 1;
						music_status = 1;
						sliderContainer.transform.localPosition = new Vector3(9.47f,sliderContainer.transform.localPosition.y,sliderContainer.transform.localPosition.z);
						storeSliderPosition = sliderContainer.transform.localPosition;
					} else {
						music_status = 1;
				
						sliderContainer.transform.position = new Vector3(newposition.x+2.3f,sliderContainer.transform.position.y,sliderContainer.transform.position.z);
						storeSliderPosition = sliderContainer.transform.localPosition;
						// The volume only changes when x differs from the last point used, which
						// then becomes startPosition.
						if(startPosition.x < newposition.x) {
							startPosition = newposition;
							menu.audio.volume = (newposition.x + 4f)/3;
						} else if (startPosition.x > newposition.x)  {
							startPosition = newposition;
							menu.audio.volume = (newposition.x + 4f)/3;
						}
					}			
						
						// Any drag step zeroes the volumeOnPause and PositionOnPause prefs.
						PlayerPrefs.SetFloat("volumeOnPause",0);
						PlayerPrefs.SetFloat("PositionOnPause",0);
				}
			} else if(touch.phase == TouchPhase.Ended || touch.phase == TouchPhase.Canceled) {
				// An Ended or Cancelled touch ends the drag and saves the volume and slider x even
				// if no drag was running. startPosition then restarts from the stored slider
				// position.
				musicBtnDrag= false;
				
				PlayerPrefs.SetFloat("setVolume",menu.audio.volume);
				PlayerPrefs.SetFloat("setSliderPosition",storeSliderPosition.x);
				startPosition = new Vector3(storeSliderPosition.x,storeSliderPosition.y,storeSliderPosition.z);
			
				Ray ray = Camera.main.ScreenPointToRay(touch.position);
				RaycastHit hit;
				//Check if the ray intersects with any Collider, and if it does, output the name off the GameObject it intersects with and the point that it intersects at.
				if (Physics.Raycast(ray, out hit, 10.0F))
				{
					// Reset and Close both leave allow_click false, so further buttons and Escape
					// stay blocked until it is set true again.
					if (hit.transform.gameObject.name=="resetBtn" && allow_click) {
						allow_click = false;
						StartCoroutine(reset_data(hit.transform.gameObject));
					} else if (hit.transform.gameObject.name=="CloseBtn" && allow_click) {
						allow_click = false;
						iTween.PunchScale(hit.transform.gameObject, iTween.Hash("x", .8f, "y", -.8f, "easeType", "linear", "time", 1f));
						if(sound_status == 1)
						{
							audio.Play();
						}
						StartCoroutine (onClose ());
					} else if (hit.transform.gameObject.name=="sound_icon" && allow_click) {
						
						// Turning sound off plays the click first, while sound_status is still 1,
						// then mutes and disables the main camera's AudioSource. Turning it on
						// restores volume 1. The new state is stored under setSoundStatus.
						if(sound_status == 1)
						{
							if(sound_status == 1)
							{
								audio.Play();
							}
							sound_status = 0;
							Camera.main.audio.volume = 0;
							Camera.main.audio.enabled = false;
							tk2dSprite sound_sprite = GameObject.Find("sound_icon").GetComponent<tk2dSprite>();
							sound_sprite.spriteId=sound_sprite.GetSpriteIdByName("off-switch");
							status_text = sound_sprite.transform.FindChild("txt_status").GetComponent<tk2dTextMesh>();
							status_text.text =  "OFF";
							status_text.Commit();
							status_text = null;
							sound_sprite=null;
							PlayerPrefs.SetInt("setSoundStatus",0);
						}
						else if(sound_status == 0)
						{
							sound_status = 1;
							Camera.main.audio.volume = 1;
							Camera.main.audio.enabled = true;
							tk2dSprite sound_sprite = GameObject.Find("sound_icon").GetComponent<tk2dSprite>();
							sound_sprite.spriteId=sound_sprite.GetSpriteIdByName("on-switch");
							status_text = sound_sprite.transform.FindChild("txt_status").GetComponent<tk2dTextMesh>();
							status_text.text =  "ON";
							status_text.Commit();
							status_text = null;
							sound_sprite=null;
							PlayerPrefs.SetInt("setSoundStatus",1);
						}
					}else if (hit.transform.gameObject.name=="btn_brag" && allow_click) {
						
						// Flips bragEnabledFB (default 1). Both directions also set
						// bragToFriendsCount to 2.
						if(PlayerPrefs.GetInt("bragEnabledFB",1) == 0)
						{
							if(sound_status == 1)
							{
								audio.Play();
							}
							PlayerPrefs.SetInt("bragToFriendsCount",2);
							PlayerPrefs.SetInt("bragEnabledFB",1);
							tk2dSprite btnBrag = GameObject.Find("btn_brag").GetComponent<tk2dSprite>();
							btnBrag.spriteId=btnBrag.GetSpriteIdByName("on-switch");
							Debug.LogError(" ON Part Called....");
							status_text = btnBrag.transform.FindChild("txt_status").GetComponent<tk2dTextMesh>();
							status_text.text =  "ON";
							status_text.Commit();
							status_text = null;
							btnBrag=null;						
						}
						else
						{
							if(sound_status == 1)
							{
								audio.Play();
							}
							PlayerPrefs.SetInt("bragToFriendsCount",2);
							PlayerPrefs.SetInt("bragEnabledFB",0);
							tk2dSprite btnBrag = GameObject.Find("btn_brag").GetComponent<tk2dSprite>();
							btnBrag.spriteId=btnBrag.GetSpriteIdByName("off-switch");
							Debug.LogError(" OFF Part Called....");
							status_text = btnBrag.transform.FindChild("txt_status").GetComponent<tk2dTextMesh>();
							status_text.text =  "OFF";
							status_text.Commit();
							status_text = null;
							btnBrag=null;
						}
					} else if (hit.transform.gameObject.name=="btn_notification" && allow_click) {
						
						// Flips the pushNotification pref, which defaults to 1 (on).
						if(PlayerPrefs.GetInt("pushNotification",1) == 0)
						{
							if(sound_status == 1)
							{
								audio.Play();
							}
							PlayerPrefs.SetInt("pushNotification",1);
							tk2dSprite btnNotification = GameObject.Find("btn_notification").GetComponent<tk2dSprite>();
							btnNotification.spriteId=btnNotification.GetSpriteIdByName("on-switch");
							status_text = btnNotification.transform.FindChild("txt_status").GetComponent<tk2dTextMesh>();
							status_text.text =  "ON";
							status_text.Commit();
							status_text = null;
							btnNotification=null;	
						}
						else
						{
							if(sound_status == 1)
							{
								audio.Play();
							}
							PlayerPrefs.SetInt("pushNotification",0);
							tk2dSprite btnNotification = GameObject.Find("btn_notification").GetComponent<tk2dSprite>();
							btnNotification.spriteId=btnNotification.GetSpriteIdByName("off-switch");
							status_text = btnNotification.transform.FindChild("txt_status").GetComponent<tk2dTextMesh>();
							status_text.text =  "OFF";
							status_text.Commit();
							status_text = null;
							btnNotification=null;
						}
					} else if (hit.transform.gameObject.name=="btn_fb" && allow_click) {
						Debug.LogError("Checking the btn_fb ");
						if(sound_status == 1){
							audio.Play();
						}
						iTween.PunchScale(hit.transform.gameObject, iTween.Hash("x", .8f, "y", -.8f, "easeType", "linear", "time", 1f));
						// Online and logged out, it asks the menu for Facebook_LoginPage and
						// clears FBLoginSuc. Online and logged in, it logs out through the
						// fbModule on the main camera, relabels the button and clears the session
						// prefs. Offline, it blocks clicks and shows an alertPopup whose
						// s_resetGame has reset set to false.
						if (s_mainCamera.isInternetAvailable())
						{	
							if(!fbModule.userLoggedIn()){
								GameObject.Find("menu").SendMessage("Facebook_LoginPage");
								PlayerPrefs.SetInt("FBLoginSuc",0);
							} else {
								status_text =GameObject.Find("btn_fb").transform.FindChild("fb_text").GetComponent<tk2dTextMesh> ();
								status_text.text = "Log In";
								status_text.Commit();
								
								Camera.main.GetComponent<fbModule>().logout ();
								PlayerPrefs.SetInt("authorize_session",0);
								if(scr_MC_Play.game_mode == 0)
								{
									Debug.LogError("UpdateFB_Msg Logouts");
									GameObject.Find("menu").transform.FindChild("main_screen").SendMessage("UpdateFB_Msg");
									GameObject.Find("menu").transform.FindChild("main_screen/main_design").SendMessage("Destory_FBDialog_Child");
								}
								PlayerPrefs.SetInt("FbLoggedIn",0);
								status_text = null;
							}
						}
						else
						{
							allow_click = false;
							GameObject alertPopup = (GameObject)Instantiate(Resources.Load("prefab/alertPopup"));
							alertPopup.transform.position = new Vector3(alertPopup.transform.position.x, alertPopup.transform.position.y, -9.2f);
							alertPopup.AddComponent<s_resetGame>();
							alertPopup.GetComponent<s_resetGame>().reset = false;
						}

					}else if(hit.transform.gameObject.name == "btn_blood" && allow_click){
						// allow_click drops and is restored in the same frame. The direction comes
						// from BloodStatus, and the main camera's setBloodOpecity receives 1 for
						// on or 0 for off.
						allow_click = false;
						int opecityvalue;
						if(PlayerPrefs.GetInt("BloodStatus",0) == 0)
						{
							if(sound_status == 1)
							{
								audio.Play();
							}
							opecityvalue = 1;
							Camera.main.SendMessage("setBloodOpecity",opecityvalue);
							tk2dSprite btn_blood = GameObject.Find("btn_blood").GetComponent<tk2dSprite>();
							btn_blood.spriteId=btn_blood.GetSpriteIdByName("on-switch");
							status_text = btn_blood.gameObject.transform.FindChild("txt_status").GetComponent<tk2dTextMesh>();
							status_text.text =  "ON";
							status_text.Commit();
							status_text = null;
							allow_click = true;
							
						}	
						else
						{
							if(sound_status == 1)
							{
								audio.Play();
							}
							opecityvalue = 0;
							Camera.main.SendMessage("setBloodOpecity",opecityvalue);
							tk2dSprite btn_blood = GameObject.Find("btn_blood").GetComponent<tk2dSprite>();
							btn_blood.spriteId=btn_blood.GetSpriteIdByName("off-switch");
							status_text = btn_blood.gameObject.transform.FindChild("txt_status").GetComponent<tk2dTextMesh>();
							status_text.text =  "OFF";
							status_text.Commit();
							status_text = null;
							allow_click = true;
						}
						
						// In game_mode 1, every live scr_Saw, scr_Stick, scr_trigger_collider and
						// scr_GearCollider also receives setBloodOpecity, with no argument.
						if(scr_MC_Play.game_mode == 1)
						{
							scr_Saw[] saw= FindObjectsOfType(typeof(scr_Saw)) as scr_Saw[];
							if(saw.Length > 0)
							{
								foreach(scr_Saw saw1 in saw)
								{
									saw1.SendMessage("setBloodOpecity");
								}
							}
							saw = null;
							
							scr_Stick[] stick= FindObjectsOfType(typeof(scr_Stick)) as scr_Stick[];
							if(stick.Length > 0)
							{
								foreach(scr_Stick stick1 in stick)
								{
									stick1.SendMessage("setBloodOpecity");
								}
							}
							stick = null;
							
							scr_trigger_collider[] trigger= FindObjectsOfType(typeof(scr_trigger_collider)) as scr_trigger_collider[];
							if(trigger.Length > 0)
							{
								foreach(scr_trigger_collider trigger1 in trigger)
								{
									trigger1.SendMessage("setBloodOpecity");
								}
							}
							trigger = null;
							
							scr_GearCollider[] gearCollider= FindObjectsOfType(typeof(scr_GearCollider)) as scr_GearCollider[];
							if(gearCollider.Length > 0)
							{
								foreach(scr_GearCollider gearCollider1 in gearCollider)
								{
									gearCollider1.SendMessage("setBloodOpecity");
								}
							}
							gearCollider = null;
						}
					} else if (hit.transform.gameObject.name=="btn_google" && allow_click) {

						iTween.PunchScale (hit.transform.gameObject, iTween.Hash ("x", .8f, "y", -.8f, "easeType", "linear", "time", 1f));

						// allow_click stays false in all three branches below.
						allow_click = false;
						if (sound_status == 1) {
							audio.Play();
						}

						// Signed in and online: clears GoogleSignIn, re-shows the main screen's
						// btn_G+ (the try ignores a missing path), signs out of PlayGameServices,
						// shows a GPGSSignOut notice and sets ActualGPGSSignIn to 1. Online but
						// signed out: authenticates. Offline: shows the alert popup.
						if (s_mainCamera.isInternetAvailable () 
						    && PlayerPrefs.GetInt ("GoogleSignIn", 0) == 1) {
							PlayerPrefs.SetInt ("GoogleSignIn", 0);
							try{
								GameObject.Find ("menu").transform.FindChild ("main_screen").FindChild ("btn_G+").gameObject.SetActive (true);
							}catch{}
							status_text = GameObject.Find ("btn_google").transform.FindChild ("google_text").GetComponent<tk2dTextMesh> ();
							status_text.text = "Log In";
							status_text.Commit ();
							PlayGameServices.signOut ();
							GameObject alertPopup = (GameObject)Instantiate (Resources.Load ("prefab/alertPopup"));
							alertPopup.AddComponent<s_notEnoughNote>().unit= "GPGSSignOut";
							alertPopup.GetComponent<s_notEnoughNote>().location=string.Empty;
							s_touch_handler.openPopupTime = .7f;
							alertPopup = null;

							s_menu_scroll.do_click = 1;
							s_menu_scroll.pop_up_Flag = true;
							PlayerPrefs.SetInt ("ActualGPGSSignIn", 1);
						} else if (s_mainCamera.isInternetAvailable ()) {
							s_mainCamera.increase_count = 0;
							PlayGameServices.authenticate ();
						} else {
							GameObject p_Google = (GameObject)Instantiate (Resources.Load ("prefab/alertPopup"));
							p_Google.AddComponent<s_resetGame>();
							p_Google.GetComponent<s_resetGame>().reset = false;
						}
					}
				}
			}
		}
		// Escape closes only when clicks are allowed, s_touch_handler allows back presses, and no
		// FB_LoginPage object exists. Otherwise it logs the two gating flags.
		if(Input.GetKeyUp(KeyCode.Escape) && allow_click && s_touch_handler.allow_backPress)
		{
			Debug.LogError("Checking the setting screen back button:::::::::::::::::");
			if(GameObject.Find("FB_LoginPage") == null)
			{
				allow_click = false;
				StartCoroutine(onClose());
			}
		}
		else if(Input.GetKeyUp(KeyCode.Escape))
		{
			Debug.LogError("allow_click "+allow_click);
			Debug.LogError("s_touch_handler.allow_backPress "+s_touch_handler.allow_backPress);
		}
	}
	
	void OnGUI(){
	}
	
	/// <summary>
	/// Relabels btn_fb from the FbLoggedIn pref; the default of 0 gives Log In.
	/// </summary>
	void Successfully_FBLogin() {
		status_text =  GameObject.Find("btn_fb").transform.FindChild("fb_text").GetComponent<tk2dTextMesh> ();
		if (PlayerPrefs.GetInt ("FbLoggedIn", 0) == 0) {
			status_text.text = "Log In";
			status_text.Commit();
		} else {
			status_text.text = "Log Out";
			status_text.Commit();
		}
		status_text = null;
	}
	
	/// <summary>
	/// Closes this popup through the main camera with a 0.3 s close time, waits 0.2 s, then
	/// instantiates the pause prefab and opens it with a 0.3 s open time.
	/// </summary>
	IEnumerator callPause()
	{
		s_touch_handler.closePopupTime = .3f;
		Camera.main.SendMessage("ClosePopUps", transform.gameObject);
		yield return new WaitForSeconds(0.2f);
		GameObject pause = (GameObject)Instantiate(Resources.Load("prefab/pause"));
		s_touch_handler.openPopupTime = .3f;
		Camera.main.SendMessage("OpenPopUps", pause);
		pause=null;
	}
	
	/// <summary>
	/// Waits 0.5 s, then saves the volume and slider x. In game_mode 1 it returns to the pause
	/// popup; otherwise it resets the menu scroll flags, re-enables episode rays, and closes
	/// through ClosePopUps.
	/// </summary>
	IEnumerator onClose()
	{
		yield return new WaitForSeconds(0.5f);

		PlayerPrefs.SetFloat("setVolume",menu.audio.volume);
		savedVolume= menu.audio.volume;
		PlayerPrefs.SetFloat("setSliderPosition",storeSliderPosition.x);
		
		// Only real switches are reported. A start volume of 0.5 that ends at 0 sends OFF, a start
		// of 0 that ends at 0.4 sends ON, and 0.5 to 0.3 sends nothing.
		if(musicStatus > 0 && menu.audio.volume == 0)
		{
			SocialHandler.FLURRYHALPER("Settings Screen", "02_Music","OFF");
		}
		else if(musicStatus == 0 && menu.audio.volume > 0)
		{
			SocialHandler.FLURRYHALPER("Settings Screen", "02_Music","ON");
		}
		
		if(soundStatus == 1 && sound_status == 0)
		{
			SocialHandler.FLURRYHALPER("Settings Screen", "01_Sound","OFF");
		}else if(soundStatus == 0 && sound_status == 1)
		{
			SocialHandler.FLURRYHALPER("Settings Screen", "01_Sound","ON");
		}
		if(scr_MC_Play.game_mode == 1)
		{
			StartCoroutine(callPause());
		}
		else
		{
			s_menu_scroll.do_click = 0;
			s_menu.episod_rays=true; 
			s_menu_scroll.pop_up_Flag = false;
			s_menu_scroll.do_click = 0;
			s_menu_scroll.pop_up_Flag = false;
			s_touch_handler.closePopupTime = .5f;
			Camera.main.SendMessage("ClosePopUps", transform.gameObject);
		}
	}
	
	/// <summary>
	/// Re-enables clicks and sets s_menu_scroll.pop_up_Flag.
	/// </summary>
	void setBool () {
		allow_click = true;
		s_menu_scroll.pop_up_Flag = true;
	}
	
	void setBoolFalse () {
		allow_click = false;
	}
	
	/// <summary>
	/// Punches the reset button, waits 0.5 s, plays the click, then opens an alertPopup whose
	/// s_resetGame has reset set to true. allow_click is left false.
	/// </summary>
	IEnumerator reset_data(GameObject Btn)
	{
		iTween.PunchScale(Btn, iTween.Hash("x", .8f, "y", -.8f, "easeType", "linear", "time", 1f));
		yield return new WaitForSeconds(.5f);
		if(sound_status == 1)
		{
			audio.Play();
		}
		GameObject alertPopUp = (GameObject)Instantiate(Resources.Load("prefab/alertPopup"));
		alertPopUp.AddComponent<s_resetGame>();
		alertPopUp.GetComponent<s_resetGame>().reset = true;
	}
	
	/// <summary>
	/// Applies the saved volume and slider x in local space, then seeds startPosition with that
	/// local position in place of the world position Start took.
	/// </summary>
	void setSoundSlider()
	{
		menu.audio.volume = PlayerPrefs.GetFloat("setVolume",1);
		sliderContainer.transform.localPosition = new Vector3(PlayerPrefs.GetFloat("setSliderPosition",9.47f),sliderContainer.transform.localPosition.y,sliderContainer.transform.localPosition.z);
		startPosition = sliderContainer.transform.localPosition;
	}
	/// <summary>
	/// In game_mode 0, clears do_click and pop_up_Flag however the popup was removed.
	/// </summary>
	void OnDestroy()
	{
		if(scr_MC_Play.game_mode == 0)
		{
			s_menu_scroll.do_click = 0;
			s_menu_scroll.pop_up_Flag = false;
			
		}
		
	}
}
