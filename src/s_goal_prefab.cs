using UnityEngine;
using System.Collections;

/// <summary>
/// Goal-achieved popup; goal_completed is the index of the goal it shows.
/// </summary>
public class s_goal_prefab : MonoBehaviour {
	
	public static int goal_completed = 0;

}
