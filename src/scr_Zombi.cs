/*
 * Runs the timed removal of a zombie: after a delay it clears the zombie's children, plays a
 * pooled blast and sound, then destroys it and, when tagged Zombie, counts a save goal. The
 * zombieActive field is shared with the visibility and destroy callbacks, so a zombie destroyed
 * meanwhile skips the remaining steps.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class scr_Zombi : MonoBehaviour {

	private GameObject goBlastAnim;
	/// <summary>
	/// 0 after leaving view, 1 when visible or once the blast starts, 3 after OnDestroy.
	/// </summary>
	private int zombieActive;
	public AudioClip a_ZombieGone;
	
	void Start()
	{
		gameObject.AddComponent<GamePlayObject> ();
	}
	
	public Vector3 SleepVelocity = new Vector3(0, 0, 0);
	void stopZombieCoroutine()
	{
		// StopCoroutine by name only stops coroutines started by name, so the one below is
		// started by name: the pause stops the zombie's 5 seconds and its resume starts them again.
		StopCoroutine ("destroyBall");
	}
	
	void startZombieCoroutine()
	{
		StartCoroutine ("destroyBall", 0);
	}
	/// <summary>
	/// quickDestroy 0 waits 5 seconds and any other value 2; the checks against 3 after each wait
	/// stop the work if the object was destroyed meanwhile.
	/// </summary>
	public IEnumerator destroyBall(int quickDestroy)
	{
		if (quickDestroy == 0) 
		{
			yield return new WaitForSeconds (5);
		} 
		else 
		{
			yield return new WaitForSeconds (2);
		}

		if (zombieActive != 3) 
		{
			// zombi parts destroyed without goals complating
			foreach (Transform t in transform)
			{
				Object.Destroy(t.gameObject);	
			}
			// Also cancels a pending invisible removal, which destroys only while the value is
			// still 0.
			zombieActive = 1;
			goBlastAnim = PoolManager.Spawn ("ZR_ZombieDestroy");
			goBlastAnim.transform.parent = transform;
			goBlastAnim.transform.position = transform.position;
			if (s_SettingScreen.sound_status == 1){
				audio.PlayOneShot (a_ZombieGone);
			} 
			yield return new WaitForSeconds (1);
			if (zombieActive != 3)
			{
				Object.Destroy (gameObject);

				if (tag == "Zombie") 
				{
					// Exists stops at the first goal whose delegate returns true, so one matching
					// goal is counted; a limit of 75 first sends goal_Complete on count 75.
					s_mainCamera.mlist_notCompletedGoals.Exists (delegate(goals goal) {
						if(goal.shortName == "GP_SaveZ_Weapons_75") 
						{ 
							goal.currentValue++; 
							print (string.Empty + goal.name + " Count :" + goal.currentValue); 
							if (goal.currentValue >= goal.limit) { 
								print ("s_mainCamera.mlist_notCompletedGoals.IndexOf (G)  " + s_mainCamera.mlist_notCompletedGoals.IndexOf (goal)); 
								
								Camera.main.SendMessage("goal_Complete", s_mainCamera.mlist_notCompletedGoals.IndexOf (goal)); 
							}  
							return true;
						} 
						return false;
					});
				}

			}
		}
	}
	private void OnBecameVisible()
	{
		zombieActive = 1;
	}
	private void OnDestroy()
	{
		zombieActive = 3;
	}
	private IEnumerator OnBecameInvisible()
	{
		zombieActive = 0;
		yield return new WaitForSeconds (1.5f);
		if (zombieActive == 0) 
		{
			Object.Destroy (gameObject);
		}
	}

}
