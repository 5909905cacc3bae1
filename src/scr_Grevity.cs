/*
 * Acts as a gravity hole obstacle that tints its particle by episode. When a zombie enters its
 * trigger, it freezes the zombie, pulls it to the centre while shrinking it, then destroys it. The
 * first zombie it swallows scores 25 points and advances a goal.
 */
using UnityEngine;
using System.Collections;

public class scr_Grevity : MonoBehaviour
{
	private int zombiCount;

    private void Start()
    {
        scr_MC_Play.TOTALOBSTACLES++;
        // The episode is the level ID divided by 20, rounded up, so "45" gives 3 and the orange
        // tint. Episodes 1, 2 and above 7 keep the material's colour, and the ID must parse as a
        // number.
        int episode = Mathf.CeilToInt(float.Parse (LevelEditor.EditLevel_ID) / 20);
        if (episode == 3)
        {
			transform.parent.FindChild("Gravity-particle").renderer.material.SetColor ("_TintColor", new Color (1, 0.36f, 0, 0.58f));
        }
        if (episode == 4)
        {
			transform.parent.FindChild("Gravity-particle").renderer.material.SetColor ("_TintColor", new Color (0.9f, 0, 0, 0.91f));
        }
        if (episode == 5)
        {
			transform.parent.FindChild("Gravity-particle").renderer.material.SetColor ("_TintColor", new Color (0, 0.21f, 0.78f, 1));
        }
        if (episode == 6)
        {
			transform.parent.FindChild("Gravity-particle").renderer.material.SetColor ("_TintColor", new Color (0.78f, 0, 0.02f, 1));
        }
        if (episode == 7)
        {
			transform.parent.FindChild("Gravity-particle").renderer.material.SetColor ("_TintColor", new Color (0.7f, 0.55f, 0, 0.27f));
        }
	}
	
	IEnumerator OnTriggerEnter(Collider c)
	{
		if (c.transform.tag == "Zombie")
		{
			// The trigger stays off while one zombie is swallowed, so that zombie's other parts
			// don't restart this.
			transform.collider.enabled = false;
			audio.Play ();
			
			// Each direct child of the zombie root is made kinematic and collider-less, so physics
			// stays out of the tweens.
			foreach (Transform child in c.transform.root) {						
				child.rigidbody.isKinematic = true;
                child.collider.enabled = false;
			}
			
			c.transform.root.rigidbody.isKinematic = true;
			// The move runs 0.75 s and the shrink 0.65 s. The star effect appears at 0.4 s, and
			// the zombie is destroyed at 0.7 s.
			iTween.MoveTo(c.transform.root.gameObject, transform.position, 0.75f);
			iTween.ScaleTo(c.transform.root.gameObject, iTween.Hash("scale", Vector3.zero, "time", 0.65f));
			if (zombiCount == 0) {
				zombiCount++;
				scr_MC_Play.newScore += 25;
				scr_MC_Play.txtMScore.text = scr_MC_Play.newScore.ToString("#,###0");
				scr_MC_Play.txtMScore.Commit();
				checkingGoals2();
			}
			
			yield return new WaitForSeconds(0.4f);
			PoolManager.Spawn("CFXM_SoftStar").transform.position = new Vector3(transform.position.x,transform.position.y,-3.5f);
			yield return new WaitForSeconds(0.3f);
			transform.collider.enabled = true;
			Destroy (c.transform.root.gameObject);
		}

	}

    private void checkingGoals2()
    {
        // Exists stops at the first goal whose short name contains "GP_RH", so only that one
        // advances.
        if (s_mainCamera.mlist_notCompletedGoals.Exists(goal =>
        {
            if (goal.shortName.Contains("GP_RH"))
            {
                goal.currentValue++;

                print(string.Empty + goal.name + " Count :" + goal.currentValue);
                if (goal.currentValue == goal.limit)
                {
                    print("s_mainCamera.mlist_notCompletedGoals.IndexOf (G)  " + s_mainCamera.mlist_notCompletedGoals.IndexOf(goal));
                    Camera.main.SendMessage("goal_Complete", s_mainCamera.mlist_notCompletedGoals.IndexOf(goal));
                }
                return true;
            }
            else
                return false;
        }))
        {
        }
    }
}
