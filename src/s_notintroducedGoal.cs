/*
 * Drives a goal notice panel through two entry points. updateGoalData looks up a goal in the
 * goalInfo table. If the goal is still open, it marks it complete with today's date, syncs it to
 * the cloud, unlocks the Play Games achievement when signed in, pays the reward and logs an
 * analytics event. showFBPost instead shows the pending Facebook message and runs startAnimation.
 * Each path ends by removing this component and deactivating its object.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Data;

public class s_notintroducedGoal : MonoBehaviour {
	
	string goalName;
	string shortName;
	string AchievementId;
	int rewardUnit;
	int rewardQty;
	int status;

	public static int goal_completed;
	
	string reward_image;
	/// <summary>
	/// Holds goalCompleted or Facebook; startAnimation reads it to decide whether to animate.
	/// </summary>
	string calling_from;

	
	void updateGoalData(int goalId)
	{
		calling_from = "goalCompleted";
		
		IDbCommand dbcmd = s_mainCamera.dbcon.CreateCommand();
		IDataReader reader;
		string quyr = "SELECT name,rewardUnit,rewardQty,status,shortName,goalAchId FROM goalInfo WHERE id = @id";
		
		dbcmd.CommandText = quyr;
		IDbDataParameter idParam = dbcmd.CreateParameter();
		idParam.ParameterName = "@id";
		idParam.Value = goalId;
		dbcmd.Parameters.Add(idParam);
		reader = dbcmd.ExecuteReader();
		// If several rows match, the last one wins; if none match, the fields keep whatever they
		// held before.
		while (reader.Read()){
			goalName = reader.GetString (0);
			rewardUnit = reader.GetInt32(1);
			rewardQty = reader.GetInt32(2);
			status = reader.GetInt32 (3);
			shortName = reader.GetString (4);
			AchievementId = reader.GetString (5);
		}
		dbcmd.Dispose();
		dbcmd = null;
	    reader.Close();
		reader = null;
		quyr = null;		
		
		// A non-zero status means the goal is already complete, so nothing is paid and the panel
		// is simply removed.
		if(status != 0)
		{
			Destroy(this.gameObject.GetComponent<s_notintroducedGoal>());
			this.gameObject.SetActive(false);
		}
		
		else if(status == 0)
		{
			int coinsEarned = PlayerPrefs.GetInt("coinsEarned", 0);
			int gamesEarned = PlayerPrefs.GetInt("gamesEarned", 0);
			s_menu.newGoal = 1;
			dbcmd = s_mainCamera.dbcon.CreateCommand();
			DateTime dt = DateTime.Today;
			string sql = "UPDATE goalInfo SET status = 1, dateCompleted = @date WHERE id = @id";
			dbcmd.CommandText = sql;
			IDbDataParameter dateParam = dbcmd.CreateParameter();
			dateParam.ParameterName = "@date";
			// The date is stored as a number parsed from the ddMMyyyy string, so a day below 10
			// loses its leading zero in the table. The cloud update gets the string with the zero.
			dateParam.Value = long.Parse(dt.ToString("ddMMyyyy"));
			dbcmd.Parameters.Add(dateParam);
			IDbDataParameter updateIdParam = dbcmd.CreateParameter();
			updateIdParam.ParameterName = "@id";
			updateIdParam.Value = goalId;
			dbcmd.Parameters.Add(updateIdParam);
		    dbcmd.ExecuteNonQuery();
			dbcmd.Dispose();
			dbcmd = null;

			StartCoroutine(Camera.main.GetComponent<CloudDataController>().UpdateGoalData(goalId, shortName, dt.ToString("ddMMyyyy"), 1));

			if (PlayGameServices.isSignedIn())
			{
				PlayGameServices.unlockAchievement(AchievementId, true);
			}
			
			// Reward units are 1 for coins, 2 for gems and 3 for energy; any other value pays
			// nothing. Only coins also send collectCoins to the camera.
			if(rewardUnit == 1)
			{
				s_mainCamera.Coins=s_mainCamera.Coins+rewardQty;
				PlayerPrefs.SetFloat("TotalCoins",s_mainCamera.Coins);
				PlayerPrefs.SetInt("coinsEarned", (coinsEarned+rewardQty));
				Camera.main.SendMessage("collectCoins", rewardQty);
			}
			
			else if(rewardUnit == 2)
			{
				s_mainCamera.Gems=s_mainCamera.Gems+rewardQty;
				PlayerPrefs.SetFloat("TotalGems",s_mainCamera.Gems);
				PlayerPrefs.SetInt("gamesEarned", (gamesEarned+rewardQty));
				
			}
			else if(rewardUnit == 3)
			{
				s_mainCamera.energy=s_mainCamera.energy+rewardQty;
				PlayerPrefs.SetInt("TotalEnergy",s_mainCamera.energy);
				// Energy is saved before the cap and saved again if it went over FullEnergy. For
				// example, 8 plus 5 with a cap of 10 first stores 13, then 10.
				if(s_mainCamera.energy>s_mainCamera.FullEnergy)
				{s_mainCamera.energy=s_mainCamera.FullEnergy;PlayerPrefs.SetInt("TotalEnergy",s_mainCamera.energy);}
				
			}
			
			// The level is padded to two digits, so level 7 is logged as goalName-07 and level 12
			// as goalName-12.
			string lvlNo = string.Empty+PlayerPrefs.GetInt ("last_played_level", 1);
			if(PlayerPrefs.GetInt ("last_played_level", 1) < 10){lvlNo = "0"+PlayerPrefs.GetInt ("last_played_level", 1);}
			SocialHandler.FLURRYHALPER("Achievements","Achievement Unlocked Level",string.Empty + goalName + "-" + lvlNo );



		    lvlNo = null;
			Destroy(this.gameObject.GetComponent<s_notintroducedGoal>());
			this.gameObject.SetActive(false);
		}
	}
	
	void showFBPost()
	{
		calling_from = "Facebook";
		transform.localPosition = new Vector3(transform.localPosition.x, transform.localPosition.y, -8.7f);
		
		(transform.FindChild ("black_box")).gameObject.SetActive(false);
		(transform.FindChild ("text_box")).gameObject.SetActive(false);
		(transform.FindChild ("goal_text")).localPosition = new Vector3(0, 3.3f, (transform.FindChild ("text_box")).localPosition.z);
		(transform.FindChild ("goal_text")).GetComponent<tk2dTextMesh> ().text = h_FBLoadData.FB_DisplayMsg.ToString();
		(transform.FindChild ("goal_text")).GetComponent<tk2dTextMesh> ().Commit ();
		h_FBLoadData.FB_DisplayMsg = string.Empty; 
		
		// Started by name with a drop height of 1.3, the y the panel bounces down to.
		StartCoroutine ("startAnimation" ,1.3f);
	}
	
	IEnumerator startAnimation (float dropY) {
		
		// Only the Facebook path animates; a completed goal removes the component at once. The
		// sequence takes about 5.1 s: a 1.5 s wait, a 1 s bounce drop, 1.8 s of star movement,
		// then 0.5 s before the panel rises to y 3.5 and 0.3 s more before its tween is stopped.
		if(calling_from != "goalCompleted")
		{
			GameObject star = (transform.FindChild ("star")).gameObject;
			star.GetComponent<tk2dSprite>().color = new Color(1, 1, 1, 1);
			star.transform.localPosition = new Vector3(4.4f, 4.9f, star.transform.localPosition.z);
			star.transform.localScale = new Vector3(1, 1, 1);
			
			yield return new WaitForSeconds(1.5f);
			iTween.MoveTo(this.gameObject, iTween.Hash("y", dropY, "easeType", "easeOutBounce", "time", 1f));
			yield return new WaitForSeconds(1f);
			
			if(calling_from == "goalCompleted")
			{((transform.FindChild ("text_box").FindChild ("reward_image")).animation).Play ();}
			
			iTween.RotateBy(star, iTween.Hash("z", -2f, "time", 1f, "loopType", "loop", "easeType", "linear"));
			if(calling_from == "goalCompleted")
			{iTween.MoveTo(star, iTween.Hash("y", 3.1f, "easeType", "linear", "time", .5f));}
			else{iTween.MoveTo(star, iTween.Hash("y", 4f, "easeType", "linear", "time", .5f));}
			// The x move starts 0.5 s in, after the y move ends, and the 3x scale runs from 1.2 s
			// to 1.5 s, so both finish before iTween.Stop at 1.8 s.
			iTween.MoveTo(star, iTween.Hash("x", -4.25f, "easeType", "linear", "time", .7f, "delay", .5f));
			iTween.ScaleTo(star, iTween.Hash("x", 3f, "y", 3f, "easeType", "linear", "time", .3f, "delay", 1.2f));
			yield return new WaitForSeconds(1.8f);
			iTween.Stop (star);
			iTween.RotateBy(star, iTween.Hash("z", 2f, "time", 1f, "loopType", "loop", "easeType", "linear"));
			// The star is hidden by a fully transparent color while it keeps spinning the other
			// way.
			star.GetComponent<tk2dSprite>().color = new Color(0, 0, 0, 0);
			
			yield return new WaitForSeconds(.5f);
			iTween.MoveTo(this.gameObject, iTween.Hash("y", 3.5f, "time", .5f));
			yield return new WaitForSeconds(.3f);
			iTween.Stop(this.gameObject);
		}
		
		Destroy(this.gameObject.GetComponent<s_notintroducedGoal>());
		this.gameObject.SetActive(false);
	}
}
