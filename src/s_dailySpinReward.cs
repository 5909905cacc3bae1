using UnityEngine;
using System.Collections;

/// <summary>
/// Popup showing the daily spin's reward.
/// </summary>
public class s_dailySpinReward : MonoBehaviour {
}
