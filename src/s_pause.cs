using UnityEngine;
using System.Collections;

/// <summary>
/// Pause popup of the gameplay.
/// </summary>
public class s_pause : MonoBehaviour {
	
	/// <summary>
	/// 1 when an instruction popup was up as the pause opened.
	/// </summary>
	public static int InstructionsOnScreen = 0;

}
