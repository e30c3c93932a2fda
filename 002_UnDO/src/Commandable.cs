using UnityEngine;
using System.Collections;
using UnDO;

//! \brief indicates a command can be set for this agent
//!
//! This class handles passing commands from users to
//! the AI layer. Remote users use this class to command
//! characters to do things (like a player, or another npc).
public class Commandable : MonoBehaviour
{
    // current command
    public enum CommandStatus
    {
        NotInCommand,
        CmdMove,
        CmdAttackPosition,
        CmdMerge,
        CmdAttack,
        CmdPowerAttack
    }

    private CombatAgent mAgent;
    protected CommandStatus _cmdStatus = CommandStatus.NotInCommand;

    public bool IsCommandable = true;

    /// <summary>
    /// When set, the command in _cmdStatus is stored but has not been run yet; ExecCommand runs it
    /// once.
    /// </summary>
    bool _waitingForExec = false;

    int _startLayer;

    public int StartLayer
    {
        get
        {
            return _startLayer;
        }
    }

    public UnityEngine.NavMeshAgent NavAgent
    {
        get
        {
            return mAgent.PathBehavior.NavAgent;
        }
    }

    LayerMask _startEnemiesLayer;

    public LayerMask StartEnemiesMask
    {
        get
        {
            return _startEnemiesLayer;
        }
    }

    /// <summary>
    /// mAgent is assigned in Start, so commands sent before Start runs find it null.
    /// </summary>
    void Start() {
        mAgent = GetComponent<CombatAgent>();
    }

    public bool IsInCommand()
    {
        return CommandStatus.NotInCommand != _cmdStatus;
    }

    public CommandStatus Status
    {
        get
        {
            return _cmdStatus;
        }
    }

    public BaseCharacter Character
    {
        get
        {
            return mAgent.Character;
        }
    }

    //! \brief Temporary control + return to normal behavior after duration has past!
    // This method is used for special abilities, as some abiliites can be controlled
    // by the player.
    public void TemporaryControl(float duration, System.Action<Commandable> onEndControl) {
        IsCommandable = true;

        _startLayer = gameObject.layer;

        var senseEnemies = GetComponent<SenseEnemies>();
        if (null != senseEnemies)
        {
            _startEnemiesLayer = senseEnemies.enemyLayers;
        }

        StartCoroutine(ControlCountdown(duration, onEndControl));
    }

    //! \brief Countdown until we swap off the command
    // Triggered by temp control
    System.Collections.IEnumerator ControlCountdown(float duration, System.Action<Commandable> onEndControl)
    {
        yield return new WaitForSeconds(duration);
        IsCommandable = false;

        if (null != onEndControl)
        {
            onEndControl(this);
        }
    }

    /// <summary>
    /// An attack command drops the enemy and a merge command cancels the merge. Other commands are
    /// only reset.
    /// </summary>
    public void EndCommand()
    {
        if (_cmdStatus == CommandStatus.CmdAttack)
        {
            mAgent.CombatBehavior.SetEnemy(null);
        }
        else if (_cmdStatus == CommandStatus.CmdMerge)
        {
            mAgent.CancelMerge();
        }

        _waitingForExec = false;
        _cmdStatus = CommandStatus.NotInCommand;
    }

    /// <summary>
    /// The waiting flag is cleared before the deferred command runs, so it runs only once. Returns
    /// true while any command is active, including attack-position and power attack, which have no
    /// deferred step.
    /// </summary>
    public bool ExecCommand()
	{
        if (_waitingForExec)
        {
            _waitingForExec = false;
            if (_cmdStatus == CommandStatus.CmdMove)
            { 
                mAgent.mLogger.Debug("BeginCommand: deferred move");
				DoMoveToPosition();
                return true;
            }
            else if (_cmdStatus == CommandStatus.CmdAttack)
            { 
                mAgent.mLogger.Debug("BeginCommand: deferred attack");
                DoAttack();
				return true;
            }
            else if (_cmdStatus == CommandStatus.CmdMerge)
            { 
                mAgent.mLogger.Debug("BeginCommand: deferred merge");
                DoMerge(_mergeGroup);
                return true;
            }
        }

        if (CommandStatus.NotInCommand != _cmdStatus)
		{
            mAgent.mLogger.Debug("BeginCommand " + _cmdStatus);
			return true;
		}

		return false;
	}

