/*
 * After a won mission, unlocks the police-station mission and makes it the default selection; a
 * loss changes nothing.
 */
using UnityEngine;

public class Mission02_Complete : LevelComplete 
{
		
	#region Methods
	
	protected override void OnLevelComplete(MissionStats stats)
	{
		if(stats.victory)
		{
			MissionSelectManager.UnlockMission(MissionSelectManager.MissionNames.mission03_PoliceStation);
			MissionSelectManager.SetDefaultMission(MissionSelectManager.MissionNames.mission03_PoliceStation);
		}
	}	
	
	#endregion
}
