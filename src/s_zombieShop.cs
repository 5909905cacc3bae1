using System.Collections.Generic;
using System.Collections;
using System.Xml;
using UnityEngine;
using System.Text.RegularExpressions;

public class s_zombieShop : MonoBehaviour
{
		private System.Collections.Generic.List<InAppDetail> mListInAppZombiesDetail;
		private XmlDocument xml;
		private bool allow_click = true;
		private string InAppProductId = string.Empty;
		// The store list's address, a setting of the prefab (this machine by default).
		public string InappUrl = "http://127.0.0.1:8931/inapp-iphone/script-app-inapps-xml.php?aid=10015";
		IEnumerator Start ()
		{
				allow_click = false;
				GameObject.Find ("otherScreen").transform.FindChild ("inapp").gameObject.SetActive (false);
				loadingAnimation ();
				yield return new WaitForSeconds (0.7f);
				
				WWW www = null;
				
				if (!ShopDetails_Weapon.XMlDownloaded) {
						if (System.IO.File.Exists (Application.persistentDataPath + "/MyData.xml")) {
								if (!ShopDetails_Weapon.XMlDownloaded) {
										System.IO.File.Delete (Application.persistentDataPath + "/MyData.xml");
										www = new WWW (InappUrl);
										yield return www;
								}
						} else {
								www = new WWW (InappUrl);
								yield return www;
						}
						if (www.error == null && string.IsNullOrEmpty (www.error)) {
								System.IO.File.WriteAllText (Application.persistentDataPath + "/MyData.xml", www.text);
								ShopDetails_Weapon.XMlDownloaded = true;
						}
				}
				
				
				xml = new XmlDocument ();
				xml.XmlResolver = null;
				if (ShopDetails_Weapon.XMlDownloaded) {
						xml.Load (Application.persistentDataPath + "/MyData.xml");
						yield return xml;
				} else if (www.error != null && !string.IsNullOrEmpty (www.error)) {
						xml.LoadXml (Resources.Load ("InApp").ToString ());
						yield return xml;
						ShopDetails_Weapon.XMlDownloaded = false;
				} else {
						xml.LoadXml (Resources.Load ("InApp").ToString ());
						yield return xml;
						ShopDetails_Weapon.XMlDownloaded = false;    
				}
				
				int count = PlayerPrefs.GetInt ("shopVisitedCount", 0);
				count++;
				PlayerPrefs.SetInt ("shopVisitedCount", count);

				PrepareInAppZombies ();
		}
		
		void loadingAnimation ()
		{
				GameObject load = transform.FindChild ("FB_Load").FindChild ("FB_Load_1").gameObject;
				iTween.RotateTo (load, iTween.Hash ("z", 720f, "EaseType", "linear", "time", 10f, "looptype", "loop"));
				load = transform.FindChild ("FB_Load").FindChild ("FB_Load_2").gameObject;
				iTween.RotateTo (load, iTween.Hash ("z", -720f, "EaseType", "linear", "time", 10f, "looptype", "loop"));
				load = null;
		}
		
		void showIndicator ()
		{
				GameObject fb_load = transform.FindChild ("FB_Load").gameObject;
				if (fb_load != null) {
						Vector3 objPosition = fb_load.transform.localPosition;
						fb_load.transform.localPosition = new Vector3 (objPosition.x, objPosition.y, -2);
						fb_load.SetActive (true);
						GameObject fb_black = GameObject.Find ("otherScreen").transform.FindChild ("FB_Black").gameObject;
						fb_black.renderer.material.color = new Color (1, 1, 1, 1f);
						fb_black.transform.localPosition = new Vector3 (0, 0, -6.4f);
						fb_black.SetActive (true);
		
				}
		}
		
