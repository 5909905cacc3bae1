using UnityEngine;
using System.Collections;

/// <summary>
/// Marker: a popup carrying it is moved aside and deactivated, not destroyed, when it closes.
/// </summary>
public class s_doNotDestroy : MonoBehaviour {
}
