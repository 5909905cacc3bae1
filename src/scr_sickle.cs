/*
 * Moves its rigidbody's centre of mass to local x -0.3, if present.
 */
using UnityEngine;

public class scr_sickle : MonoBehaviour {

	void Start () 
	{
		if (rigidbody)
		{
			transform.rigidbody.centerOfMass = new Vector3(-0.3f,0,0);
		}
	}

}
