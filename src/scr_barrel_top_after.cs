using UnityEngine;
using System.Collections;

public class scr_barrel_top_after : MonoBehaviour {
	int inContact = 0;
	void Start () {
	
	}
		IEnumerator OnTriggerStay(Collider c)
	{
		inContact =1;
		yield return new WaitForSeconds(2);
		try
		{
			// inContact is cleared by OnTriggerExit, so failure needs contact still held after 2
			// seconds.
			if ((inContact == 1) && (c.name != "p_mgtCollider") && (c.transform.root.FindChild("ttrGO")))
			{
				// Setting the target to -1 stops other hazards from failing or completing the
				// level again.
				scr_MC_Play.zombiTarget = -1;
				Object.Instantiate(Resources.Load("prefab/level_failed"));
				Object.Destroy(this.gameObject);
			}
		}
		catch {}
	}
	void OnTriggerExit(Collider c)
	{
		inContact =0;
	}
}
