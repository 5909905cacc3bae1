/*
 * Spins its object endlessly, one turn per 3 seconds, positive z when the root's z angle exceeds
 * 250 degrees.
 */
using UnityEngine;

public class scr_rotatedWheel : MonoBehaviour {
	
	void Start () 
	{
		if (transform.root.eulerAngles.z > 250)
		{
			iTween.RotateBy( this.gameObject,iTween.Hash(  "z",1, "loopType", "loop", "easeType", "linear", "time",3));
		}
		else
		{
			iTween.RotateBy( this.gameObject,iTween.Hash( "z",-1,  "loopType", "loop", "easeType", "linear", "time",3));
		}
	}
	
}
