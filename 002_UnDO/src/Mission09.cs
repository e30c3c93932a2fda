/*
 * Sets up mission 9's first warehouse ambush. Start shrinks every enemy sense under both squads to
 * a search range of 3 until the trap fires. DoWarehouse01Trap sends the lookout down its path,
 * removes both trigger objects and starts a coroutine. Four seconds later, that coroutine puts
 * each squad member on its squad path and widens the search range to 15. The sense arrays are
 * collected once in Start and reused by the coroutine.
 */
using UnityEngine;
using System.Collections;

public class Mission09 : MonoBehaviour 
{
	public GameObject warehouse01_trigger01;
	public GameObject warehouse01_trigger02;
	public GameObject warehouse01_lookout;
	public GameObject warehouse01_squad1;
	public GameObject warehouse01_squad2;
	public ScriptedSequence lookoutPath1;
	public ScriptedSequence Squad1_Path1;
	public ScriptedSequence Squad2_Path1;
	
	private PL.Prolog mLogger;
	SenseEnemies[] warehouse01Squad1_senses;
	SenseEnemies[] warehouse01Squad2_senses;
    
	void Start ()
    {
		mLogger = PL.Prolog.AttachLogger(gameObject);
		
		// GetComponentsInChildren searches the whole hierarchy under each squad, including the
		// squad object itself.
		warehouse01Squad1_senses = warehouse01_squad1.GetComponentsInChildren<SenseEnemies>();
		warehouse01Squad2_senses = warehouse01_squad2.GetComponentsInChildren<SenseEnemies>();
		
		if(warehouse01Squad1_senses.Length > 0)
		{
			foreach (SenseEnemies sense in warehouse01Squad1_senses)
				sense.searchRange = 3;
		}
		else
			mLogger.Debug("Mission09: DoWarehouse01Trap: senses array for squad1 is empty!");

		if(warehouse01Squad2_senses.Length > 0)
		{
			foreach (SenseEnemies sense in warehouse01Squad2_senses)
				sense.searchRange = 3;
		}
		else
			mLogger.Debug("Mission09: DoWarehouse01Trap: senses array for squad2 is empty!");		
	}
	
	public void DoWarehouse01Trap()
	{
		if(warehouse01_lookout != null && lookoutPath1 != null)
		{
			var sb = warehouse01_lookout.AddComponent<SequenceBehavior>();
			if(sb != null)
			{
				sb.scriptedSequence = lookoutPath1;
				sb.isInterruptible = false;
				sb.enabled = true;
				
				// The triggers are destroyed only when the lookout behavior was created, so a
				// missing link leaves them in place.
				Destroy(warehouse01_trigger01);
				Destroy(warehouse01_trigger02);
				
				StartCoroutine(DoSquadPaths());
			}
			else
				mLogger.Debug("Mission09: DoWarehouse01Trap: Could not create a SequenceBehavior!");
		}
		else
			mLogger.Debug("Mission09: DoWarehouse01Trap: Missing link(s) for warehouse01 trap!");
	}
	
	IEnumerator DoSquadPaths()
	{
        yield return new WaitForSeconds(4.0f);
		
		// Iterating a Transform visits only direct children, so each squad member must sit one
		// level under its squad object.
		foreach(Transform child in warehouse01_squad1.transform)
		{
			var sequence = child.gameObject.AddComponent<SequenceBehavior>();
			sequence.scriptedSequence = Squad1_Path1;
			sequence.isInterruptible = true;
			sequence.enabled = true;
		}
		
		foreach(Transform child in warehouse01_squad2.transform)
		{
			var sequence = child.gameObject.AddComponent<SequenceBehavior>();
			sequence.scriptedSequence = Squad2_Path1;
			sequence.isInterruptible = true;
			sequence.enabled = true;
		}
		
		if(warehouse01Squad1_senses.Length > 0)
		{
			foreach (SenseEnemies sense in warehouse01Squad1_senses)
				sense.searchRange = 15;
		}
		else
			mLogger.Debug("Mission09: DoWarehouse01Trap: senses array for squad1 is empty!");

		if(warehouse01Squad2_senses.Length > 0)
		{
			foreach (SenseEnemies sense in warehouse01Squad2_senses)
				sense.searchRange = 15;
		}
		else
			mLogger.Debug("Mission09: DoWarehouse01Trap: senses array for squad2 is empty!");
	}
	
}
