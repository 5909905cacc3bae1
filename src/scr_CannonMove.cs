using UnityEngine;
using System.Collections;

/// <summary>
/// The cannon of a level: its touch gates, the zombies left and the state of the powers.
/// </summary>
public class scr_CannonMove : MonoBehaviour {
	
	public static int allowTouch = 1;
	public static int allowCannonMove = 1;
	public static int TotalZombies = 0;
	public static int ZPUSED = -1;					// zombie-pack zombies left; -1 pack not in use
	public static int TOTALKILLEDZOMBIE = 0;
	public static float levelStartTime = 0f;
	
	// Powers: -1 not offered, 0 offered, -2 bought, -3 free, 1 ready (ghost, ttr, skip).
	public static int magnet_power = -1;
	public static int sticky_power = 10;
	public static int trj_power = -1;
	public static int ttr_power = -1;
	public static int ghost_power = -1;
	public static int skip_power = -1;
	public static int flurry_Ghost = 0;
	public static int flurry_TTR = 0;

}
