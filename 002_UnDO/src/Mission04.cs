/*
 * Runs mission 4's timed reinforcements. Start launches two independent coroutines. One brings in
 * two police cars and their officers after policeSpawnDelay, and the other brings in an army truck
 * and its soldiers after armySpawnDelay. Each spawned unit gets an interruptible SequenceBehavior
 * on its path. Once the soldiers exist, the army coroutine adds every spawned army and police unit
 * to this object's GoalKillUnits list and registers for death events.
 */
using UnityEngine;
using System.Collections;

public class Mission04 : MonoBehaviour
{
	public ScriptedSequence policePath01;
	public GameObject policeCar1;
    public GameObject policeUnit1;
	public ScriptedSequence policePath02;
    public GameObject policeCar2;
    public GameObject policeUnit2;
	public ScriptedSequence armyPath01;
    public GameObject armyTruck01;
    public GameObject armyUnit01;
	private GoalKillUnits _killPolice;
	private GoalKillUnits _killArmy;
	private float startTime;

    public int poSpawnCount1 = 3;
    public int poSpawnCount2 = 3;
    public int arSpawnCount1 = 3;

    public float policeSpawnDelay = 60.0f;
    public float armySpawnDelay = 120.0f;
    
    private GameObject[] _poArr1;
    private GameObject[] _poArr2;

	// Use this for initialization
	void Start ()
	{
        StartCoroutine(SpawnPolice());
        StartCoroutine(SpawnArmy());
	}
    
    IEnumerator SpawnPolice()
    {
        yield return new WaitForSeconds(policeSpawnDelay);
        
        policeCar1.SetActive(true);
        policeCar1.animation.Play("Car1_skidStop_mission04");

		policeCar2.SetActive(true);
        policeCar2.animation.Play("Car2_skidStop_mission04");

        _poArr1 = new GameObject[poSpawnCount1];
		_poArr2 = new GameObject[poSpawnCount2];

		yield return new WaitForSeconds(2.0f);

		for(int x=0;x<poSpawnCount1;x++)
		{
			// Integer Random.Range excludes its maximum, so each officer lands 1 to 3 units from
			// car 1 on both x and z.
			_poArr1[x] = Instantiate(policeUnit1,  new Vector3(policeCar1.transform.position.x + Random.Range(1, 4), policeCar1.transform.position.y, policeCar1.transform.position.z + Random.Range(1, 4)), Quaternion.identity) as GameObject;
			SequenceBehavior sb = _poArr1[x].AddComponent<SequenceBehavior>();
			sb.scriptedSequence = policePath01;
			sb.isInterruptible = true;
		}
		
		for(int x=0;x<poSpawnCount2;x++)
		{
			_poArr2[x] = Instantiate(policeUnit2,  new Vector3(policeCar2.transform.position.x + Random.Range(-1, -4), policeCar2.transform.position.y, policeCar2.transform.position.z + Random.Range(-1, -4)), Quaternion.identity) as GameObject;
        	SequenceBehavior sb = _poArr2[x].AddComponent<SequenceBehavior>();
        	sb.scriptedSequence = policePath02;
        	sb.isInterruptible = true;
		}
    }
    
    IEnumerator SpawnArmy()
    {
        yield return new WaitForSeconds(armySpawnDelay);
        
        armyTruck01.SetActive(true);
        
        GameObject[] _armArr1 = new GameObject[arSpawnCount1];

        yield return new WaitForSeconds(2.0f);

        for(int x=0;x<arSpawnCount1;x++)
        {			
	 		_armArr1[x] = Instantiate(armyUnit01, new Vector3(armyTruck01.transform.position.x + Random.Range(-1, -4), armyTruck01.transform.position.y, armyTruck01.transform.position.z + Random.Range(-1, -4)),  Quaternion.identity) as GameObject;
	 		SequenceBehavior sb = _armArr1[x].AddComponent<SequenceBehavior>();
	 		sb.scriptedSequence = armyPath01;	
	 		sb.isInterruptible = true;
        }    


		GoalKillUnits gKU = GetComponent<GoalKillUnits>();
		
		foreach(var unit in _armArr1)
		{
			if(unit != null)
				gKU.AddUnitToKillList(unit.GetComponentInChildren<BaseCharacter>());
		}
		// Reads the police arrays that SpawnPolice fills, so policeSpawnDelay must be shorter than
		// armySpawnDelay (60 s against 120 s by default); otherwise _poArr1 is still null here.
		foreach(var unit in _poArr1)
		{
			if(unit != null)
				gKU.AddUnitToKillList(unit.GetComponentInChildren<BaseCharacter>());
		}
		foreach(var unit in _poArr2)
		{
			if(unit != null)
				gKU.AddUnitToKillList(unit.GetComponentInChildren<BaseCharacter>());
		}
		// Called once, after the units from all three arrays have been added.
		gKU.RegisterForUnitDeathEvents();
		
    }
}
