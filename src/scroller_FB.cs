using UnityEngine;
using System.Collections;

/// <summary>
/// Scrolls the Facebook friends list (added to FBMoveContainer by h_FBLoadData).
/// </summary>
public class scroller_FB : MonoBehaviour {
	
	/// <summary>
	/// False while a Facebook loading overlay is up, true again when it closes; the list takes
	/// touches from the start.
	/// </summary>
	public static bool startTouch = true;
	public bool allow_scroll;
	
	/// <summary>
	/// Sets the scroll bound, one line below the last line of the list.
	/// </summary>
	public void setPos1(float y) {
	}

}
