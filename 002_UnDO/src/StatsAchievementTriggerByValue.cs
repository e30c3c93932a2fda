/*
 * Watches one named stat. While the stat is below the trigger and progress reporting is on, it
 * reports a percentage. When an update crosses the trigger, it reports 100.
 */
using UnityEngine;

public class StatsAchievementTriggerByValue : StatsListener {
	public string handledStatName;
	public double triggerValue;
	public string achievementName;
	public bool reportAchievementProgress = false;
	
	public override void StatUpdated(string statName, double oldValue, double newValue){
		if(!Accepts(statName))
			return;
		
		if(newValue < triggerValue && reportAchievementProgress){
			// With a trigger of 50 and a new value of 20, this reports 40.
			double percent = (newValue/triggerValue) * 100;
			Debug.Log ("Trigger Achievement: " + achievementName + "  progress: " + percent);
			AchievementManager.instance.ReportProgress(achievementName, percent);
		}
		else if(oldValue < triggerValue && newValue >= triggerValue){
			Debug.Log ("Trigger Achievement Complete: " + achievementName);
			AchievementManager.instance.ReportProgress(achievementName, 100);
		}
	}
	
	
	public bool Accepts(string statName){
		if(statName == handledStatName)
			return true;
		
		return false;
	}
}