	void DoAttack()
	{
        mAgent.CombatBehavior.SetEnemy(_enemy);
        if (null != _weapon)
        {
            mAgent.CombatBehavior.SetWeapon(_weapon);
        }

        mAgent.BeginFollowEnemy();
	}	

    void DoMoveToPosition()
    {
        mAgent.CombatBehavior.SetEnemy(null);
        NavBehavior path = mAgent.PathBehavior;
        path.SetMoveType(NavBehavior.MoveType.Run);
        path.SetFollowPrecision(path.defaultFollowPrecision);
        path.MoveToPosition(_attackPosition);
    }

    //! \brief Main interface for moving to a position.
    // This really just sets up the command. It will be executed in ExecCommand.
    // Because no animations are run until after this, you can set up several GoToPosition 
    // commands in the same control frame!
    //
    // It will stop what it is doing.
    public virtual void GoToPosition(Vector3 position)
    {
        if (!mAgent.IsCommandable())
        {
            mAgent.mLogger.Warn("GoToPosition: not commandable");
            return;
        }

        _attackPosition = position;

        // Already moving with nothing pending: the move runs at once, so it cannot be lost to
        // another command issued this frame.
        if (_cmdStatus == CommandStatus.CmdMove && !_waitingForExec && IsCommandableImmediate(mAgent))
        {
            // special case: already in move command, do it now - no delay since it prevents another that started this frame
            // from happening
            mAgent.mLogger.Debug("GoToPosition: immediate mode");
            DoMoveToPosition();
        }
        else if (IsCommandableDeferred(mAgent))
        {
			_waitingForExec = true;
			mAgent.mLogger.Debug("GoToPosition: deferred mode");
            CmdChanged(CommandStatus.CmdMove);
		}
        else
        {
            mAgent.mLogger.Debug("GoToPosition: deferred command not allowed");
        }
    }

	/// <summary>
	/// Power attack and merge cannot be replaced by a deferred command.
	/// </summary>
	bool IsCommandableDeferred(CombatAgent agent){
        return CommandStatus.CmdPowerAttack != _cmdStatus && CommandStatus.CmdMerge != _cmdStatus;
	}

	bool IsCommandableImmediate(CombatAgent agent){
		return IsCommandable && !agent.IsSpawning() && !agent.isStunned && !agent.IsMerging() && Status != CommandStatus.CmdPowerAttack;
	}
    
    /// <summary>
    /// ResetMain runs only when the status actually changes. Repeating the same command does not
    /// reset the agent.
    /// </summary>
    void CmdChanged(CommandStatus status)
    {
        if (status != _cmdStatus)
        {
            _cmdStatus = status;
            mAgent.ResetMain();
        }
    }

    /// <summary>
    /// Runs at once and is never deferred. It is refused whenever immediate commands are not
    /// allowed.
    /// </summary>
    public void AttackPosition(Vector3 position)
    {
        if (!IsCommandableImmediate(mAgent))
        {
            return;
        }

        mAgent.CombatBehavior.SetEnemy(null);
        NavBehavior path = mAgent.PathBehavior;
        path.SetMoveType(NavBehavior.MoveType.Run);
        path.MoveToPosition(position);
        _attackPosition = position;
        CmdChanged(CommandStatus.CmdAttackPosition);
    }

