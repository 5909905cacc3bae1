/*
 * Runs one gear's contact with zombies. On start it registers the gear as a kill target and places
 * its collider between the gear and the gear wheel. On each zombie collision it scores, plays
 * crush sounds, updates goals and later removes the zombie. The first zombie hit counts as the
 * kill; after that, hits on parts whose parent is still tagged Zombie earn small random points.
 * Shared state lives in static fields on scr_MC_Play, scr_CannonMove and s_mainCamera, which these
 * handlers change directly.
 */
using UnityEngine;
using System.Collections;

public class scr_GearCollider : MonoBehaviour
{
	/// <summary>
	/// Stays zero until the first kill, and gates both the full kill branch and the magnet
	/// particle.
	/// </summary>
	private int zombiCount;
	private int nextScore;
	private int bloodOpecity;
	private Vector3 colliderPosition;
	public AudioClip a_ZombieCrush;
	private AudioClip a_ScreamCrush0, a_ScreamCrush1;

	void Start ()
	{
		// Each gear adds one kill target. A flipped gear (root z rotation above 250) takes the
		// target back, hands its ttrGO child to the parent so it survives, and removes itself.
		scr_MC_Play.zombiTarget++;
		if (transform.root.eulerAngles.z > 250) {
			scr_MC_Play.zombiTarget--;
			transform.FindChild ("ttrGO").parent = transform.parent;
			Destroy (transform.gameObject);
		} else {
			transform.root.tag = "Untagged";
			GameObject gearWheel_obj_tmp = GameObject.FindGameObjectWithTag("GearWheel");
			// The collider height sits halfway between the gear wheel and the root, plus 0.15. For
			// example, wheel y 3 and root y 1 give 1.15.
			colliderPosition = new Vector3(0,(gearWheel_obj_tmp.transform.position.y - transform.root.position.y)/2 + 0.15f,0);
			transform.localPosition = new Vector3(transform.localPosition.x,colliderPosition.y,transform.localPosition.z);
			gearWheel_obj_tmp = null;
			
			// On level "15", every sprite under the parent blinks red until the first kill stops
			// it.
			if (LevelEditor.EditLevel_ID == "15") {
				tk2dSprite[] blinking_sprites = transform.parent.GetComponentsInChildren<tk2dSprite>();
				foreach (tk2dSprite cur_sprite in blinking_sprites) {
					StartCoroutine ("decreaseAlpha", cur_sprite);
				}
				blinking_sprites = null;
			}
		}

		a_ScreamCrush0 = (AudioClip)Resources.Load("Zombie Scream/ZombieScreamCrush");
		a_ScreamCrush1 = (AudioClip)Resources.Load("Zombie Scream/ZombieScreamCrush-Gore");
		setBloodOpecity();
	}

	private void setBloodOpecity ()
	{
		// BloodStatus 0, the default, picks the plain scream; any other value picks the gore
		// scream, which is then played on each crush.
		bloodOpecity = PlayerPrefs.GetInt("BloodStatus",0);
		if(bloodOpecity == 0)
		{
			audio.clip = a_ScreamCrush0;
		}
		else
		{
			audio.clip = a_ScreamCrush1;
		}
	}
	
	IEnumerator decreaseAlpha (tk2dSprite sprite)
	{
		// Runs fifteen blinks. Each fades green and blue toward zero in steps of 0.2 every 0.07 s
		// and back, so a blink lasts roughly 0.8 s and ends on plain white.
		for(int i = 0; i < 15; i++)
		{
			float ic= 1f;
			while(ic>=0f)
			{
				sprite.color = new Color(1f,ic,ic,1f);
				yield return new WaitForSeconds(0.07f);
				ic = ic-.2f;
				
			}
			float dc= 0f;
			while(dc<=1f)
			{
				sprite.color = new Color(1f,dc,dc,1f);
				yield return new WaitForSeconds(0.07f);
				dc = dc+.2f;
			}
			sprite.color = new Color(1f,1f,1f,1f);
		}
	}

