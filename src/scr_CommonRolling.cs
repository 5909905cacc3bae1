/*
 * Registers itself as an obstacle, plays a throttled zombie sound for zombie hits above force 2,
 * and picks a rolling or heavy-impact sound for other hits by force band.
 */
using UnityEngine;
using System.Collections;
public class scr_CommonRolling : MonoBehaviour {
	
	private float force;
	private int allowSound = 1;
	
	// Use this for initialization
	void Start () {
		scr_MC_Play.TOTALOBSTACLES += 1;
	}
	
	void OnCollisionEnter(Collision c)
	{
		force = Mathf.Abs(c.impactForceSum.x + c.impactForceSum.y);
		if(c.transform.tag =="Zombie")
		{
			
			if(force>2)
			{
				if (allowSound == 1) {
					StartCoroutine(playZombieSound());
				}
			}
		}
		else if(c.transform.tag!="ZombiePices")
		{
			// Forces from 4 to 5 inclusive match neither band and play nothing; the heavy sound at
			// index 3 also ignores the pause flag.
			if(force>0.4f && force<4 && scr_MC_Play.Pause_active==0)
			{
				scr_MC_Play.playCommonSounds(4,force * 0.1f);
			}
			else if(force>5)
			{
				scr_MC_Play.playCommonSounds(3,1.0f);
			}
		}
	
	}
	void OnBecameInvisible()
	{
		if (transform.tag != "Obj_Chain") {
			Destroy (gameObject);
		}
	
	}
	private IEnumerator playZombieSound()
	{
		allowSound = 0;
		scr_MC_Play.playCommonSounds(0,force * 0.1f);
		yield return new WaitForSeconds(1.5f);
		allowSound = 1;
		
	}
}
