/*
 * Reports whether the linked goal is complete, warning and returning false when none is set.
 */
using UnityEngine;


public class MissionBonus : MonoBehaviour 
{
	public BaseGoal goal;
	public string description;
	public int brainsAwarded;
	
	public bool BonusAchieved()
	{
		if(goal != null)
		{
			return goal.IsComplete();
		}
		Debug.LogWarning("No goal attached to bonus instance.");
		return false;
	}
	
	
}
