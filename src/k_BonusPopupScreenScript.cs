using UnityEngine;
using System.Collections;

/// <summary>
/// Bonus popup opened from the power screen.
/// </summary>
public class k_BonusPopupScreenScript : MonoBehaviour {
}