		void PrepareInAppZombies ()
		{
				mListInAppZombiesDetail = null;
				mListInAppZombiesDetail = new List<InAppDetail> ();
				XmlNodeList  xnList = xml.SelectNodes ("Resources/Zombies");
				string inAppId, details, coin_prize, prom;
				int consumleStatus;
				int isBestValue;
				int i = 0;
				float prize, rspCode;
				foreach (XmlNode xn in xnList) {
						XmlElement resEle = (XmlElement)xn;
				
						for (int y = 0; y < resEle.ChildNodes.Count; y++) {
								xnList = xml.SelectNodes ("Resources/Zombies/InAppZombies[@Id=" + (y + 1) + "]");
								foreach (XmlNode xnResInApp in xnList) {
										XmlElement resInAppEle = (XmlElement)xnResInApp;    
			
										inAppId = resInAppEle.ChildNodes.Item (0).InnerText;
										details = resInAppEle.ChildNodes.Item (1).InnerText;
										prize = float.Parse (resInAppEle.ChildNodes.Item (2).InnerText);
										rspCode = float.Parse (resInAppEle.ChildNodes.Item (3).InnerText);
					
										coin_prize = resInAppEle.ChildNodes.Item (4).InnerText;
										prom = resInAppEle.ChildNodes.Item (5).InnerText;
										consumleStatus = int.Parse (resInAppEle.ChildNodes.Item (6).InnerText);
										isBestValue = int.Parse (resInAppEle.ChildNodes.Item (7).InnerText);
										mListInAppZombiesDetail.Add (new InAppDetail (i, inAppId, consumleStatus, prize, coin_prize, details));
										i++;
				
										Transform itemTransform = (transform.FindChild ("mainContainer")).transform.FindChild ("btnCoinsId_0" + (y + 1)).transform;
										
										
										tk2dTextMesh textMesh = (transform.FindChild ("mainContainer").FindChild ("container")).transform.FindChild ("box_" + (y + 1)).FindChild ("box_text").GetComponent<tk2dTextMesh> ();
										
										tk2dTextMesh priceLabel = itemTransform.FindChild ("coin_id_0" + (y + 1)).GetComponent<tk2dTextMesh> ();
										priceLabel.text = "$" + coin_prize;
										priceLabel.Commit ();

										priceLabel = itemTransform.FindChild ("details_0" + (y + 1)).GetComponent<tk2dTextMesh> ();
										priceLabel.text = prize.ToString ("#,###0") + "\n Zombies";
										priceLabel.Commit ();
					
										textMesh.transform.localPosition = new Vector3 (textMesh.transform.localPosition.x, 0.88f, textMesh.transform.localPosition.z);
										textMesh.text = details;
										textMesh.maxChars = 50;
										textMesh.Commit ();
										//Caption
										
										if (prom != null && prom != string.Empty && prom != " ") {              
												string[] words = prom.Split (' ');
						
												priceLabel = itemTransform.FindChild ("promo_text_0" + (y + 1)).GetComponent<tk2dTextMesh> ();
												priceLabel.text = words.Length > 1 ? words [0].ToString () + "\n" + words [1].ToString () : words [0].ToString ();
												priceLabel.Commit ();

										} else {
												if (isBestValue == 1) {
														priceLabel = itemTransform.FindChild ("promo_text_0" + (y + 1)).GetComponent<tk2dTextMesh> ();
														priceLabel.text = "Best\nValue";
														priceLabel.Commit ();
												} else {
														GameObject btn = ((transform.FindChild ("mainContainer").FindChild ("container")).transform.FindChild ("box_" + (y + 1))).gameObject;
														((btn.transform.GetChild (2)).gameObject).renderer.enabled = false;
												}
										}
				
										if (rspCode > 0) {
												priceLabel = itemTransform.FindChild ("RedCross-Image").GetChild (0).GetComponent<tk2dTextMesh> ();
												priceLabel.text = rspCode.ToString ("#,###0");
												Color color = new Color (0f, 0f, 0f, 0.5f);
												priceLabel.color = color;
												priceLabel.Commit ();
										} else {
												itemTransform.FindChild ("RedCross-Image").gameObject.SetActiveRecursively (false);
										}
								}
						}
				}
				tk2dTextMesh total = transform.FindChild ("mainContainer").FindChild ("text_bg").FindChild ("total_text").GetComponent<tk2dTextMesh> ();
				total.text = "Total : " + PlayerPrefs.GetInt ("ZombiePack", 0);
				total.Commit ();
				allow_click = true;
				transform.FindChild ("mainContainer").transform.localPosition = new Vector3 (0, -0.84f, 0);
				
				transform.FindChild ("FB_Load").gameObject.SetActive (false);
		}
		
		void Update ()
		{
				if (Input.touchCount > 0) {
						Touch touch = Input.GetTouch (0);
						if (touch.phase == TouchPhase.Ended || touch.phase == TouchPhase.Canceled) {
								Ray ray = Camera.main.ScreenPointToRay (touch.position);
								RaycastHit hit;
								if (Physics.Raycast (ray, out hit)) {
										if (hit.transform.tag == "GUI_Button")
												StartCoroutine (touch_handler (hit.transform.gameObject));
								}
						}
				}
				if (Input.GetKeyUp (KeyCode.Escape) && allow_click && s_touch_handler.allow_backPress) {
						allow_click = false;
						StartCoroutine (OnClose ());
				}
		}
		
