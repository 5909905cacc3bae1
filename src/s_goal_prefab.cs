using UnityEngine;
using System.Collections;
using System;
using System.Data;

/// <summary>
/// Goal-achieved banner on otherScreen/goal_achieved, added once by s_touch_handler.goalAnimation,
/// which sends updateData for each goal queued by goal_Complete; goal_completed is the goal's
/// index in s_mainCamera.mlist_notCompletedGoals. updateData shows the goal, marks it done in
/// goalInfo, unlocks its achievement, pays its reward and backs it up, as
/// s_notintroducedGoal.updateGoalData does.
/// </summary>
public class s_goal_prefab : MonoBehaviour {
	
	public static int goal_completed = 0;

	IEnumerator updateData()
	{
		goals goal = s_mainCamera.mlist_notCompletedGoals[goal_completed];
		
		tk2dTextMesh title_text = transform.FindChild("title_text").GetComponent<tk2dTextMesh>();
		title_text.text = goal.goal_title;
		title_text.Commit();
		tk2dTextMesh goal_text = transform.FindChild("goal_text").GetComponent<tk2dTextMesh>();
		goal_text.text = goal.name;
		goal_text.Commit();
		tk2dTextMesh reward_text = transform.FindChild("reward_text").GetComponent<tk2dTextMesh>();
		if(goal.rewardUnit == 1)
			reward_text.text = "+" + goal.rewardQty + " Coins";
		else if(goal.rewardUnit == 2)
			reward_text.text = "+" + goal.rewardQty + " Gems";
		else
			reward_text.text = "+" + goal.rewardQty + " Energy";
		reward_text.Commit();
		
		// A goal queued more than once in a chain is paid only while it is still open.
		if(goal.status != 0)
			yield break;
		goal.status = 1;
		s_menu.newGoal = 1;
		
		IDbCommand dbcmd = s_mainCamera.dbcon.CreateCommand();
		DateTime dt = DateTime.Today;
		dbcmd.CommandText = "UPDATE goalInfo SET status = 1, dateCompleted = @date WHERE id = @id";
		IDbDataParameter dateParam = dbcmd.CreateParameter();
		dateParam.ParameterName = "@date";
		dateParam.Value = dt.ToString("ddMMyyyy");
		dbcmd.Parameters.Add(dateParam);
		IDbDataParameter idParam = dbcmd.CreateParameter();
		idParam.ParameterName = "@id";
		idParam.Value = goal.id;
		dbcmd.Parameters.Add(idParam);
		dbcmd.ExecuteNonQuery();
		dbcmd.Dispose();
		dbcmd = null;
		
		if (PlayGameServices.isSignedIn())
		{
			PlayGameServices.unlockAchievement(goal.goal_achId, true);
		}
		
		if(goal.rewardUnit == 1)
		{
			s_mainCamera.Coins = s_mainCamera.Coins + goal.rewardQty;
			PlayerPrefs.SetFloat("TotalCoins", s_mainCamera.Coins);
			PlayerPrefs.SetInt("coinsEarned", PlayerPrefs.GetInt("coinsEarned", 0) + goal.rewardQty);
			Camera.main.SendMessage("collectCoins", goal.rewardQty);
		}
		else if(goal.rewardUnit == 2)
		{
			s_mainCamera.Gems = s_mainCamera.Gems + goal.rewardQty;
			PlayerPrefs.SetFloat("TotalGems", s_mainCamera.Gems);
			PlayerPrefs.SetInt("gamesEarned", PlayerPrefs.GetInt("gamesEarned", 0) + goal.rewardQty);
		}
		else if(goal.rewardUnit == 3)
		{
			// Energy is capped at FullEnergy.
			s_mainCamera.energy = s_mainCamera.energy + goal.rewardQty;
			if(s_mainCamera.energy > s_mainCamera.FullEnergy)
				s_mainCamera.energy = s_mainCamera.FullEnergy;
			PlayerPrefs.SetInt("TotalEnergy", s_mainCamera.energy);
		}
		
		// CloudDataController loads its goal file a second after the start, and the game-load
		// goal completes at the start: the backup waits for it (the banner stays up 4.3 s).
		yield return new WaitForSeconds(1.5f);
		StartCoroutine(Camera.main.GetComponent<CloudDataController>().UpdateGoalData(goal.id, goal.shortName, dt.ToString("ddMMyyyy"), 1));
	}
}
