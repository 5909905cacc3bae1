/*
 * Launches zombies that enter the fan's trigger along the fan's up direction and keeps nudging
 * them while inside; the first zombie also earns 25 points and advances the GP_Fan_75 goal.
 */
using UnityEngine;
using System.Collections;
using System;
public class scr_Fan : MonoBehaviour {
	
	private int zombiCount;	
	private int allowSound = 1;
	// Use this for initialization
	void Start () {
		
		scr_MC_Play.TOTALOBSTACLES += 1; 
	}
	void OnTriggerEnter(Collider c){
		if (c.transform.tag == "Zombie") {
			if (allowSound == 1) {
				StartCoroutine(playSound());
			}
			// Copying the fan's rotation onto the zombie root makes the relative upward impulse
			// point along the fan's own up axis.
			c.transform.root.eulerAngles = transform.root.eulerAngles;
			c.transform.root.rigidbody.AddRelativeForce(9*Vector3.up,ForceMode.Impulse);
			if(zombiCount==0)
			{
				zombiCount+=1;
				scr_MC_Play.newScore+=25;
				scr_MC_Play.txtMScore.text = (scr_MC_Play.newScore).ToString("#,###0");
				scr_MC_Play.txtMScore.Commit();
				checkingGoals2();
			}
		}
	
	}
	
	void OnTriggerStay(Collider c){
		if (c.transform.tag == "Zombie") {
			c.transform.root.rigidbody.AddRelativeForce(0.3f*Vector3.up,ForceMode.Impulse);
			
		}
	
	}
	private IEnumerator playSound()
	{
		allowSound = 0;
		audio.Play();
		yield return new WaitForSeconds(1.0f);
		allowSound = 1;
		
	}
	private void checkingGoals2()
	{
		// Exists serves only to find the first GP_Fan_75 goal; its predicate increments the count
		// and, when it equals the limit exactly, sends goal_Complete with the goal's list index to
		// the main camera.
		if(s_mainCamera.mlist_notCompletedGoals.Exists(delegate(goals goal)
 		{
 			if (goal.shortName == "GP_Fan_75") {
				goal.currentValue++;
				print(goal.name +" Count :" + goal.currentValue );
				if (goal.currentValue == goal.limit) {
					
					print("s_mainCamera.mlist_notCompletedGoals.IndexOf (G)  "+s_mainCamera.mlist_notCompletedGoals.IndexOf(goal));
					Camera.main.SendMessage("goal_Complete",s_mainCamera.mlist_notCompletedGoals.IndexOf(goal)); 
				}
				return true;
 			}
 			return false;
        	})){}
	}
	void OnDestroy()
	{
		
	}
}