		IEnumerator touch_handler (GameObject Btn)
		{
				if (Btn.name.Contains ("btn_buy_") && allow_click) {
						allow_click = false;
						if (s_SettingScreen.sound_status == 1)
								audio.Play ();
						string name = Btn.transform.parent.name;
						int id = int.Parse (name.Substring (name.Length - 2, 2));
						iTween.PunchScale (Btn, iTween.Hash ("x", 0.8f, "y", -0.8f, "easeType", "linear", "time", 1f));
						iTween.PunchScale (Btn.transform.parent.FindChild ("coin_id_0" + id).gameObject, iTween.Hash ("x", 0.8f, "y", -0.8f, "easeType", "linear", "time", 1f));
						yield return new WaitForSeconds (0.3f);
						int inapp_Clicked = int.Parse (Regex.Replace (Btn.transform.parent.FindChild ("details_0" + id).GetComponent<tk2dTextMesh> ().text, "[^0-9]", string.Empty));
						if (s_mainCamera.isInternetAvailable ()) {
								#if UNITY_ANDROID
                InAppProductId = mListInAppZombiesDetail [id - 1]._inAppId.ToString ();
                PlayerPrefs.SetInt ("ClickedInappValue", inapp_Clicked);
                if (s_mainCamera.testMode == 0) {
                    GoogleIAB.purchaseProduct (mListInAppZombiesDetail [id - 1]._inAppId.ToString (), Payload.generatePayload ());
                } else {
                    GoogleIAB.purchaseProduct ("android.test.purchased", Payload.generatePayload ());
                }
								PlayerPrefs.SetString ("GotInappResponce", "Clicked");
								Camera.main.SendMessage ("INappTimeOut");
								s_mainCamera.increase_count = 0;
								#endif
								
								string clickedCount = Regex.Replace (((Btn.transform.parent).transform.Find ("details_0" + id).GetComponent<tk2dTextMesh> ()).text, "[^0-9]", string.Empty);
								
								//Flurry
								if (PlayerPrefs.GetInt ("firstZPIAPClicked", 0) == 0) {
										PlayerPrefs.SetInt ("firstZPIAPClicked", 1);
										SocialHandler.FLURRYHALPER ("In App Clicked / Purchased", "01_First_IAP_Clicked", "Zombies " + clickedCount);
								} else {
										SocialHandler.FLURRYHALPER ("In App Clicked / Purchased", "03_Second_IAP_Clicked", "Zombies " + clickedCount);
								}
								SocialHandler.FLURRYHALPER ("Zombie Pack", "05_Zombie_Pack_IAP_Clicked", clickedCount + " Zombies");
								if (scr_MC_Play.game_mode == 0) {
										SocialHandler.FLURRYHALPER ("Zombie Pack", "07_Zombie_Pack_Clicked_Location", "Main Menu");
								} else if (ShopDetails_Weapon.last_Screen == "zombie_Completed") {
										SocialHandler.FLURRYHALPER ("Zombie Pack", "07_Zombie_Pack_Clicked_Location", "Level Completed");
								} else if (ShopDetails_Weapon.last_Screen == "zombie_Failed") {
										SocialHandler.FLURRYHALPER ("Zombie Pack", "07_Zombie_Pack_Clicked_Location", "Level Failed");
								}
								
								//Analytics
								clickedCount = null;
								int count = PlayerPrefs.GetInt ("zombiesItemClickedCount", 0);
								count++;
								PlayerPrefs.SetInt ("zombiesItemClickedCount", count);
								
						} else {
								GameObject connection_error = (GameObject)Instantiate (Resources.Load ("prefab/alertpopup"));
								connection_error.AddComponent<s_connectionError> ();
								Camera.main.SendMessage ("OpenPopUps", connection_error);
								connection_error = null;
						}
				} else if (Btn.name == "btn_close" && allow_click) {
						allow_click = false;
						iTween.PunchScale (Btn, iTween.Hash ("x", 0.8f, "y", -0.8f, "easeType", "linear", "time", 1f));
						if (s_SettingScreen.sound_status == 1)
								audio.Play ();	
				
						yield return new WaitForSeconds (0.3f);
						StartCoroutine (OnClose ());
				}
		}
		
