/*
 * Scripts the second mission by killing the starter human at start and tuning the zombie reported
 * by its ZombifyHappened event. When the mission intro signals its start, a special-attack popup
 * appears and that zombie is selected; the popup slides out when either the zombie or bubbaUnit
 * dies. DoAmbulanceArrival shows the ambulance and activates three police cars on a timer, and
 * units from their spawners are sent to chase. A chaos-bar popup is shown the first time the chaos
 * power becomes ready.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;


public class Mission02 : MonoBehaviour 
{
	public BaseCharacter starterHuman;
	public GameObject specialAttackPopup;
	public BaseCharacter bubbaUnit;
	public GameObject ambulance;
	public GameObject emtSpawner;
	
	public GameObject policeCar01;
	public BaseSpawner policeCar01_Spawner;
	public GameObject policeCar02;
	public BaseSpawner policeCar02_Spawner;
	public GameObject policeCar03;
	public BaseSpawner policeCar03_Spawner;
	
	public FleshMeterHandler chaosBar;
	public GameObject chaosBarPopup;
	bool chaosBarPopupHasHappened;
	
	GameObject starterZombie;
	
	
	// Use this for initialization
	void Start () 
	{
		starterHuman.GetComponent<Meatsack>().ZombifyHappened += UpdateZombieSettings;
		chaosBar.ChaosPowerReady += DoChaosPowerReady;
		
		UnDO.WeaponHit hit = new UnDO.WeaponHit();
	 
		// temp hack to work around mission select start screen not considering raised events offscreen.	
		
		if( starterHuman != null )
		{
			// The ZombifyHappened subscription above is made before this kill, so
			// UpdateZombieSettings can catch a zombification the kill raises.
			starterHuman.Kill(hit);
		}
		
		// temp hack
		MissionIntro.Instance.MissionStartedEvent += DoSpecialAttackPopup;
		
			
	}
	
	/// <summary>
	/// Stores the zombie for the popup methods, which read starterZombie and so need this handler
	/// to have run first, then narrows its search range to 5 and sets its health to 70.
	/// </summary>
	void UpdateZombieSettings( CombatAgent zombie )
	{
		starterZombie = zombie.gameObject;
		starterZombie.GetComponent<SenseEnemies>().searchRange = 5f;
		starterZombie.GetComponent<BaseCharacter>().Health = 70;
	}
	
	public void DoSpecialAttackPopup()
	{
		if(specialAttackPopup != null)
		{
			specialAttackPopup.SetActive(true);				
		}
		
		BaseCharacter zombie = starterZombie.GetComponent<BaseCharacter>();
		RtsControls rts = PlayerManager.Instance.GetRtsControls();
				
		if(zombie != null && rts != null)
		{
			rts.SelectUnit(zombie);	
		}
		
		
		// Either death ends the popup; the finish handler unsubscribes from both, so only the
		// first death plays the exit animation.
		zombie.DeathEvent += DoSpecialAttackPopup_Finish;
		bubbaUnit.DeathEvent += DoSpecialAttackPopup_Finish;
	}
	
	void DoSpecialAttackPopup_Finish(BaseCharacter client, UnDO.WeaponHit hit)
	{
		BaseCharacter zombie = starterZombie.GetComponent<BaseCharacter>();
		zombie.DeathEvent -= DoSpecialAttackPopup_Finish;
		bubbaUnit.DeathEvent -= DoSpecialAttackPopup_Finish;
		
		if( specialAttackPopup != null)
		{
			specialAttackPopup.GetComponent<Animation>().Play("OutBottom");
		}
	}
	
	public void DoAmbulanceArrival()
	{	
		
		ambulance.SetActive(true);

		// The Spawned handlers are attached before SpawnCops turns on any car.
		policeCar01_Spawner.Spawned += GoGetEm;
		policeCar02_Spawner.Spawned += GoGetEm;
		policeCar03_Spawner.Spawned += GoGetEm;
		
		StartCoroutine(SpawnCops());
	}
	
	/// <summary>
	/// The cars appear 30, 50 and 70 seconds after this coroutine starts.
	/// </summary>
	IEnumerator SpawnCops()
	{
		yield return new WaitForSeconds(30);
		policeCar01.SetActive(true);
		yield return new WaitForSeconds(20);
		policeCar02.SetActive(true);
		yield return new WaitForSeconds(20);
		policeCar03.SetActive(true);
	}
	
	/// <summary>
	/// Widens the spawned unit's search range to 100 and sets its aggro to Chase; a unit lacking
	/// either component skips that step.
	/// </summary>
	void GoGetEm( GameObject unit, int groupID )
	{
		var senserooni = unit.GetComponent<SenseEnemies>();
		
		if(senserooni != null)
		{
			senserooni.searchRange = 100;
		}
		var combat = unit.GetComponent<CombatAgent>();
		if( combat != null )
		{
			combat.aggro = CombatAgent.AggroLevel.Chase;
		}
	}
	
	void DoChaosPowerReady()
	{
		// The flag limits the popup to the first ChaosPowerReady event.
		if( !chaosBarPopupHasHappened )
		{
			chaosBarPopupHasHappened = true;
			chaosBarPopup.SetActive( true );
		}
	}
}
