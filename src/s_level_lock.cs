/*
 * Fills the 20-slot level-select grid of the current episode from the levelInfo table, and sets up
 * the page, energy timer, music and friend markers around it. Update redraws through fill_data
 * whenever the shared static level_flag is true. Start sets the flag and fill_data clears it, so
 * each raising of the flag gives one redraw. OnEnable subscribes to friend-data events, starts the
 * energy countdown and picks which half of the grid is shown from the last unlocked level. When
 * the player is online and logged in, fill_data asks the main camera for friends data, and
 * graphRequestEvent then places friend markers on the slots.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Data;
using System.Linq;
using Prime31;

public class s_level_lock : MonoBehaviour
{
		/// <summary>
		/// Index of the grid slot being filled, 0 to 19, advanced once per database row.
		/// </summary>
		private int child_val;
		/// <summary>
		/// Highest level id of the shown episode, 20 times the episode number, e.g. 60 for episode
		/// 3.
		/// </summary>
		public static int level_end;

		/// <summary>
		/// Raised to request a redraw on the next Update; cleared by fill_data.
		/// </summary>
		public static bool level_flag;
		/// <summary>
		/// Highlight object that moves onto the last unlocked level's slot, and back under the
		/// grid's grandparent before each redraw.
		/// </summary>
		private GameObject active_level;
		private string txtDisplayTime;
		private tk2dSprite paging1, paging2;
		public Material m_FB_UserProfile;
		/// <summary>
		/// Cursor into FB_Friend_Level_List while markers are placed; reset to 0 before the 20
		/// slots are walked.
		/// </summary>
		private int FB_CountList;
		/// <summary>
		/// Distinct friend levels inside this episode, in ascending order.
		/// </summary>
		private int[] FB_Friend_Level_List;
		/// <summary>
		/// Names the action to run when friends data arrives; while empty, a friends-data event is
		/// ignored.
		/// </summary>
		private string sendMsgLevelLock = string.Empty;

		void Start ()
		{
				level_flag = true;
				// Found by name beside the grid's parent, so the grid must sit two levels below a
				// transform that holds an "active_level" child.
				active_level = transform.parent.parent.FindChild ("active_level").gameObject;
		}

		void Update ()
		{
				// Music handling and the redraw happen only on frames where a redraw was
				// requested.
				if (level_flag) {		
						if (s_SettingScreen.music_status == 1) {
								GameObject menu = GameObject.Find ("menu");
								// Restarts menu music when it is off or still playing the gameplay
								// track; the clip is swapped only if it is not already the
								// main-screen one.
								if (!menu.audio.enabled || menu.audio.clip.name.Contains ("GameplayBG-ZR")) {
										menu.audio.enabled = true;
										if (!menu.audio.clip.name.Contains ("MainScreenBG")) {
												menu.audio.clip = (AudioClip)Resources.Load ("MainScreenBG");
												menu.audio.Play ();
												menu = null;
										}
								}
								Camera.main.audio.volume = 1;
						}
				
						// fill_data clears level_flag, so this branch runs once per request.
						fill_data (s_menu.episod_no);
				}
		}

		IEnumerator SetTimer ()
		{
				// Both labels are looked up once, then rewritten every second by the loop below.
				tk2dTextMesh energy_time = GameObject.Find ("menu").transform.FindChild ("btn_energy").FindChild ("text_energy_time").GetComponent<tk2dTextMesh> ();
				tk2dTextMesh energy_value = GameObject.Find ("menu").transform.FindChild ("btn_energy").FindChild ("text_energy").GetComponent<tk2dTextMesh> ();		
				// While energy is short, the loop runs once per second for as long as the
				// coroutine lives, so the code after it is reached only when energy was already
				// full at start.
				if (s_mainCamera.energy < s_mainCamera.FullEnergy) {
						while (true) {
								yield return new WaitForSeconds (1f);
								// StartTime seconds shown as minutes and seconds; 125 gives
								// "02:05".
								txtDisplayTime = string.Format ("{0:00}:{1:00}", (int)(s_mainCamera.StartTime / 60), (int)(s_mainCamera.StartTime % 60));
								if (s_mainCamera.energy == s_mainCamera.FullEnergy) {
										energy_time.text = string.Empty;
										energy_time.Commit ();
								} else {
										energy_time.text = "+1 in " + txtDisplayTime;
										energy_time.Commit ();
								}
								energy_value.text = s_mainCamera.energy.ToString ();
								energy_value.Commit ();
						}
				}
				if (s_mainCamera.energy >= s_mainCamera.FullEnergy) {
						// Energy above the cap is cut down to FullEnergy and saved under
						// TotalEnergy.
						s_mainCamera.energy = s_mainCamera.FullEnergy;
						PlayerPrefs.SetInt ("TotalEnergy", s_mainCamera.energy);
						energy_value.text = s_mainCamera.energy.ToString ();
						energy_value.Commit ();
						energy_time.text = string.Empty;
						energy_time.Commit ();	
				}
				energy_value.text = s_mainCamera.energy.ToString ();		
				energy_value.Commit ();
		}

		private void fill_data (int episod_no)
		{
				showLog ("inside frill datya:::::::::::::::::");
				// Friend markers from an earlier redraw are removed first, so they do not pile up
				// on the slots.
				Destory_Fb_Level ();
				GameObject main_bg = transform.parent.parent.FindChild ("main_bg").gameObject;
				// Widens the background with the screen aspect: at 1.775 the x scale is 18.5, and
				// at 4:3 it is about 13.9.
				main_bg.transform.localScale = new Vector3 (Camera.main.aspect * 18.5f / 1.775f, main_bg.transform.localScale.y, main_bg.transform.localScale.z);
				main_bg = null;
                
				GameObject.Find ("menu").transform.FindChild ("main_screen").GetComponent<s_menu> ().starsInaRaw = 0;
				// Only starts the request; markers are drawn later, when graphRequestEvent sees
				// "friendsData" while this action name is set.
				if (s_mainCamera.isInternetAvailable () && fbModule.userLoggedIn ()) {
						sendMsgLevelLock = "FB_Update_Record_Level";
						Camera.main.SendMessage ("getFriendsData");
				}
				if (active_level != null) {
						active_level.transform.parent = transform.parent.parent;
				}
				level_flag = false;
                
				s_menu_scroll.do_click = 0;
                
				GameObject.Find ("menu").transform.FindChild ("buttons").position = new Vector3 (0.73f, 0.62f, 0);
                
				child_val = 0;

				//deactivating animation on levels from menu
				active_level.transform.parent = transform.parent.parent;
				// Hidden here and shown again by activeAnimation only on the last unlocked level's
				// slot.
				active_level.SetActive (false);


				//LEVEL TITLE
				tk2dSprite title_image = GameObject.Find ("title_image").GetComponent<tk2dSprite> ();
				title_image.spriteId = title_image.GetSpriteIdByName ("lab-" + s_menu.episod_no);
				title_image = null;

				// Episode n covers ids 20n-19 to 20n, e.g. episode 2 covers 21 to 40.
				level_end = 20 * s_menu.episod_no;
				IDbCommand cmnd;
				IDataReader reader;
				int level_start = level_end - 19;
				tk2dSprite child_image;
				int totalStarInEpisode = 0;
				string selectQuery = "select status,totalStar,id from levelInfo where id IN (SELECT id from levelInfo WHERE id <= @level_end AND id >= @level_start)";
				cmnd = s_mainCamera.dbcon.CreateCommand ();
				cmnd.CommandText = selectQuery;
				IDbDataParameter endParam = cmnd.CreateParameter ();
				endParam.ParameterName = "@level_end";
				endParam.Value = level_end;
				cmnd.Parameters.Add (endParam);
				IDbDataParameter startParam = cmnd.CreateParameter ();
				startParam.ParameterName = "@level_start";
				startParam.Value = level_start;
				cmnd.Parameters.Add (startParam);
				reader = cmnd.ExecuteReader ();

				// Rows fill slots in the order the reader returns them; the cap of 20 keeps the
				// index inside the grid's children.
				while (reader.Read () && child_val < 20) {
						/*_====================== LAST UNLOCKED LEVEL  ======================_*/
						int status = reader.GetInt16 (0);
						// Stars of every row, locked or not, count toward the episode total shown
						// below.
						totalStarInEpisode += reader.GetInt16 (1);
						int totalstars1 = reader.GetInt16 (1);
						int _id = reader.GetInt32 (2);
						// Status 1 marks an unlocked level and 0 a locked one; any other value
						// leaves the slot as it was, apart from the log call.
						if (status == 1) {
								tk2dSprite child_image1 = transform.GetChild (child_val).GetChild (1).GetComponent<tk2dSprite> ();
								child_image1.gameObject.SetActive (true);
								child_image1.spriteId = child_image1.GetSpriteIdByName ("level-bg-1");
								showLog ("In IF  ::::" + totalstars1 + "    totalStar " + child_val + "   child_val  " + _id + "    id");
								/* _================== SETTING VISIBLITY OF START =================_*/
								transform.GetChild (child_val).FindChild ("2_star").gameObject.SetActiveRecursively (true);
								// Text children are named after the 1-based slot number, so slot
								// index 4 uses "text_5".
								transform.GetChild (child_val).FindChild ("text_" + (child_val + 1) + "").gameObject.SetActive (true);
				
								//Setting Grey
								for (int j = 1; j <= 3; j++) {
										tk2dTextMesh txt_star = transform.GetChild (child_val).FindChild ("text_" + (child_val + 1) + "").GetComponent<tk2dTextMesh> ();
										txt_star.gameObject.SetActive (true);
										txt_star.text = _id.ToString ();
										txt_star.Commit ();
										// Star j is white when j is within the level's stars and
										// grey otherwise: with 2 stars, stars 1 and 2 are white
										// and star 3 is grey.
										if (j > totalstars1) {
												tk2dSprite star_grey = transform.GetChild (child_val).FindChild ("2_star").FindChild ("star_" + j + "").GetComponent<tk2dSprite> ();
												star_grey.spriteId = star_grey.GetSpriteIdByName ("star");
												star_grey = null;
               
										} else {
												tk2dSprite star_white = transform.GetChild (child_val).FindChild ("2_star").FindChild ("star_" + j + "").GetComponent<tk2dSprite> ();
												star_white.spriteId = star_white.GetSpriteIdByName ("star-1");
												star_white = null;
										}
										showLog (transform.GetChild (child_val).FindChild ("2_star").FindChild ("star_" + j + "").gameObject.activeSelf + "    star visible  ");
								}
								/* _================== SETTING VISIBLITY OF END =================_*/
								if (_id == PlayerPrefs.GetInt ("last_unlocked_level", 1)) {
										
					
										// Passes the slot index, not the level id, so
										// activeAnimation compares the slot index with lastLevel.
										activeAnimation (child_val);
								}
						} else {			
								if (status == 0) { //When level is locked	
										showLog ("inside else if::::::::::::::::::::::::::");
										child_image = transform.GetChild (child_val).GetChild (1).GetComponent<tk2dSprite> ();
										// A locked slot hides its star group and number and shows
										// the lock sprite in its background child.
										transform.GetChild (child_val).FindChild ("2_star").gameObject.SetActiveRecursively (false);
										transform.GetChild (child_val).FindChild ("text_" + (child_val + 1) + "").gameObject.SetActive (false);
										
										child_image.spriteId = child_image.GetSpriteIdByName ("lock-level");
										child_image = null;
								} 
								else
										showLog ("inside else::::::::::::::::::::::::::");
			
						}
						child_val++;
				}
				reader.Close ();
				cmnd.Dispose ();
				cmnd = null;
				if (transform.parent.parent.FindChild ("star").childCount > 0) {
						tk2dTextMesh star_text = transform.parent.parent.FindChild ("star").GetChild (0).GetComponent<tk2dTextMesh> ();		
						// The maximum is 60, three stars for each of 20 levels, e.g. "41/60".
						star_text.text = "" + totalStarInEpisode + "/" + (20 * 3);
						star_text.Commit ();
						star_text = null;
				}
				Camera.main.SendMessage ("update_Data");
		}

		void OnEnable ()
		{
				// Subscribed here and removed in OnDisable, so friend data arriving while the grid
				// is inactive does nothing.
				fbModule.graphRequestEvent += graphRequestEvent;
				StartCoroutine (SetTimer ());
				if (paging1 == null || paging2 == null) {
						paging1 = transform.parent.parent.FindChild ("paging_1").GetComponent<tk2dSprite> ();
						paging2 = transform.parent.parent.FindChild ("paging_2").GetComponent<tk2dSprite> ();
				}

				GameObject straightButton = transform.parent.FindChild ("btn_next_bottomRight").gameObject;
				GameObject leftButton = transform.parent.FindChild ("btn_next_bottomLeft").gameObject;
				// The hint arrows show once: only when the last unlocked level is 11 to 19 and the
				// arrowOnLevelNext pref is still 0, which is then set to 1.
				if (PlayerPrefs.GetInt ("last_unlocked_level", 1) > 10 && PlayerPrefs.GetInt ("last_unlocked_level", 1) < 20 && PlayerPrefs.GetInt ("arrowOnLevelNext", 0) == 0) {
						straightButton.transform.GetChild (0).gameObject.SetActive (true);
						// The two arrows bob 0.4 units in opposite directions, 0.8 s each way,
						// until the else branch of a later enable stops them.
						iTween.MoveBy (straightButton.transform.GetChild (0).gameObject, iTween.Hash ("y", -0.4f, "time", 0.8f, "looptype", "pingpong", "easeType", "linear"));
			
						leftButton.transform.GetChild (0).gameObject.SetActive (true);
						iTween.MoveBy (leftButton.transform.GetChild (0).gameObject, iTween.Hash ("y", 0.4f, "time", 0.8f, "looptype", "pingpong", "easeType", "linear"));
			
						straightButton.SetActive (true);
						leftButton.SetActive (false);
						paging1.spriteId = paging1.GetSpriteIdByName ("paging-1");
						paging2.spriteId = paging2.GetSpriteIdByName ("paging");
						PlayerPrefs.SetInt ("arrowOnLevelNext", 1);
				} else {
						iTween.Stop (straightButton.transform.GetChild (0).gameObject);
						straightButton.transform.GetChild (0).gameObject.SetActive (false);
			
						iTween.Stop (leftButton.transform.GetChild (0).gameObject);
						leftButton.transform.GetChild (0).gameObject.SetActive (false);
			
						straightButton.SetActive (false);
						leftButton.SetActive (false);
						// Picks the page from the last unlocked level. In episode 1, level 8 keeps
						// the first half; level 14 slides the grid to x = -18 times
						// PixelMultiplier and shows the left arrow.
						if (PlayerPrefs.GetInt ("last_unlocked_level", 1) <= s_menu.episod_no * 20 - 10) {
								transform.position = new Vector3 (0, -1f, -2);
								paging1.spriteId = paging1.GetSpriteIdByName ("paging-1");
								paging2.spriteId = paging2.GetSpriteIdByName ("paging");
								straightButton.SetActive (true);
								leftButton.SetActive (false);
						} else {
								iTween.MoveTo (gameObject, iTween.Hash ("x", -18.0f * PixelManager.PixelMultiplier, "time", 0.3f, "easeType", "easeOutBack"));
								paging1.spriteId = paging1.GetSpriteIdByName ("paging");
								paging2.spriteId = paging2.GetSpriteIdByName ("paging-1");

								straightButton.SetActive (false);
								leftButton.SetActive (true);
						}
				}
				straightButton = null;
				leftButton = null;
		}

		void OnDisable ()
		{
				fbModule.graphRequestEvent -= graphRequestEvent;
		}

		void graphRequestEvent (bool isStatus, string msg)
		{
				if (isStatus) {
						// Runs a pending action only on a friends-data success; clearing the name
						// afterwards stops later friends-data events from redrawing markers.
						if (msg == "friendsData" && sendMsgLevelLock.Length > 0) {
								if (sendMsgLevelLock.Contains ("FB_Update_Record_Level")) {
										FB_Update_Record_Level ();
								}
								sendMsgLevelLock = string.Empty;
						}
				}
		}

		void Destory_Fb_Level ()
		{
				// Expects children named level_1 to level_20 under the grid.
				for (int i = 1; i <= 20; i++) {
						GameObject child = transform.FindChild ("level_" + i).gameObject;		
						
						if (child.transform.FindChild ("FBLevelCon_" + i)) {
								Destroy (child.transform.FindChild ("FBLevelCon_" + i).gameObject);
						}
				}
		}

		void FB_Update_Record_Level ()
		{	
				// Friends recorded beyond the player's own lastLevel are pulled back to it, so no
				// marker appears past the player's progress.
				var friendsAhead = (from p in fbModule.data where p.level > s_mainCamera.lastLevel orderby p.level descending select p);
				if (friendsAhead.Count () > 0) {
						foreach (fbModule.FacebookFriendsData p1 in friendsAhead) {
								p1.level = s_mainCamera.lastLevel;
						}
				}
		
				int level_end = 20 * s_menu.episod_no;
				int level_start = level_end - 19;
				// Keeps each level once, leaves out the player's own entry and sorts ascending,
				// which Dispaly_FB_Value relies on.
				var friendLevels = (from p in fbModule.data where p.level >= level_start && p.level <= level_end && p.id != fbModule.me orderby p.level select p.level).Distinct ();
				
				FB_Friend_Level_List = new int[friendLevels.Count ()];
				FB_CountList = 0;
				foreach (int level in friendLevels) {
						FB_Friend_Level_List [FB_CountList] = level;
						FB_CountList++;
				}
				FB_CountList = 0;
				friendLevels = null;
				
				// Slots are walked in ascending level order, matching the sorted list, so one
				// cursor is enough.
				for (int i = 1; i <= 20; i++) {
						Dispaly_FB_Value (i);
				}
		}

		void Dispaly_FB_Value (int child_val1)
		{
				// Slots and list both ascend, so a slot only has to match the level under the
				// cursor. With list [23, 27] in episode 2, slot 3 matches 23 and moves the cursor,
				// slot 7 matches 27, and later slots fail the length check.
				if (FB_Friend_Level_List.Count () > FB_CountList) {
						// Level id of this 1-based slot; episode 2, slot 3 gives 23.
						int Current = (s_menu.episod_no - 1) * 20 + child_val1;
						if (FB_Friend_Level_List [FB_CountList] == Current) {
		
								var friendsOnLevel = from p1 in fbModule.data where p1.level == Current && p1.id != fbModule.me select p1;
								int count = friendsOnLevel.Count ();
								GameObject FB_Level_Cont = (GameObject)Instantiate (Resources.Load ("FB_Prefeb/FB_Level_Container")); 
								FB_Level_Cont.name = "FBLevelCon_" + child_val1;
								FB_Level_Cont.transform.parent = transform.FindChild ("level_" + child_val1);
								// Uses the new instance's world position, which is the prefab's
								// stored position, as its offset inside the slot.
								FB_Level_Cont.transform.localPosition = FB_Level_Cont.transform.position;
								int count1 = 0;
								foreach (fbModule.FacebookFriendsData p in friendsOnLevel) {
										// Only the first friend on the level supplies the photo
										// and the sprite choice; the rest only add to count.
										if (count1 == 0) {
												count1 ++;
												// The photo is shown only once its texture has
												// loaded; otherwise the image child stays as the
												// prefab has it.
												if (p.isImageLoaded) {
														FB_Level_Cont.transform.FindChild ("FB_FR_Img").gameObject.SetActive (true);
														FB_Level_Cont.transform.FindChild ("FB_FR_Img").renderer.material.mainTexture = p.photoTexture;
												}

												// One friend gets the single-friend frame; several
												// get the group frame, whose child is renamed with
												// the slot number.
												if (count == 1) {
														FB_Level_Cont.transform.FindChild ("fbLevel").GetComponent<tk2dSprite> ().spriteId = FB_Level_Cont.transform.FindChild ("fbLevel").GetComponent<tk2dSprite> ().GetSpriteIdByName ("Level_FB_FR1");
												} else {
														FB_Level_Cont.transform.FindChild ("fbLevel").GetComponent<tk2dSprite> ().spriteId = FB_Level_Cont.transform.FindChild ("fbLevel").GetComponent<tk2dSprite> ().GetSpriteIdByName ("Level_FB_FR");
														FB_Level_Cont.transform.FindChild ("fbLevel").name = "FBLevelDialog_" + child_val1;
												}
										}
								}
								FB_CountList++;
						}
				}
		}

		void activeAnimation (int id)
		{
				// When the slot index is within lastLevel, the slot's background child is hidden,
				// the highlight is placed at the slot's origin with unit scale, and the pulse
				// starts. Otherwise the highlight goes back under the grid, hidden.
				if (id <= s_mainCamera.lastLevel) {
						transform.GetChild (id).GetChild (1).gameObject.SetActive (false);
						active_level.transform.localScale = new Vector3 (1, 1, 1);
						active_level.transform.parent = transform.GetChild (id);				
						active_level.SetActive (true);
						active_level.transform.localPosition = Vector3.zero;
			
						tk2dSprite title_image = active_level.GetComponent<tk2dSprite> ();
						tk2dSprite child_image1 = active_level.transform.GetChild (0).GetComponent<tk2dSprite> ();
						// A redraw replaces the pulse that an earlier fill started.
						StopCoroutine ("startAnimation");
						StartCoroutine ("startAnimation", child_image1);
						child_image1 = null;
						title_image = null;
						Camera.main.SendMessage ("update_Data");

				} else {
						active_level.transform.parent = transform;
						active_level.SetActive (false);
				}
		}

		/// <summary>
		/// Pulses the sprite forever. 14 steps of 0.075 alpha, 0.03 s apart, fade it in to 0.975,
		/// and alpha is then set to 1. It then steps down until alpha is about 0.025, where the
		/// coroutine starts a fresh copy of itself and ends. Starting it by name is what lets
		/// StopCoroutine("startAnimation") end the chain.
		/// </summary>
		IEnumerator startAnimation (tk2dSprite child_image)
		{
				child_image.color = new Color (1, 1, 1, 0);
				for (float j=0; j<=1f; j+= 0.075f) {
						child_image.color = new Color (1, 1, 1, j);
						yield return new WaitForSeconds (0.03f);
				}
		
				child_image.color = new Color (1, 1, 1, 1);
		
				for (float j=1; j>=0; j-= 0.075f) {
						child_image.color = new Color (1, 1, 1, j);
						yield return new WaitForSeconds (0.03f);
						if (j <= 0.05) {
								StartCoroutine ("startAnimation", child_image);
								break;
						}
				}
				child_image = null;
		}
	
		void OnDestroy ()
		{
				active_level = null;
				txtDisplayTime = null;
		}

		public void showLog (string message)
		{
		}
}
