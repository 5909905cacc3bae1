/*
 * Handles a zombie hitting a mine: the zombie is stripped into loose physics pieces, and the first
 * hit disables the mine, lowers the shared zombie target, awards score and advances play goals.
 * Start adds one to scr_MC_Play.zombiTarget for each mine, and the first hit removes it, starting
 * levelComplete when the count reaches 0. Later hits on a disabled mine only give a small random
 * score. OnBecameInvisible then fails the level if the mine never fired, or counts a drop goal and
 * tidies up.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Text.RegularExpressions;


public class scr_landmine : MonoBehaviour {
	
	/// <summary>
	/// 0 until the first zombie hit, then 1; it selects full or small scoring and the
	/// OnBecameInvisible branch.
	/// </summary>
	private int zombiCount = 0;
	private int nextScore = 0;
	private int bloodOpecity = 0;
	
	private Component[] zombieComponents;
	
	
	public AudioClip a_ScreamBurn;
	
	void Start () 
	{
		scr_MC_Play.zombiTarget++;
		// BloodStatus shifts the common sound index: 0 gives sound 7, 1 gives 10.
		bloodOpecity = PlayerPrefs.GetInt ("BloodStatus", 0);

	}

	IEnumerator OnCollisionEnter(Collision c)
	{

		if (c.transform.tag == "Zombie") 
		{
		
			c.transform.root.eulerAngles = transform.root.eulerAngles;

			
		
			audio.Play();

			// Removing every run of non-digits joins all the digits in the parent name, so "a1b2"
			// parses as 12; a name without digits makes int.Parse throw and ends the handler here.
			if(int.Parse(Regex.Replace(c.transform.parent.name, "[^0-9]+", string.Empty)) == 4)
			{
				scr_MC_Play.playCommonSounds((7 + (3 *bloodOpecity)),1);
			}
			else
			{
				audio.PlayOneShot(a_ScreamBurn);
			}
			
			PoolManager.Spawn ("CFXM_Explosion").transform.position = c.contacts[0].point;
			
			// Every root component except Transform and GamePlayObject is removed, so only the
			// children keep moving as separate bodies.
			zombieComponents = c.transform.root.GetComponents<Component>();
			
			foreach (Component cnt in zombieComponents)
			{
				if ((cnt.GetType().Name != "Transform") && (cnt.GetType().Name != "GamePlayObject"))
				{
					Object.Destroy(cnt);
				}
			}

			zombieComponents =null;

			// Each direct child is retagged, pushed up by an impulse of 5 in its own frame and
			// freed from its joint; the loop expects every child to have a rigidbody.
			foreach (Transform t in c.transform.root) 
			{
				t.tag = "ZombiePices";
				t.rigidbody.AddRelativeForce(5 * Vector3.up, ForceMode.Impulse);
				Object.Destroy(t.GetComponent<CharacterJoint>());
				t.gameObject.layer = 14;
			}


			// Only the first hit disables the mine, with layer 12 and the disabled sprite.
			if (zombiCount ==0)
			{
				gameObject.layer = 12;
				transform.parent.GetComponent<tk2dSprite>().spriteId = transform.parent.GetComponent<tk2dSprite>().GetSpriteIdByName("9-land-mine-disable");


				zombiCount++;
				Object.Destroy(transform.root.FindChild("ttrGO").gameObject);
				
				// Lowered only while positive, so a failed value of -1 or a reached 0 stays as it
				// is.
				if (scr_MC_Play.zombiTarget > 0)
				{
					scr_MC_Play.zombiTarget--;
					scr_MC_Play.txtMTarget.text = scr_MC_Play.zombiTarget.ToString();
					scr_MC_Play.txtMTarget.Commit();
				}
				yield return new WaitForSeconds(1);
				
				if (c.transform.name == "Head")
				{
					// A head hit scores 1500, any other part 750; with no zombies left and ZPUSED
					// at least 0 it doubles, so a head gives 3000.
					nextScore = 1500;
				}
				else
				{
					nextScore = 750;
				}
				
				// bonus Score for skiping shot
				
				if ((scr_CannonMove.TotalZombies == 0) && (scr_CannonMove.ZPUSED >=0))
				{
					nextScore = nextScore+nextScore;
				}
				
				GameObject score = PoolManager.Spawn ("p_AnimScore");
				score.transform.position = new Vector3(transform.position.x,transform.position.y,-4);
				score.SendMessage("scoreAnimationStuff", "+"+nextScore.ToString());
				score =null;

				
				scr_MC_Play.newScore += nextScore;
				// The format groups thousands: 12345 shows as "12,345".
				scr_MC_Play.txtMScore.text = scr_MC_Play.newScore.ToString("#,###0");
				scr_MC_Play.txtMScore.Commit();

				// Read after the 1 second wait, so it sees decrements made meanwhile by other
				// mines.
				if (scr_MC_Play.zombiTarget == 0)
				{	
					StartCoroutine(scr_MC_Play.levelComplete());
				}
				if ((scr_CannonMove.magnet_power <= -2))
				{
					// The catch ignores a mine without a p_mgtCollider child.
					try
					{
						Object.Destroy(transform.FindChild("p_mgtCollider").gameObject);
					}
					catch {}
				}

				if(LevelEditor.EditLevel_ID == "28")
				{
					Camera.main.SendMessage("StopBlinking");
					Object.Destroy(GameObject.Find("GuideAim"));
				}

				checkingGoals2(c);
			}
			else
			{
				// Random.Range with ints excludes the upper bound, giving 50 to 99, or 100 to 198
				// when doubled.
				nextScore = Random.Range(50,100);
				if (scr_CannonMove.TotalZombies == 0)
				{
					nextScore = nextScore+nextScore;
				}
				scr_MC_Play.newScore += nextScore;
				scr_MC_Play.txtMScore.text = scr_MC_Play.newScore.ToString("#,###0");
				scr_MC_Play.txtMScore.Commit();
				
				GameObject score = PoolManager.Spawn ("p_AnimScore");
				score.transform.position = new Vector3(transform.position.x,transform.position.y,-4);
				score.SendMessage("scoreAnimationStuff", "+"+nextScore.ToString());
				score =null;
			}
			// Counts every zombie hit, including hits after the mine is disabled.
			scr_CannonMove.TOTALKILLEDZOMBIE++;
			yield return new WaitForSeconds(3);
			
			
		
			
			// Runs 3 seconds later; the catch covers a zombie already removed in that time.
			try {
				Object.Destroy(c.transform.root.gameObject);
			}
			catch{}
		}
	}
	
	
	IEnumerator OnBecameInvisible()
	{
		yield return new WaitForSeconds(1);
		
		// Leaving view unfired while targets remain fails the level.
		if ((zombiCount == 0) && (scr_MC_Play.zombiTarget > 0) && (scr_CannonMove.skip_power != -2))
		{
			scr_MC_Play.zombiTarget = -1;
			
			// The first three failures, counted in LevalFailInst and only while unpaused, freeze
			// the mine's root at local (-2.2, 0, -6) under an instruction prefab instead of
			// loading the failed screen.
			if((PlayerPrefs.GetInt("LevalFailInst",0 ) < 3) && (scr_MC_Play.Pause_active == 0))
			{
				int count = PlayerPrefs.GetInt("LevalFailInst",0);
				count++;
				PlayerPrefs.SetInt("LevalFailInst",count);
				
				GameObject goInst =(GameObject) Instantiate(Resources.Load("LC_Objects/Others/p_LevalFailInst"));
				transform.root.localPosition = new Vector3(-2.2f,0,-6);
				
				if(transform.root.rigidbody)  transform.root.rigidbody.isKinematic = true;
				
				foreach (Transform trfm in transform.root) 
				{
					if(trfm.rigidbody) trfm.rigidbody.isKinematic = true;
				}
				Object.Destroy(transform.root.FindChild("ttrGO").gameObject);
				
				if (scr_CannonMove.magnet_power == -2)
				{
					Object.Destroy(transform.FindChild("p_mgtCollider").gameObject);
				}

				transform.root.parent = goInst.transform;
				
			}
			else
			{
				Object.Instantiate(Resources.Load("prefab/level_failed"));
				Object.Destroy(transform.root.gameObject);
			}
		}
		else if ((zombiCount == 1) && (scr_MC_Play.zombiTarget >= 0))
		{
			s_mainCamera.mlist_notCompletedGoals.Exists (delegate(goals goal) {
				if(goal.shortName == "GP_DrpZombieWeapons_5") 
				{ 
					goal.currentValue++; 
					print (string.Empty + goal.name + " Count :" + goal.currentValue); 
					if (goal.currentValue == goal.limit) { 
						print ("s_mainCamera.mlist_notCompletedGoals.IndexOf (G)  " + s_mainCamera.mlist_notCompletedGoals.IndexOf (goal)); 
						
						Camera.main.SendMessage("goal_Complete", s_mainCamera.mlist_notCompletedGoals.IndexOf (goal)); 
					}  
					return true;
				} 
				return false;
			});
			
			 yield return new WaitForSeconds(3);
			
				// The root stays if the target reached 0 during the wait.
				if (scr_MC_Play.zombiTarget != 0)
				{
					Object.Destroy(transform.root.gameObject);
				}
		}
		else
		{
			yield return new WaitForSeconds(3);
			Object.Destroy(transform.root.gameObject);
		}
	}

	/// <summary>
	/// Attaches a magnet particle at local (0, 0.5, 0.5) only while the mine has not fired.
	/// </summary>
	public void setMegnetCollider()
	{
		if (zombiCount == 0)
		{
			//animation
			GameObject magnet = PoolManager.Spawn ("MagnetParticle");
			magnet.transform.parent = transform;
			magnet.transform.localPosition = new Vector3(0,0.5f,0.5f);
			magnet =null;
			
		}
	}
	/// <summary>
	/// Advances play goals for one mine hit, only when some unfinished goal name contains "GP". In
	/// one call only the first GP_Kill goal and the first GP_HS goal are counted, a headshot needs
	/// the hit part named Head, and each other goal is matched by the first branch its name fits.
	/// </summary>
	void checkingGoals2(Collision part)
	{
		if (s_mainCamera.mlist_notCompletedGoals.Exists(g => g.shortName.Contains("GP")))
		{
			int killGoalCounted = 0;
			int headshotGoalCounted = 0;
			foreach (goals G in s_mainCamera.mlist_notCompletedGoals) 
			{ 
				if((killGoalCounted == 0) && G.shortName.Contains("GP_Kill"))
				{
					killGoalCounted = 1;
					G.currentValue++; print (string.Empty + G.name + " Count :" + G.currentValue); 
					if (G.currentValue == G.limit) 
					{ print ("s_mainCamera.mlist_notCompletedGoals.IndexOf (G)  " + s_mainCamera.mlist_notCompletedGoals.IndexOf (G)); 
						
						Camera.main.SendMessage("goal_Complete", s_mainCamera.mlist_notCompletedGoals.IndexOf (G)); 
					} 
				}
				else if((headshotGoalCounted == 0) && (part.transform.name == "Head") && G.shortName.Contains("GP_HS"))
				{
					headshotGoalCounted =1;
					G.currentValue++; print (string.Empty + G.name + " Count :" + G.currentValue); 
					if (G.currentValue == G.limit) 
					{ print ("s_mainCamera.mlist_notCompletedGoals.IndexOf (G)  " + s_mainCamera.mlist_notCompletedGoals.IndexOf (G)); 
						
						Camera.main.SendMessage("goal_Complete", s_mainCamera.mlist_notCompletedGoals.IndexOf (G)); 
					} 
				}
				else if(G.shortName.Contains("GP_KT"))
				{
					// Both sides keep only their digits: a goal named GP_KT2 matches a zombie
					// whose parent name holds just the digit 2.
					int zombieType = int.Parse(Regex.Replace(part.transform.parent.name, "[^0-9]+", string.Empty));
					int goalType = int.Parse(Regex.Replace(G.shortName, "[^0-9]+", string.Empty));
					
					print("partName::::::::::::::::::: "+zombieType);
					print("goalName::::::::::::::::::: "+goalType);
					
					if(zombieType == goalType)
					{

						G.currentValue++; print (string.Empty + G.name + " Count :" + G.currentValue); 
						if (G.currentValue == G.limit) 
						{ print ("s_mainCamera.mlist_notCompletedGoals.IndexOf (G)  " + s_mainCamera.mlist_notCompletedGoals.IndexOf (G)); 
							
							Camera.main.SendMessage("goal_Complete", s_mainCamera.mlist_notCompletedGoals.IndexOf (G)); 
						} 
					}
				}
				else if( G.shortName == "GP_LM_30")
				{
					G.currentValue++; print (string.Empty + G.name + " Count :" + G.currentValue); 
					if (G.currentValue == G.limit) 
					{ print ("s_mainCamera.mlist_notCompletedGoals.IndexOf (G)  " + s_mainCamera.mlist_notCompletedGoals.IndexOf (G)); 
						
						Camera.main.SendMessage("goal_Complete", s_mainCamera.mlist_notCompletedGoals.IndexOf (G)); 
					} 
				}
				else if( G.shortName == "GP_ZParts_500")
				{
					// Adds 6 per hit and compares with >=: from 0, a limit of 500 is first met at
					// 504, on the 84th hit.
					G.currentValue = G.currentValue + 6; print (string.Empty + G.name + " Count :" + G.currentValue); 
					if (G.currentValue >= G.limit) 
					{ print ("s_mainCamera.mlist_notCompletedGoals.IndexOf (G)  " + s_mainCamera.mlist_notCompletedGoals.IndexOf (G)); 
						
						Camera.main.SendMessage("goal_Complete", s_mainCamera.mlist_notCompletedGoals.IndexOf (G)); 
					} 
				}

				else if( G.shortName == "GP_LC_DifZ")
				{
					if(scr_MC_Play.zombieTypes == null)
					{
						// Created on first use; one zombie type is appended per hit, duplicates
						// included.
						scr_MC_Play.zombieTypes = new List<int>();
					}
					scr_MC_Play.zombieTypes.Add(int.Parse(Regex.Replace(part.transform.parent.name, "[^0-9]+", string.Empty)));
				}
				
			}
		}
		part =null;
	}

}