    //! \brief Main interface for merging
    // Users call this function. This setups up the command for 
    // the AI layer to handle.
    public void StartMerge(MergeGroup mergeGroup)
    {
        // Unlike move and attack, this does not check the agent's IsCommandable.
        if (!IsCommandableDeferred(mAgent))
        {
            return;
        }

        mAgent.mLogger.Debug("StartMerge: deferred mode");
        _waitingForExec = true;
        _mergeGroup = mergeGroup;
        CmdChanged(CommandStatus.CmdMerge);
    }

    void DoMerge(MergeGroup mergeGroup)
    {
        if (null == mergeGroup)
        {
            mAgent.mLogger.Warn("DoMerge: no mergeGroup!");
            return;
        }

        mAgent.StartMerge(mergeGroup);
        CmdChanged(CommandStatus.CmdMerge);
    }

    private Vector3 _attackPosition;

    // Main interface for attackign a character
    private BaseCharacter _enemy;
    private BaseWeapon _weapon;

    public virtual void PursueEnemy(BaseCharacter enemy, BaseWeapon weapon)
    {
        if (!mAgent.IsCommandable())
        {
            mAgent.mLogger.Warn("PursueEnemy: not commandable");
            return;
        }

        // special case: already in attack command, do it now - no delay since it prevents another that started this frame
        // from happening
        if (_cmdStatus == CommandStatus.CmdAttack && !_waitingForExec && IsCommandableImmediate(mAgent))
        {
            // Repeating the same enemy and weapon in immediate mode does nothing.
            if (_enemy != enemy || _weapon != weapon)
            {
                _enemy = enemy;
                _weapon = weapon;
                mAgent.mLogger.Debug("PursueEnemy: immediate mode");
                DoAttack();
            }
        }
        else
        {
            _enemy = enemy;
            _weapon = weapon;
            mAgent.mLogger.Debug("PursueEnemy: deferred mode");
            _waitingForExec = true;
            CmdChanged(CommandStatus.CmdAttack);
        }
    }

    /// <summary>
    /// Targets on the flesh layer are pursued only with a ConsumeFleshWeapon. Without one this call
    /// does nothing. A null weapon keeps the current one.
    /// </summary>
    public virtual void PursueEnemy(BaseCharacter enemy)
    {
        if (null == enemy || null == enemy.gameObject)
        {
            return;
        }

        if (GameUtil.CheckLayerMask(enemy.gameObject.layer, GameUtil.LayerFleshMask))
        {
            ConsumeFleshWeapon weapon = mAgent.CombatBehavior.GetWeapon<ConsumeFleshWeapon>();
            if (null != weapon)
            {
                PursueEnemy(enemy, weapon);
            }
        }
        else
        {
            PursueEnemy(enemy, null);
        }
    }

    private MergeGroup _mergeGroup;

    // Interface to leader controller how to power attack the enemy.
    // This function assumes my class!
    public void PowerAttack()
    {
        CombatAgent agent = GetComponent<CombatAgent>();
        if (!IsCommandableImmediate(agent))
        {
            return;
        }

        SpecialAbility special = agent.CombatBehavior.GetSpecialAbility();
	
		if(!special.IsReady()){
            Debug.LogWarning(gameObject + " special ability not ready yet: " + special);
			return;
		}

        Debug.Log(gameObject + " using special ability " + special);

        // A passive ability is activated without stopping the path or changing the command.
        if (special.isPassive)
        {
            special.Activate();
            return;
        }

        agent.PathBehavior.EndPath();
        special.Activate();
        CmdChanged(CommandStatus.CmdPowerAttack);
	}


    /// <summary>
    /// A failed path drops the command by setting the status directly, so EndCommand's enemy and
    /// merge cleanup does not run.
    /// </summary>
    public bool IsReady()
    {
        if (IsInCommand())
        {
            CombatAgent agent = GetComponent<CombatAgent>();
            if (agent.PathBehavior.Failed)
            {
                _cmdStatus = CommandStatus.NotInCommand;
            }
        }

        return IsInCommand();
    }
}
