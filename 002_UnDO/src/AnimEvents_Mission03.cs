/*
 * Enabling bobZombie's sequence releases its CombatAgent from holding position. When the sequence
 * reports Finished for this behavior, the hold is restored.
 */
using UnityEngine;

public class AnimEvents_Mission03 : MonoBehaviour {
	
	public SequenceBehavior bobZombie;
	
	public void DoBobZombie()
	{
		if (bobZombie != null) {
			bobZombie.enabled = true;
			// Each call adds another subscription to Finished.
			bobZombie.Finished += OnArrived;
			CombatAgent agent = bobZombie.GetComponent<CombatAgent>();
			agent.HoldPosition(false);
		}
	}
	
	private void OnArrived(SequenceBehavior behavior, ScriptedSequence sequence)
	{
		if (behavior == bobZombie) {
			CombatAgent agent = bobZombie.GetComponent<CombatAgent>();
			agent.HoldPosition(true);
		}
	}
}
