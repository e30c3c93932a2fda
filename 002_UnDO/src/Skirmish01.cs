using UnityEngine;

public class Skirmish01 : AlphaTestMission
{
	public EyePod eyePod;
	
	/// <summary>
	/// The eye pod is enabled only if MissionStartedEvent is raised after this subscription.
	/// </summary>
	void Start()
	{
		// attach to intro
		if(MissionIntro.Instance != null)
			MissionIntro.Instance.MissionStartedEvent += StartEyePod;
	}
	
	public void StartEyePod()
	{
		// start eye pod script
		eyePod.enabled = true;
	}
	
}
