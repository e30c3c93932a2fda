using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Triggers a group of units to patrol with a random sequence applied to each.
/// </summary>
public class AssignUnitsToSequenceTrigger : MonoBehaviour 
{
	
	public bool isInterruptible;
	public List<CombatAgent> units;
	public ScriptedSequence[] paths;
    public LayerMask filterLayer;
    public bool doFilter = true;
	
	/// <summary>
	/// With doFilter off, any collider triggers; otherwise its layer must be in filterLayer.
	/// </summary>
	private void OnTriggerEnter(Collider other)
	{
		//if we arent in the right layer, return
        if (doFilter && ((filterLayer.value & 1 << other.gameObject.layer) == 0))
		{
			return;
		}
		
		DoAssignment();
	}

    /// <summary>
    /// Each call gives every living unit a new random path, even units that are already patrolling.
    /// </summary>
    public void DoAssignment()
    {
        //at least units in the group
        if (units.Count > 0 && paths.Length > 0)
        {
            // Runs backwards so that RemoveAt does not shift entries that have not been visited
            // yet.
            for (int i = units.Count-1; i >= 0; i--)
            {
                //remove dead or invalid entries
                if (null == units[i] || false == units[i].IsAlive) // reverse loop and remove item
                {
                    units.RemoveAt(i);
                    continue;
                }

                SequenceBehavior newBehavior = units[i].GetComponent<SequenceBehavior>();
                if (null == newBehavior) // don't have one already
                {
                    newBehavior = units[i].gameObject.AddComponent<SequenceBehavior>();
                }
                
                // The integer Range excludes its max, so the index always stays within paths.
                int randomIndex = UnityEngine.Random.Range(0, paths.Length);
                newBehavior.scriptedSequence = paths[randomIndex];
                
                newBehavior.enabled = true;
                newBehavior.isInterruptible = isInterruptible;
            }
        }
    }
} // end AssignUnitsToSequenceTrigger : MonoBehaviour
