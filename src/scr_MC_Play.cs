using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Gameplay manager on the main camera (added by s_mainCamera): the score, the targets left and
/// the pause state of the level being played.
/// </summary>
public class scr_MC_Play : MonoBehaviour {
	
	public static int game_mode = 0;				// 0 menu, 1 gameplay
	public static int Pause_active = 0;				// 0 running, 1 popup or pause up
	public static int newScore = 0;
	public static int maxScore = 0;
	public static int zombiTarget = 0;				// targets left; 0 won, -1 failed
	public static int TOTALTARGETS = 0;
	public static int ALLOWED_ZOMBIE = 12;			// zombies in the cannon at the start of a level
	public static int TOTALOBSTACLES = 0;
	public static int level_complete_called = 0;
	public static tk2dTextMesh txtMScore;
	public static tk2dTextMesh txtMTarget;
	public static List<int> zombieTypes = null;		// created by the first kill that needs it
	
	// Tap-to-remove is armed: the next tap on a weapon's ttrGO removes that weapon.
	public static bool ttrActive = false;
	
	static AudioClip[] commonSounds = new AudioClip[22];
	
	/// <summary>
	/// Runs once per level (level_complete_called): stops the cannon and opens the level-complete
	/// screen, unless a popup is up, whose closing opens it (as ShopDetails_Weapon.OnBackPress does).
	/// </summary>
	public static IEnumerator levelComplete() {
		if (level_complete_called == 1 || zombiTarget != 0) {
			yield break;
		}
		level_complete_called = 1;
		PlayerPrefs.SetInt("TotalKilledZombie", scr_CannonMove.TOTALKILLEDZOMBIE);
		scr_CannonMove.allowTouch = 0;
		if (Pause_active > 0) {
			yield break;
		}
		GameObject levelComplete = (GameObject.Find("menu").transform.FindChild("level_completed") as Transform).gameObject;
		levelComplete.SetActiveRecursively(true);
		levelComplete.transform.GetComponent<s_level_completed>().enabled = true;
		levelComplete.SendMessage("init_levelComplete");
	}
	
	/// <summary>
	/// The level objects' shared sounds (0 zombie impact, 1 shot, 3 heavy impact, 4 roll, 7 and 10
	/// landmine on zombie 4, plain and gore, others an object's soundID), silent with sound off.
	/// </summary>
	public static void playCommonSounds(int soundId, float volume) {
		if (s_SettingScreen.sound_status == 0 || soundId < 0 || soundId >= commonSounds.Length) {
			return;
		}
		if (commonSounds[soundId] == null) {
			commonSounds[soundId] = Resources.Load("CommonSounds/sound_" + soundId) as AudioClip;
		}
		Camera.main.audio.PlayOneShot(commonSounds[soundId], Mathf.Clamp01(volume));
	}
	
	void Update() {
		if (game_mode != 1) {
			return;
		}
		// What a level can score: every target killed by a head shot and every obstacle touched.
		maxScore = TOTALTARGETS * 1500 + TOTALOBSTACLES * 25;
		// While a boost tutorial is up (Pause_active 1) it lets touches through only on the boost
		// buttons (s_powerInstructions.Update), so allowTouch alone gates the HUD.
		if (scr_CannonMove.allowTouch != 1) {
			return;
		}
		if (Input.GetKeyUp(KeyCode.Escape) && Pause_active == 0) {
			hudButton(GameObject.Find("main").transform.FindChild("gameplay_top").FindChild("pause"));
			return;
		}
		if (Input.touchCount == 0) {
			return;
		}
		Touch touch = Input.GetTouch(0);
		RaycastHit hit;
		if (touch.phase == TouchPhase.Ended && Physics.Raycast(Camera.main.ScreenPointToRay(touch.position), out hit)) {
			hudButton(hit.transform);
		}
	}
	
