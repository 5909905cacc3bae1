using UnityEngine;
using System.Collections;

/// <summary>
/// Popup confirming a bought daily spin.
/// </summary>
public class s_spinPurchased : MonoBehaviour {
}
