/*
 * Registry and mission controller for the player's side of a scene. It tracks unit lists and
 * builds filtered views of them, holds the navmesh walkable masks for humans and zombies, spawns
 * zombie prefabs by type name, and ends the mission with a popup. Awake resolves the logger and
 * the scene's "level_info" LevelInfo, then calls the OnPlayerManagerAwake hook. Controlled
 * zombies, kills, health and ammo go through virtual methods whose base versions only log or do
 * nothing. The protected Fire methods raise the unit, flesh-supply and mission-end events when a
 * listener exists.
 */
using UnityEngine;

using System;
using System.Collections.Generic;

using UnDO;

public class PlayerManager : MonoBehaviour {

	// zombie prefabs
	public GameObject zombiePrefab;
	public GameObject speedZombiePrefab;
	public GameObject tankZombiePrefab;
	public GameObject brainZombiePrefab;

    /// <summary>
    /// Stays null when the scene has no object named "level_info"; EndMission then falls back to
    /// this component's own popup prefabs.
    /// </summary>
    protected LevelInfo levelInfoComponent;
	
    protected PL.Prolog mLogger;

	// game

	protected GameObject playerObj; // my gameobject

	/// <summary>
	/// Set by the first EndMission call and never cleared in this class, so every later EndMission
	/// call only logs.
	/// </summary>
	protected bool isMissionComplete;
	
	protected static PlayerManager instance;

    public GameObject missionSuccessPopupPrefab;

    public GameObject missionFailedPopupPrefab;

    public event Action<GameObject> UnitAdded;
    public event Action<GameObject> UnitRemoved;

    public event Action<int> FleshSupplyChanged;

    public event Action<bool> MissionEnded;

    public LevelInfo LevelInfo
    {
        get
        {
            return levelInfoComponent;
        }
    }

    public bool IsMissionComplete
    {
        get
        {
            return isMissionComplete;
        }
    }
		
	public static PlayerManager Instance
	{
		get { return instance;}
	
	}
	
	/// <summary>
	/// Rebuilt on every read of CommandableUnits, so each read returns a new list that later
	/// changes to mUnits do not reach.
	/// </summary>
	List<BaseCharacter> mCommandableUnits;
	
	
	/// <summary>
	/// The member names are the strings SpawnZombie accepts as unitType.
	/// </summary>
	public enum ZombieType {
		Zombie,
		SpeedZombie,
		TankZombie,
		BrainZombie,
	};
	

    public GameObject GetPlayerObject()
    {
        return playerObj;
    }

    /// <summary>
    /// RtsControls comes from the player object, while GetRtsHUD below reads this manager's own
    /// GameObject.
    /// </summary>
    public RtsControls GetRtsControls()
    {
        return playerObj.GetComponent<RtsControls>();
    }

    public RtsHUD GetRtsHUD()
    {
        return GetComponent<RtsHUD>();
    }


    /// <summary>
    /// Both masks start as 1, with only bit 0 set; SetWalkableMask ORs bits in or ANDs them out
    /// from there.
    /// </summary>
    LayerMask humanNavLayerMask = 1;
    LayerMask zombieNavLayerMask = 1;

    List<BaseCharacter> mMeatsacks = new List<BaseCharacter>();
    public List<BaseCharacter> Meatsacks
    {
        get { return mMeatsacks; }
    }

    /// <summary>
    /// AddUnit appends without a duplicate check and RemoveUnit drops only the first match. The
    /// list can therefore hold repeats and destroyed units, which the filtered properties below
    /// deal with.
    /// </summary>
    List<BaseCharacter> mUnits = new List<BaseCharacter>();
    public List<BaseCharacter> Units
    {
        get { return mUnits; }
    }

    public List<BaseCharacter> CommandableUnits
    {
        get
        {
            mCommandableUnits = new List<BaseCharacter>();
            foreach(BaseCharacter unit in mUnits)
            {
                // just a null validity check here to silence the double-destroy edge case.
                if (unit != null)
                {
                    Commandable commandable = unit.GetComponent<Commandable>();
                    // Contains drops repeats, so a unit added twice to mUnits appears here once.
                    if (commandable != null && !mCommandableUnits.Contains(unit))
                    {
                        mCommandableUnits.Add(unit);
                    }
                }
            }
            return mCommandableUnits;
        }
    }

