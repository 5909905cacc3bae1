/*
 * Shows a pooled fog effect for 3 seconds under this object when a zombie enters the trigger.
 */
using UnityEngine;
using System.Collections;

public class scr_acid_collider : MonoBehaviour {
	
	private GameObject goParticles;
	private int allow = 1;
	
	void Start () 
	{
	}
	
	IEnumerator OnTriggerEnter(Collider c)
	{
		if ((c.tag == "Zombie") && (allow == 1))
		{
			// While allow is 0, zombies entering during the 3 seconds spawn no second fog.
			allow =0;
			goParticles = PoolManager.Spawn ("beaker-fog");
			goParticles.transform.parent = transform;
			goParticles.transform.localPosition = Vector3.zero;
			yield return new WaitForSeconds (3);
			Object.Destroy(goParticles);
			goParticles =null;
			allow =1;
		}
	}
	private void OnDestroy()
	{
		goParticles =null;
	}
}
