using UnityEngine;
using System.Collections;

/// <summary>
/// Goal screen.
/// </summary>
public class s_goal : MonoBehaviour {
	
	/// <summary>
	/// True while the goal screen is up; the map takes no swipes meanwhile.
	/// </summary>
	public static bool goal_active = false;

}
