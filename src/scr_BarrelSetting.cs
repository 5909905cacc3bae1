/*
 * When a Zombie-tagged collider enters this trigger, it turns its own collider off and the sibling
 * barrel_collider on for two seconds, then swaps them back.
 */
using UnityEngine;
using System.Collections;

public class scr_BarrelSetting : MonoBehaviour
{
		GameObject goMainBarrel;
		private int allow = 1;
		// Use this for initialization
		void Start ()
		{
				goMainBarrel = transform.parent.FindChild ("barrel_collider").gameObject;
				goMainBarrel.collider.enabled = false;
		}
	
		void OnTriggerEnter (Collider c)
		{
				if (c.tag == "Zombie" && allow == 1) {
						// Zero until doSetting ends, so a second zombie can't restart the swap
						// early.
						allow = 0;
						this.collider.enabled = false;
						goMainBarrel.collider.enabled = true;
						StartCoroutine ("doSetting");
				}
		}
	
		IEnumerator doSetting ()
		{
				yield return new WaitForSeconds (2f);
				goMainBarrel.collider.enabled = false;
				this.collider.enabled = true;
				allow = 1;
		}
}