	/// <summary>
	/// The gameplay HUD's buttons: pause, the boosts bought or given for this level, the zombie
	/// pack; and, with tap-to-remove armed, a tapped weapon.
	/// </summary>
	void hudButton(Transform button) {
		if (ttrActive && button.name == "ttrGO") {
			ttrActive = false;
			scr_CannonMove.ttr_power = -2;
			scr_CannonMove.flurry_TTR = -2;
			Destroy(button.root.gameObject);
			zombiTarget--;
			txtMTarget.text = zombiTarget.ToString();
			txtMTarget.Commit();
			if (zombiTarget == 0) {
				StartCoroutine(levelComplete());
			}
			return;
		}
		switch (button.name) {
		case "pause":
			if (Pause_active > 0) {
				break;
			}
			scr_CannonMove.allowTouch = 0;
			GameObject pausePopup = (GameObject) Instantiate(Resources.Load("prefab/pause"));
			s_touch_handler.openPopupTime = 0.7f;
			Camera.main.SendMessage("OpenPopUps", pausePopup);
			Pause_active = 1;
			break;
		case "btnPowMgt":
			if (scr_CannonMove.magnet_power <= -2) {
				foreach (scr_GearCollider gear in FindObjectsOfType(typeof(scr_GearCollider)) as scr_GearCollider[]) {
					gear.setMegnetCollider();
				}
				foreach (scr_landmine mine in FindObjectsOfType(typeof(scr_landmine)) as scr_landmine[]) {
					mine.setMegnetCollider();
				}
			}
			break;
		case "btnPowSKIP":
			if (scr_CannonMove.skip_power == 1 && zombiTarget > 0) {
				scr_CannonMove.skip_power = -2;
				zombiTarget = 0;
				// Level 20's skip tutorial (Pause_active 1) closes itself on this tap and opens
				// nothing after it, so the level completes from here.
				Pause_active = 0;
				StartCoroutine(levelComplete());
			}
			break;
		case "btnPowGZ":
			if (scr_CannonMove.ghost_power == 1) {
				scr_CannonMove.ghost_power = -2;
				scr_CannonMove.fireGhost = true;
			}
			break;
		case "btnPowTTR":
			if (scr_CannonMove.ttr_power == 1) {
				ttrActive = true;
			}
			break;
		case "btnzombiePack":
			if (scr_CannonMove.ZPUSED < 0 && PlayerPrefs.GetInt("ZombiePack", 0) > 0) {
				scr_CannonMove.ZPUSED = PlayerPrefs.GetInt("ZombiePack", 0);
				tk2dTextMesh txtZP = button.FindChild("txtZPZombies").GetComponent<tk2dTextMesh>();
				txtZP.text = scr_CannonMove.ZPUSED.ToString();
				txtZP.Commit();
			}
			break;
		}
	}
	
	// Sent with SetupLevel when a level is entered from the menu (s_levelPower.startGamePlay): the
	// HUD's score and target texts, which the level objects write.
	void init_gameplay() {
		txtMScore = GameObject.Find("txtMScore").GetComponent<tk2dTextMesh>();
		txtMTarget = GameObject.Find("txtMTarget").GetComponent<tk2dTextMesh>();
	}
	
	// Sent with SetupLevel at every start of a level, before its objects' Start counts them: the
	// lab's background and the level's fresh score, obstacles and zombies.
	void setBackGrounds() {
		GameObject.Find("main").transform.FindChild("background").renderer.material.mainTexture = Resources.Load("gameplay_material/Backgrounds/episod-" + Mathf.CeilToInt(float.Parse(LevelEditor.EditLevel_ID) / 20)) as Texture2D;
		newScore = 0;
		maxScore = 0;
		TOTALOBSTACLES = 0;
		level_complete_called = 0;
		zombieTypes = new List<int>();
		scr_CannonMove.TotalZombies = ALLOWED_ZOMBIE;
		updateData();
	}
	
	// Sent when the level is on screen: the level's time runs from here (s_level_completed reads it).
	void scoreTimer() {
		scr_CannonMove.levelStartTime = Time.time;
	}
	
	// The gameplay counterpart of s_touch_handler.update_Data: score, targets and zombies left,
	// coins and gems.
	void updateData() {
		txtMScore.text = newScore.ToString("#,###0");
		txtMScore.Commit();
		txtMTarget.text = zombiTarget.ToString();
		txtMTarget.Commit();
		tk2dTextMesh txtMZombiCount = GameObject.Find("zombieCount").GetComponent<tk2dTextMesh>();
		txtMZombiCount.text = scr_CannonMove.TotalZombies.ToString();
		txtMZombiCount.Commit();
		Transform buttons = GameObject.Find("menu").transform.FindChild("buttons");
		tk2dTextMesh txt_coins = buttons.FindChild("btn_coins").FindChild("text_coins").GetComponent<tk2dTextMesh>();
		txt_coins.text = s_mainCamera.Coins.ToString("#,###0");
		txt_coins.Commit();
		tk2dTextMesh txt_gems = buttons.FindChild("btn_gems").FindChild("text_gems").GetComponent<tk2dTextMesh>();
		txt_gems.text = s_mainCamera.Gems.ToString("#,###0");
		txt_gems.Commit();
	}
	
	// ---- the coins and gems store ----
	// Sent by the store when it is asked for a page it does not have (ShopDetails_Weapon.LoadCoinData):
	// the store closes and the screen under it takes taps again.
	void InAppBack_Btn() {
		GameObject.Find("otherScreen").transform.FindChild("inapp").gameObject.SetActive(false);
		if(game_mode == 0) {
			s_menu_scroll.pop_up_Flag = false;
			s_menu_scroll.do_click = 0;
		} else {
			Pause_active = 0;
			scr_CannonMove.allowTouch = 1;
		}
	}
	// ---- end of the coins and gems store ----

}
