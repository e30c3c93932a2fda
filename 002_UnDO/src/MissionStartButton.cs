/*
 * Starts the mission through MissionIntro on the first click that finds an Instance.
 */
using UnityEngine;

public class MissionStartButton : MonoBehaviour 
{
	private bool onlyOnce = false;
	
	void OnClick()
	{	
		if(MissionIntro.Instance != null && !onlyOnce)
		{
			MissionIntro.Instance.StartMission();
			onlyOnce = true;
		}
	}
}
