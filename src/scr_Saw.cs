using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Text.RegularExpressions;

/// <summary>
/// Saw weapon of a level, modelled on the landmine and the gear wheel: the first zombie part that
/// touches it is killed for full score and removes one target; later hits give small scores.
/// </summary>
public class scr_Saw : MonoBehaviour {
	
	private int zombiCount = 0;
	private int nextScore = 0;
	private int bloodOpecity = 0;
	
	void Start ()
	{
		// Each saw adds one to the level target, as the landmine and the gear wheel do.
		scr_MC_Play.zombiTarget++;
		setBloodOpecity();
	}
	
	void OnCollisionEnter (Collision c)
	{
		StartCoroutine(killZombie(c.transform));
	}
	
	void OnTriggerEnter (Collider c)
	{
		StartCoroutine(killZombie(c.transform));
	}
	
	IEnumerator killZombie (Transform part)
	{
		if (part.tag != "Zombie" || part.parent == null) {
			yield break;
		}
		audio.Play();
		// Retagged parts no longer match "Zombie", so they do not hit this weapon again.
		part.tag = "ZombiePices";
		Object.Destroy(part.GetComponent<CharacterJoint>());
		Object.Destroy(part.root.gameObject, 3);
		if (zombiCount == 0) {
			zombiCount++;
			gameObject.layer = 12;
			Object.Destroy(transform.root.FindChild("ttrGO").gameObject);
			if (scr_MC_Play.zombiTarget > 0) {
				scr_MC_Play.zombiTarget--;
				scr_MC_Play.txtMTarget.text = scr_MC_Play.zombiTarget.ToString();
				scr_MC_Play.txtMTarget.Commit();
			}
			nextScore = part.name == "Head" ? 1500 : 750;
			// bonus Score for skiping shot
			if ((scr_CannonMove.TotalZombies == 0) && (scr_CannonMove.ZPUSED >= 0)) {
				nextScore = nextScore + nextScore;
			}
			scr_CannonMove.TOTALKILLEDZOMBIE++;
			checkingGoals(part);
			if (scr_MC_Play.zombiTarget == 0) {
				StartCoroutine(scr_MC_Play.levelComplete());
			}
		} else {
			nextScore = Random.Range(50, 100);
		}
		GameObject score = PoolManager.Spawn("p_AnimScore");
		score.transform.position = new Vector3(transform.position.x, transform.position.y, -4);
		score.SendMessage("scoreAnimationStuff", "+" + nextScore.ToString());
		scr_MC_Play.newScore += nextScore;
		scr_MC_Play.txtMScore.text = scr_MC_Play.newScore.ToString("#,###0");
		scr_MC_Play.txtMScore.Commit();
	}
	
	// Sent by the settings' blood switch to the weapons in play: any nonzero BloodStatus selects
	// the gore scream, as on the gear wheel.
	void setBloodOpecity ()
	{
		bloodOpecity = PlayerPrefs.GetInt("BloodStatus", 0);
		audio.clip = (AudioClip)Resources.Load(bloodOpecity == 0 ? "Zombie Scream/ZombieScreamCrush" : "Zombie Scream/ZombieScreamCrush-Gore");
	}
	
	// The kill, head shot and zombie type goals for one kill, as the landmine and the gear wheel
	// count them; each advances at most once.
	void checkingGoals (Transform part)
	{
		bool killCounted = false, headCounted = false;
		foreach (goals G in s_mainCamera.mlist_notCompletedGoals) {
			bool counts = false;
			if (!killCounted && G.shortName.Contains("GP_Kill")) {
				killCounted = counts = true;
			} else if (!headCounted && part.name == "Head" && G.shortName.Contains("GP_HS")) {
				headCounted = counts = true;
			} else if (G.shortName.Contains("GP_KT")) {
				counts = Regex.Replace(part.parent.name, "[^0-9]+", string.Empty) == Regex.Replace(G.shortName, "[^0-9]+", string.Empty);
			} else if (G.shortName == "GP_LC_DifZ") {
				if (scr_MC_Play.zombieTypes == null) {
					scr_MC_Play.zombieTypes = new List<int>();
				}
				scr_MC_Play.zombieTypes.Add(int.Parse(Regex.Replace(part.parent.name, "[^0-9]+", string.Empty)));
			}
			if (counts) {
				G.currentValue++;
				print(G.name + " Count :" + G.currentValue);
				if (G.currentValue == G.limit) {
					Camera.main.SendMessage("goal_Complete", s_mainCamera.mlist_notCompletedGoals.IndexOf(G));
				}
			}
		}
	}
}