		IEnumerator OnClose ()
		{
				if (scr_MC_Play.game_mode == 0) {
						s_touch_handler.closePopupTime = 0.5f;
						Camera.main.SendMessage ("ClosePopUps", transform.gameObject);
			
						s_menu_scroll.do_click = 0;
				} else if (scr_MC_Play.game_mode == 1) {
						if (ShopDetails_Weapon.last_Screen == "zombie_Completed") {
								s_touch_handler.closePopupTime = 0.3f;
								Camera.main.SendMessage ("ClosePopUps", transform.gameObject);
								yield return new WaitForSeconds (0.3f);
								s_touch_handler.openPopupTime = 0.3f;
								GameObject levelComplete = GameObject.Find ("level_completed");
								levelComplete.transform.position = new Vector3 (20f, 0f, -5f);
								Camera.main.SendMessage ("OpenPopUps", levelComplete);
								levelComplete.SendMessage ("reassignData");
								ShopDetails_Weapon.last_Screen = string.Empty;
								levelComplete = null;
						} else if (ShopDetails_Weapon.last_Screen == "zombie_Failed") {
								s_touch_handler.closePopupTime = 0.3f;
								Camera.main.SendMessage ("ClosePopUps", transform.gameObject);
								yield return new WaitForSeconds (0.3f);
								s_touch_handler.openPopupTime = 0.3f;
								GameObject levelFailed = GameObject.Find ("level_failed(Clone)");
								levelFailed.SendMessage ("setBool");
								levelFailed.transform.position = new Vector3 (20f, 0f, -5f);
								Camera.main.SendMessage ("OpenPopUps", levelFailed);
								ShopDetails_Weapon.last_Screen = string.Empty;
								levelFailed = null;
						} else if (ShopDetails_Weapon.last_Screen == "getMoreZombies") {
								s_touch_handler.closePopupTime = 0.3f;
								Camera.main.SendMessage ("ClosePopUps", transform.gameObject);
								GameObject blackImage = GameObject.Find ("otherScreen").transform.FindChild ("FB_Black").gameObject;
								iTween.FadeTo (blackImage, 0f, 0.3f);
								blackImage.SetActive (false);
								blackImage = null;
								ShopDetails_Weapon.last_Screen = string.Empty;
								GameObject levelFailed = GameObject.Find ("level_failed(Clone)");
								if (levelFailed != null) {
										levelFailed.SendMessage ("setBool");
								}
						} else if (ShopDetails_Weapon.last_Screen == "active_gameplay") {
								if (scr_CannonMove.TotalZombies >= 0 && scr_MC_Play.zombiTarget > 0) {
										if (scr_CannonMove.TotalZombies == 0) {
												s_touch_handler.closePopupTime = 0.3f;
												Camera.main.SendMessage ("ClosePopUps", transform.gameObject);
												yield return new WaitForSeconds (0.3f);
												s_touch_handler.openPopupTime = 0.3f;
												allow_click = false;
												Instantiate (Resources.Load ("prefab/level_failed"));
												ShopDetails_Weapon.last_Screen = string.Empty;
												scr_MC_Play.Pause_active = 0;
										} else {
												s_touch_handler.closePopupTime = 0.5f;
												Camera.main.SendMessage ("ClosePopUps", transform.gameObject);
												yield return new WaitForSeconds (0.5f);
												scr_MC_Play.Pause_active = 0;
												scr_CannonMove.allowTouch = 1;
												ShopDetails_Weapon.last_Screen = string.Empty;
										}
								} else if (scr_MC_Play.zombiTarget < 0) {
										s_touch_handler.closePopupTime = 0.3f;
										Camera.main.SendMessage ("ClosePopUps", transform.gameObject);
										yield return new WaitForSeconds (0.3f);
										s_touch_handler.openPopupTime = 0.3f;
										allow_click = false;
										Instantiate (Resources.Load ("prefab/level_failed"));
										ShopDetails_Weapon.last_Screen = string.Empty;
										scr_MC_Play.Pause_active = 0;
								} else if (scr_MC_Play.zombiTarget == 0) {
										s_touch_handler.closePopupTime = 0.5f;
										Camera.main.SendMessage ("ClosePopUps", transform.gameObject);
										yield return new WaitForSeconds (0.5f);
										scr_MC_Play.Pause_active = 0;
										s_touch_handler.openPopupTime = 0.7f;
										allow_click = false;
										GameObject levelComplete = GameObject.Find ("menu").transform.FindChild ("level_completed").gameObject;
										levelComplete.SetActiveRecursively (true);
										levelComplete.transform.GetComponent<s_level_completed> ().enabled = true;
										levelComplete.SendMessage ("init_levelComplete");
										levelComplete = null;
										ShopDetails_Weapon.last_Screen = string.Empty;
								}
						}
				}
		}
		
