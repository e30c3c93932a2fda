/*
 * Drives a tutorial popup for the speed mutation. On enable it hooks the speed mutate button's
 * MutateEvent, clears the checkbox and enables the button. The first mutation then ticks the box
 * and slides the popup out, then assigns the endgame reinforcements and shows the attack warning a
 * second later.
 */
using UnityEngine;
using System.Collections;

public class Mission03_SpeedMutatePopupHandler : MonoBehaviour
{
	public UIToggle checkbox;
	public GameObject attackWarningPopup;

	MutateButtonHandler _speedMutateButton;

	private void Start()
	{
	}

	/// <summary>
	/// Finds the button by object name on every enable. If the name doesn't match, the popup only
	/// logs a warning and never advances.
	/// </summary>
	private void OnEnable()
	{
		var buttonObj = GameObject.Find("01_MutateButtonSpeed");
		if(buttonObj != null)
			_speedMutateButton = buttonObj.GetComponent<MutateButtonHandler>();

		if(_speedMutateButton != null)
			_speedMutateButton.MutateEvent += OnMutation;
		else
			Debug.LogWarning("Mission03_SpeedMutatePopupHandler: Start: Could not find MutateButtonHandler for _speedMutateButton!");
			
		if(checkbox != null)
			checkbox.isChecked = false;
		
		if(_speedMutateButton != null)
			_speedMutateButton.EnableMutateButton(true);
	}

	private void OnDisable()
	{
		if(_speedMutateButton != null)
			_speedMutateButton.MutateEvent -= OnMutation;
	}

    /// <summary>
    /// Unsubscribing here and again in OnDisable does no harm, since removing an absent handler
    /// from a C# event does nothing.
    /// </summary>
    void OnMutation()
    {
		// remove the event, it's not needed anymore
		_speedMutateButton.MutateEvent -= OnMutation;

        StartCoroutine(DoMutatePopupFinish());
    }

    IEnumerator DoMutatePopupFinish()
    {
		// check the box
		if(checkbox != null)
			checkbox.isChecked = true;

		yield return new WaitForSeconds(1.0f);
		
		// animate out
		if(animation != null)
       		animation.Play("OutBottom");

		var triggerObj = GameObject.Find("endgame_reinforcements");
		if(triggerObj != null)
		{
			var assignToSequence = triggerObj.GetComponent<AssignUnitsToSequenceTrigger>();
			if(assignToSequence != null)
				assignToSequence.DoAssignment();
		}

		yield return new WaitForSeconds(1.0f);
		
		if(attackWarningPopup != null)
			attackWarningPopup.SetActive(true);
    }
 }
