using UnityEngine;
using System.Collections;

/// <summary>
/// Popup shown on a tap on a locked lab.
/// </summary>
public class s_episod_locked : MonoBehaviour {
}
