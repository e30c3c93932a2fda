/*
 * Reports the named achievement at 100 when the assigned goal raises its completion event; the
 * subscription is made in Start.
 */
using UnityEngine;

public class AchievementOnGoalCompletion : MonoBehaviour {
	
	public BaseGoal goal;
	public string achievementName;
	
	void Start () {
		RegisterWithGoal();
	}
	
	public void GoalCompleted(BaseGoal completedGoal){
		if(AchievementManager.instance != null){
			AchievementManager.instance.ReportProgress(achievementName, 100);
		}
	}
	
	/// <summary>
	/// Each call adds another subscription.
	/// </summary>
	public void RegisterWithGoal(){
		if(goal != null){
			goal.GoalCompletedEvent += GoalCompleted;
		}
	}
}
