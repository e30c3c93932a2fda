/*
 * Hands out entity IDs from one counter, starting at 0 and rising by one per call, and forwards
 * player and zombie spawns to PlayerManager under those IDs. Start spawns the player only when
 * neither a MissionIntro nor a TutorialManager instance exists; otherwise the spawn is left to
 * them, as TutorialManager.StartGame does.
 */
using UnityEngine;

public class NetworkManager : MonoBehaviour
{
	private bool running;
	/// <summary>
	/// One counter serves the player, zombie and GetNextEntityID paths, so IDs from all three do
	/// not repeat.
	/// </summary>
	private long entityCnt;
	
	private static NetworkManager instance;
	
	// Use this for initialization
	void Start ()
	{
		if( MissionIntro.Instance == null && TutorialManager.Instance == null )
		{
			SendSpawnRequest();
			Debug.Log("NetworkManager.Start(): Spawn request sent from NetworkManager.  For RTS player");
		}

		else
		{
			Debug.Log("NetworkManager.Start(): Spawn request not sent.  Waiting on MissionIntro or TutorialManager to do that.");
		}
		
		running = true;
	}

	void Awake()
	{
		instance = this;
	}

	public static NetworkManager Instance
	{
		get{ return instance; }
	}
	
	public void  SendSpawnRequest() 
	{
		PlayerManager.Instance.SpawnPlayer( entityCnt++, new Vector3(0f, 0f, 0f), new Vector3(0f, 180f, 0f), "player", 0 );
	}

	public void SendZombieSpawnRequest( Vector3 spawnPoint, string unitTag, UnitProfile.UnitType type ) {
		Debug.Log("NetworkManager.SendZombieSpawnRequest()");
		PlayerManager.Instance.SpawnZombie( 0, entityCnt++, spawnPoint, new Vector3(0, 0, 0), unitTag, type.ToString() );
	}

	public long GetNextEntityID() {
		return entityCnt++;
	}
	
}
