using UnityEngine;
using System.Collections;

/// <summary>
/// Popup of the free energy reload.
/// </summary>
public class k_ReloadFreeEnergyScript : MonoBehaviour {
	
	/// <summary>
	/// The screen to return to ("mainScreen", "level_completed", "level_failed"); empty when none.
	/// </summary>
	public static string lastScreen = string.Empty;

}
