/*
 * Plain data holder for one goal: ids and display names, reward unit and quantity, status,
 * completion date, priority, and progress as currentValue against limit.
 */
using UnityEngine;

public class goals {

	public int id;
	public string name;
	public string shortName;
	public int rewardUnit;
	public int rewardQty;
	public int status;
	public string dateCompleted;

	public int priority;

	public int limit;
	public int currentValue;

	public string goal_title;
	public string goal_achId;
	
	public goals() {
	}
	
	/// <summary>
	/// Copies each argument into its matching field; the empty constructor leaves every field at
	/// its default.
	/// </summary>
	public goals (int _id, string _name, string _shortName, int _rewardUnit, int _rewardQty, int _status, string _dateCompleted, 
		int _priority, int _limit, int _currentValue,string _goal_title, string _goal_achId)
	{
		id = _id;
		name = _name;
		shortName = _shortName;
		rewardUnit = _rewardUnit;
		rewardQty = _rewardQty;
		status = _status;
		dateCompleted = _dateCompleted;
		priority = _priority;
		limit = _limit;
		currentValue = _currentValue;
		goal_title = _goal_title;
		goal_achId = _goal_achId;
	}
}
