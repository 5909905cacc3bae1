using UnityEngine;
using System.Collections;

/// <summary>
/// Popup of the less-gore option, shown from the level-complete screen.
/// </summary>
public class s_lessgorePopup : MonoBehaviour {
}
