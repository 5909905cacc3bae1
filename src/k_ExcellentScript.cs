using UnityEngine;
using System.Collections;

/// <summary>
/// Popup shown when the energy has been refilled.
/// </summary>
public class k_ExcellentScript : MonoBehaviour {
}
