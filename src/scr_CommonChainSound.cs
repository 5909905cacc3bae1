/*
 * Plays common sound 0 at full volume when a Zombie-tagged collider enters this trigger, then
 * blocks repeats for 1.5 seconds through the allowSound flag.
 */
using UnityEngine;
using System.Collections;
public class scr_CommonChainSound : MonoBehaviour {
	
	
	private float force;
	private int allowSound = 1;
		
	// Use this for initialization
	void Start () {
		
	}
	void OnTriggerEnter(Collider c)
	{
		
		if (c.transform.tag =="Zombie") {
			if (allowSound == 1) {
				StartCoroutine(playZombieSound());
			}
		}
	}
	private IEnumerator playZombieSound()
	{
		allowSound = 0;
		scr_MC_Play.playCommonSounds(0,1.0f);
		yield return new WaitForSeconds(1.5f);
		allowSound = 1;
		
	}
}
