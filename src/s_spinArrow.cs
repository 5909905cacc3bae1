using UnityEngine;
using System.Collections;

/// <summary>
/// The pointer of the daily spin wheel (DailySpin_Root/Other/Arrow_2, a trigger): the slot sprite
/// ("Power_<id>") that turns into it is the one under the pointer, and DailySpinHandler stops the
/// wheel when that names the drawn prize.
/// </summary>
public class s_spinArrow : MonoBehaviour
{
	// Sent as a spin starts: no slot has been read for it yet.
	void SetRandomNumber ()
	{
		DailySpinHandler.CurrentObject = string.Empty;
	}

	void OnTriggerEnter (Collider other)
	{
		DailySpinHandler.CurrentObject = other.name;
	}
}
