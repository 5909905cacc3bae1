using UnityEngine;
using System.Collections;

/// <summary>
/// The pointer of the daily spin wheel (DailySpin_Root/Other/Arrow_2): the slot sprite
/// ("Power_<id>") nearest to it is the one under it, and DailySpinHandler stops the wheel when
/// that names the drawn prize.
/// </summary>
public class s_spinArrow : MonoBehaviour
{
	Transform powers;

	void Start ()
	{
		powers = transform.root.FindChild ("SpinWheel").FindChild ("Powers");
	}

	// Sent as a spin starts: no slot has been read for it yet.
	void SetRandomNumber ()
	{
		DailySpinHandler.CurrentObject = string.Empty;
	}

	void Update ()
	{
		float nearest = float.MaxValue;
		foreach (Transform slot in powers) {
			if (slot.gameObject.activeSelf && Vector3.Distance (slot.GetChild (0).position, transform.position) < nearest) {
				nearest = Vector3.Distance (slot.GetChild (0).position, transform.position);
				DailySpinHandler.CurrentObject = slot.GetChild (0).name;
			}
		}
	}
}
