/*
 * Registers itself as an obstacle at start, awards 25 points the first time a zombie hits it, and
 * plays collision sounds scaled by impact force; objects not tagged Obj_Chain destroy themselves
 * once no camera sees them.
 */
using UnityEngine;
using System.Collections;

public class scr_CommonPoints : MonoBehaviour
{
		private int zombiCount;	
		private float force;
		private int allowSound = 1;
	public int soundID=0;

		// Use this for initialization
		void Start ()
		{
				scr_MC_Play.TOTALOBSTACLES += 1;
		}

		void OnCollisionEnter (Collision c)
		{
				// Force is the absolute sum of the x and y impulse parts, so opposite signs
				// cancel: an impulse of (3, -1) gives 2.
				force = Mathf.Abs (c.impactForceSum.x + c.impactForceSum.y);
		if (c.transform.tag == "Zombie") {
						if (zombiCount == 0) {
								zombiCount += 1;
								scr_MC_Play.newScore += 25;
								scr_MC_Play.txtMScore.text = (scr_MC_Play.newScore).ToString ("#,###0");
								scr_MC_Play.txtMScore.Commit ();
						}
			if(force>2)
			{
				if (allowSound == 1) {
					StartCoroutine(playZombieSound());
				}
			}
				} else if (transform.tag != "PlatForm" && c.transform.tag != "ZombiePices" && c.transform.name != "p_PumpBox") {
			if(soundID!=21)
			{
			if(force>3)
			{
				if(scr_MC_Play.Pause_active==0)
				{
					
					// Volume is a tenth of the force, so a hit of force 5 plays at 0.5; sound 21
					// is never played here.
					scr_MC_Play.playCommonSounds(soundID,force * 0.1f);
				}
			}
			}
		}
	}

		void OnBecameInvisible ()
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
