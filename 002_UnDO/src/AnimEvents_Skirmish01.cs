/*
 * When the event fires, enables the eye pod component, or logs a warning if it is unassigned.
 */
using UnityEngine;

public class AnimEvents_Skirmish01 : MonoBehaviour {
	
	public EyePod eyePod;

	private PL.Prolog mLogger;
	
	void Awake()
	{
		mLogger = PL.Prolog.AttachLogger(gameObject);
	}
	
	public void DoUndeadBase()
	{
		if (eyePod != null) {
			eyePod.enabled = true;
		} else {
			mLogger.Warn("AnimEvents_Skirmish01: eyePod missing");
		}
	}
}
