/*
 * When the intro event fires, activates the burger joint roof triggers parent, or logs a warning
 * if it is unassigned.
 */
using UnityEngine;

public class AnimEvents_Mission02 : MonoBehaviour {
	
	public GameObject burgerJointRoofTriggersParent;

	private PL.Prolog mLogger;
	
	void Awake()
	{
		mLogger = PL.Prolog.AttachLogger(gameObject);
	}

	public void DoMission02IntroRoofFade()
	{
		if (burgerJointRoofTriggersParent != null) {
			burgerJointRoofTriggersParent.SetActive(true);
		} else {
			mLogger.Warn("AnimEvents_Mission02: burgerJointRoofTriggersParent missing");
		}
	}
}
