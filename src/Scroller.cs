using UnityEngine;
using System.Collections;

/// <summary>
/// Scroll list.
/// </summary>
public class Scroller : MonoBehaviour {
	
	/// <summary>
	/// The screen that opened the list ("FaceBook", "powerScreen"); empty when none.
	/// </summary>
	public static string ScreenCalled = string.Empty;

}
