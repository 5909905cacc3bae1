/*
 * Removes its own object once the first touch ends or is cancelled.
 */
using UnityEngine;

public class scr_ZombieHand : MonoBehaviour {

	void Start () {
	}

	void Update () {
		if (Input.touchCount > 0) 
		{
			Touch touch = Input.GetTouch(0);
			if ( touch.phase == TouchPhase.Canceled || touch.phase == TouchPhase.Ended )
			{
				// Destroy Point move effect
				Object.Destroy (gameObject);

			}
		}
	}
}
