/*
 * Sets up the third mission: after busSpawnDelay seconds a bus is shown and plays its intro
 * animation, and completing the attackOneOfSet goal raises the lobby alarm. The alarm sets the
 * search range of each player unit that has SenseEnemies to lobbyAlertSearchRange, then plays the
 * receptionist's alert and fades in the streaming song.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Mission03 : MonoBehaviour 
{
	public GoalAttackOneOfSet attackOneOfSet;
	public int lobbyAlertSearchRange = 15;
	public GameObject receptionist;
	public AudioClip receptionistAlertAudio;
	
	public GameObject randomBus;
	public float busSpawnDelay = 1f;
	
	bool alarmHasBeenRaised;
	// Use this for initialization
	void Start () 
	{
		if(attackOneOfSet != null)
		{
			attackOneOfSet.GoalCompletedEvent += DoLobbyAlarm;
		}
		
		StartCoroutine(RandBusGenerator());
	}
	
	IEnumerator RandBusGenerator()
	{
		yield return new WaitForSeconds(busSpawnDelay);
		randomBus.SetActive(true);

		randomBus.animation.Play("busIntroPath");
	}
	
	public void DoLobbyAlarm(BaseGoal goal)
	{
		if(!alarmHasBeenRaised)
		{
			List<BaseCharacter> units = PlayerManager.Instance.Units;
			foreach (BaseCharacter unit in units) 
			{
				SenseEnemies sense = unit.GetComponent<SenseEnemies>();
				if(sense != null)
				{
					sense.searchRange = lobbyAlertSearchRange;
				}
			}
			
			alarmHasBeenRaised = true;
		}
		
		// Audio and music run on every call, unlike the range change, which alarmHasBeenRaised
		// limits to the first.
		if( receptionist != null && receptionistAlertAudio != null)
		{
			receptionist.audio.PlayOneShot( receptionistAlertAudio );
		}
		
	
		
		SoundManager.Instance.FadeInStreamingSong(0.5f);
	}
	
	
}
