/*
 * Runs the coin and gem shop popups: it builds a pack list from an XML catalogue, fills the popup
 * text meshes, starts a Google Play purchase on touch, and credits the player when the purchase
 * callback arrives. LoadCoinData opens a popup and starts PrepareInAppCoins or PrepareInAppGems,
 * which wait for getXML to fetch or reuse the catalogue and then parse it into
 * mListInAppCoinsDetail or mListInAppGemsDetail. Update raycasts each touch and passes the hit
 * object to touch_handler, which calls GoogleIAB.purchaseProduct, and OnPurchaseCompleted or
 * OnPurchaseFailed handles the result. The amount credited is saved in PlayerPrefs at click time,
 * and allow_click gates every action. OnBackPress closes the popup and reopens the screen named by
 * the static last_Screen.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using System.Xml;
using System.Text.RegularExpressions;

public class ShopDetails_Weapon : MonoBehaviour
{	
	
	#region Private Variable
	//GameObjects
	private GameObject _InAppCoins;
	/// <summary>
	/// Full gem list popup, created by LoadCoinData and filled in by PrepareInAppGems. It is
	/// parented under this object, so it is one of the children that Escape and loadingAnimation
	/// reach through GetChild(0).
	/// </summary>
	private GameObject _InAppGems;
	/// <summary>
	/// Single-pack coin popup created by LoadSingleCoins. It shows only the smallest pack that
	/// covers RemainingCoins, and its refill button buys that pack.
	/// </summary>
	private GameObject _InAppCoinsRe;
	private GameObject _InAppGemsRe;
	private GameObject temp;
	/// <summary>
	/// Product ID of the purchase most recently started by touch_handler. OnPurchaseCompleted
	/// empties it once a purchase has been handled.
	/// </summary>
	private string InAppProductId = string.Empty;
	    /// <summary>
	    /// Scratch reference reused for each text mesh being written. Every write to it is followed
	    /// by Commit, which rebuilds the visible mesh with the new text.
	    /// </summary>
	    tk2dTextMesh tk2dText;
	/// <summary>
	/// Records which popup is open. LoadCoinData clears all four flags and then sets one, so
	/// touch_handler only answers buttons of that popup. PrepareInAppCoins writes its labels only
	/// while this flag is set.
	/// </summary>
	private bool isPressCoins;
	private bool isPressGems;
	private bool isPressCoinsRe;
	private bool isPressGemsRe;
	/// <summary>
	/// Input gate for this screen. Each purchase branch and OnBackPress clear it before they start,
	/// so one tap can't fire twice while an animation or wait is running. LoadCoinData and setBool
	/// set it again.
	/// </summary>
	private bool allow_click;
	/// <summary>
	/// _Id of the pack chosen by LoadSingleCoins or LoadSingleGems. The refill branches of
	/// touch_handler use it as a list index, which works because _Id is assigned in list order
	/// starting at 0.
	/// </summary>
	private int SelectId;
	// The store list's address, a setting of the scene object (this machine by default).
	public string InappURL = "http://127.0.0.1:8931/inapp-android/script-app-inapps-xml.php?aid=YOUR_APP_ID";
	private int LoadStore;
	private int Coins_GemsId;
	/// <summary>
	/// Set to 1 when back is triggered by the Escape key. OnBackPress then skips the button punch
	/// and its 0.5 s wait, and resets the value to 0 afterwards.
	/// </summary>
	private int animateButton;
	#endregion
	
	/// <summary>
	/// Rebuilt from scratch each time the catalogue is parsed. Entries follow the Id attribute
	/// order 1..n, and entry k holds _Id k.
	/// </summary>
	List<InAppDetail> mListInAppGemsDetail;
	List<InAppDetail> mListInAppCoinsDetail;
	
	/// <summary>
	/// Amount the player needs. LoadSingleCoins offers the first pack whose total is at least this
	/// value. Both amounts are set outside this class.
	/// </summary>
	public static float RemainingCoins;
	public static float RemainingGems;
	
	/// <summary>
	/// Set to true by OnPurchaseFailed and never cleared here, so other code can see that a
	/// purchase failed.
	/// </summary>
	public static bool purchaseFailed;
	
	/// <summary>
	/// Request shared between getXML and the two Prepare coroutines. The Prepare coroutines read
	/// its error after getXML returns, and they set it to null when they finish.
	/// </summary>
	WWW www;
	XmlDocument xml;
	/// <summary>
	/// Name of the screen to reopen when the shop closes. OnBackPress branches on it and most
	/// branches reset it to empty. When it is empty, scr_MC_Play.game_mode decides what happens
	/// instead.
	/// </summary>
	public static string last_Screen = string.Empty;
	/// <summary>
	/// Static, so once the catalogue has been saved, every later shop opening in the session reads
	/// the saved file and sends no new request.
	/// </summary>
	public static bool XMlDownloaded;
	/// <summary>
	/// Polls touches and the Escape key every frame. Touches are only acted on at release, so a
	/// held finger fires once rather than on every frame.
	/// </summary>
	void Update() {
		//TOUCH HANDLER ***************************************
		if (Input.touchCount > 0) {
            // Reference to the first touch made by user.
            var touch = Input.GetTouch(0);

            // A ray is created from the current touch position.
            var ray = Camera.main.ScreenPointToRay(touch.position);

            RaycastHit hit;
            // The ray only reaches 10 world units from the main camera. A collider farther away is
            // not hit, even if it is visible on screen.
            if (Physics.Raycast(ray, out hit, 10)) {
            if (touch.phase == TouchPhase.Ended || touch.phase == TouchPhase.Canceled) {
					// The back button is handled here rather than in touch_handler. It needs
					// allow_click, and the punch is played on the touched object itself.
					if(hit.transform.name == "btn_back" && allow_click) {
						StartCoroutine(OnBackPress(hit.transform.parent.gameObject));
						iTween.PunchScale(hit.transform.gameObject,iTween.Hash("x",0.8f,"y",-0.8f,"easeType",iTween.EaseType.linear,"time",1));
					} 
					else {
						// All other hits go to touch_handler, which checks the open-popup flags
						// and the object names itself. A hit that matches nothing there does
						// nothing.
						StartCoroutine(touch_handler(hit.transform.gameObject));
					}                
                }
            }
        }
		//**************************************************
		#region Back Key Handler
		if (Input.GetKeyUp(KeyCode.Escape)) {
			// Escape only works when s_touch_handler.allow_backPress allows it and this object has
			// a child. The first child is taken as the popup to close.
			if(allow_click && s_touch_handler.allow_backPress && this.transform.childCount > 0)
			{
				allow_click = false;
				animateButton = 1;
				StartCoroutine(OnBackPress(this.transform.GetChild(0).gameObject));
			}
		}
		#endregion
	}
	
	
	//GeneralTouch Handler
	IEnumerator touch_handler(GameObject hit) {
		// The touched collider is a child of the pack button, so the button name prefix is checked
		// on its parent. The branch also needs the coin list popup to be open and input to be
		// allowed.
		if(isPressCoins && hit.transform.parent.gameObject.name.Contains("btnCoinsId_") && allow_click)
		{
			if(s_SettingScreen.sound_status == 1)
				audio.Play();
			allow_click = false;
			var name = hit.transform.name;
			// The pack number is read from the last two characters of the touched object's name. A
			// name ending in "03" gives id 3, which selects list entry 2 and sibling "coin_id_03".
			// Names must end in two digits, and the "_0" prefix used below only fits ids 1 to 9.
			int id = int.Parse(name.Substring(name.Length - 2, 2));
			iTween.PunchScale(hit.transform.gameObject,iTween.Hash("x",0.8f,"y",-0.8f,"easeType",iTween.EaseType.linear,"time",1));
			iTween.PunchScale(hit.transform.parent.FindChild("coin_id_0"+id).gameObject,iTween.Hash("x",0.8f,"y",-0.8f,"easeType",iTween.EaseType.linear,"time",1));
			
			// The granted amount is read back from the label shown on screen, with every non-digit
			// removed. For example, "12,500" becomes 12500. This saved value, not the catalogue
			// entry, is what OnPurchaseCompleted later credits.
			int inapp_Clicked = int.Parse(Regex.Replace(hit.transform.parent.FindChild("details_0"+id).GetComponent<tk2dTextMesh>().text, "[^0-9]", string.Empty));
			// Waits half a second so part of the punch animation plays before the store purchase
			// flow starts.
			yield return new WaitForSeconds(0.5f);
			if(s_mainCamera.isInternetAvailable())
			{
				InAppProductId = mListInAppCoinsDetail[id - 1]._inAppId.ToString();
				PlayerPrefs.SetInt("ClickedInappValue", inapp_Clicked);
				// When testMode is nonzero, the fixed test product ID is bought instead of the
				// catalogue ID. The credited amount still comes from ClickedInappValue.
				if(s_mainCamera.testMode == 0)
				{
					GoogleIAB.purchaseProduct( mListInAppCoinsDetail[id - 1]._inAppId.ToString(),Payload.generatePayload());
				}
				else
				{
					GoogleIAB.purchaseProduct( "android.test.purchased",Payload.generatePayload());
				}
				PlayerPrefs.SetString("ClickedInappUnit", "Coins");
				// Marks that a purchase is waiting for a reply. OnPurchaseFailed changes this key
				// to "GotResponse", and the camera's INappTimeOut handler is started right after.
				PlayerPrefs.SetString("GotInappResponce","Clicked");
				Camera.main.SendMessage("INappTimeOut");
				s_mainCamera.increase_count = 0;

				// ********* Flurry Analytics ************ //
				if(PlayerPrefs.GetInt("firstCoinsIAPClicked", 0) == 0)
				{
					PlayerPrefs.SetInt("firstCoinsIAPClicked", 1);
					string	clickedCount = Regex.Replace(hit.transform.parent.transform.Find("details_0"+id).GetComponent<tk2dTextMesh>().text, "[^0-9]", string.Empty);
					SocialHandler.FLURRYHALPER("In App Clicked / Purchased","01_First_IAP_Clicked", "Coins " + clickedCount);
				}
				else
				{
					string	clickedCount = Regex.Replace(hit.transform.parent.transform.Find("details_0"+id).GetComponent<tk2dTextMesh>().text, "[^0-9]", string.Empty);
					SocialHandler.FLURRYHALPER("In App Clicked / Purchased","03_Second_IAP_Clicked", "Coins " + clickedCount);
				}
				// The purchase location is logged only when some screen stored a non-empty
				// coinIAPLocation before opening the shop.
				if(PlayerPrefs.GetString("coinIAPLocation", string.Empty) != null && PlayerPrefs.GetString("coinIAPLocation", string.Empty) != string.Empty)
				{
					SocialHandler.FLURRYHALPER("In App Purchase Location","01_Coin_Item_Clicked_Location",PlayerPrefs.GetString("coinIAPLocation", string.Empty));
				}
				
				int count = PlayerPrefs.GetInt("coinsItemClickedCount", 0);
				count ++;
				PlayerPrefs.SetInt("coinsItemClickedCount", count);
				// ******** End Analytics ******** //
			}
			else
			{
				// Offline case: shows the alert popup with an s_connectionError component and
				// clears all three location keys so they can't be logged with a later purchase.
				// allow_click stays false.
				GameObject connection_error = (GameObject)Instantiate(Resources.Load("prefab/alertpopup"));
				connection_error.AddComponent<s_connectionError>();
				s_touch_handler.openPopupTime = 0.3f;
				Camera.main.SendMessage("OpenPopUps",connection_error);
				connection_error = null;
				PlayerPrefs.SetString("energyIAPLocation",string.Empty);
				PlayerPrefs.SetString("gemsIAPLocation",string.Empty);
				PlayerPrefs.SetString("coinIAPLocation",string.Empty);
			}
		}
		// Same flow as the coin branch, for the gem list popup. It also saves the amount, starts
		// the purchase and records "Gems" as the unit.
		if(isPressGems && hit.transform.parent.gameObject.name.Contains("btnGemsId_") && allow_click)
		{
			if(s_SettingScreen.sound_status == 1)
				audio.Play();
			allow_click = false;
			var name = hit.transform.name;
			int id = int.Parse(name.Substring(name.Length - 2, 2));
			
			iTween.PunchScale(hit.transform.gameObject,iTween.Hash("x",0.8f,"y",-0.8f,"easeType",iTween.EaseType.linear,"time",1));
			iTween.PunchScale(hit.transform.parent.FindChild("coin_id_0"+id).gameObject,iTween.Hash("x",0.8f,"y",-0.8f,"easeType",iTween.EaseType.linear,"time",1));
			
			int inapp_Clicked = int.Parse(Regex.Replace(hit.transform.parent.FindChild("details_0"+id).GetComponent<tk2dTextMesh>().text, "[^0-9]", string.Empty));
			yield return new WaitForSeconds(0.5f);
			if(s_mainCamera.isInternetAvailable())
			{		
				InAppProductId = mListInAppGemsDetail[id - 1]._inAppId.ToString();
				PlayerPrefs.SetInt("ClickedInappValue", inapp_Clicked);
				if(s_mainCamera.testMode == 0)
				{
					GoogleIAB.purchaseProduct( mListInAppGemsDetail[id - 1]._inAppId.ToString(),Payload.generatePayload());
				}
				else
				{
					GoogleIAB.purchaseProduct("android.test.purchased",Payload.generatePayload());
				}
				PlayerPrefs.SetString("ClickedInappUnit", "Gems");
				PlayerPrefs.SetString("GotInappResponce","Clicked");
				Camera.main.SendMessage("INappTimeOut");
				s_mainCamera.increase_count = 0;
				// ********* Flurry Analytics ************ //
				if(PlayerPrefs.GetInt("firstGemsIAPClicked", 0) == 0)
				{
					PlayerPrefs.SetInt("firstGemsIAPClicked", 1);
					string clickedCount = Regex.Replace(hit.transform.parent.transform.Find("details_0"+id).GetComponent<tk2dTextMesh>().text, "[^0-9]", string.Empty);
					SocialHandler.FLURRYHALPER("In App Clicked / Purchased","01_First_IAP_Clicked", "Gems " + clickedCount);
				}
				else
				{
					string clickedCount = Regex.Replace(hit.transform.parent.transform.Find("details_0"+id).GetComponent<tk2dTextMesh>().text, "[^0-9]", string.Empty);
					SocialHandler.FLURRYHALPER("In App Clicked / Purchased","03_Second_IAP_Clicked", "Gems " + clickedCount);
				}
				// When an energy location is stored, the gems location is logged, with "Out Of
				// Energy" used only when that key is missing. Otherwise a stored gems location is
				// logged.
				if(PlayerPrefs.GetString("energyIAPLocation", string.Empty) != null && PlayerPrefs.GetString("energyIAPLocation", string.Empty) != string.Empty)
				{
					SocialHandler.FLURRYHALPER("In App Purchase Location","03_Gems_Item_Clicked_Location",PlayerPrefs.GetString("gemsIAPLocation", "Out Of Energy"));
				}
				else if(PlayerPrefs.GetString("gemsIAPLocation", string.Empty) != null && PlayerPrefs.GetString("gemsIAPLocation", string.Empty) != string.Empty)
				{
					SocialHandler.FLURRYHALPER("In App Purchase Location","03_Gems_Item_Clicked_Location",PlayerPrefs.GetString("gemsIAPLocation", string.Empty));
				}
				
				int count = PlayerPrefs.GetInt("gemsItemClickedCount", 0);
				count ++;
				PlayerPrefs.SetInt("gemsItemClickedCount", count);
				// ******** End Analytics ******** //
			}
			else
			{
				GameObject connection_error = (GameObject)Instantiate(Resources.Load("prefab/alertpopup"));
				connection_error.AddComponent<s_connectionError>();
				s_touch_handler.openPopupTime = 0.3f;
				Camera.main.SendMessage("OpenPopUps",connection_error);
				connection_error = null;
				PlayerPrefs.SetString("energyIAPLocation",string.Empty);
				PlayerPrefs.SetString("gemsIAPLocation",string.Empty);
				PlayerPrefs.SetString("coinIAPLocation",string.Empty);
			}
		}
		// Refill button of the single-pack popup. It buys the pack picked by LoadSingleCoins
		// through SelectId. Unlike the list branches, it neither stores ClickedInappValue nor sets
		// GotInappResponce, so completion credits whatever value that key already holds.
		if(isPressCoinsRe && hit.transform.gameObject.name == "btn_refill" & allow_click)
		{
						
			allow_click = false;
			if(s_SettingScreen.sound_status == 1)
				audio.Play();
			iTween.PunchScale(hit.transform.gameObject,iTween.Hash("x",0.8f,"y",-0.8f,"easeType",iTween.EaseType.linear,"time",1));
			yield return new WaitForSeconds(0.5f);
			if(s_mainCamera.isInternetAvailable())
			{
				InAppProductId = mListInAppCoinsDetail[SelectId]._inAppId.ToString();
				if(s_mainCamera.testMode == 0)
				{
					GoogleIAB.purchaseProduct( mListInAppCoinsDetail[SelectId]._inAppId.ToString(),Payload.generatePayload());
				}
				else
				{
					GoogleIAB.purchaseProduct("android.test.purchased",Payload.generatePayload());
				}
				PlayerPrefs.SetString("ClickedInappUnit", "Coins");
				s_mainCamera.increase_count = 0;
			}
			else
			{
				GameObject connection_error = (GameObject)Instantiate(Resources.Load("prefab/alertpopup"));
				connection_error.AddComponent<s_connectionError>();
				s_touch_handler.openPopupTime = 0.3f;
				Camera.main.SendMessage("OpenPopUps",connection_error);
				connection_error = null;
				PlayerPrefs.SetString("energyIAPLocation",string.Empty);
				PlayerPrefs.SetString("gemsIAPLocation",string.Empty);
				PlayerPrefs.SetString("coinIAPLocation",string.Empty);
			}
		}
		
		// Gem version of the refill branch, indexing mListInAppGemsDetail with the SelectId chosen
		// by LoadSingleGems.
		if(isPressGemsRe && hit.transform.gameObject.name == "btn_refill" & allow_click)
		{
			allow_click = false;
			if(s_SettingScreen.sound_status == 1)
				audio.Play();
			iTween.PunchScale(hit.transform.gameObject,iTween.Hash("x",0.8f,"y",-0.8f,"easeType",iTween.EaseType.linear,"time",1));
			yield return new WaitForSeconds(0.5f);
			if(s_mainCamera.isInternetAvailable())
			{
				InAppProductId = mListInAppGemsDetail[SelectId]._inAppId.ToString();
				if(s_mainCamera.testMode == 0)
				{
					GoogleIAB.purchaseProduct( mListInAppGemsDetail[SelectId]._inAppId.ToString(),Payload.generatePayload());
				}
				else
				{
					GoogleIAB.purchaseProduct("android.test.purchased",Payload.generatePayload());
				}
				PlayerPrefs.SetString("ClickedInappUnit", "Gems");
				s_mainCamera.increase_count = 0;
			}
			else
			{
				GameObject connection_error = (GameObject)Instantiate(Resources.Load("prefab/alertpopup"));
				connection_error.AddComponent<s_connectionError>();
				s_touch_handler.openPopupTime = 0.3f;
				Camera.main.SendMessage("OpenPopUps",connection_error);
				connection_error = null;
				PlayerPrefs.SetString("energyIAPLocation",string.Empty);
				PlayerPrefs.SetString("gemsIAPLocation",string.Empty);
				PlayerPrefs.SetString("coinIAPLocation",string.Empty);
			}
		}
		
	}
	
	//BackButton Handler for multiple screen
	IEnumerator OnBackPress(GameObject go) {
		// Blocks input at once, so a second back press or a purchase tap can't start while the
		// popup is closing.
		allow_click = false;
		// ********* Flurry Analytics ************ //
		PlayerPrefs.SetString("energyIAPLocation",string.Empty);
		PlayerPrefs.SetString("gemsIAPLocation",string.Empty);
		PlayerPrefs.SetString("coinIAPLocation",string.Empty);
		// ******** End Analytics ******** //
			                    
		if(GameObject.Find("btn_back") != null && animateButton == 0) {
			if(s_SettingScreen.sound_status == 1)
				audio.Play();
			iTween.PunchScale(GameObject.Find("btn_back"),iTween.Hash("x",0.8f,"y",-0.8f,"easeType",iTween.EaseType.linear,"time",1));
			yield return new WaitForSeconds(0.5f);
		}
		animateButton = 0;
		// DontRequireReceiver stops Unity from logging an error if no component on the main camera
		// handles resetPowerValues.
		Camera.main.SendMessage("resetPowerValues",SendMessageOptions.DontRequireReceiver);
		s_levelPower.levelPower_Active = false;
		// Derives the episode from the level ID with 20 levels per episode. For example, "41"
		// gives 41/20 = 2.05, which rounds up to 3, while "40" gives exactly 2. EditLevel_ID must
		// parse as a float.
		s_menu.episod_no = Mathf.CeilToInt(float.Parse(LevelEditor.EditLevel_ID) / 20);
		Debug.Log("in backPress : : " + last_Screen + " GO name "+ go.name);
		// A non-empty last_Screen means the shop was opened from that screen, so the shop is
		// closed and that screen is brought back. In most branches the wait matches
		// closePopupTime, so the next popup opens after the close animation ends.
		if(last_Screen != string.Empty)
		{
			if(last_Screen == "power_screen")
			{
				s_touch_handler.closePopupTime = 0.3f;
				Camera.main.SendMessage("ClosePopUps", go);
				yield return new WaitForSeconds(0.3f);
				// FindChild also finds inactive children, so power_screen is found even while
				// hidden. showData refreshes its contents before it is opened again.
				GameObject power = GameObject.Find("menu").transform.FindChild("power_screen").gameObject;
				power.SendMessage("showData");
				s_touch_handler.openPopupTime = 0.3f;
				Camera.main.SendMessage("OpenPopUps",power);
				s_levelPower.level_power_flag = false;	
				power = null;
				last_Screen = string.Empty;	
				scr_CannonMove.allowCannonMove = 1;
			}
			else if(last_Screen == "power_screen_Energy")
			{			
				s_touch_handler.closePopupTime = 0.3f;
				Camera.main.SendMessage("ClosePopUps", go);
				yield return new WaitForSeconds(0.3f);
				// Tells the energy popup where it was opened from, so its own back handling can
				// return to the power screen.
				s_energy_pop_up.lastScreen = "power_screen_Energy";
				GameObject wantMoreEnergy = (GameObject) Instantiate(Resources.Load ("prefab/WantMoreEnergy"));		
				s_touch_handler.openPopupTime = 0.3f;
				Camera.main.SendMessage("OpenPopUps",wantMoreEnergy);
				last_Screen = string.Empty;
				wantMoreEnergy = null;
			}
			else if(last_Screen == "secondChance")
			{
				s_touch_handler.closePopupTime = 0.3f;
				Camera.main.SendMessage("ClosePopUps", go);
				// Unpauses play before the level-failed popup is spawned again.
				scr_MC_Play.Pause_active = 0;
				yield return new WaitForSeconds(0.3f);
				GameObject levelFailed = (GameObject)Instantiate(Resources.Load("prefab/level_failed"));				
				s_touch_handler.openPopupTime = 0.3f;
				Camera.main.SendMessage("OpenPopUps",levelFailed);
				levelFailed = null;
				last_Screen = string.Empty;	
			}
			else if(last_Screen == "level_screen")
			{
				// Returning to the level screen needs no new popup. Resetting do_click lets the
				// level list take taps again.
				s_touch_handler.closePopupTime = 0.5f;
				Camera.main.SendMessage("ClosePopUps", go);
				s_menu_scroll.do_click = 0;
				last_Screen = string.Empty;	
			}
			else if(last_Screen == "level_completed" || last_Screen == "level_failed")
			{
				s_touch_handler.closePopupTime = 0.5f;
				Camera.main.SendMessage("ClosePopUps", go);
				yield return new WaitForSeconds(0.5f);
				// Returns from a finished level to the main menu. gameplay_top is turned off with
				// all its children and then only the root is turned back on. The order matters:
				// the opposite order would leave everything inactive.
				scr_MC_Play.game_mode = 0;
				GameObject gameplay_top = GameObject.Find("gameplay_top");
				gameplay_top.SetActiveRecursively(false);
				gameplay_top.active = true;
				GameObject.Find("menu").transform.FindChild("buttons").gameObject.SetActiveRecursively(true);
				GameObject.Find("menu").transform.FindChild("btn_energy").gameObject.SetActiveRecursively(true);
				GameObject.Find("menu").transform.FindChild("main_screen").gameObject.SetActiveRecursively(true);		
				GameObject.Find("menu").transform.FindChild("main_screen").GetComponent<s_menu>().enabled = true;
				GameObject.Find("menu").transform.FindChild("main_screen").FindChild("main_design").GetComponent<s_menu_scroll>().enabled = true;
				GameObject.Find("menu").audio.enabled = true;
				s_menu_scroll.menu_flag = true;
				s_menu.episod_rays = true;
				s_menu_scroll.pop_up_Flag = false;			
			}
			else if(last_Screen == "zombie_Completed")
			{
				s_touch_handler.closePopupTime = 0.3f;
				Camera.main.SendMessage("ClosePopUps", go);
				yield return new WaitForSeconds(0.3f);
				GameObject levelComplete = GameObject.Find("level_completed");
				// The existing level_completed popup is reused rather than spawned. It is placed
				// at (20,0,-5) before OpenPopUps, and reassignData then refreshes its contents.
				levelComplete.transform.position = new Vector3(20,0,-5);
				s_touch_handler.openPopupTime = 0.3f;
				Camera.main.SendMessage("OpenPopUps",levelComplete);
				levelComplete.SendMessage("reassignData");
				last_Screen = string.Empty;
				levelComplete = null;
			}
			else if(last_Screen == "zombie_Failed")
			{
				s_touch_handler.closePopupTime = 0.3f;
				Camera.main.SendMessage("ClosePopUps", go);
				yield return new WaitForSeconds(0.3f);
				// Finds the spawned failure popup by its "(Clone)" name. setBool is sent so it
				// accepts input again.
				GameObject levelFailed = GameObject.Find("level_failed(Clone)");
				levelFailed.SendMessage("setBool");
				levelFailed.transform.position = new Vector3(20,0,-5);
				s_touch_handler.openPopupTime = 0.3f;
				Camera.main.SendMessage("OpenPopUps",levelFailed);
				last_Screen = string.Empty;
				levelFailed = null;
			}
			else if(last_Screen == "dailySpin")
			{
				s_touch_handler.closePopupTime = 0.3f;
				Camera.main.SendMessage("ClosePopUps", go);
				yield return new WaitForSeconds(0.3f);
				GameObject dailySpin = (GameObject)Instantiate(Resources.Load("prefab/DailySpin_Root"));
				s_touch_handler.openPopupTime = 0.3f;
				Camera.main.SendMessage("OpenPopUps",dailySpin);
				
				// After reopening the daily spin, the FB_Black overlay under otherScreen is hidden
				// if it is showing.
				GameObject FB_black = GameObject.Find("otherScreen").transform.FindChild("FB_Black").gameObject;
				if(FB_black.activeSelf)
					FB_black.SetActive(false);
				FB_black = null;
				dailySpin = null;
				last_Screen = string.Empty;
			}
			else if(last_Screen == "FBoutOfEnergy")
			{
				s_touch_handler.closePopupTime = 0.3f;
				Camera.main.SendMessage("ClosePopUps", go);
				yield return new WaitForSeconds(0.3f);
				GameObject energyPopUp = (GameObject)Instantiate(Resources.Load("prefab/energy_pop_up"));
				s_touch_handler.openPopupTime = 0.3f;
				Camera.main.SendMessage("OpenPopUps",energyPopUp);
				energyPopUp = null;
				last_Screen = string.Empty;
			}
			else if(last_Screen == "goal_click")
			{
				s_touch_handler.closePopupTime = 0.3f;
				Camera.main.SendMessage("ClosePopUps", go);
				yield return new WaitForSeconds(0.3f);
				GameObject goalScreen = (GameObject)Instantiate (Resources.Load("prefab/goalScreen"));
				s_touch_handler.openPopupTime = 0.3f;
				Camera.main.SendMessage("OpenPopUps",goalScreen);
				goalScreen = null;
				last_Screen = string.Empty;
			}
			else if(last_Screen == "EpisodInApp")
			{
				s_touch_handler.closePopupTime = 0.5f;
				Camera.main.SendMessage("ClosePopUps", go);
				yield return new WaitForSeconds(0.3f);
				// Returning to the episode screen turns the menu scripts back on and resets the
				// scroll flags, so the menu takes input again.
				GameObject.Find("menu").transform.FindChild("main_screen").GetComponent<s_menu>().enabled = true;
				GameObject.Find("menu").transform.FindChild("main_screen").FindChild("main_design").GetComponent<s_menu_scroll>().enabled = true;
				s_menu_scroll.menu_flag = true;
				s_menu.episod_rays = true;
				s_menu_scroll.pop_up_Flag = false;
				s_menu_scroll.do_click = 0;
			}
			else if(last_Screen == "allLevelComplete")
			{
				s_touch_handler.closePopupTime = 0.5f;
				Camera.main.SendMessage("ClosePopUps", go);
				yield return new WaitForSeconds(0.3f);
				// The all-levels-complete popup already exists and is reopened as is. setBool lets
				// it take input again.
				Camera.main.SendMessage ("OpenPopUps", GameObject.Find("allLevelComplete(Clone)"));
				GameObject.Find("allLevelComplete(Clone)").SendMessage("setBool");
			}
			else if(last_Screen == "MainScreen")
			{
				s_touch_handler.closePopupTime = 0.3f;
				Camera.main.SendMessage("ClosePopUps", go);
				yield return new WaitForSeconds(0.3f);
				s_touch_handler.openPopupTime = 0.3f;
				GameObject want_energy = null;
				// Picks what follows the main screen from the energy level. With 0 energy the
				// out-of-energy popup is spawned, and below FullEnergy the want-more popup is
				// spawned. At full energy, whichever menu screen is active is refreshed instead.
				if(s_mainCamera.energy == 0)
				{
					want_energy = (GameObject) Instantiate (Resources.Load ("prefab/energy_pop_up"));
				}
				else if(s_mainCamera.energy < s_mainCamera.FullEnergy)
				{
					want_energy = (GameObject) Instantiate (Resources.Load ("prefab/WantMoreEnergy"));
				}
				else if (GameObject.Find("menu").transform.FindChild("main_screen").gameObject.activeSelf)
				{
					s_menu_scroll.do_click = 0;
					s_menu_scroll.pop_up_Flag = false;
				}
				else if (GameObject.Find("menu").transform.FindChild("power_screen").gameObject.activeSelf)
				{
					GameObject.Find("menu").transform.FindChild("power_screen").SendMessage("showData");
				}
				else if (GameObject.Find("menu").transform.FindChild("level_screen").gameObject.activeSelf)
				{
					s_menu_scroll.do_click = 0;
					s_menu_scroll.pop_up_Flag = false;
				}
				// A popup is opened only if one was spawned above, and it is told to return to
				// "MainScreen".
				if(want_energy != null)
				{
					s_energy_pop_up.lastScreen = "MainScreen";
					Camera.main.SendMessage("OpenPopUps",want_energy);
				}
				want_energy = null;
				last_Screen = string.Empty;
			}
		}
		else
		{   
		// With no return screen, game_mode decides: 0 is the menu, 1 is a level in play.
		if(scr_MC_Play.game_mode == 0)
		{
			s_touch_handler.closePopupTime = 0.5f;
			if(go != null)
			{
				Camera.mainCamera.SendMessage("ClosePopUps", go);
			}
			yield return new WaitForSeconds(0.3f);
			s_menu_scroll.do_click = 0;
			s_menu.episod_rays = true;
			s_menu_scroll.pop_up_Flag = false;
			// Back in the menu, the black backdrop under otherScreen is hidden and menu taps are
			// allowed again.
			GameObject.Find("otherScreen").transform.FindChild("balck_back").gameObject.SetActive(false);
		}
		else if(scr_MC_Play.game_mode == 1)
		{
			scr_MC_Play.Pause_active = 0;
			// zombiTarget decides the in-play return. At 0 the level is complete, below 0 it has
			// failed, and above 0 play resumes.
			if(scr_MC_Play.zombiTarget == 0)
			{
				s_touch_handler.closePopupTime = 0.5f;
				if(go != null)
				{
					Camera.mainCamera.SendMessage("ClosePopUps", go);
				}
				GameObject levelComplete = GameObject.Find("menu").transform.FindChild("level_completed").gameObject;
				levelComplete.SetActiveRecursively(true);
				levelComplete.transform.GetComponent<s_level_completed>().enabled = true;
				levelComplete.SendMessage("init_levelComplete");
				levelComplete = null;
			}
			else if(scr_MC_Play.zombiTarget < 0)
			{
				
				s_touch_handler.closePopupTime = 0.3f;
				if(go != null)
				{
					Camera.mainCamera.SendMessage("ClosePopUps", go);
				}
				Instantiate(Resources.Load("prefab/level_failed"));
			}
			else
			{
				s_touch_handler.closePopupTime = 0.5f;
				if(go != null)
				{
					Camera.mainCamera.SendMessage("ClosePopUps", go);
				}
				
				// Resuming play walks every GameObject in the scene. Each non-kinematic zombie
				// body, and every child body, gets its stored SleepVelocity back. Then every
				// rigidbody is woken.
				foreach (GameObject GPO in FindObjectsOfType(typeof(GameObject)) as GameObject[])
				{
					
					if (GPO.GetComponent<Rigidbody>() != null)
					{
						// Errors on a single object are swallowed, so the walk continues and
						// WakeUp still runs for that body.
						try
						{
							if(GPO.GetComponent<scr_Zombi>() != null)
							{
								Vector3 SleepVelocity = GPO.GetComponent<scr_Zombi>().SleepVelocity;
								
								if(!GPO.rigidbody.isKinematic)
								{
									GPO.rigidbody.velocity = SleepVelocity;
									foreach(Transform t in GPO.transform)
									{
										if(t.GetComponent<Rigidbody>() != null)
										{
											t.rigidbody.velocity = SleepVelocity;
										}
									}
								}
							}
						}
						catch
						{
							
						}
						GPO.rigidbody.WakeUp();
					}
				}
				// Gives touch and cannon movement back to the player and clears the pause.
				scr_CannonMove.allowTouch = 1;
				scr_CannonMove.allowCannonMove = 1;
				scr_MC_Play.Pause_active = 0;
			}
		}
		}
		// If the shop was opened from the energy refill and closed without buying, that cancel is
		// logged once and the flag is cleared.
		if(PlayerPrefs.GetInt("energyInappClicked", 0) == 1)
		{
			PlayerPrefs.SetInt("energyInappClicked", 0);
			SocialHandler.FLURRYHALPER("Energy","Energy_Refill_Screen_Action","Energy Refill Out Of Gems Cancelled & Come Back Later");
		}
	}
	
	//Coins in app pop up prepare data
	public void LoadSingleCoins()
	{
		// Picks the first pack in list order whose total covers the shortfall. For example, with
		// packs of 500, 1200 and 3000 and RemainingCoins 800, it picks the 1200 pack and SelectId
		// becomes 1. The list must already be parsed and hold a pack large enough, or InAppQuote
		// is null.
		InAppDetail InAppQuote = mListInAppCoinsDetail.Where(p => p._totalCount >= RemainingCoins).FirstOrDefault();
		SelectId = InAppQuote._Id;
		// The popup is spawned and parented here, but it is not opened. The caller sends
		// OpenPopUps with _InAppCoinsRe.
		_InAppCoinsRe = (GameObject)Instantiate(Resources.Load("prefab/coins_pop_up"));
		_InAppCoinsRe.SetActiveRecursively(true);
		_InAppCoinsRe.transform.parent = transform;
		GameObject priceBox = _InAppCoinsRe.transform.FindChild("box_image_2").gameObject;
		tk2dText = priceBox.transform.FindChild("value_text").GetComponent<tk2dTextMesh>();
		tk2dText.text = InAppQuote._totalCount.ToString();
		tk2dText.Commit();
		
		tk2dText = priceBox.transform.FindChild("price_text").GetComponent<tk2dTextMesh>();
		// Price is shown as the catalogue string followed by " $", for example "1.99 $". The list
		// popup instead shows "$" before the price.
		tk2dText.text = InAppQuote._price + " $";
		tk2dText.Commit();
		
	}
	
	//Gem in app pop up prepare data
	public void LoadSingleGems()
	{
	    // Same choice rule as LoadSingleCoins, using RemainingGems and the gem list. SelectId is
	    // set only after the labels are written.
	    InAppDetail InAppQuote = mListInAppGemsDetail.Where(p => p._totalCount >= RemainingGems).FirstOrDefault();		
		_InAppGemsRe = (GameObject) Instantiate (Resources.Load ("prefab/gems_pop_up"));
		_InAppGemsRe.SetActiveRecursively(true);
		_InAppGemsRe.transform.parent = transform;
		
		GameObject priceBox = _InAppGemsRe.transform.FindChild("box_image_2").gameObject;
		tk2dText = priceBox.transform.FindChild("value_text").GetComponent<tk2dTextMesh>();
		tk2dText.text = InAppQuote._totalCount.ToString();
		tk2dText.Commit();
		tk2dText = priceBox.transform.FindChild("price_text").GetComponent<tk2dTextMesh>();
		tk2dText.text = InAppQuote._price + " $";
		tk2dText.Commit();
		SelectId = InAppQuote._Id;
	}
	
	//Load In App For Coins
	public void LoadCoinData(int inAppValue)
	{
		// Input is allowed again as soon as a shop is requested, whether or not the device is
		// online.
		allow_click = true;
		
		if(s_mainCamera.isInternetAvailable())
		{
			// Resets all popup flags, so only the branch below decides which buttons touch_handler
			// answers.
			Coins_GemsId = -1;
			isPressGems = false;
			isPressCoinsRe = false;
			isPressCoins = false;
			isPressGemsRe = false;
			// Values 1 and 3 open the coin list, and 2 and 4 the gem list, because 3 and 4 are
			// turned into 1 and 2 first. Any other value sends InAppBack_Btn to the main camera.
			if(inAppValue == 1 || inAppValue == 3)
			{		
				inAppValue = 1;		
				if(inAppValue == 1)
				{
					isPressCoins = true;
					// The list popup is spawned and parented under this object. PrepareInAppCoins
					// then opens it, shows the spinner and fills it in after the catalogue loads.
					_InAppCoins = (GameObject) Instantiate (Resources.Load ("prefab/coins_inApp"));
					_InAppCoins.SetActiveRecursively(true);
					_InAppCoins.transform.parent = transform;	
					
					// ********* Flurry Analytics ************ //
					int visitedCoinCount = PlayerPrefs.GetInt("shopVisitedCount", 0);
					visitedCoinCount ++;
					PlayerPrefs.SetInt("shopVisitedCount", visitedCoinCount);
					// ******** End Analytics ******** //
					StartCoroutine(PrepareInAppCoins());
				}
				else if(inAppValue == 3)
				{
					isPressCoinsRe = true;
					StartCoroutine(PrepareInAppCoins());
					LoadSingleCoins();	
					Camera.main.SendMessage("OpenPopUps",_InAppCoinsRe);
				}
				else
				{
					Camera.main.SendMessage("InAppBack_Btn");
				}
				
			}		
			else if(inAppValue == 2 || inAppValue == 4)
			{
				inAppValue = 2;
				if(inAppValue == 2)
				{
					isPressGems = true;
					_InAppGems = (GameObject) Instantiate (Resources.Load ("prefab/gems_inApp"));
					_InAppGems.SetActiveRecursively(true);
					_InAppGems.transform.parent = transform;
					// ********* Flurry Analytics ************ //
					int visitedGemCount = PlayerPrefs.GetInt("shopVisitedCount", 0);
					visitedGemCount ++;
					PlayerPrefs.SetInt("shopVisitedCount", visitedGemCount);
					// ******** End Analytics ******** //
					StartCoroutine(PrepareInAppGems());
				}
				else if(inAppValue == 4)
				{
					isPressGemsRe = true;
					StartCoroutine(PrepareInAppGems());
					LoadSingleGems();
					Camera.main.SendMessage("OpenPopUps",_InAppGemsRe);
				}
				else
				{
					Camera.main.SendMessage("InAppBack_Btn");
				}
				
			}
			else
			{
				Camera.main.SendMessage("InAppBack_Btn");
			}
		}
		else
		{
			// Offline case: shows the connection alert instead of the shop, with a longer 0.7 s
			// open time than the purchase branches use.
			GameObject connection_error = (GameObject)Instantiate(Resources.Load("prefab/alertpopup"));
			connection_error.AddComponent<s_connectionError>();
			s_touch_handler.openPopupTime = 0.7f;
			Camera.main.SendMessage("OpenPopUps",connection_error);
			connection_error = null;
		}
	}
	
	//animate loading assets	
	private void loadingAnimation()
	{
		// Spins the two FB_Load parts in opposite directions, 720 degrees every 10 seconds, in a
		// loop. It looks through this object's first child, so the freshly parented popup must be
		// child 0.
		GameObject fb_1 = base.transform.GetChild(0).FindChild("FB_Load").FindChild("FB_Load_1").gameObject;
		iTween.RotateTo(fb_1,iTween.Hash("z",720,"EaseType",iTween.EaseType.linear,"time",10,"looptype",iTween.LoopType.loop));
		fb_1 = base.transform.GetChild(0).FindChild("FB_Load").FindChild("FB_Load_2").gameObject;
		iTween.RotateTo(fb_1,iTween.Hash("z",-720,"EaseType",iTween.EaseType.linear,"time",10,"looptype",iTween.LoopType.loop));
		fb_1 = null;
	}
	
	/// <summary>
	/// Allows input again.
	/// </summary>
	private void setBool()
	{
		allow_click = true;
	}

	//set click boolean for all online purchase
	private void setBoolFalse()
	{
		// Blocks input.
		allow_click = false;
	}
	
	//Download XML from server 
	IEnumerator getXML()
	{	
		// Does nothing once the catalogue has been saved this session. Otherwise any existing file
		// is deleted and downloaded again, so a stale copy from an earlier run is never read.
		if(!XMlDownloaded)
		{
			if(File.Exists(Application.persistentDataPath +"/MyData.xml"))
			{
				if(!XMlDownloaded)
				{
					File.Delete(Application.persistentDataPath+"/MyData.xml");
					www = new WWW(InappURL);
					yield return www;
				}  
			}
			else
			{
				www = new WWW(InappURL);
				yield return www;
			}
			
			// Only a successful request writes the file and sets XMlDownloaded. After a failure no
			// file exists, and the Prepare coroutines fall back to the bundled "InApp" resource.
			if (www.error == null && string.IsNullOrEmpty(www.error))
			{                    
				File.WriteAllText(Application.persistentDataPath +"/MyData.xml", www.text);                
				XMlDownloaded = true; 
			} 			
		}
	}
	
	//prepares In App Coins Data
	IEnumerator PrepareInAppCoins()
	{
		// Opens the popup at once with the spinner running. It then waits 0.7 s and waits for
		// getXML before any labels are written.
		Camera.main.SendMessage("OpenPopUps",_InAppCoins);
		loadingAnimation();
		yield return new WaitForSeconds(0.7f);
		yield return StartCoroutine(getXML());		
		XmlDocument xml = new XmlDocument();
		// With no resolver, XmlDocument loads no external DTDs or entities that the catalogue
		// names.
		xml.XmlResolver = null;
		// Reads the saved file after a successful download. In both other cases the bundled
		// "InApp" text asset is parsed instead.
		if (XMlDownloaded) 
		{
			xml.Load (Application.persistentDataPath +"/MyData.xml");
		yield return xml;		
		}		
		else if (www.error != null && !string.IsNullOrEmpty(www.error)) 
		{
			xml.LoadXml(Resources.Load("InApp").ToString());
			yield return xml;
			XMlDownloaded = false;
		}
		else
		{
			xml.LoadXml(Resources.Load("InApp").ToString());
			yield return xml;
			XMlDownloaded = false;
		}	
		mListInAppCoinsDetail = null;		
		mListInAppCoinsDetail = new List<InAppDetail>();
		int id = 0;
		// Each Resources/Coins element is processed once. For that element, i runs over its child
		// node count, and the entry with Id i+1 is looked up. So list order follows the Id values
		// 1..n, not document order, and an Id with no match is skipped.
		XmlNodeList xnList = xml.SelectNodes("Resources/Coins");
		foreach (XmlNode xn in xnList) 
		{
			XmlElement Element = (XmlElement)xn;			
			for(int i = 0 ;i < Element.ChildNodes.Count; i++)  
			{
				xnList = xml.SelectNodes("Resources/Coins/InAppCoins[@Id=" + (i+1) +"]");			
				foreach (XmlNode xn1 in xnList)  
				{
					XmlElement Element1 = (XmlElement)xn1;
					// Fields are read by position, not by name: 0 product ID, 1 details, 2 total,
					// 3 old total, 4 price, 5 promo text, 6 consumable status, 7 best-value flag.
					// A missing or extra child node shifts every later field.
					string inAppId = Element1.ChildNodes.Item(0).InnerText;
					string details = Element1.ChildNodes.Item(1).InnerText;
					float totalCount = float.Parse(Element1.ChildNodes.Item(2).InnerText);
					float oldCoins = float.Parse(Element1.ChildNodes.Item(3).InnerText);
					string price = Element1.ChildNodes.Item(4).InnerText;
					string promoText = Element1.ChildNodes.Item(5).InnerText;
					int consumaleStatus = int.Parse(Element1.ChildNodes.Item(6).InnerText);
					int bestValue = int.Parse(Element1.ChildNodes.Item(7).InnerText);
					// id counts up across all entries from 0, so each pack's _Id equals its index
					// in the list. touch_handler and SelectId both rely on this.
					mListInAppCoinsDetail.Add(new InAppDetail(id,inAppId,consumaleStatus,totalCount,price,details));	
					
					id++;
					// Labels are filled only when the full coin list is open. Otherwise the
					// entries are just parsed into the list.
					if(isPressCoins)
					{
						Transform temp = ((_InAppCoins.transform.FindChild("mainContainer")as Transform).transform.FindChild("btnCoinsId_0"+(i+1)) as Transform).transform;
						tk2dTextMesh detailsText  = ((_InAppCoins.transform.FindChild("mainContainer").FindChild("container")as Transform).transform.FindChild("box_"+(i + 1)).FindChild("box_text")as Transform).GetComponent<tk2dTextMesh>();
						
						tk2dText = (temp.FindChild("coin_id_0" + (i+1))as Transform).GetComponent<tk2dTextMesh>();
						tk2dText.text="$" + price;
						tk2dText.Commit();
						
						tk2dText = (temp.FindChild("details_0" + (i+1) ) as Transform).GetComponent<tk2dTextMesh>();
						// The "#,###0" format adds group separators, so 12500 is shown as
						// "12,500". touch_handler later strips the separators to get the amount
						// back.
						tk2dText.text = totalCount.ToString("#,###0");	
						tk2dText.Commit();
						
						// The details text is placed at a fixed local height of 0.74, and its
						// maxChars is set to 50 before it is written.
						detailsText.transform.localPosition = new Vector3(detailsText.transform.localPosition.x,0.74f,detailsText.transform.localPosition.z);
						detailsText.text = details;
						detailsText.maxChars = 50;
						detailsText.Commit();						
						
						if(promoText != null && promoText != string.Empty && promoText != " ")
						{
							// A promo is shown as its first two words, one per line. For example,
							// "Most Popular" becomes "Most\nPopular". The text must hold at least
							// two space-separated words.
							string[] words = promoText.Split(' ');
							tk2dText = (temp.FindChild("promo_text_0" + (i+1))as Transform).GetComponent<tk2dTextMesh>();
							tk2dText.text = words[0].ToString()+"\n"+words[1].ToString();
							tk2dText.Commit();
						}
						else if(bestValue == 1)
						{
							tk2dText = (temp.FindChild("promo_text_0" + (i+1))as Transform).GetComponent<tk2dTextMesh>();
							tk2dText.text = "Best\nValue";
							tk2dText.Commit();
						}
						else
						{
							// With no promo and no best-value flag, the renderer of the box's
							// third child is turned off.
							GameObject temp2 = ((_InAppCoins.transform.FindChild("mainContainer").FindChild("container")as Transform).transform.FindChild("box_"+(i + 1)).gameObject);
							temp2.transform.GetChild(2).gameObject.renderer.enabled = false;
						}
						// A positive old total is shown in half-transparent black on the
						// RedCross-Image label. Otherwise that image is hidden with all its
						// children.
						if(oldCoins > 0)
						{	
							tk2dText = (temp.FindChild("RedCross-Image").GetChild(0)as Transform).GetComponent<tk2dTextMesh>();
							tk2dText.text = oldCoins.ToString("#,###0");
							Color ms_strike = new Color(0,0,0,0.5f);
							tk2dText.color = ms_strike ;
							tk2dText.Commit();
						}
						else
						{
							temp.FindChild("RedCross-Image").gameObject.SetActiveRecursively(false);
						}
					}
				}
				
			}
		}
		(_InAppCoins.transform.FindChild("FB_Load") as Transform).gameObject.SetActive(false);
		(_InAppCoins.transform.FindChild("mainContainer")as Transform).transform.localPosition = new Vector3(-20, 0, 6); 
		// After parsing, the spinner is hidden and mainContainer is moved to (-20,0,6). The
		// request is then released.
		www = null;
	}

	//prepares In App Gems Data
	IEnumerator PrepareInAppGems()
	{	
		// Gem version of PrepareInAppCoins, reading Resources/Gems and InAppGems entries into
		// mListInAppGemsDetail.
		Camera.main.SendMessage("OpenPopUps",_InAppGems);
		loadingAnimation();
		yield return new WaitForSeconds(0.7f);
		yield return StartCoroutine(getXML());	
		XmlDocument xml = new XmlDocument();
		xml.XmlResolver = null;
		if (XMlDownloaded) 
		{
			xml.Load (Application.persistentDataPath + "/MyData.xml");
			yield return xml;
		} 
		else if (www.error != null && !string.IsNullOrEmpty(www.error)) 
		{
			xml.LoadXml(Resources.Load("InApp").ToString());	
			yield return xml;	
			XMlDownloaded = false;			
		}
		else
		{
			xml.LoadXml(Resources.Load("InApp").ToString());	
			yield return xml;		
			XMlDownloaded = false;			
		}	
		// getXML runs again here. Once XMlDownloaded is true it returns at once, so the catalogue
		// already loaded above is what gets parsed.
		yield return StartCoroutine(getXML());
		mListInAppGemsDetail = null;
		mListInAppGemsDetail = new List<InAppDetail>();
		int id = 0;
		XmlNodeList xnList = xml.SelectNodes("Resources/Gems");
		foreach (XmlNode xn in xnList) 
		{
			XmlElement Element = (XmlElement)xn ;
			for(int i = 0 ;i < Element.ChildNodes.Count; i++)  
			{
				// As for coins, each entry is looked up by its Id attribute i+1, and its fields
				// are read by position.
				xnList = xml.SelectNodes("Resources/Gems/InAppGems[@Id=" + (i+1) +"]");			
				foreach (XmlNode xn1 in xnList)  
				{
					XmlElement Element1 = (XmlElement)xn1;
					string inAppId = Element1.ChildNodes.Item(0).InnerText;
					string details = Element1.ChildNodes.Item(1).InnerText;
					float totalCount =float.Parse(Element1.ChildNodes.Item(2).InnerText);
					float oldGems = float.Parse(Element1.ChildNodes.Item(3).InnerText);
					string price = Element1.ChildNodes.Item(4).InnerText;
					string promoText = Element1.ChildNodes.Item(5).InnerText;
					
					int consumaleStatus = int.Parse(Element1.ChildNodes.Item(6).InnerText);
					int bestValue = int.Parse(Element1.ChildNodes.Item(7).InnerText);
					mListInAppGemsDetail.Add(new InAppDetail(id,inAppId,consumaleStatus,totalCount,price,details));	
					
					id++;
					if(isPressGems)
					{
						Transform temp = ((_InAppGems.transform.FindChild("mainContainer")as Transform).transform.FindChild("btnGemsId_0"+(i+1) ) as Transform).transform;
						tk2dTextMesh detailsText  = ((_InAppGems.transform.FindChild("mainContainer").FindChild("container")as Transform).transform.FindChild("box_"+(i + 1)).FindChild("box_text")as Transform).GetComponent<tk2dTextMesh>();
						
						tk2dText = (temp.FindChild("coin_id_0" + (i+1))as Transform).GetComponent<tk2dTextMesh>();
						tk2dText.text="$" + price;
						tk2dText.Commit();
						
						tk2dText = (temp.FindChild("details_0" + (i+1) ) as Transform).GetComponent<tk2dTextMesh>();
						tk2dText.text = totalCount.ToString("#,###0");	
						tk2dText.Commit();
						
						detailsText.transform.localPosition = new Vector3(detailsText.transform.localPosition.x,0.74f,detailsText.transform.localPosition.z);
						detailsText.text = details;
						detailsText.maxChars = 50;
						detailsText.Commit();
						
						if(promoText != null && promoText != string.Empty && promoText != " ")
						{
							string[] words = promoText.Split(' ');
							tk2dText = (temp.FindChild("promo_text_0" + (i+1))as Transform).GetComponent<tk2dTextMesh>();
							tk2dText.text = words[0].ToString()+"\n"+words[1].ToString();
							tk2dText.Commit();
						}
						else if(bestValue == 1)
						{
							tk2dText =temp.FindChild("promo_text_0" + (i+1)) .GetComponent<tk2dTextMesh>();
							tk2dText.text = "Best\nValue";
							tk2dText.Commit();
						}
						else
						{
							GameObject temp2 = ((_InAppGems.transform.FindChild("mainContainer").FindChild("container")as Transform).transform.FindChild("box_"+(i + 1)).gameObject);
							temp2.transform.GetChild(2).gameObject.renderer.enabled = false;
						}
						
						if(oldGems > 0)
						{	
							tk2dText = (temp.FindChild("RedCross-Image").GetChild(0)as Transform).GetComponent<tk2dTextMesh>();
							tk2dText.text = oldGems.ToString("#,###0");
							Color ms_strike = new Color(0,0,0,0.5f);
							tk2dText.color = ms_strike ;
							tk2dText.Commit();
						}
						else
						{
							temp.FindChild("RedCross-Image").gameObject.SetActiveRecursively(false);
						}
					}
				}
				
			}
		}		
		(_InAppGems.transform.FindChild("mainContainer")as Transform).transform.localPosition = new Vector3(-20, 0, 6);
		(_InAppGems.transform.FindChild("FB_Load") as Transform).gameObject.SetActive(false);
		www = null;
	}
	
	/// <summary>
	/// Handles a finished purchase. It updates analytics counts and location events, adds the saved
	/// ClickedInappValue to coins or gems depending on the product ID, shows a congratulation
	/// popup, refreshes the visible screen and saves the totals.
	/// </summary>
	void OnPurchaseCompleted(string InApp_ProductId)
	{
		// ********* Flurry Analytics ************ //
		int coinsPurchased = PlayerPrefs.GetInt("coinsPurchased", 0);
		int gemsPurchased = PlayerPrefs.GetInt("gemsPurchased", 0);
		int gemsValue = 0;
		int coinValue = 0;
		// The pack type for the purchase counters comes from the product ID, using a
		// case-sensitive Contains check for "Coins" or "Gems".
		if(InApp_ProductId.Contains("Coins"))
		{
			int count = PlayerPrefs.GetInt("coinsItemPurchasedCount", 0);
			count ++;
			PlayerPrefs.SetInt("coinsItemPurchasedCount", count);
		}
		else if(InApp_ProductId.Contains("Gems"))
		{
			int count = PlayerPrefs.GetInt("gemsItemPurchasedCount", 0);
			count ++;
			PlayerPrefs.SetInt("gemsItemPurchasedCount", count);
		}
		// A blank or single-space location counts as unset. When an energy location exists, a gem
		// purchase location is logged, with its default picked by whether the energy origin was
		// "Want More Energy".
		if(PlayerPrefs.GetString("energyIAPLocation", string.Empty) != null && 
			PlayerPrefs.GetString("energyIAPLocation", string.Empty) != string.Empty &&
			PlayerPrefs.GetString("energyIAPLocation", string.Empty) != " ")
		{
			SocialHandler.FLURRYHALPER("Energy","Energy_Refill_From",PlayerPrefs.GetString("energyIAPLocation", string.Empty));
			if(PlayerPrefs.GetString("energyIAPLocation", string.Empty) == "Want More Energy")
			{
				SocialHandler.FLURRYHALPER("In App Purchase Location","04_Gems_Item_Purchased_Location",PlayerPrefs.GetString("gemsIAPLocation", "Want More Energy"));
			}
			else
			{
				SocialHandler.FLURRYHALPER("In App Purchase Location","04_Gems_Item_Purchased_Location",PlayerPrefs.GetString("gemsIAPLocation", "Out Of Energy"));
			}
		}
		else if(PlayerPrefs.GetString("gemsIAPLocation", string.Empty) != null && 
			PlayerPrefs.GetString("gemsIAPLocation", string.Empty) != string.Empty &&
			PlayerPrefs.GetString("gemsIAPLocation", string.Empty) != " ")
		{
			SocialHandler.FLURRYHALPER("In App Purchase Location","04_Gems_Item_Purchased_Location",PlayerPrefs.GetString("gemsIAPLocation", string.Empty));
		}
		if(PlayerPrefs.GetString("coinIAPLocation", string.Empty) != null && 
			PlayerPrefs.GetString("coinIAPLocation", string.Empty) != string.Empty &&
			PlayerPrefs.GetString("coinIAPLocation", string.Empty) != " ")
		{
			SocialHandler.FLURRYHALPER("In App Purchase Location","02_Coin_Item_Purchased_Location",PlayerPrefs.GetString("coinIAPLocation", string.Empty));
		}
		// ******** End Analytics ******** //
		PlayerPrefs.SetInt("DoneInapp", 1);
		// Each of the six coin product IDs adds the amount saved at click time rather than a fixed
		// amount per product. For example, tapping a pack labelled "1,200" saved 1200, so Coins
		// grows by 1200 and the popup shows 1200.
		if(InApp_ProductId == "com.lannolin.zr.coins1") 
		{
			s_mainCamera.Coins = s_mainCamera.Coins + PlayerPrefs.GetInt("ClickedInappValue");
			GameObject temp = (GameObject) Instantiate (Resources.Load("prefab/alertPopup"));
			temp.AddComponent<s_congratulations>();
			temp.GetComponent<s_congratulations>().unit = "Coins";
			temp.GetComponent<s_congratulations>().unit_value = PlayerPrefs.GetInt("ClickedInappValue");
			temp = null;
			coinValue = PlayerPrefs.GetInt("ClickedInappValue");
		}
		else if(InApp_ProductId == "com.lannolin.zr.coins2") 
		{
			s_mainCamera.Coins = s_mainCamera.Coins + PlayerPrefs.GetInt("ClickedInappValue");
			GameObject temp = (GameObject) Instantiate (Resources.Load("prefab/alertPopup"));
			temp.AddComponent<s_congratulations>();
			temp.GetComponent<s_congratulations>().unit = "Coins";
			temp.GetComponent<s_congratulations>().unit_value = PlayerPrefs.GetInt("ClickedInappValue");
			temp = null;
			coinValue = PlayerPrefs.GetInt("ClickedInappValue");
		}
		else if(InApp_ProductId == "com.lannolin.zr.coins3") 
		{
			s_mainCamera.Coins = s_mainCamera.Coins + PlayerPrefs.GetInt("ClickedInappValue");
			GameObject temp = (GameObject) Instantiate (Resources.Load("prefab/alertPopup"));
			temp.AddComponent<s_congratulations>();
			temp.GetComponent<s_congratulations>().unit = "Coins";
			temp.GetComponent<s_congratulations>().unit_value = PlayerPrefs.GetInt("ClickedInappValue");
			temp = null;
			coinValue = PlayerPrefs.GetInt("ClickedInappValue");
		}
		else if(InApp_ProductId == "com.lannolin.zr.coins4") 
		{
			s_mainCamera.Coins = s_mainCamera.Coins + PlayerPrefs.GetInt("ClickedInappValue");
			GameObject temp = (GameObject) Instantiate (Resources.Load("prefab/alertPopup"));
			temp.AddComponent<s_congratulations>();
			temp.GetComponent<s_congratulations>().unit = "Coins";
			temp.GetComponent<s_congratulations>().unit_value = PlayerPrefs.GetInt("ClickedInappValue");
			temp = null;
			coinValue = PlayerPrefs.GetInt("ClickedInappValue");
		}
		else if(InApp_ProductId == "com.lannolin.zr.coins5") 
		{
			s_mainCamera.Coins = s_mainCamera.Coins + PlayerPrefs.GetInt("ClickedInappValue");
			GameObject temp = (GameObject) Instantiate (Resources.Load("prefab/alertPopup"));
			temp.AddComponent<s_congratulations>();
			temp.GetComponent<s_congratulations>().unit = "Coins";
			temp.GetComponent<s_congratulations>().unit_value = PlayerPrefs.GetInt("ClickedInappValue");
			temp = null;
			coinValue = PlayerPrefs.GetInt("ClickedInappValue");
		}
		else if(InApp_ProductId == "com.lannolin.zr.coins6") 
		{
			s_mainCamera.Coins = s_mainCamera.Coins + PlayerPrefs.GetInt("ClickedInappValue");
			GameObject temp = (GameObject) Instantiate (Resources.Load("prefab/alertPopup"));
			temp.AddComponent<s_congratulations>();
			temp.GetComponent<s_congratulations>().unit = "Coins";
			temp.GetComponent<s_congratulations>().unit_value = PlayerPrefs.GetInt("ClickedInappValue");
			temp = null;
			coinValue = PlayerPrefs.GetInt("ClickedInappValue");
		}
		else if(InApp_ProductId == "com.lannolin.zr.gems1") 
		{
			// The six gem product IDs work the same way, adding ClickedInappValue to Gems.
			s_mainCamera.Gems = s_mainCamera.Gems + PlayerPrefs.GetInt("ClickedInappValue");
			GameObject temp = (GameObject) Instantiate (Resources.Load("prefab/alertPopup"));
			temp.AddComponent<s_congratulations>();
			temp.GetComponent<s_congratulations>().unit = "Gems";
			temp.GetComponent<s_congratulations>().unit_value = PlayerPrefs.GetInt("ClickedInappValue");
			temp = null;
			gemsValue = PlayerPrefs.GetInt("ClickedInappValue");
		}
		else if(InApp_ProductId == "com.lannolin.zr.gems2") 
		{
			s_mainCamera.Gems = s_mainCamera.Gems + PlayerPrefs.GetInt("ClickedInappValue");
			GameObject temp = (GameObject) Instantiate (Resources.Load("prefab/alertPopup"));
			temp.AddComponent<s_congratulations>();
			temp.GetComponent<s_congratulations>().unit = "Gems";
			temp.GetComponent<s_congratulations>().unit_value = PlayerPrefs.GetInt("ClickedInappValue");
			temp = null;
			gemsValue = PlayerPrefs.GetInt("ClickedInappValue");
		}
		else if(InApp_ProductId == "com.lannolin.zr.gems3") 
		{
			s_mainCamera.Gems = s_mainCamera.Gems + PlayerPrefs.GetInt("ClickedInappValue");
			GameObject temp = (GameObject) Instantiate (Resources.Load("prefab/alertPopup"));
			temp.AddComponent<s_congratulations>();
			temp.GetComponent<s_congratulations>().unit = "Gems";
			temp.GetComponent<s_congratulations>().unit_value = PlayerPrefs.GetInt("ClickedInappValue");
			temp = null;
			gemsValue = PlayerPrefs.GetInt("ClickedInappValue");
		}
		else if(InApp_ProductId == "com.lannolin.zr.gems4") 
		{
			s_mainCamera.Gems = s_mainCamera.Gems + PlayerPrefs.GetInt("ClickedInappValue");
			GameObject temp = (GameObject) Instantiate (Resources.Load("prefab/alertPopup"));
			temp.AddComponent<s_congratulations>();
			temp.GetComponent<s_congratulations>().unit = "Gems";
			temp.GetComponent<s_congratulations>().unit_value = PlayerPrefs.GetInt("ClickedInappValue");
			temp = null;
			gemsValue = PlayerPrefs.GetInt("ClickedInappValue");
		}
		else if(InApp_ProductId == "com.lannolin.zr.gems5") 
		{
			s_mainCamera.Gems = s_mainCamera.Gems + PlayerPrefs.GetInt("ClickedInappValue");
			GameObject temp = (GameObject) Instantiate (Resources.Load("prefab/alertPopup"));
			temp.AddComponent<s_congratulations>();
			temp.GetComponent<s_congratulations>().unit = "Gems";
			temp.GetComponent<s_congratulations>().unit_value = PlayerPrefs.GetInt("ClickedInappValue");
			temp = null;
			gemsValue = PlayerPrefs.GetInt("ClickedInappValue");
		}
		else if(InApp_ProductId == "com.lannolin.zr.gems6") 
		{
			s_mainCamera.Gems = s_mainCamera.Gems + PlayerPrefs.GetInt("ClickedInappValue");
			GameObject temp = (GameObject) Instantiate (Resources.Load("prefab/alertPopup"));
			temp.AddComponent<s_congratulations>();
			temp.GetComponent<s_congratulations>().unit = "Gems";
			temp.GetComponent<s_congratulations>().unit_value = PlayerPrefs.GetInt("ClickedInappValue");
			temp = null;
			gemsValue = PlayerPrefs.GetInt("ClickedInappValue");
		}
		else if(InApp_ProductId == "com.lannolin.zr.lp1") 
		{
			// This product shows an "episod" congratulation with value 0 and changes no balance.
			GameObject temp = (GameObject) Instantiate (Resources.Load("prefab/alertPopup"));
			temp.AddComponent<s_congratulations>();
			temp.GetComponent<s_congratulations>().unit = "episod";
			temp.GetComponent<s_congratulations>().unit_value = 0;
			temp = null;
		}
		else if(InApp_ProductId == "android.test.purchased")
		{
			// For the test product, the unit stored at click time decides what is credited. When
			// the shop was opened from the episode screen, the episode popup is shown instead and
			// nothing is credited.
			if(last_Screen == "EpisodInApp")
			{
				GameObject temp = (GameObject) Instantiate (Resources.Load("prefab/alertPopup"));
				temp.AddComponent<s_congratulations>();
				temp.GetComponent<s_congratulations>().unit = "episod";
				temp.GetComponent<s_congratulations>().unit_value = 0;
				temp = null;
			}
			else
			{
				GameObject temp = (GameObject) Instantiate (Resources.Load("prefab/alertPopup"));
				temp.AddComponent<s_congratulations>();
				if(PlayerPrefs.GetString("ClickedInappUnit", string.Empty) == "Coins")
				{
					s_mainCamera.Coins = s_mainCamera.Coins + PlayerPrefs.GetInt("ClickedInappValue");
					coinValue = PlayerPrefs.GetInt("ClickedInappValue");
					temp.GetComponent<s_congratulations>().unit = "Coins";
				}
				else if(PlayerPrefs.GetString("ClickedInappUnit", string.Empty) == "Gems")
				{
					s_mainCamera.Gems = s_mainCamera.Gems + PlayerPrefs.GetInt("ClickedInappValue");
					gemsValue = PlayerPrefs.GetInt("ClickedInappValue");
					temp.GetComponent<s_congratulations>().unit = "Gems";
				}
				temp.GetComponent<s_congratulations>().unit_value = PlayerPrefs.GetInt("ClickedInappValue");
				temp = null;
			}
		}
		
		// Clears the click unit and all location keys, then adds this purchase to the lifetime
		// coin and gem totals kept for analytics.
		PlayerPrefs.SetString("ClickedInappUnit",string.Empty);
		PlayerPrefs.SetString("energyIAPLocation",string.Empty);
		PlayerPrefs.SetString("gemsIAPLocation",string.Empty);
		PlayerPrefs.SetString("coinIAPLocation",string.Empty);
		PlayerPrefs.SetInt("coinsPurchased", coinsPurchased + coinValue);
		PlayerPrefs.SetInt("gemsPurchased", gemsPurchased + gemsValue);
		// The first purchase of each currency is logged once under its own event, and later
		// purchases under another event. Nothing is logged when the matching value is 0.
		if(PlayerPrefs.GetInt("firstCoinsIAPPurchased", 0) == 0 && coinValue!=0)
		{
			PlayerPrefs.SetInt("firstCoinsIAPPurchased", 1);
			SocialHandler.FLURRYHALPER("In App Clicked / Purchased","02_First_IAP_Purchased", "Coins " + coinValue);
		}
		else if(PlayerPrefs.GetInt("firstCoinsIAPPurchased", 0) == 1 && coinValue!=0)
		{
			SocialHandler.FLURRYHALPER("In App Clicked / Purchased","04_Second_IAP_Purchased", "Coins " + coinValue);
		}
		if(PlayerPrefs.GetInt("firstGemsIAPPurchased", 0) == 0 && gemsValue!=0)
		{
			PlayerPrefs.SetInt("firstGemsIAPPurchased", 1);
			SocialHandler.FLURRYHALPER("In App Clicked / Purchased","02_First_IAP_Purchased", "Gems " + gemsValue);
		}
		else if(PlayerPrefs.GetInt("firstGemsIAPPurchased", 0) == 1 && gemsValue!=0)
		{
			SocialHandler.FLURRYHALPER("In App Clicked / Purchased","04_Second_IAP_Purchased", "Gems " + gemsValue);
		}
		// The menu and gameplay HUDs refresh through different camera messages: update_Data in the
		// menu and updateData during play.
		if(scr_MC_Play.game_mode == 0)
		{
			Camera.main.SendMessage("update_Data");
		}
		else
		{
			Camera.main.SendMessage("updateData");
		}		
		InAppProductId = string.Empty;
		InApp_ProductId = string.Empty;
		// Saves the new balances as floats, so they persist between sessions.
		PlayerPrefs.SetFloat("TotalCoins", s_mainCamera.Coins);
		PlayerPrefs.SetFloat("TotalGems", s_mainCamera.Gems);	
	}
	
	/// <summary>
	/// Handles a failed or cancelled purchase. It marks the reply as received and shows the
	/// connection alert.
	/// </summary>
	void OnPurchaseFailed()
	{
		PlayerPrefs.SetString("GotInappResponce","GotResponse");
		purchaseFailed = true;
		allow_click = false;
		// Clears the saved amount, so a later completion without a new list click credits 0.
		PlayerPrefs.SetInt("ClickedInappValue", 0);
		GameObject connection_error = (GameObject)Instantiate(Resources.Load("prefab/alertpopup"));
		connection_error.AddComponent<s_connectionError>();		
		s_touch_handler.openPopupTime = 0.3f;
		Camera.main.SendMessage("OpenPopUps",connection_error);
		connection_error = null;
		// An energy refill that ended here is logged as cancelled once, and its flag is cleared.
		if(PlayerPrefs.GetInt("energyInappClicked", 0) == 1)
		{
			PlayerPrefs.SetInt("energyInappClicked", 0);
			SocialHandler.FLURRYHALPER("Energy","Energy_Refill_Screen_Action","Energy Refill Out Of Gems In App Cancelled & Come Back Later");
		}
		PlayerPrefs.SetString("energyIAPLocation",string.Empty);
		PlayerPrefs.SetString("gemsIAPLocation",string.Empty);
		PlayerPrefs.SetString("coinIAPLocation",string.Empty);
	}

	//InApp Data Holder
	public class InAppDetail
	{	
		/// <summary>
		/// One catalogue pack. _Id is its list index, _totalCount is the amount granted and shown,
		/// and _price is the raw price string from the catalogue.
		/// </summary>
		public int _Id;
		public string _inAppId;
		public int _consumaleStatus;
		public float _totalCount;
		public string _price;
		public string _details;
		/// <summary>
		/// Neither constructor sets this field, so it stays null.
		/// </summary>
		public string _promo;
		
		public InAppDetail(){}
		
		/// <summary>
		/// Stores the parsed fields as given. The old total, promo text and best-value flag are
		/// only used for display while parsing, and are not kept here.
		/// </summary>
		public InAppDetail(int Id,string inAppId,int consumaleStatus,float TotalCount,string Price,string Details)
		{
			this._Id = Id;
			this._inAppId = inAppId;
			this._consumaleStatus = consumaleStatus;
			this._totalCount = TotalCount;
			this._price = Price;
			this._details = Details;
		}
	}
}
