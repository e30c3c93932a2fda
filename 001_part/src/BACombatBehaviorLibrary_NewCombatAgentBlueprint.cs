/*
 * Gives Unity components a base for agents driven by Behave trees: each action the library knows
 * gets an Init, Tick and Reset hook with a neutral default. Every Init hook reports Success, every
 * Tick hook hands off to the shared Tick, and every Reset hook hands off to the shared Reset. A
 * subclass can therefore handle all actions in two methods, and override single hooks only where
 * one action needs its own logic. The class is abstract, so only a subclass can be attached as a
 * component.
 */
using UnityEngine;
using Behave.Runtime;
using Tree = Behave.Runtime.Tree;

/// <summary>
/// As a MonoBehaviour the agent sits on a GameObject. As an IAgent it is what a tree such as
/// BTCombatBehaviorLibraryT1 calls back into through ActiveAgent when an action has no forward
/// delegate.
/// </summary>
public abstract class BACombatBehaviorLibrary_NewCombatAgentBlueprint : MonoBehaviour, IAgent
{
	/// <summary>
	/// Shared fallback for every Tick hook below, and the method
	/// BTCombatBehaviorLibraryT1.TickAgent calls directly when an action has no tick forward;
	/// returning Success here makes each such action finish in a single tick.
	/// </summary>
	public virtual BehaveResult Tick(Tree sender) { return BehaveResult.Success; }
	/// <summary>
	/// Shared fallback for every Reset hook below; it is empty, so resetting an action keeps or
	/// clears no state unless a subclass adds it here or in a specific Reset hook.
	/// </summary>
	public virtual void Reset(Tree sender) { }
	/// <summary>
	/// Returns the first id given and ignores the rest, e.g. ids {4, 2} gives 4; an empty array
	/// makes ids[0] throw IndexOutOfRangeException, so callers must pass at least one id.
	/// </summary>
	public virtual int SelectTopPriority(Tree sender, params int[] ids) { return ids[0]; }
	/// <summary>
	/// Init hooks return Success so the action goes ahead; in BTCombatBehaviorLibraryT1.TickAgent
	/// only a Failure from an init forward stops an action before it is ticked.
	/// </summary>
	public virtual BehaveResult InitIdleAction(Tree sender) { return BehaveResult.Success; }
	/// <summary>
	/// Overriding Tick alone changes this and every other Tick hook that is not itself overridden.
	/// </summary>
	public virtual BehaveResult TickIdleAction(Tree sender) { return Tick(sender); }
	/// <summary>
	/// Likewise, overriding Reset changes every Reset hook that is not overridden on its own.
	/// </summary>
	public virtual void ResetIdleAction(Tree sender) { Reset(sender); }
	public virtual BehaveResult InitDebugAction(Tree sender) { return BehaveResult.Success; }
	public virtual BehaveResult TickDebugAction(Tree sender) { return Tick(sender); }
	public virtual void ResetDebugAction(Tree sender) { Reset(sender); }
	public virtual BehaveResult InitFleeAction(Tree sender) { return BehaveResult.Success; }
	public virtual BehaveResult TickFleeAction(Tree sender) { return Tick(sender); }
	public virtual void ResetFleeAction(Tree sender) { Reset(sender); }
	public virtual BehaveResult InitAttackAction(Tree sender) { return BehaveResult.Success; }
	public virtual BehaveResult TickAttackAction(Tree sender) { return Tick(sender); }
	public virtual void ResetAttackAction(Tree sender) { Reset(sender); }
	public virtual BehaveResult InitCmdInterruptAction(Tree sender) { return BehaveResult.Success; }
	public virtual BehaveResult TickCmdInterruptAction(Tree sender) { return Tick(sender); }
	public virtual void ResetCmdInterruptAction(Tree sender) { Reset(sender); }
	public virtual BehaveResult InitSpawnAction(Tree sender) { return BehaveResult.Success; }
	public virtual BehaveResult TickSpawnAction(Tree sender) { return Tick(sender); }
	public virtual void ResetSpawnAction(Tree sender) { Reset(sender); }
	public virtual BehaveResult InitCowerAction(Tree sender) { return BehaveResult.Success; }
	public virtual BehaveResult TickCowerAction(Tree sender) { return Tick(sender); }
	public virtual void ResetCowerAction(Tree sender) { Reset(sender); }
	public virtual BehaveResult InitStunInterruptAction(Tree sender) { return BehaveResult.Success; }
	public virtual BehaveResult TickStunInterruptAction(Tree sender) { return Tick(sender); }
	public virtual void ResetStunInterruptAction(Tree sender) { Reset(sender); }
	public virtual BehaveResult InitStunnedAction(Tree sender) { return BehaveResult.Success; }
	public virtual BehaveResult TickStunnedAction(Tree sender) { return Tick(sender); }
	public virtual void ResetStunnedAction(Tree sender) { Reset(sender); }
	public virtual BehaveResult InitSuccessAction(Tree sender) { return BehaveResult.Success; }
	public virtual BehaveResult TickSuccessAction(Tree sender) { return Tick(sender); }
	public virtual void ResetSuccessAction(Tree sender) { Reset(sender); }
	public virtual BehaveResult InitMergeAction(Tree sender) { return BehaveResult.Success; }
	public virtual BehaveResult TickMergeAction(Tree sender) { return Tick(sender); }
	public virtual void ResetMergeAction(Tree sender) { Reset(sender); }
	public virtual BehaveResult InitEndCmdAction(Tree sender) { return BehaveResult.Success; }
	public virtual BehaveResult TickEndCmdAction(Tree sender) { return Tick(sender); }
	public virtual void ResetEndCmdAction(Tree sender) { Reset(sender); }
	public virtual BehaveResult InitBeginScriptAction(Tree sender) { return BehaveResult.Success; }
	public virtual BehaveResult TickBeginScriptAction(Tree sender) { return Tick(sender); }
	public virtual void ResetBeginScriptAction(Tree sender) { Reset(sender); }
	public virtual BehaveResult InitPlayAnimationAction(Tree sender) { return BehaveResult.Success; }
	public virtual BehaveResult TickPlayAnimationAction(Tree sender) { return Tick(sender); }
	public virtual void ResetPlayAnimationAction(Tree sender) { Reset(sender); }
	/// <summary>
	/// MoveToDestination and FaceEnemy are the two actions BTCombatBehaviorLibraryT1 dispatches;
	/// the names it reflects on, MoveToDestinationAction and FaceEnemyAction, are the suffixes of
	/// these hooks.
	/// </summary>
	public virtual BehaveResult InitMoveToDestinationAction(Tree sender) { return BehaveResult.Success; }
	public virtual BehaveResult TickMoveToDestinationAction(Tree sender) { return Tick(sender); }
	public virtual void ResetMoveToDestinationAction(Tree sender) { Reset(sender); }
	public virtual BehaveResult InitReloadAction(Tree sender) { return BehaveResult.Success; }
	public virtual BehaveResult TickReloadAction(Tree sender) { return Tick(sender); }
	public virtual void ResetReloadAction(Tree sender) { Reset(sender); }
	public virtual BehaveResult InitPickTargetAction(Tree sender) { return BehaveResult.Success; }
	public virtual BehaveResult TickPickTargetAction(Tree sender) { return Tick(sender); }
	public virtual void ResetPickTargetAction(Tree sender) { Reset(sender); }
	public virtual BehaveResult InitInterruptScriptAction(Tree sender) { return BehaveResult.Success; }
	public virtual BehaveResult TickInterruptScriptAction(Tree sender) { return Tick(sender); }
	public virtual void ResetInterruptScriptAction(Tree sender) { Reset(sender); }
	public virtual BehaveResult InitFaceEnemyAction(Tree sender) { return BehaveResult.Success; }
	public virtual BehaveResult TickFaceEnemyAction(Tree sender) { return Tick(sender); }
	public virtual void ResetFaceEnemyAction(Tree sender) { Reset(sender); }
	public virtual BehaveResult InitShouldRepeatScriptAction(Tree sender) { return BehaveResult.Success; }
	public virtual BehaveResult TickShouldRepeatScriptAction(Tree sender) { return Tick(sender); }
	public virtual void ResetShouldRepeatScriptAction(Tree sender) { Reset(sender); }
	public virtual BehaveResult InitScriptFailureAction(Tree sender) { return BehaveResult.Success; }
	public virtual BehaveResult TickScriptFailureAction(Tree sender) { return Tick(sender); }
	public virtual void ResetScriptFailureAction(Tree sender) { Reset(sender); }
	public virtual BehaveResult InitCancelEnemyAction(Tree sender) { return BehaveResult.Success; }
	public virtual BehaveResult TickCancelEnemyAction(Tree sender) { return Tick(sender); }
	public virtual void ResetCancelEnemyAction(Tree sender) { Reset(sender); }
	public virtual BehaveResult InitIsReadyToMergeAction(Tree sender) { return BehaveResult.Success; }
	public virtual BehaveResult TickIsReadyToMergeAction(Tree sender) { return Tick(sender); }
	public virtual void ResetIsReadyToMergeAction(Tree sender) { Reset(sender); }
	public virtual BehaveResult InitTakeInterestAction(Tree sender) { return BehaveResult.Success; }
	public virtual BehaveResult TickTakeInterestAction(Tree sender) { return Tick(sender); }
	public virtual void ResetTakeInterestAction(Tree sender) { Reset(sender); }
	/// <summary>
	/// Last hook set; like the others it does nothing of its own until a subclass overrides it.
	/// </summary>
	public virtual BehaveResult InitPowerAttackAction(Tree sender) { return BehaveResult.Success; }
	public virtual BehaveResult TickPowerAttackAction(Tree sender) { return Tick(sender); }
	public virtual void ResetPowerAttackAction(Tree sender) { Reset(sender); }
}