    public List<BaseCharacter> HumanUnits
    {
        get
        {
            // Keeps units whose GameObject is on layer 10, in mUnits order; unlike
            // CommandableUnits, a repeated unit stays repeated.
            List<BaseCharacter> localUnits = new List<BaseCharacter>();

            foreach (BaseCharacter unit in mUnits)
            {
                // just a null validity check here to silence the double-destroy edge case.
                if (unit != null && unit.gameObject.layer == 10)
                {
                    localUnits.Add(unit);
                }
            }
            return localUnits;
        }
    }
	
	protected virtual void Awake(){
		
        mLogger = PL.Prolog.AttachLogger(gameObject);

        GameObject levelInfoObj = GameObject.Find("level_info");
        if (levelInfoObj != null) {
            levelInfoComponent = levelInfoObj.GetComponent<LevelInfo>();
		} else {
            mLogger.Debug("No level info found!!!");
		}
		
		// The hook runs after mLogger and levelInfoComponent are set, so overrides can use both.
		OnPlayerManagerAwake();

	}
	
	protected virtual void OnPlayerManagerAwake(){	
	}
	
	protected void OnStart()
	{
		
	
	}

    public int GetHumanWalkableMask()
    {
        return (int)humanNavLayerMask;
    }

    public int GetZombieWalkableMask()
    {
        return (int)zombieNavLayerMask;
    }


    /// <summary>
    /// maskType 2 changes both stored masks and every unit's agent. maskType 1 changes the human
    /// mask and units whose CombatAgent has no Commandable. maskType 0 changes the zombie mask and
    /// units whose CombatAgent has one; any other value changes nothing. Example with both masks at
    /// 1: SetWalkableMask(4, true, 1) makes the human mask 5, leaves the zombie mask at 1 and adds
    /// layer bit 4 to each non-commandable agent. SetWalkableMask(4, false, 1) then brings the
    /// human mask back to 1.
    /// </summary>
    public void SetWalkableMask(int navMeshLayerMask, bool addition, int maskType = 2)
    {
        // update global process layer
        if (maskType == 2)
        {
            if (addition)
            {
                zombieNavLayerMask |= navMeshLayerMask;
                humanNavLayerMask |= navMeshLayerMask;
            }
            else
            {
                zombieNavLayerMask &= ~navMeshLayerMask;
                humanNavLayerMask &= ~navMeshLayerMask;
            }
        }

        if (maskType == 1)
        {
            if (addition)
            {
                humanNavLayerMask |= navMeshLayerMask;
            }
            else
            {
                humanNavLayerMask &= ~navMeshLayerMask;
            }
        }

        if (maskType == 0)
        {
            if (addition)
            {
                zombieNavLayerMask |= navMeshLayerMask;
            }
            else
            {
                zombieNavLayerMask &= ~navMeshLayerMask;
            }
        }

        // update all co-processes too
        foreach (BaseCharacter unit in mUnits)
        {
            // Units without a CombatAgent are passed over in every branch, so their nav masks keep
            // their old value.
            if (maskType == 2)
            {
                // For both layers....
                if (unit.CombatAgent != null)
                {
                    if (addition)
                    {
                        unit.CombatAgent.PathBehavior.AddLayerToWalkableMaskForNavAgent(navMeshLayerMask);
                    }
                    else
                    {
                        unit.CombatAgent.PathBehavior.SubtractLayerFromWalkableMaskForNavAgent(navMeshLayerMask);
                    }
                }
            }
            else if (maskType == 1)
            {
                // NOT commandable layers....AKA player controlled.. aka allies..
                if (unit.CombatAgent != null && unit.CombatAgent.Commandable == null)
                {
                    if (addition)
                    {
                        unit.CombatAgent.PathBehavior.AddLayerToWalkableMaskForNavAgent(navMeshLayerMask);
                    }
                    else
                    {
                        unit.CombatAgent.PathBehavior.SubtractLayerFromWalkableMaskForNavAgent(navMeshLayerMask);
                    }
                }
            }
            else if (maskType == 0)
            {
                // Commandable layers....
                if (unit.CombatAgent != null && unit.CombatAgent.Commandable != null)
                {
                    if (addition)
                    {
                        unit.CombatAgent.PathBehavior.AddLayerToWalkableMaskForNavAgent(navMeshLayerMask);
                    }
                    else
                    {
                        unit.CombatAgent.PathBehavior.SubtractLayerFromWalkableMaskForNavAgent(navMeshLayerMask);
                    }
                }
            }
        }
    }



