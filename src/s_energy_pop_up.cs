using UnityEngine;
using System.Collections;

/// <summary>
/// Popup shown when the energy runs out.
/// </summary>
public class s_energy_pop_up : MonoBehaviour {
	
	/// <summary>
	/// The screen to return to ("MainScreen", "level_screen", "power_screen_Energy", "level_completed",
	/// "level_failed"); empty when none.
	/// </summary>
	public static string lastScreen = string.Empty;

}