		void OnPurchaseCompleted (string purchaseID)
		{
				StartCoroutine (purchasecompleteFunction (purchaseID));
		}		
		
		void setBool ()
		{
				allow_click = true;
		}
		
		IEnumerator purchasecompleteFunction (string InApp_ProductId)
		{
				int IAPZombies = 0;
				s_touch_handler.closePopupTime = 0.3f;
				Camera.main.SendMessage ("ClosePopUps", transform.gameObject);
				scr_CannonMove.ZPUSED = -1;
				//Analytics
				int count = PlayerPrefs.GetInt ("zombiesItemPurchasedCount", 0);
				count++;
				PlayerPrefs.SetInt ("zombiesItemPurchasedCount", count);
				
				PlayerPrefs.SetInt ("DoneInapp", 1);
				if (InApp_ProductId == "com.lannolin.zr.zp1") {
						int totalZombies = PlayerPrefs.GetInt ("ZombiePack", 0);
						totalZombies += PlayerPrefs.GetInt ("ClickedInappValue");
						PlayerPrefs.SetInt ("ZombiePack", totalZombies);
						yield return new WaitForSeconds (0.3f);
						GameObject purchase_complete = (GameObject)Instantiate (Resources.Load ("prefab/alertPopup"));
						purchase_complete.AddComponent<s_congratulations> ();
						purchase_complete.GetComponent<s_congratulations> ().unit	= "Zombies";
						purchase_complete.GetComponent<s_congratulations> ().unit_value = PlayerPrefs.GetInt ("ClickedInappValue");
						purchase_complete = null;
						
						IAPZombies = PlayerPrefs.GetInt ("ClickedInappValue");
				} else if (InApp_ProductId == "com.lannolin.zr.zp2") {
						int totalZombies = PlayerPrefs.GetInt ("ZombiePack", 0);
						totalZombies += PlayerPrefs.GetInt ("ClickedInappValue");
						PlayerPrefs.SetInt ("ZombiePack", totalZombies);
						yield return new WaitForSeconds (0.3f);
						GameObject purchase_complete = (GameObject)Instantiate (Resources.Load ("prefab/alertPopup"));
						purchase_complete.AddComponent<s_congratulations> ();
						purchase_complete.GetComponent<s_congratulations> ().unit	= "Zombies";
						purchase_complete.GetComponent<s_congratulations> ().unit_value = PlayerPrefs.GetInt ("ClickedInappValue");
						purchase_complete = null;
						
						IAPZombies = PlayerPrefs.GetInt ("ClickedInappValue");
				} else if (InApp_ProductId == "com.lannolin.zr.zp3") {
						int totalZombies = PlayerPrefs.GetInt ("ZombiePack", 0);
						totalZombies += PlayerPrefs.GetInt ("ClickedInappValue");
						PlayerPrefs.SetInt ("ZombiePack", totalZombies);
						yield return new WaitForSeconds (0.3f);
						GameObject purchase_complete = (GameObject)Instantiate (Resources.Load ("prefab/alertPopup"));
						purchase_complete.AddComponent<s_congratulations> ();
						purchase_complete.GetComponent<s_congratulations> ().unit	= "Zombies";
						purchase_complete.GetComponent<s_congratulations> ().unit_value = PlayerPrefs.GetInt ("ClickedInappValue");
						purchase_complete = null;
						
						IAPZombies = PlayerPrefs.GetInt ("ClickedInappValue");
				} else if (InApp_ProductId == "com.lannolin.zr.zp4") {
						
						int totalZombies = PlayerPrefs.GetInt ("ZombiePack", 0);
						totalZombies += PlayerPrefs.GetInt ("ClickedInappValue");
						PlayerPrefs.SetInt ("ZombiePack", totalZombies);
						yield return new WaitForSeconds (0.3f);
						GameObject purchase_complete = (GameObject)Instantiate (Resources.Load ("prefab/alertPopup"));
						purchase_complete.AddComponent<s_congratulations> ();
						purchase_complete.GetComponent<s_congratulations> ().unit	= "Zombies";
						purchase_complete.GetComponent<s_congratulations> ().unit_value = PlayerPrefs.GetInt ("ClickedInappValue");
						purchase_complete = null;
						
						IAPZombies = PlayerPrefs.GetInt ("ClickedInappValue");
				} else if (InApp_ProductId == "android.test.purchased") {
						int totalZombies = PlayerPrefs.GetInt ("ZombiePack", 0);
						totalZombies += PlayerPrefs.GetInt ("ClickedInappValue");
						PlayerPrefs.SetInt ("ZombiePack", totalZombies);
						yield return new WaitForSeconds (0.3f);
						GameObject purchase_complete = (GameObject)Instantiate (Resources.Load ("prefab/alertPopup"));
						purchase_complete.AddComponent<s_congratulations> ();
						purchase_complete.GetComponent<s_congratulations> ().unit	= "Zombies";
						purchase_complete.GetComponent<s_congratulations> ().unit_value = PlayerPrefs.GetInt ("ClickedInappValue");
						purchase_complete = null;
						
						IAPZombies = PlayerPrefs.GetInt ("ClickedInappValue");
				}   
				
				//Flurry
				Dictionary<string, string> dict_ZP = new Dictionary<string, string> ();
				if (scr_MC_Play.game_mode == 0) {
						dict_ZP.Add ("08_Zombie_Pack_Purchased_Location", "Main Menu");
				} else if (ShopDetails_Weapon.last_Screen == "zombie_Completed") {
						dict_ZP.Add ("08_Zombie_Pack_Purchased_Location", "Level Completed");
				} else if (ShopDetails_Weapon.last_Screen == "zombie_Failed") {
						dict_ZP.Add ("08_Zombie_Pack_Purchased_Location", "Level Failed");
				}
				
				if (scr_MC_Play.game_mode == 1) {
						dict_ZP.Add ("02_Purchased_Level_No", "Level-" + LevelEditor.EditLevel_ID);
				}
				
				if (IAPZombies > 0) {
						dict_ZP.Add ("06_Zombie_Pack_IAP_Purchased", IAPZombies + " Zombies");
						
						#if UNITY_ANDROID
            FlurryAndroid.logEvent ("Zombie Pack", dict_ZP);
            dict_ZP = null;
						
            if (PlayerPrefs.GetInt ("firstZPIAPPurchased", 0) == 0 && IAPZombies != 0) {
                PlayerPrefs.SetInt ("firstZPIAPPurchased", 1);
                SocialHandler.FLURRYHALPER ("In App Clicked / Purchased", "02_First_IAP_Purchased", "Zombies " + IAPZombies);
            } else if (PlayerPrefs.GetInt ("firstZPIAPPurchased", 0) == 1 && IAPZombies != 0) {
                SocialHandler.FLURRYHALPER ("In App Clicked / Purchased", "04_Second_IAP_Purchased", "Zombies " + IAPZombies);
            }
            #endif					
				}
				
				PlayerPrefs.SetInt ("ClickedInappValue", 0);
		}
		
		
		IEnumerator OnPurchaseFailed ()
		{
				PlayerPrefs.SetInt ("ClickedInappValue", 0);
				ShopDetails_Weapon.purchaseFailed = true;
				s_touch_handler.closePopupTime = 0.3f;
				Camera.main.SendMessage ("ClosePopUps", transform.gameObject);
				yield return new WaitForSeconds (0.3f);
				GameObject purchase_failed = (GameObject)Instantiate (Resources.Load ("prefab/alertPopup"));
				purchase_failed.transform.localPosition += new Vector3 (0, 0, -2);
				purchase_failed.AddComponent<s_closeZombieShop> ();
				s_touch_handler.openPopupTime = 0.3f;
				Camera.main.SendMessage ("OpenPopUps", purchase_failed);
				purchase_failed = null;
		}
}
public class InAppDetail
{
		public int _Id;
		public string _inAppId;
		public int _consumaleStatus;
		public float _totalCount;
		public string _price;
		public string _details;
		public string _promo;
		public InAppDetail ()
		{
		}
		public InAppDetail (int Id, string inAppId, int consumaleStatus, float TotalCount, string Price, string Details)
		{
				this._Id = Id;
				this._inAppId = inAppId;
				this._consumaleStatus = consumaleStatus;
				this._totalCount = TotalCount;
				this._price = Price;
				this._details = Details;
		}
}