    /// <summary>
    /// The base version creates no player object; it destroys the main camera's GameObject, if any,
    /// then records the name and score with PlayerScore.
    /// </summary>
    public virtual void SpawnPlayer(long entityId, Vector3 pos, Vector3 rotation, string name, int score)
    {
        mLogger.Debug("PlayerManager.SpawnPlayer()");
        if (Camera.main != null)
        {
            Destroy(Camera.main.gameObject);
        }

        PlayerScore.Instance.SetScore(name, score);
    }

    public void SpawnZombie(int userId, long id, Vector3 pos, Vector3 rotation, string unitTag, string unitType)
    {
        // Enum.Parse matches unitType against the member names case-sensitively and throws
        // ArgumentException for an unknown name, so nothing spawns. A numeric string also parses:
        // "2" gives TankZombie.
        ZombieType zombieType = (ZombieType)Enum.Parse(typeof(ZombieType), unitType);

        // An out-of-range number such as "7" parses to an undefined value, reaches the default
        // case and keeps this plain zombiePrefab.
        GameObject prefab = zombiePrefab;
        switch (zombieType)
        {
            case ZombieType.Zombie:
                prefab = zombiePrefab;
                break;
            case ZombieType.SpeedZombie:
                prefab = speedZombiePrefab;
                break;
            case ZombieType.TankZombie:
                prefab = tankZombiePrefab;
                break;
            case ZombieType.BrainZombie:
                prefab = brainZombiePrefab;
                break;
            default:
                break;
        }

        GameObject zombie = Instantiate(prefab) as GameObject;
        zombie.transform.position = pos;
        zombie.transform.localEulerAngles = rotation;
        mLogger.Debug("SpawnZombie: Spawning controlled zombie.  entityId[" + id + "]  unitTag[" + unitTag + "]");
        // The new zombie is handed to AddControlledZombie, whose base version only logs; it is not
        // added to mUnits here.
        AddControlledZombie(zombie.GetComponent<BaseCharacter>());


        // The sound plays on the new zombie's own audio component after it has been placed and
        // registered.
        SoundData soundData = zombie.GetComponent<SoundData>();
        if (soundData != null)
        {
            SoundManager.Instance.PlaySound(soundData, zombie.audio);
        }
        else
        {
            mLogger.Warn("PlayerManager: SpawnZombie: no SoundData component, sound will not play " + name);
        }
    }

    public void AddUnit(BaseCharacter agent)
    {
        mUnits.Add(agent);
    }

    public void RemoveUnit(BaseCharacter agent)
    {
        mUnits.Remove(agent);
    }

    // only sub-class should be doing this
    public virtual void AddControlledZombie(BaseCharacter agent)
    {
        mLogger.Debug("AddControlledZombie: warning: default impl.");
    }

    public virtual void RemoveControlledZombie(BaseCharacter agent)
    {
        mLogger.Debug("RemoveControlledZombie: warning: default impl.");
    }

    public virtual void UpdateHealthForPlayer(int health)
    {
    }
			
	public virtual void UpdateAmmoState(int loadedAmmo, int maxAmmo, int ammo)
	{
	}
	
	public void UpdateScore(string name, int score)
	{
        PlayerScore.Instance.SetScore(name, score);
	}
	
    public virtual void EntityKilled(BaseCharacter obj, WeaponHit killingBlow)
    {
        mLogger.Debug("EntityKilled: warning: default impl.");
    }


	/// <summary>
	/// A null unitObj returns early. A unitObj without BaseCharacter is still passed on, as null,
	/// to AddControlledZombie; id and unitTag are only logged.
	/// </summary>
	public void RegisterSpawnedCharacter(long id, GameObject unitObj, string unitTag)
	{
		if(unitObj == null) {
            mLogger.Warn("RegisterSpawnedCharacter: unitObj is null");
			return;
		}
		
		BaseCharacter combatAgent = unitObj.GetComponent<BaseCharacter>();
        if (combatAgent == null)
        {
            mLogger.Debug("RegisterSpawnedCharacter: Could not find CombatAgent component for unitObj = " + unitObj.name);
        }


        mLogger.Debug("RegisterSpawnedCharacter: entityId[" + id + "]  unitObj[" + unitObj.name + "] unitTag[" + unitTag + "]");
		AddControlledZombie(combatAgent);
	}
	
	
	
