/*
 * Runs the loading screen. On first run it copies the bundled database, then loads the gameplay
 * scene additively behind an animated progress bar, hands the background to the menu and removes
 * itself. Start first sends a network request whose success initializes the Android social plugin.
 * It then waits for loadMainLevel to finish before sending startInit to the SocialHandler object.
 * The loading steps are spaced by waits sized to their tweens.
 */
using UnityEngine;
using System.Collections;
using System.IO;

public class s_loadScreen : MonoBehaviour
{
		IEnumerator Start ()
		{
				timeStampInit ();
				yield return StartCoroutine (loadMainLevel ());
				GameObject.Find ("SocialHandler").SendMessage ("startInit");	
		}
		
		public void timeStampInit ()
		{
				// The request is sent only over a carrier or local network connection; with
				// neither, the plugin is not initialized here.
				if ((Application.internetReachability == NetworkReachability.ReachableViaCarrierDataNetwork) || (Application.internetReachability == NetworkReachability.ReachableViaLocalAreaNetwork)) {
						string fql = "SELECT now() FROM link_stat WHERE url = '1.2'";
						Facebook.instance.offlineGraphRequest ("fql?q=" + WWW.EscapeURL (fql), Prime31.HTTPVerb.GET, timeStampInitHandler);
				}
		}
		
		private void timeStampInitHandler (string error, object result)
		{
				// The plugin is initialized only when the request returned without error; the
				// result itself is not read.
				if (error == null) {			
						FacebookAndroid.init (true);	
				}
		}

		IEnumerator loadMainLevel ()
		{
				try {
						// The bundled database is copied only on first run, so an existing file
						// keeps the player's saved progress. On an IO error the partial copy is
						// removed, so the next start copies it again, and loading continues.
						if (File.Exists (Application.persistentDataPath + "/newData.db")) {
						} else {
								TextAsset txt = Resources.Load ("newData") as TextAsset;
								using (FileStream fStream = new FileStream (Application.persistentDataPath + "/newData.db", FileMode.OpenOrCreate)) {
										fStream.Write (txt.bytes, 0, txt.bytes.Length);
										fStream.Flush ();
										fStream.Close ();
								}
						}
				} catch {
						File.Delete (Application.persistentDataPath + "/newData.db");
				}
				setText ();
				Material m_Load = transform.FindChild ("battery").FindChild ("Loader").renderer.material;
				float ProgressValue = 0;
				GameObject battery = transform.FindChild ("battery").gameObject;
				GameObject tip_box = transform.FindChild ("tips_box").gameObject;
				GameObject active_battery = battery.transform.FindChild ("progress").gameObject;
				
				iTween.RotateTo (battery.transform.FindChild ("key").gameObject, iTween.Hash ("x", 180, "easeType", "linear", "time", 0.5f, "loopType", "loop"));
				iTween.MoveTo (battery, iTween.Hash ("y", -0.423, "isLocal", true, "time", 0.7f, "easeType", "linear"));
				iTween.MoveTo (tip_box, iTween.Hash ("y", -3.25, "isLocal", true, "time", 0.7f, "easeType", "linear"));
				scr_MC_Play.Pause_active = 1;
				// Waits out the 0.7 s slide-in of the battery and tip box before loading starts.
				yield return new WaitForSeconds(0.7f);
				AsyncOperation loadOp = Application.LoadLevelAdditiveAsync ("LevelPlayMode");
				while (!loadOp.isDone) {
						ProgressValue = loadOp.progress;
						// Progress shifts the loader texture horizontally; progress 0.45 shifts it
						// by 0.45.
						m_Load.SetTextureOffset ("_MainTex", new Vector2 (ProgressValue, 0));			
						yield return 0;
				}
				// Set to 1 after the loop, so the bar shows full whatever the last progress value
				// read was.
				m_Load.SetTextureOffset ("_MainTex", new Vector2 (1, 0));
				Resources.UnloadUnusedAssets ();
				tk2dSprite bulb = battery.transform.FindChild ("bulb").GetComponent<tk2dSprite> ();
				bulb.spriteId = bulb.GetSpriteIdByName ("bulb-active");
				yield return new WaitForSeconds (1f);
				
				iTween.MoveTo (battery, iTween.Hash ("y", 8f, "time", 0.35f, "easeType", "linear"));
				iTween.MoveTo (tip_box, iTween.Hash ("y", -8f, "time", 0.35f, "easeType", "linear"));
				
				iTween.MoveTo (transform.FindChild ("icon").gameObject, iTween.Hash ("x", -20f, "time", 0.35f, "easeType", "linear"));
				iTween.MoveTo (transform.FindChild ("rv_logo").gameObject, iTween.Hash ("y", -8f, "time", 0.35f, "easeType", "linear"));
				
				yield return new WaitForSeconds (0.3f);
				
				GameObject BG = GameObject.Find ("BG");
				// "menu" is found only after the additive load has finished, so this reparent must
				// follow it; the background then sits at local (0, 0.15, 0) inside the menu's
				// bg_box.
				BG.transform.parent = GameObject.Find ("menu").transform.FindChild ("main_screen").FindChild ("main_design").FindChild ("bg_box");
				BG.transform.localPosition = new Vector3 (0, 0.15f, 0);
				yield return new WaitForSeconds (0.7f);
				Resources.UnloadUnusedAssets ();
				Destroy (transform.gameObject);	

				battery = null;
				tip_box = null;
				active_battery = null;
				BG = null;
				loadOp = null;
		}

		private void setText ()
		{
				GameObject tip_box = transform.FindChild ("tips_box").gameObject;
				// The int overload excludes the upper bound, so values 1 to 15 are drawn and each
				// one picks one of the 15 cases.
				int randomNumber = Random.Range (1, 16);
				string quote = string.Empty;
				switch (randomNumber) {				
				case 1:
						quote = "Use Minimum Zombies,\nTo Get 3 Stars.";
						break;
				case 2:
						quote = "When Stuck,\nUse Power Boosts To Beat The Level.";
						break;
				case 3:
						quote = "Complete All The Goals\nTo Earn Coins & Gems.";
						break;
				case 4:
						quote = "Review The Game & We'll\nKeep The Updates Coming!.";
						break;
				case 5:
						quote = "Like LannoLin\nOn Facebook.";
						break;
				case 6:
						quote = "Knock Off The Head Of\nZombies For More Points.";
						break;
				case 7:
						quote = "Earn Extra Points & Stars\nFor Unused Zombies.";
						break;
				case 8:
						quote = "Keep Replaying Level\nTo Get 3 Stars.";
						break;
				case 9:
						quote = "Find The Trick To Complete\nEvery Level With 3 Stars.";
						break;
				case 10:
						quote = "We Love Reviews,\nPlease Rate Us!";
						break;
				case 11:
						quote = "Be Sure To Checkout\nOther Games From LannoLin.";
						break;
				case 12:
						quote = "Keep Playing The Game\nTo Unlock Power Boosts.";
						break;
				case 13:
						quote = "Adjust Direction & Power\nAccurately To Beat Levels.";
						break;
				case 14:
						quote = "Use Strategy To Kill\nAll Zombies In Each Level.";
						break;
				case 15:
						quote = "Use Game Objects Like Fan,Glass, Boxes,\nSpring Wisely To Beat The Level.";
						break;
				}
				tk2dTextMesh tip_Text = tip_box.transform.FindChild ("tip_text").GetComponent<tk2dTextMesh> ();		
				tip_Text.text = quote;
				tip_Text.Commit ();	
				tip_box = null;
				quote = null;
				tip_Text = null;
		}
}
