using UnityEngine;

// This class adds the necessary information for a zombie that is spawned in the editor in a level.
public class UnitRegistration : MonoBehaviour
{


	public bool controlled;

	// Use this for initialization
	void Start ()
	{
		// Only controlled units take an id and register. Every unit that has a NavMeshAgent gets a
		// walkable mask chosen by controlled.
		if( controlled )
		{
			// Register and get a spawn request for all units placed in the scene
			long id = NetworkManager.Instance.GetNextEntityID();
			string type = "default";
			PlayerManager.Instance.RegisterSpawnedCharacter( id, gameObject, type );
		}

		NavMeshAgent navAgent = GetComponent< NavMeshAgent >();
		if (navAgent != null)
		{
			if( controlled )
			{
				navAgent.walkableMask = PlayerManager.Instance.GetZombieWalkableMask();
			}

			else
			{
				navAgent.walkableMask = PlayerManager.Instance.GetHumanWalkableMask();

			}
		}
	}

}
