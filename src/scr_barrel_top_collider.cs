/*
 * Fails the level when anything except a zombie, the magnet collider, ttrGO or the pump box stays
 * in this trigger for 2 seconds while zombies remain. For the first three failures, counted in the
 * BeakerFailInst preference, play is paused during the wait and the scene is frozen under an
 * instruction prefab instead of showing the failed screen.
 */
using UnityEngine;
using System.Collections;

public class scr_barrel_top_collider : MonoBehaviour {

	int inContact = 0;

	IEnumerator OnTriggerStay(Collider c)
	{
		if (!c.tag.Contains ("Zombie") && (c.name != "p_mgtCollider") && (c.name != "ttrGO") && (c.name != "p_PumpBox")) 
		{
			inContact =1;

			if( (PlayerPrefs.GetInt("BeakerFailInst",0 ) <3) && (scr_MC_Play.zombiTarget > 0))
				scr_MC_Play.Pause_active =1;

			yield return new WaitForSeconds(2);

			if(PlayerPrefs.GetInt("BeakerFailInst",0 ) <3)
				scr_MC_Play.Pause_active =0;
			
			// OnTriggerExit clears inContact, so failure needs contact still held after the wait;
			// skip power -2 prevents it.
			if ((inContact == 1) && (scr_MC_Play.zombiTarget > 0) && (scr_CannonMove.skip_power != -2))
			{
				try
				{
					// -1 makes the zombiTarget > 0 tests fail, so later trigger calls and the
					// landmine checks do not fail the level again.
					scr_MC_Play.zombiTarget = -1;
				
					// Destroy is deferred to frame end, so transform stays usable below.
					Object.Destroy(transform.gameObject);

					if(PlayerPrefs.GetInt("BeakerFailInst",0 ) <3)
					{
						if(transform.root.rigidbody) 
							transform.root.rigidbody.isKinematic = true;
						
						if(c.transform.root.rigidbody) 
							c.transform.root.rigidbody.isKinematic = true;
					

						// Both roots move to z=-6, becoming kinematic first so physics does not
						// move them back.
						transform.root.position = new Vector3(transform.root.position.x,transform.root.position.y,-6);
						c.transform.root.position = new Vector3(c.transform.root.position.x,c.transform.root.position.y,-6);

						c.transform.root.parent = transform.parent;

						int count = PlayerPrefs.GetInt("BeakerFailInst",0);
						count++;
						PlayerPrefs.SetInt("BeakerFailInst",count);

						GameObject goInst =(GameObject) Instantiate(Resources.Load("LC_Objects/Others/p_BeakerFailInst"));
						goInst.transform.position = new Vector3(transform.root.position.x,transform.root.position.y+4.2f,-6.2f);

						goInst =null;
				
			
					}
					else
					{
			
						Object.Instantiate(Resources.Load("prefab/level_failed"));
					}
				}
				catch
				{
			
					Object.Instantiate(Resources.Load("prefab/level_failed"));
				}

			}
		}
	}
	void OnTriggerExit(Collider c)
	{
		inContact =0;
	}

	/// <summary>
	/// Releases the pause if this object is destroyed during the 2 second wait.
	/// </summary>
	private void OnDestroy()
	{
		if(PlayerPrefs.GetInt("BeakerFailInst",0 ) <3)
			scr_MC_Play.Pause_active =0;
	}
}
