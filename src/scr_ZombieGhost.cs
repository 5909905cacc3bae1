/*
 * Empty behaviour: Start and the trigger handler do nothing.
 */
using UnityEngine;

public class scr_ZombieGhost : MonoBehaviour {

	void Start () {
	}

	void OnTriggerEnter(Collider c)
	{
	}	
}
