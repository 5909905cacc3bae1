/*
 * Acts as a breakable glass obstacle. It counts itself as an obstacle and gives 25 points for the
 * first zombie touch. After a hard enough impact it shatters, then advances a glass goal.
 */
using UnityEngine;
using System.Collections;

public class scr_Glass : MonoBehaviour {
	
    private int zombiCount;

    private IEnumerator Start()
    {
        // Drag and the obstacle count are set only after 0.3 s.
        yield return new WaitForSeconds(0.3f);
        transform.rigidbody.drag = 1;
        transform.rigidbody.angularDrag = 1;
        scr_MC_Play.TOTALOBSTACLES++;
	}
	
    private IEnumerator OnCollisionEnter(Collision c)
    {
        if (c.transform.tag == "Zombie" && zombiCount == 0)
        {
            zombiCount++ ;
            scr_MC_Play.newScore += 25;
            scr_MC_Play.txtMScore.text = scr_MC_Play.newScore.ToString("#,###0");
            scr_MC_Play.txtMScore.Commit();
        }
        // The test sums the x and y impact components before taking the absolute value, so (0.8,
        // 0.5) gives 1.3 and breaks, while (2, -2) gives 0 and does not.
        if ((Mathf.Abs(c.impactForceSum.x + c.impactForceSum.y)) > 1f)
        {
			transform.rigidbody.useGravity = true;
			transform.rigidbody.isKinematic = false;
            Destroy(transform.collider);
            audio.Play();
            transform.GetComponent<tk2dAnimatedSprite>().Play(0);
            yield return new WaitForSeconds(0.9f);
            // Destroy takes effect at frame end, so the goal check below still runs.
            Destroy(gameObject);
            checkingGoals2();
        }
	}

    private void checkingGoals2()
    {
        // Exists stops at the first true result, so only the first goal whose short name contains
        // "GP_Glass" is advanced.
        if (s_mainCamera.mlist_notCompletedGoals.Exists(goal =>
        {
            if (goal.shortName.Contains("GP_Glass"))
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
