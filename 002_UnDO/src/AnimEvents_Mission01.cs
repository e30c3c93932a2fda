/*
 * Animation-event handlers for the first mission. They enable the copy girl's sequence, show a
 * tutorial popup, play the bus's "bus" clip and activate the truck.
 */
using UnityEngine;

public class AnimEvents_Mission01 : MonoBehaviour {
	
	public SequenceBehavior copyGirl;
	
	public GameObject bus;
	
	public GameObject truck;
	
	public void DoCopyGirl()
	{
		if (copyGirl != null) {
			copyGirl.enabled = true;
		}
	}
	
	public void DoMission01_Popup01(){
		if (TutorialManager.Instance != null) {
			TutorialManager.Instance.TutorialPopup01();
		} else {
			Debug.LogWarning("Could not find the TutorialManager instance!");
		}
	}
	
	public void DoBus ()
	{
		if (bus != null) {
			if (bus.animation != null) {
				bus.animation.Play("bus");
			}
		}
	}
	
	public void DoTruck ()
	{
		if (truck != null) {
			if (truck.animation != null) {
				// The truck's animation component is only checked for; the truck is activated but
				// no clip is played here.
				truck.SetActive(true);
			}
		}
	}
}