	IEnumerator OnCollisionEnter (Collision c)
	{
		if (c.transform.tag == "Zombie") {
			// Untagging the part and disabling its collider keeps the same part from being scored
			// twice.
			c.transform.tag = "Untagged";
			c.collider.enabled = false;
			audio.Play();
			audio.PlayOneShot(a_ZombieCrush);
			// For ghost zombies, every sibling part is untagged and dropped at once.
			if(c.transform.parent.name.Contains("ZombieGhost"))
			{
				foreach(Transform child in c.transform.parent) {
					child.tag = "Untagged";
					child.rigidbody.useGravity = true;
				}
			}

			PoolManager.Spawn("zombie-blood-gearwheel").transform.position = c.contacts[0].point;
			Destroy(c.transform.parent.GetComponent<scr_Zombi>());
			Destroy(c.gameObject.GetComponent<CharacterJoint>());
			c.rigidbody.useGravity = true;
			// Only the first zombie hit runs this branch; zombiCount rises inside it, so later
			// hits go to the else branch.
			if (zombiCount == 0) {
				c.transform.root.tag = "Untagged";
				gameObject.layer = 12;
				objectBloodImg();
				Destroy(transform.FindChild ("ttrGO").gameObject);
				Destroy(GameObject.FindGameObjectWithTag ("GearWheel").transform.FindChild ("ttrGO").gameObject);
				zombiCount++;
				// The target count stops at zero, and the HUD label is rewritten and committed.
				if(scr_MC_Play.zombiTarget > 0) {
					scr_MC_Play.zombiTarget--;
					scr_MC_Play.txtMTarget.text = scr_MC_Play.zombiTarget.ToString();
					scr_MC_Play.txtMTarget.Commit();
				}
				
				// Head hits score 1500 and other parts 750, doubled when TotalZombies is zero and
				// ZPUSED is not negative, so a head hit then gives 3000.
				if (c.transform.name == "Head") {
					nextScore = 1500;
				} else {
					nextScore = 750;
				}
				
				if (scr_CannonMove.TotalZombies == 0 && scr_CannonMove.ZPUSED >= 0) {
					nextScore += nextScore;
				}
				
				GameObject score = PoolManager.Spawn("p_AnimScore");
				score.transform.position = new Vector3(transform.position.x,transform.position.y,-4.0f);
				score.SendMessage ("scoreAnimationStuff", "+" + nextScore);
				score = null;
				
				scr_MC_Play.newScore += nextScore;
				scr_MC_Play.txtMScore.text = scr_MC_Play.newScore.ToString("#,###0");
				scr_MC_Play.txtMScore.Commit();
				
				// Reaching the last target waits 2 s before starting level completion, which also
				// delays every step below.
				if (scr_MC_Play.zombiTarget == 0) {
					yield return new WaitForSeconds(2.0f);
                    StartCoroutine(scr_MC_Play.levelComplete());
				}
				
				
				// With magnet power at -2 or below, the magnet collider child is removed; a
				// missing child is ignored.
				if (scr_CannonMove.magnet_power <= -2) {
						try{
							Destroy (transform.FindChild ("p_mgtCollider").gameObject);
						}catch {}
				}
				// Level "15" stops the blinking started in Start and resets every sprite to white.
				if (LevelEditor.EditLevel_ID == "15") {
					Camera.main.SendMessage ("StopBlinking");
					StopCoroutine ("decreaseAlpha");
					tk2dSprite[] sprComponenet = transform.parent.GetComponentsInChildren<tk2dSprite>();
					foreach (tk2dSprite sprite in sprComponenet) {
						sprite.color = new Color (1, 1, 1, 1);
					}
					sprComponenet = null;
				}
				
				scr_CannonMove.TOTALKILLEDZOMBIE++ ;
				checkingGoals2(c);
			} else if (c.transform.parent.tag == "Zombie") {
				c.transform.root.tag = "Untagged";
				// Random.Range with ints excludes the upper bound, so a part scores 50 to 99,
				// doubled when TotalZombies is zero.
				nextScore = Random.Range(50,100);
				
				if (scr_CannonMove.TotalZombies == 0) {
					nextScore += nextScore;
				}
				
				scr_MC_Play.newScore += nextScore;
				scr_MC_Play.txtMScore.text = scr_MC_Play.newScore.ToString("#,###0");
				scr_MC_Play.txtMScore.Commit();
				
				GameObject score = PoolManager.Spawn("p_AnimScore");
				score.transform.position = new Vector3(c.transform.position.x,c.transform.position.y,-4.0f);
				score.SendMessage ("scoreAnimationStuff", "+" + nextScore);
				score = null;
				
				scr_CannonMove.TOTALKILLEDZOMBIE++ ;
			}
			
			// The zombie stays 3 s, falling under the gravity enabled above, before its root is
			// destroyed; exceptions from the destroy are swallowed.
			yield return new WaitForSeconds(3.0f);
			
			try {
                Destroy(c.transform.root.gameObject);
			} catch {
			}
		}
	}

	private void objectBloodImg()
	{
		try{
			// Both this gear's wheel and the gear wheel switch to the blood sprite; a missing
			// Wheel child silently stops the swap.
			tk2dSprite wheel = transform.parent.FindChild("Wheel").GetComponent<tk2dSprite>();
			wheel.spriteId = wheel.GetSpriteIdByName ("14-wheel-blood");
			wheel = GameObject.FindGameObjectWithTag ("GearWheel").transform.FindChild ("Wheel").GetComponent<tk2dSprite>();
			wheel.spriteId = wheel.GetSpriteIdByName ("14-wheel-blood");
			wheel = null;
		}catch {}
	}
	/// <summary>
	/// Adds the magnet particle 0.7 above the collider, but only while no zombie has been killed.
	/// </summary>
	public void setMegnetCollider ()
	{
		if (zombiCount == 0) {
			GameObject magnet_obj_tmp = PoolManager.Spawn("MagnetParticle");
			magnet_obj_tmp.transform.parent = transform;
			magnet_obj_tmp.transform.localPosition = new Vector3(0,0.7f,0);
			magnet_obj_tmp = null;
		}
	}

