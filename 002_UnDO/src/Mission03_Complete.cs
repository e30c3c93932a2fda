/*
 * On victory, unlocks mission03_PoliceStation, the same entry the second mission unlocks, but sets
 * no default mission.
 */
using UnityEngine;

public class Mission03_Complete : LevelComplete 
{
		
	#region Methods
	
	protected override void OnLevelComplete(MissionStats stats)
	{
		if(stats.victory)
		{
			MissionSelectManager.UnlockMission(MissionSelectManager.MissionNames.mission03_PoliceStation);
		}
	}	
	
	#endregion
}
