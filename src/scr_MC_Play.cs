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
	
	public static IEnumerator levelComplete() {
		yield break;
	}
	
	public static void playCommonSounds(int soundId, float volume) {
	}
	
	// Sent by s_mainCamera at the first start and by the settings' blood switch; the weapons
	// read BloodStatus when they start.
	void setBloodOpecity(int status) {
		PlayerPrefs.SetInt("BloodStatus", status);
	}

}