	/// <summary>
	/// Raising a C# event with no subscribers would throw NullReferenceException, hence the check
	/// in each Fire method.
	/// </summary>
	protected void FireUnitAddedEvent(GameObject unitObj)
	{
		if(UnitAdded != null)
		{
			UnitAdded(unitObj);
		}
	}
	
	protected void FireUnitRemovedEvent(GameObject unitObj)
	{
		if(UnitRemoved != null)
		{
			UnitRemoved(unitObj);
		}
	}
	
	protected void FireFleshSupplyChanged(int flesh)
	{
		if(FleshSupplyChanged != null)
		{
			FleshSupplyChanged(flesh);
		}
	}
	
	// Global Mission Conditions
	public void EndMissionSuccess()
	{
		EndMission(true);
	}

	public void EndMission(bool success)
	{
        EndMission(success, false);
	}

	/// <summary>
	/// Steps run in order: mark complete, write MissionStats to the session, fire MissionEnded,
	/// then show a popup. Listeners can therefore already read the result from GameSessionManager.
	/// </summary>
	public void EndMission(bool success, bool useAltPopup)
	{
		if(isMissionComplete)
		{
            mLogger.Info("Got EndMission after mission complete");
			return;
		}
		
		isMissionComplete = true;
		
		// The level-complete screen reads the result from the session.
		if(GameSessionManager.Instance != null)
			GameSessionManager.Instance.missionStats = new MissionStats(success);
		
		// Send Event
		FireMissionEnded(success);
		
		// The first match wins: the level's alt popup when useAltPopup is true, then the level's
		// regular popup, then this component's prefab, else a warning. Example: a success with
		// useAltPopup false, and a LevelInfo lacking missionSuccessPopupPrefab, instantiates this
		// component's missionSuccessPopupPrefab.
		if(success)
		{
            if (levelInfoComponent != null)
            {
                if (useAltPopup && levelInfoComponent.missionSuccessAltPopupPrefab != null)
                {
                    Instantiate(levelInfoComponent.missionSuccessAltPopupPrefab);
                    return;
                }
                if (levelInfoComponent.missionSuccessPopupPrefab != null)
                {
                    // The LevelInfo property returns levelInfoComponent, so this is the same
                    // prefab the check above tested.
                    Instantiate(LevelInfo.missionSuccessPopupPrefab);
                    return;
                }
            }
            if (missionSuccessPopupPrefab != null)
			{
				Instantiate(missionSuccessPopupPrefab);
			}
            else
            {
                mLogger.Warn("No mission success popup prefab found");
            }
		}
		else
		{
            // Failure uses the same order as success, with the failed prefabs.
            if (levelInfoComponent != null)
            {
                if (useAltPopup && levelInfoComponent.missionFailedAltPopupPrefab != null)
                {
                    Instantiate(levelInfoComponent.missionFailedAltPopupPrefab);
                    return;
                }
                if (levelInfoComponent.missionFailedPopupPrefab != null)
                {
                    Instantiate(LevelInfo.missionFailedPopupPrefab);
                    return;
                }
            }
            if (missionFailedPopupPrefab != null)
			{
				Instantiate(missionFailedPopupPrefab);
			}
            else
            {
                mLogger.Warn("No mission failed popup prefab found");
            }
		}				
	
	}

	protected void FireMissionEnded(bool success)
	{
		if(MissionEnded != null)
		{
			MissionEnded(success);
		}
	}
	
	/// <summary>
	/// Does nothing when playerObj is null. Otherwise each control gets
	/// LockCameraControls(!enable): RtsControls in every case, plus RtsTouchControls on the iPhone
	/// player or RtsPCCamera elsewhere, each only if present.
	/// </summary>
	public void EnableCameraControls(bool enable)
	{
		if(playerObj != null) {
			RtsControls controls = playerObj.GetComponent<RtsControls>();
			if(controls == null) {
				Debug.LogError("RtsControls not found on playerObj");
			} else {
				controls.LockCameraControls(!enable);
			}

			if(Application.platform == RuntimePlatform.IPhonePlayer) {
				RtsTouchControls tcontrols = playerObj.GetComponent<RtsTouchControls>();
				if(tcontrols != null) {
					tcontrols.LockCameraControls(!enable);
				}
			} else {
				RtsPCCamera pccams = playerObj.GetComponent<RtsPCCamera>();
				if(pccams != null) {
					pccams.LockCameraControls(!enable);
				}
			}
		}
	}
}