	private void checkingGoals2 (Collision part)
	{
		// Goals are scanned only when some pending goal's short name contains "GP", and each goal
		// is handled by the first branch it matches.
		if (s_mainCamera.mlist_notCompletedGoals.Exists (G => G.shortName.Contains ("GP"))) {
			int killGoalCounted = 0;
			int headshotGoalCounted = 0;
			foreach (goals G in s_mainCamera.mlist_notCompletedGoals) {
				// Kill and headshot goals advance at most once per call, and headshots only when
				// the hit part is named Head. Completion is reported by the goal's list index when
				// the count equals the limit.
				if (killGoalCounted == 0 && G.shortName.Contains ("GP_Kill")) {
					killGoalCounted = 1;
					G.currentValue++;
					
					print (string.Empty + G.name + " Count :" + G.currentValue);
					if (G.currentValue == G.limit) {
						print ("s_mainCamera.mlist_notCompletedGoals.IndexOf (G)  " + s_mainCamera.mlist_notCompletedGoals.IndexOf (G));
						Camera.main.SendMessage ("goal_Complete", s_mainCamera.mlist_notCompletedGoals.IndexOf (G));
					}
					
				} else if (headshotGoalCounted == 0 && (part.transform.name == "Head") && G.shortName.Contains ("GP_HS")) {
					headshotGoalCounted = 1;
					G.currentValue++;
					
					print (string.Empty + G.name + " Count :" + G.currentValue);
					if (G.currentValue == G.limit) {
						print ("s_mainCamera.mlist_notCompletedGoals.IndexOf (G)  " + s_mainCamera.mlist_notCompletedGoals.IndexOf (G));
						Camera.main.SendMessage ("goal_Complete", s_mainCamera.mlist_notCompletedGoals.IndexOf (G));
					}
					
				} else if (G.shortName == "GP_Litre_1000") {
					// The litre goal adds 10 per kill and completes at or above its limit.
					G.currentValue = G.currentValue + 10;
					
					print (string.Empty + G.name + " Count :" + G.currentValue);
					if (G.currentValue >= G.limit) {
						print ("s_mainCamera.mlist_notCompletedGoals.IndexOf (G)  " + s_mainCamera.mlist_notCompletedGoals.IndexOf (G));
						Camera.main.SendMessage ("goal_Complete", s_mainCamera.mlist_notCompletedGoals.IndexOf (G));
					}
					
				} else if (G.shortName.Contains ("GP_KT")) {
					// Kill-type goals compare the digits left in the zombie's parent name with
					// those in the goal name; "Zombie3" and "GP_KT_3" both give 3. Both names must
					// hold digits for int.Parse to succeed.
					int zombieType = int.Parse (System.Text.RegularExpressions.Regex.Replace (part.transform.parent.name, "[^0-9]+", string.Empty));
					int goalType = int.Parse (System.Text.RegularExpressions.Regex.Replace (G.shortName, "[^0-9]+", string.Empty));
					print ("partName::::::::::::::::::: " + zombieType);
					print ("goalName::::::::::::::::::: " + goalType);
					if (zombieType == goalType) {
						G.currentValue++;
						
						print (string.Empty + G.name + " Count :" + G.currentValue);
						if (G.currentValue == G.limit) {
							print ("s_mainCamera.mlist_notCompletedGoals.IndexOf (G)  " + s_mainCamera.mlist_notCompletedGoals.IndexOf (G));
							Camera.main.SendMessage ("goal_Complete", s_mainCamera.mlist_notCompletedGoals.IndexOf (G));
						}
					}
				} else if (G.shortName == "GP_GW_35") {
					G.currentValue++;
					
					print (string.Empty + G.name + " Count :" + G.currentValue);
					if (G.currentValue == G.limit) {
						print ("s_mainCamera.mlist_notCompletedGoals.IndexOf (G)  " + s_mainCamera.mlist_notCompletedGoals.IndexOf (G));
						Camera.main.SendMessage ("goal_Complete", s_mainCamera.mlist_notCompletedGoals.IndexOf (G));
					}
					
				} else if (G.shortName == "GP_LC_DifZ") {
					// Different-zombie goals only record the type number in a shared list, created
					// on first use; nothing here completes them.
					if (scr_MC_Play.zombieTypes == null) {
						scr_MC_Play.zombieTypes = new System.Collections.Generic.List<int>();
					}
					scr_MC_Play.zombieTypes.Add (int.Parse (System.Text.RegularExpressions.Regex.Replace (part.transform.parent.name, "[^0-9]+", string.Empty)));
				}
			}
		}
		part = null;
	}

	void OnDestroy() {
		a_ScreamCrush1 = a_ScreamCrush0 = null;
		a_ZombieCrush = null;
	}
}
