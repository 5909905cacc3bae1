using UnityEngine;
using System.Collections;

/// <summary>
/// Holds the number of the level being played, as a string.
/// </summary>
public class LevelEditor : MonoBehaviour {
	
	/// <summary>
	/// Starts at "1", the level the first run plays (s_touch_handler), so it parses before a level is chosen.
	/// </summary>
	public static string EditLevel_ID = "1";

}
