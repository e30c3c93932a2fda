/*
 * Runs a combat agent's behavior tree as a fixed set of numbered node methods. Each TickN advances
 * one node, and each ResetN returns that node and its children to their starting state. Tick
 * starts every walk at the root node Tick12 and keeps the agent and data on hand for the leaves;
 * Reset rewinds the whole tree, and if it arrives during a walk it waits until the walk ends. Leaf
 * nodes pass an action id to the sender tree's TickAgent and ResetAgent, which choose for that
 * action a registered forward delegate, the blueprint agent's own Init/Tick/Reset method, or the
 * agent's generic Tick and Reset. Progress between walks lives in per-node fields: rstN marks a
 * node ticked since its last rewind, idxN is a composite's child cursor, and initN tells a leaf
 * that its next tick is a first tick.
 */
using Behave.Runtime;
using ActionType = BLCombatBehaviorLibrary.ActionType;
/// <summary>
/// All walk progress (the rstN, idxN and initN fields and the forward slots) belongs to the
/// instance, so two agents driven through one instance would share the same cursors and init flags.
/// </summary>
public class BTCombatBehaviorLibraryT0 : Behave.Runtime.Tree
{
	/// <summary>
	/// activeFloatParameter and activeStringParameter hold the parameters of the TickAgent or
	/// ResetAgent call in progress. They go back to 0 and empty when TickAgent ends and when a
	/// ResetAgent call runs to its end.
	/// </summary>
	float activeFloatParameter;
	/// <summary>
	/// activeAgent and activeData are set only for the length of a Tick or Reset call and are null
	/// between calls, so ActiveAgent read outside a walk gives null.
	/// </summary>
	Behave.Runtime.IAgent activeAgent;
	object activeData;
	/// <summary>
	/// activeReferenceTree starts as null, and SetActiveComponent sets it back to null; nothing in
	/// this class gives it another value.
	/// </summary>
	Behave.Runtime.Tree activeReferenceTree = null;
	/// <summary>
	/// Set once from Resources.Time at the start of each Tick, before any node runs, so every
	/// action ticked in one walk reads the same LastTickTime.
	/// </summary>
	float lastTickTime;
	/// <summary>
	/// lastTicked is written by both the LastTickedAction and LastTickedDecorator setters, so it
	/// holds whichever was set last. Reset clears the two typed fields but leaves this one as it
	/// is.
	/// </summary>
	int lastTicked;
	/// <summary>
	/// tickActive is true only while Tick is inside Tick12; Reset checks it to tell whether it was
	/// called in the middle of a walk.
	/// </summary>
	bool tickActive = false;
	/// <summary>
	/// resetRequest records a Reset that arrived during a walk. Tick performs that Reset after the
	/// walk, and Reset clears the flag when it finally runs.
	/// </summary>
	bool resetRequest = false;
	/// <summary>
	/// init mirrors the init argument of the TickAgent call in progress and is exposed as TickInit.
	/// Nothing clears it afterwards, so between calls it keeps the last call's value.
	/// </summary>
	bool init = false;
	/// <summary>
	/// activeComponent holds the number of the node method entered most recently, as set by
	/// SetActiveComponent; it stays -1 until the first node runs.
	/// </summary>
	int activeComponent = -1;
	/// <summary>
	/// activeID is the action id of the TickAgent or ResetAgent call in progress and returns to -1
	/// when that call ends.
	/// </summary>
	int activeID = -1;
	string activeStringParameter = string.Empty;
	/// <summary>
	/// These three enum fields start at Unknown, and Reset puts them back there after rewinding the
	/// tree.
	/// </summary>
	BLCombatBehaviorLibrary.ContextType activeContext = BLCombatBehaviorLibrary.ContextType.@Unknown;
	BLCombatBehaviorLibrary.ActionType lastTickedAction = BLCombatBehaviorLibrary.ActionType.@Unknown;
	BLCombatBehaviorLibrary.DecoratorType lastTickedDecorator = BLCombatBehaviorLibrary.DecoratorType.@Unknown;

	/// <summary>
	/// There are three forward slots per action: AIF is called on an action's first tick, ATF on
	/// every tick and ARF on reset. A null slot makes TickAgent and ResetAgent fall back to the
	/// blueprint agent's matching method or to the agent's generic Tick and Reset. The Set*Forward
	/// methods fill the slots and ResetForwards clears them.
	/// </summary>
	Behave.Runtime.TickForward AIFIdle;
	Behave.Runtime.TickForward ATFIdle;
	Behave.Runtime.ResetForward ARFIdle;
	Behave.Runtime.TickForward AIFDebug;
	Behave.Runtime.TickForward ATFDebug;
	Behave.Runtime.ResetForward ARFDebug;
	Behave.Runtime.TickForward AIFFlee;
	Behave.Runtime.TickForward ATFFlee;
	Behave.Runtime.ResetForward ARFFlee;
	Behave.Runtime.TickForward AIFAttack;
	Behave.Runtime.TickForward ATFAttack;
	Behave.Runtime.ResetForward ARFAttack;
	Behave.Runtime.TickForward AIFCmdInterrupt;
	Behave.Runtime.TickForward ATFCmdInterrupt;
	Behave.Runtime.ResetForward ARFCmdInterrupt;
	Behave.Runtime.TickForward AIFSpawn;
	Behave.Runtime.TickForward ATFSpawn;
	Behave.Runtime.ResetForward ARFSpawn;
	Behave.Runtime.TickForward AIFCower;
	Behave.Runtime.TickForward ATFCower;
	Behave.Runtime.ResetForward ARFCower;
	Behave.Runtime.TickForward AIFStunInterrupt;
	Behave.Runtime.TickForward ATFStunInterrupt;
	Behave.Runtime.ResetForward ARFStunInterrupt;
	Behave.Runtime.TickForward AIFStunned;
	Behave.Runtime.TickForward ATFStunned;
	Behave.Runtime.ResetForward ARFStunned;
	Behave.Runtime.TickForward AIFSuccess;
	Behave.Runtime.TickForward ATFSuccess;
	Behave.Runtime.ResetForward ARFSuccess;
	Behave.Runtime.TickForward AIFMerge;
	Behave.Runtime.TickForward ATFMerge;
	Behave.Runtime.ResetForward ARFMerge;
	Behave.Runtime.TickForward AIFEndCmd;
	Behave.Runtime.TickForward ATFEndCmd;
	Behave.Runtime.ResetForward ARFEndCmd;
	Behave.Runtime.TickForward AIFBeginScript;
	Behave.Runtime.TickForward ATFBeginScript;
	Behave.Runtime.ResetForward ARFBeginScript;
	Behave.Runtime.TickForward AIFPlayAnimation;
	Behave.Runtime.TickForward ATFPlayAnimation;
	Behave.Runtime.ResetForward ARFPlayAnimation;
	Behave.Runtime.TickForward AIFMoveToDestination;
	Behave.Runtime.TickForward ATFMoveToDestination;
	Behave.Runtime.ResetForward ARFMoveToDestination;
	Behave.Runtime.TickForward AIFReload;
	Behave.Runtime.TickForward ATFReload;
	Behave.Runtime.ResetForward ARFReload;
	Behave.Runtime.TickForward AIFPickTarget;
	Behave.Runtime.TickForward ATFPickTarget;
	Behave.Runtime.ResetForward ARFPickTarget;
	Behave.Runtime.TickForward AIFInterruptScript;
	Behave.Runtime.TickForward ATFInterruptScript;
	Behave.Runtime.ResetForward ARFInterruptScript;
	Behave.Runtime.TickForward AIFFaceEnemy;
	Behave.Runtime.TickForward ATFFaceEnemy;
	Behave.Runtime.ResetForward ARFFaceEnemy;
	Behave.Runtime.TickForward AIFShouldRepeatScript;
	Behave.Runtime.TickForward ATFShouldRepeatScript;
	Behave.Runtime.ResetForward ARFShouldRepeatScript;
	Behave.Runtime.TickForward AIFScriptFailure;
	Behave.Runtime.TickForward ATFScriptFailure;
	Behave.Runtime.ResetForward ARFScriptFailure;
	Behave.Runtime.TickForward AIFCancelEnemy;
	Behave.Runtime.TickForward ATFCancelEnemy;
	Behave.Runtime.ResetForward ARFCancelEnemy;
	Behave.Runtime.TickForward AIFIsReadyToMerge;
	Behave.Runtime.TickForward ATFIsReadyToMerge;
	Behave.Runtime.ResetForward ARFIsReadyToMerge;
	Behave.Runtime.TickForward AIFTakeInterest;
	Behave.Runtime.TickForward ATFTakeInterest;
	Behave.Runtime.ResetForward ARFTakeInterest;
	Behave.Runtime.TickForward AIFPowerAttack;
	Behave.Runtime.TickForward ATFPowerAttack;
	Behave.Runtime.ResetForward ARFPowerAttack;

	/// <summary>
	/// Prepares the runtime and binds the tree to the agent through the base Init. When
	/// reflectAgent is true, it also lets ReflectForwards look on the agent object for methods to
	/// use as forwards.
	/// </summary>
	internal BTCombatBehaviorLibraryT0(Behave.Runtime.IAgent agent, bool reflectAgent)
	{
	Behave.Runtime.Core.Init();
		// base.Init runs after the runtime Core.Init, so the agent is bound only once the runtime
		// is set up.
		base.Init(agent);
		// With reflectAgent false no forward slot is filled here, so until forwards are set, each
		// action goes to the blueprint methods or to the generic agent calls in TickAgent and
		// ResetAgent.
		if(reflectAgent)
			ReflectForwards(agent);
	}

	/// <summary>
	/// The plain IAgent constructor reflects forwards from the agent. An agent that is not the
	/// blueprint type reaches per-action code only through forwards or through its generic Tick and
	/// Reset.
	/// </summary>
	internal BTCombatBehaviorLibraryT0(Behave.Runtime.IAgent agent) : this(agent, true) {  }

	/// <summary>
	/// The blueprint constructor skips reflection, because TickAgent and ResetAgent already reach
	/// the blueprint's per-action methods through a type test on sender.ActiveAgent.
	/// </summary>
	internal BTCombatBehaviorLibraryT0(BACombatBehaviorLibrary_NewCombatAgentBlueprint agent) : this((Behave.Runtime.IAgent)agent, false) { }

	/// <summary>
	/// Each leaf node has one init flag, true while its next TickAgent call is a first tick. The
	/// leaf sets the flag to false after a Running result and back to true when it finishes or is
	/// rewound. Leaves that share an action, such as the four Success leaves, keep separate flags,
	/// so one leaf's running state never marks another leaf's tick as continued.
	/// </summary>
	bool init1 = true;
	bool init3 = true;
	bool init5 = true;
	bool init6 = true;
	bool init11 = true;
	bool init13 = true;
	bool init14 = true;
	bool init16 = true;
	bool init17 = true;
	bool init19 = true;
	bool init20 = true;
	bool init21 = true;
	bool init22 = true;
	bool init24 = true;
	bool init25 = true;
	bool init26 = true;
	bool init28 = true;
	bool init29 = true;
	bool init30 = true;
	bool init33 = true;
	bool init35 = true;
	bool init36 = true;
	bool init37 = true;
	bool init38 = true;
	bool init39 = true;
	bool init41 = true;
	bool init43 = true;
	bool init45 = true;
	bool init47 = true;
	bool init48 = true;
	bool init51 = true;
	bool init52 = true;
	bool init53 = true;
	bool init54 = true;

	/// <summary>
	/// This constructor only prepares the runtime. It skips base.Init and ReflectForwards, so no
	/// agent is bound and every forward slot stays null.
	/// </summary>
	internal BTCombatBehaviorLibraryT0()
	{
	Behave.Runtime.Core.Init();
	}

	/// <summary>
	/// Returns the action enum whose values serve as the int ids in TickAgent, ResetAgent and the
	/// three Set*Forward methods.
	/// </summary>
	public override System.Type LibraryActions{ get{ return typeof(BLCombatBehaviorLibrary.ActionType);}}
	public override bool TickActive{ get{ return tickActive;}}
	/// <summary>
	/// ActiveContext is stored as the context enum but exposed as an int; the setter casts any int
	/// it receives straight to the enum.
	/// </summary>
	public override int ActiveContext{ get{ return (int)activeContext;} set{ activeContext = (BLCombatBehaviorLibrary.ContextType)value; }}
	public override float Frequency{ get{ return 1;}}
	public override int ActiveID{ get{ return activeID;}}
	public override string ActiveStringParameter{ get{ return activeStringParameter;}}
	public override float ActiveFloatParameter{ get{ return activeFloatParameter;}}
	public override Behave.Runtime.IAgent ActiveAgent{ get{ return activeAgent;}}
	public override object ActiveData{ get{ return activeData;}}
	public override int LastTicked{ get{ return lastTicked;}}
	/// <summary>
	/// Setting LastTickedAction also copies the value into lastTicked. Each leaf node sets this on
	/// the sender right after its TickAgent call returns.
	/// </summary>
	public override int LastTickedAction{ get{ return (int)lastTickedAction; } set{ lastTickedAction = (BLCombatBehaviorLibrary.ActionType)value; lastTicked = (int)lastTickedAction;}}
	/// <summary>
	/// No node in this class sets LastTickedDecorator; like the action setter, it also overwrites
	/// lastTicked, so LastTicked reflects whichever of the two was set last.
	/// </summary>
	public override int LastTickedDecorator{ get{ return (int)lastTickedDecorator; } set{ lastTickedDecorator = (BLCombatBehaviorLibrary.DecoratorType)value; lastTicked = (int)lastTickedDecorator; }}
	public override float LastTickTime{ get{ return lastTickTime;}}
	public override string Name{ get{return "CombatAgent";}}
	/// <summary>
	/// ToString returns the fixed Name, so every instance prints as the same string whatever agent
	/// it drives.
	/// </summary>
	public override string ToString(){ return Name; }
	public override int ActiveComponent{ get{ return activeComponent;}}
	/// <summary>
	/// TickInit exposes the init flag of the current or most recent TickAgent call, so action code
	/// can tell a first tick from a continued one.
	/// </summary>
	public override bool TickInit{ get{ return init;}}
	public override Behave.Runtime.Tree ActiveReferenceTree{ get{ return activeReferenceTree;}}
	public override int DataSize{get{ return 251;}}
	public override bool DebugAvailable { get { return false; } }
	public override byte[] AssetData { get { return null; } }
	/// <summary>
	/// Plugged always reads true; its setter discards whatever value it is given.
	/// </summary>
	public override bool Plugged { get { return true; } set { } }

	/// <summary>
	/// Records which node method is running; each TickN calls it first with its own number. Nothing
	/// restores the parent's number when a child returns, so after a walk ActiveComponent names the
	/// node entered last, not the node that produced the walk's result.
	/// </summary>
	void SetActiveComponent(int id)
	{
		activeComponent = id;
	activeReferenceTree = null;
	}

	/// <summary>
	/// Entry point for one walk. It stores agent and data, stamps the time, runs the root node
	/// Tick12 and returns its result. A Reset that arrived during the walk is performed right after
	/// it, with the same agent, sender and data.
	/// </summary>
	public override Behave.Runtime.BehaveResult Tick(Behave.Runtime.IAgent agent, Behave.Runtime.Tree sender, object data)
	{
		tickActive = true;
		// activeAgent must be set before Tick12 runs, because leaf nodes reach the agent through
		// sender.ActiveAgent, and that is this field when the sender is this tree.
		activeAgent = agent;
		activeData = data;
		lastTickTime = Behave.Runtime.Resources.Time;
		Behave.Runtime.BehaveResult result = Tick12(sender);
		// Clearing agent and data before the deferred Reset does no harm, because Reset sets both
		// again from its own arguments before rewinding.
		activeData = null;
		activeAgent = null;
		tickActive = false;
		// tickActive is already false at this point, so this Reset call rewinds at once instead of
		// just setting resetRequest again.
		if(resetRequest)
			Reset(agent, sender, data);
		return result;
	}

	/// <summary>
	/// Rewinds the tree from the root. During a walk it only records the request. Otherwise it
	/// rewinds each branch whose rst flags show it was entered, then clears the last-ticked and
	/// context enums.
	/// </summary>
	public override void Reset(Behave.Runtime.IAgent agent, Behave.Runtime.Tree sender, object data)
	{
		// A call made while Tick12 is running is only recorded, and Tick performs it after Tick12
		// returns. This keeps the external rewind from running in the middle of a node's TickN,
		// which would leave that node working on cursors and flags already set back.
		if(tickActive){
			resetRequest = true;
			return;
		}
		// The flag is cleared before the rewind, so a recorded request is consumed once.
		resetRequest = false;
		// Agent and data are set again because each leaf's ResetN calls sender.ResetAgent, which
		// reaches the agent through sender.ActiveAgent.
		activeAgent = agent;
		activeData = data;
		// Reset12 works down through Reset13 and Reset0. Each ResetN returns at once when its node
		// was not ticked since its last rewind, so only entered branches get their actions' reset
		// steps.
		Reset12(sender);
		activeData = null;
		activeAgent = null;
		// These enums are cleared after Reset12 because the leaf resets inside it do not touch
		// them. LastTicked and ActiveComponent keep their previous values.
		lastTickedAction = BLCombatBehaviorLibrary.ActionType.@Unknown;
		lastTickedDecorator = BLCombatBehaviorLibrary.DecoratorType.@Unknown;
		activeContext = BLCombatBehaviorLibrary.ContextType.@Unknown;
	}

	/// <summary>
	/// Runs one tick of one action for a leaf node. On a first tick (init true) the action's init
	/// step runs first, and a Failure there ends the call with Failure. Otherwise the result of the
	/// action's tick step is returned. The init parameter hides the field of the same name, so the
	/// field is set through this.init.
	/// </summary>
	public override Behave.Runtime.BehaveResult TickAgent(int id, bool init, Behave.Runtime.Tree sender, string stringParameter, float floatParameter)
	{
		// No path through the switch returns this starting value unchanged: each action case
		// assigns either the tick step's result or Failure, and the default case assigns Failure.
		var result = Behave.Runtime.BehaveResult.Success;
		activeID = id;
		// The id and parameters stored here are what ActiveID, TickInit, ActiveStringParameter and
		// ActiveFloatParameter report while the action's code runs.
		this.init = init;
		activeStringParameter = stringParameter;
		activeFloatParameter = floatParameter;
		// Every case below has the same shape and differs only in the slots and blueprint methods
		// it uses; the Idle case is annotated in full.
		switch(id)
		{
			// In this class only Tick1, the second step of the Tick2 sequence, sends Idle.
			case (int)ActionType.Idle:
			{
				// Init step, first choice: a registered AIF delegate. Only a Failure from it
				// counts; a Success or Running lets the tick step run in the same call.
				if(init && AIFIdle != null)
				{
					// This break leaves the whole switch with result Failure, so the tick step is
					// skipped while the cleanup after the switch still runs.
					if(AIFIdle(sender) == Behave.Runtime.BehaveResult.Failure){
						result = Behave.Runtime.BehaveResult.Failure;
						break;
					}
				}
				else if(init && sender.ActiveAgent is BACombatBehaviorLibrary_NewCombatAgentBlueprint &&((BACombatBehaviorLibrary_NewCombatAgentBlueprint)sender.ActiveAgent).InitIdleAction(sender) == Behave.Runtime.BehaveResult.Failure){
					// Init step, second choice: with no AIF delegate, a blueprint agent's
					// InitIdleAction runs. For any other agent type there is no init step at all.
					result = Behave.Runtime.BehaveResult.Failure;
					break;
				}
				// Tick step order: the ATF delegate wins, then the blueprint's TickIdleAction,
				// then the agent's generic Tick. For a non-blueprint agent with no forwards, every
				// action therefore ends up in the same generic Tick, and that code can tell the
				// actions apart only through ActiveID.
				if(ATFIdle != null){
					result = ATFIdle(sender);
				}
				else if(sender.ActiveAgent is BACombatBehaviorLibrary_NewCombatAgentBlueprint)
					result = ((BACombatBehaviorLibrary_NewCombatAgentBlueprint)sender.ActiveAgent).TickIdleAction(sender);
				else result = sender.ActiveAgent.Tick(sender);
			}
			break;
			// Only Tick3 sends Debug, with the string parameter "Tree Restart", which the action
			// code can read through ActiveStringParameter during this call.
			case (int)ActionType.Debug:
			{
				if(init && AIFDebug != null)
				{
					if(AIFDebug(sender) == Behave.Runtime.BehaveResult.Failure){
						result = Behave.Runtime.BehaveResult.Failure;
						break;
					}
				}
				else if(init && sender.ActiveAgent is BACombatBehaviorLibrary_NewCombatAgentBlueprint &&((BACombatBehaviorLibrary_NewCombatAgentBlueprint)sender.ActiveAgent).InitDebugAction(sender) == Behave.Runtime.BehaveResult.Failure){
					result = Behave.Runtime.BehaveResult.Failure;
					break;
				}
				if(ATFDebug != null){
					result = ATFDebug(sender);
				}
				else if(sender.ActiveAgent is BACombatBehaviorLibrary_NewCombatAgentBlueprint)
					result = ((BACombatBehaviorLibrary_NewCombatAgentBlueprint)sender.ActiveAgent).TickDebugAction(sender);
				else result = sender.ActiveAgent.Tick(sender);
			}
			break;
			// Flee comes only from Tick5, the first option of the Tick4 selector.
			case (int)ActionType.Flee:
			{
				if(init && AIFFlee != null)
				{
					if(AIFFlee(sender) == Behave.Runtime.BehaveResult.Failure){
						result = Behave.Runtime.BehaveResult.Failure;
						break;
					}
				}
				else if(init && sender.ActiveAgent is BACombatBehaviorLibrary_NewCombatAgentBlueprint &&((BACombatBehaviorLibrary_NewCombatAgentBlueprint)sender.ActiveAgent).InitFleeAction(sender) == Behave.Runtime.BehaveResult.Failure){
					result = Behave.Runtime.BehaveResult.Failure;
					break;
				}
				if(ATFFlee != null){
					result = ATFFlee(sender);
				}
				else if(sender.ActiveAgent is BACombatBehaviorLibrary_NewCombatAgentBlueprint)
					result = ((BACombatBehaviorLibrary_NewCombatAgentBlueprint)sender.ActiveAgent).TickFleeAction(sender);
				else result = sender.ActiveAgent.Tick(sender);
			}
			break;
			// Attack comes from two leaves, Tick6 at the end of the Tick7 sequence and Tick30
			// inside Tick42. Both land here with the same forward slots; only their own init flags
			// keep their first ticks apart.
			case (int)ActionType.Attack:
			{
				if(init && AIFAttack != null)
				{
					if(AIFAttack(sender) == Behave.Runtime.BehaveResult.Failure){
						result = Behave.Runtime.BehaveResult.Failure;
						break;
					}
				}
				else if(init && sender.ActiveAgent is BACombatBehaviorLibrary_NewCombatAgentBlueprint &&((BACombatBehaviorLibrary_NewCombatAgentBlueprint)sender.ActiveAgent).InitAttackAction(sender) == Behave.Runtime.BehaveResult.Failure){
					result = Behave.Runtime.BehaveResult.Failure;
					break;
				}
				if(ATFAttack != null){
					result = ATFAttack(sender);
				}
				else if(sender.ActiveAgent is BACombatBehaviorLibrary_NewCombatAgentBlueprint)
					result = ((BACombatBehaviorLibrary_NewCombatAgentBlueprint)sender.ActiveAgent).TickAttackAction(sender);
				else result = sender.ActiveAgent.Tick(sender);
			}
			break;
			// CmdInterrupt comes from Tick11, the guard that Tick8 ticks on every call before its
			// body.
			case (int)ActionType.CmdInterrupt:
			{
				if(init && AIFCmdInterrupt != null)
				{
					if(AIFCmdInterrupt(sender) == Behave.Runtime.BehaveResult.Failure){
						result = Behave.Runtime.BehaveResult.Failure;
						break;
					}
				}
				else if(init && sender.ActiveAgent is BACombatBehaviorLibrary_NewCombatAgentBlueprint &&((BACombatBehaviorLibrary_NewCombatAgentBlueprint)sender.ActiveAgent).InitCmdInterruptAction(sender) == Behave.Runtime.BehaveResult.Failure){
					result = Behave.Runtime.BehaveResult.Failure;
					break;
				}
				if(ATFCmdInterrupt != null){
					result = ATFCmdInterrupt(sender);
				}
				else if(sender.ActiveAgent is BACombatBehaviorLibrary_NewCombatAgentBlueprint)
					result = ((BACombatBehaviorLibrary_NewCombatAgentBlueprint)sender.ActiveAgent).TickCmdInterruptAction(sender);
				else result = sender.ActiveAgent.Tick(sender);
			}
			break;
			// Spawn comes from Tick13, the first step of the root sequence, so it is the first
			// action a fresh walk reaches.
			case (int)ActionType.Spawn:
			{
				if(init && AIFSpawn != null)
				{
					if(AIFSpawn(sender) == Behave.Runtime.BehaveResult.Failure){
						result = Behave.Runtime.BehaveResult.Failure;
						break;
					}
				}
				else if(init && sender.ActiveAgent is BACombatBehaviorLibrary_NewCombatAgentBlueprint &&((BACombatBehaviorLibrary_NewCombatAgentBlueprint)sender.ActiveAgent).InitSpawnAction(sender) == Behave.Runtime.BehaveResult.Failure){
					result = Behave.Runtime.BehaveResult.Failure;
					break;
				}
				if(ATFSpawn != null){
					result = ATFSpawn(sender);
				}
				else if(sender.ActiveAgent is BACombatBehaviorLibrary_NewCombatAgentBlueprint)
					result = ((BACombatBehaviorLibrary_NewCombatAgentBlueprint)sender.ActiveAgent).TickSpawnAction(sender);
				else result = sender.ActiveAgent.Tick(sender);
			}
			break;
			// Cower comes from Tick14, the second option of Tick4, which is tried only after Flee
			// fails.
			case (int)ActionType.Cower:
			{
				if(init && AIFCower != null)
				{
					if(AIFCower(sender) == Behave.Runtime.BehaveResult.Failure){
						result = Behave.Runtime.BehaveResult.Failure;
						break;
					}
				}
				else if(init && sender.ActiveAgent is BACombatBehaviorLibrary_NewCombatAgentBlueprint &&((BACombatBehaviorLibrary_NewCombatAgentBlueprint)sender.ActiveAgent).InitCowerAction(sender) == Behave.Runtime.BehaveResult.Failure){
					result = Behave.Runtime.BehaveResult.Failure;
					break;
				}
				if(ATFCower != null){
					result = ATFCower(sender);
				}
				else if(sender.ActiveAgent is BACombatBehaviorLibrary_NewCombatAgentBlueprint)
					result = ((BACombatBehaviorLibrary_NewCombatAgentBlueprint)sender.ActiveAgent).TickCowerAction(sender);
				else result = sender.ActiveAgent.Tick(sender);
			}
			break;
			// StunInterrupt comes from Tick16, the guard that Tick15 ticks again on every call.
			case (int)ActionType.StunInterrupt:
			{
				if(init && AIFStunInterrupt != null)
				{
					if(AIFStunInterrupt(sender) == Behave.Runtime.BehaveResult.Failure){
						result = Behave.Runtime.BehaveResult.Failure;
						break;
					}
				}
				else if(init && sender.ActiveAgent is BACombatBehaviorLibrary_NewCombatAgentBlueprint &&((BACombatBehaviorLibrary_NewCombatAgentBlueprint)sender.ActiveAgent).InitStunInterruptAction(sender) == Behave.Runtime.BehaveResult.Failure){
					result = Behave.Runtime.BehaveResult.Failure;
					break;
				}
				if(ATFStunInterrupt != null){
					result = ATFStunInterrupt(sender);
				}
				else if(sender.ActiveAgent is BACombatBehaviorLibrary_NewCombatAgentBlueprint)
					result = ((BACombatBehaviorLibrary_NewCombatAgentBlueprint)sender.ActiveAgent).TickStunInterruptAction(sender);
				else result = sender.ActiveAgent.Tick(sender);
			}
			break;
			// Stunned comes from Tick17, the option Tick18 falls back to when the Tick15 branch
			// fails.
			case (int)ActionType.Stunned:
			{
				if(init && AIFStunned != null)
				{
					if(AIFStunned(sender) == Behave.Runtime.BehaveResult.Failure){
						result = Behave.Runtime.BehaveResult.Failure;
						break;
					}
				}
				else if(init && sender.ActiveAgent is BACombatBehaviorLibrary_NewCombatAgentBlueprint &&((BACombatBehaviorLibrary_NewCombatAgentBlueprint)sender.ActiveAgent).InitStunnedAction(sender) == Behave.Runtime.BehaveResult.Failure){
					result = Behave.Runtime.BehaveResult.Failure;
					break;
				}
				if(ATFStunned != null){
					result = ATFStunned(sender);
				}
				else if(sender.ActiveAgent is BACombatBehaviorLibrary_NewCombatAgentBlueprint)
					result = ((BACombatBehaviorLibrary_NewCombatAgentBlueprint)sender.ActiveAgent).TickStunnedAction(sender);
				else result = sender.ActiveAgent.Tick(sender);
			}
			break;
			// Success is shared by four leaves: Tick19, Tick26, Tick51 and Tick52. Tick51 and
			// Tick52 serve as the conditions of the loops in Tick10 and Tick0, so what this action
			// returns decides whether those loops run again.
			case (int)ActionType.Success:
			{
				if(init && AIFSuccess != null)
				{
					if(AIFSuccess(sender) == Behave.Runtime.BehaveResult.Failure){
						result = Behave.Runtime.BehaveResult.Failure;
						break;
					}
				}
				else if(init && sender.ActiveAgent is BACombatBehaviorLibrary_NewCombatAgentBlueprint &&((BACombatBehaviorLibrary_NewCombatAgentBlueprint)sender.ActiveAgent).InitSuccessAction(sender) == Behave.Runtime.BehaveResult.Failure){
					result = Behave.Runtime.BehaveResult.Failure;
					break;
				}
				if(ATFSuccess != null){
					result = ATFSuccess(sender);
				}
				else if(sender.ActiveAgent is BACombatBehaviorLibrary_NewCombatAgentBlueprint)
					result = ((BACombatBehaviorLibrary_NewCombatAgentBlueprint)sender.ActiveAgent).TickSuccessAction(sender);
				else result = sender.ActiveAgent.Tick(sender);
			}
			break;
			// Merge comes from Tick20, which Tick40 tries after the Tick42 face-and-attack
			// sequence fails.
			case (int)ActionType.Merge:
			{
				if(init && AIFMerge != null)
				{
					if(AIFMerge(sender) == Behave.Runtime.BehaveResult.Failure){
						result = Behave.Runtime.BehaveResult.Failure;
						break;
					}
				}
				else if(init && sender.ActiveAgent is BACombatBehaviorLibrary_NewCombatAgentBlueprint &&((BACombatBehaviorLibrary_NewCombatAgentBlueprint)sender.ActiveAgent).InitMergeAction(sender) == Behave.Runtime.BehaveResult.Failure){
					result = Behave.Runtime.BehaveResult.Failure;
					break;
				}
				if(ATFMerge != null){
					result = ATFMerge(sender);
				}
				else if(sender.ActiveAgent is BACombatBehaviorLibrary_NewCombatAgentBlueprint)
					result = ((BACombatBehaviorLibrary_NewCombatAgentBlueprint)sender.ActiveAgent).TickMergeAction(sender);
				else result = sender.ActiveAgent.Tick(sender);
			}
			break;
			// EndCmd comes from Tick21, the last step of Tick9, and from Tick33, the last option
			// of Tick32.
			case (int)ActionType.EndCmd:
			{
				if(init && AIFEndCmd != null)
				{
					if(AIFEndCmd(sender) == Behave.Runtime.BehaveResult.Failure){
						result = Behave.Runtime.BehaveResult.Failure;
						break;
					}
				}
				else if(init && sender.ActiveAgent is BACombatBehaviorLibrary_NewCombatAgentBlueprint &&((BACombatBehaviorLibrary_NewCombatAgentBlueprint)sender.ActiveAgent).InitEndCmdAction(sender) == Behave.Runtime.BehaveResult.Failure){
					result = Behave.Runtime.BehaveResult.Failure;
					break;
				}
				if(ATFEndCmd != null){
					result = ATFEndCmd(sender);
				}
				else if(sender.ActiveAgent is BACombatBehaviorLibrary_NewCombatAgentBlueprint)
					result = ((BACombatBehaviorLibrary_NewCombatAgentBlueprint)sender.ActiveAgent).TickEndCmdAction(sender);
				else result = sender.ActiveAgent.Tick(sender);
			}
			break;
			// BeginScript comes from Tick22, the first step of the Tick23 script sequence.
			case (int)ActionType.BeginScript:
			{
				if(init && AIFBeginScript != null)
				{
					if(AIFBeginScript(sender) == Behave.Runtime.BehaveResult.Failure){
						result = Behave.Runtime.BehaveResult.Failure;
						break;
					}
				}
				else if(init && sender.ActiveAgent is BACombatBehaviorLibrary_NewCombatAgentBlueprint &&((BACombatBehaviorLibrary_NewCombatAgentBlueprint)sender.ActiveAgent).InitBeginScriptAction(sender) == Behave.Runtime.BehaveResult.Failure){
					result = Behave.Runtime.BehaveResult.Failure;
					break;
				}
				if(ATFBeginScript != null){
					result = ATFBeginScript(sender);
				}
				else if(sender.ActiveAgent is BACombatBehaviorLibrary_NewCombatAgentBlueprint)
					result = ((BACombatBehaviorLibrary_NewCombatAgentBlueprint)sender.ActiveAgent).TickBeginScriptAction(sender);
				else result = sender.ActiveAgent.Tick(sender);
			}
			break;
			// PlayAnimation comes from Tick24, the third and last step of Tick23.
			case (int)ActionType.PlayAnimation:
			{
				if(init && AIFPlayAnimation != null)
				{
					if(AIFPlayAnimation(sender) == Behave.Runtime.BehaveResult.Failure){
						result = Behave.Runtime.BehaveResult.Failure;
						break;
					}
				}
				else if(init && sender.ActiveAgent is BACombatBehaviorLibrary_NewCombatAgentBlueprint &&((BACombatBehaviorLibrary_NewCombatAgentBlueprint)sender.ActiveAgent).InitPlayAnimationAction(sender) == Behave.Runtime.BehaveResult.Failure){
					result = Behave.Runtime.BehaveResult.Failure;
					break;
				}
				if(ATFPlayAnimation != null){
					result = ATFPlayAnimation(sender);
				}
				else if(sender.ActiveAgent is BACombatBehaviorLibrary_NewCombatAgentBlueprint)
					result = ((BACombatBehaviorLibrary_NewCombatAgentBlueprint)sender.ActiveAgent).TickPlayAnimationAction(sender);
				else result = sender.ActiveAgent.Tick(sender);
			}
			break;
			// MoveToDestination has three leaves, each with its own init flag: Tick25 in Tick23,
			// Tick37 in Tick46 and Tick39 in Tick49.
			case (int)ActionType.MoveToDestination:
			{
				if(init && AIFMoveToDestination != null)
				{
					if(AIFMoveToDestination(sender) == Behave.Runtime.BehaveResult.Failure){
						result = Behave.Runtime.BehaveResult.Failure;
						break;
					}
				}
				else if(init && sender.ActiveAgent is BACombatBehaviorLibrary_NewCombatAgentBlueprint &&((BACombatBehaviorLibrary_NewCombatAgentBlueprint)sender.ActiveAgent).InitMoveToDestinationAction(sender) == Behave.Runtime.BehaveResult.Failure){
					result = Behave.Runtime.BehaveResult.Failure;
					break;
				}
				if(ATFMoveToDestination != null){
					result = ATFMoveToDestination(sender);
				}
				else if(sender.ActiveAgent is BACombatBehaviorLibrary_NewCombatAgentBlueprint)
					result = ((BACombatBehaviorLibrary_NewCombatAgentBlueprint)sender.ActiveAgent).TickMoveToDestinationAction(sender);
				else result = sender.ActiveAgent.Tick(sender);
			}
			break;
			// Reload comes from Tick38, the first step of Tick7, and from Tick28, the last option
			// of Tick4.
			case (int)ActionType.Reload:
			{
				if(init && AIFReload != null)
				{
					if(AIFReload(sender) == Behave.Runtime.BehaveResult.Failure){
						result = Behave.Runtime.BehaveResult.Failure;
						break;
					}
				}
				else if(init && sender.ActiveAgent is BACombatBehaviorLibrary_NewCombatAgentBlueprint &&((BACombatBehaviorLibrary_NewCombatAgentBlueprint)sender.ActiveAgent).InitReloadAction(sender) == Behave.Runtime.BehaveResult.Failure){
					result = Behave.Runtime.BehaveResult.Failure;
					break;
				}
				if(ATFReload != null){
					result = ATFReload(sender);
				}
				else if(sender.ActiveAgent is BACombatBehaviorLibrary_NewCombatAgentBlueprint)
					result = ((BACombatBehaviorLibrary_NewCombatAgentBlueprint)sender.ActiveAgent).TickReloadAction(sender);
				else result = sender.ActiveAgent.Tick(sender);
			}
			break;
			// PickTarget comes from Tick29, the second step of Tick7.
			case (int)ActionType.PickTarget:
			{
				if(init && AIFPickTarget != null)
				{
					if(AIFPickTarget(sender) == Behave.Runtime.BehaveResult.Failure){
						result = Behave.Runtime.BehaveResult.Failure;
						break;
					}
				}
				else if(init && sender.ActiveAgent is BACombatBehaviorLibrary_NewCombatAgentBlueprint &&((BACombatBehaviorLibrary_NewCombatAgentBlueprint)sender.ActiveAgent).InitPickTargetAction(sender) == Behave.Runtime.BehaveResult.Failure){
					result = Behave.Runtime.BehaveResult.Failure;
					break;
				}
				if(ATFPickTarget != null){
					result = ATFPickTarget(sender);
				}
				else if(sender.ActiveAgent is BACombatBehaviorLibrary_NewCombatAgentBlueprint)
					result = ((BACombatBehaviorLibrary_NewCombatAgentBlueprint)sender.ActiveAgent).TickPickTargetAction(sender);
				else result = sender.ActiveAgent.Tick(sender);
			}
			break;
			// InterruptScript comes from Tick35, the guard that Tick34 ticks on every call before
			// the Tick50 loop.
			case (int)ActionType.InterruptScript:
			{
				if(init && AIFInterruptScript != null)
				{
					if(AIFInterruptScript(sender) == Behave.Runtime.BehaveResult.Failure){
						result = Behave.Runtime.BehaveResult.Failure;
						break;
					}
				}
				else if(init && sender.ActiveAgent is BACombatBehaviorLibrary_NewCombatAgentBlueprint &&((BACombatBehaviorLibrary_NewCombatAgentBlueprint)sender.ActiveAgent).InitInterruptScriptAction(sender) == Behave.Runtime.BehaveResult.Failure){
					result = Behave.Runtime.BehaveResult.Failure;
					break;
				}
				if(ATFInterruptScript != null){
					result = ATFInterruptScript(sender);
				}
				else if(sender.ActiveAgent is BACombatBehaviorLibrary_NewCombatAgentBlueprint)
					result = ((BACombatBehaviorLibrary_NewCombatAgentBlueprint)sender.ActiveAgent).TickInterruptScriptAction(sender);
				else result = sender.ActiveAgent.Tick(sender);
			}
			break;
			// FaceEnemy comes from Tick36, the fourth step of Tick7, and from Tick41, the first
			// step of Tick42.
			case (int)ActionType.FaceEnemy:
			{
				if(init && AIFFaceEnemy != null)
				{
					if(AIFFaceEnemy(sender) == Behave.Runtime.BehaveResult.Failure){
						result = Behave.Runtime.BehaveResult.Failure;
						break;
					}
				}
				else if(init && sender.ActiveAgent is BACombatBehaviorLibrary_NewCombatAgentBlueprint &&((BACombatBehaviorLibrary_NewCombatAgentBlueprint)sender.ActiveAgent).InitFaceEnemyAction(sender) == Behave.Runtime.BehaveResult.Failure){
					result = Behave.Runtime.BehaveResult.Failure;
					break;
				}
				if(ATFFaceEnemy != null){
					result = ATFFaceEnemy(sender);
				}
				else if(sender.ActiveAgent is BACombatBehaviorLibrary_NewCombatAgentBlueprint)
					result = ((BACombatBehaviorLibrary_NewCombatAgentBlueprint)sender.ActiveAgent).TickFaceEnemyAction(sender);
				else result = sender.ActiveAgent.Tick(sender);
			}
			break;
			// ShouldRepeatScript comes from Tick43, the condition Tick50 checks after each
			// finished pass of its body.
			case (int)ActionType.ShouldRepeatScript:
			{
				if(init && AIFShouldRepeatScript != null)
				{
					if(AIFShouldRepeatScript(sender) == Behave.Runtime.BehaveResult.Failure){
						result = Behave.Runtime.BehaveResult.Failure;
						break;
					}
				}
				else if(init && sender.ActiveAgent is BACombatBehaviorLibrary_NewCombatAgentBlueprint &&((BACombatBehaviorLibrary_NewCombatAgentBlueprint)sender.ActiveAgent).InitShouldRepeatScriptAction(sender) == Behave.Runtime.BehaveResult.Failure){
					result = Behave.Runtime.BehaveResult.Failure;
					break;
				}
				if(ATFShouldRepeatScript != null){
					result = ATFShouldRepeatScript(sender);
				}
				else if(sender.ActiveAgent is BACombatBehaviorLibrary_NewCombatAgentBlueprint)
					result = ((BACombatBehaviorLibrary_NewCombatAgentBlueprint)sender.ActiveAgent).TickShouldRepeatScriptAction(sender);
				else result = sender.ActiveAgent.Tick(sender);
			}
			break;
			// ScriptFailure comes from Tick45, the option Tick44 takes when the Tick23 script
			// sequence fails.
			case (int)ActionType.ScriptFailure:
			{
				if(init && AIFScriptFailure != null)
				{
					if(AIFScriptFailure(sender) == Behave.Runtime.BehaveResult.Failure){
						result = Behave.Runtime.BehaveResult.Failure;
						break;
					}
				}
				else if(init && sender.ActiveAgent is BACombatBehaviorLibrary_NewCombatAgentBlueprint &&((BACombatBehaviorLibrary_NewCombatAgentBlueprint)sender.ActiveAgent).InitScriptFailureAction(sender) == Behave.Runtime.BehaveResult.Failure){
					result = Behave.Runtime.BehaveResult.Failure;
					break;
				}
				if(ATFScriptFailure != null){
					result = ATFScriptFailure(sender);
				}
				else if(sender.ActiveAgent is BACombatBehaviorLibrary_NewCombatAgentBlueprint)
					result = ((BACombatBehaviorLibrary_NewCombatAgentBlueprint)sender.ActiveAgent).TickScriptFailureAction(sender);
				else result = sender.ActiveAgent.Tick(sender);
			}
			break;
			// CancelEnemy comes from Tick47, which Tick46 tries after MoveToDestination fails.
			case (int)ActionType.CancelEnemy:
			{
				if(init && AIFCancelEnemy != null)
				{
					if(AIFCancelEnemy(sender) == Behave.Runtime.BehaveResult.Failure){
						result = Behave.Runtime.BehaveResult.Failure;
						break;
					}
				}
				else if(init && sender.ActiveAgent is BACombatBehaviorLibrary_NewCombatAgentBlueprint &&((BACombatBehaviorLibrary_NewCombatAgentBlueprint)sender.ActiveAgent).InitCancelEnemyAction(sender) == Behave.Runtime.BehaveResult.Failure){
					result = Behave.Runtime.BehaveResult.Failure;
					break;
				}
				if(ATFCancelEnemy != null){
					result = ATFCancelEnemy(sender);
				}
				else if(sender.ActiveAgent is BACombatBehaviorLibrary_NewCombatAgentBlueprint)
					result = ((BACombatBehaviorLibrary_NewCombatAgentBlueprint)sender.ActiveAgent).TickCancelEnemyAction(sender);
				else result = sender.ActiveAgent.Tick(sender);
			}
			break;
			// IsReadyToMerge comes from Tick48, which Tick49 tries after MoveToDestination fails.
			case (int)ActionType.IsReadyToMerge:
			{
				if(init && AIFIsReadyToMerge != null)
				{
					if(AIFIsReadyToMerge(sender) == Behave.Runtime.BehaveResult.Failure){
						result = Behave.Runtime.BehaveResult.Failure;
						break;
					}
				}
				else if(init && sender.ActiveAgent is BACombatBehaviorLibrary_NewCombatAgentBlueprint &&((BACombatBehaviorLibrary_NewCombatAgentBlueprint)sender.ActiveAgent).InitIsReadyToMergeAction(sender) == Behave.Runtime.BehaveResult.Failure){
					result = Behave.Runtime.BehaveResult.Failure;
					break;
				}
				if(ATFIsReadyToMerge != null){
					result = ATFIsReadyToMerge(sender);
				}
				else if(sender.ActiveAgent is BACombatBehaviorLibrary_NewCombatAgentBlueprint)
					result = ((BACombatBehaviorLibrary_NewCombatAgentBlueprint)sender.ActiveAgent).TickIsReadyToMergeAction(sender);
				else result = sender.ActiveAgent.Tick(sender);
			}
			break;
			// TakeInterest comes from Tick53, the third option of Tick4.
			case (int)ActionType.TakeInterest:
			{
				if(init && AIFTakeInterest != null)
				{
					if(AIFTakeInterest(sender) == Behave.Runtime.BehaveResult.Failure){
						result = Behave.Runtime.BehaveResult.Failure;
						break;
					}
				}
				else if(init && sender.ActiveAgent is BACombatBehaviorLibrary_NewCombatAgentBlueprint &&((BACombatBehaviorLibrary_NewCombatAgentBlueprint)sender.ActiveAgent).InitTakeInterestAction(sender) == Behave.Runtime.BehaveResult.Failure){
					result = Behave.Runtime.BehaveResult.Failure;
					break;
				}
				if(ATFTakeInterest != null){
					result = ATFTakeInterest(sender);
				}
				else if(sender.ActiveAgent is BACombatBehaviorLibrary_NewCombatAgentBlueprint)
					result = ((BACombatBehaviorLibrary_NewCombatAgentBlueprint)sender.ActiveAgent).TickTakeInterestAction(sender);
				else result = sender.ActiveAgent.Tick(sender);
			}
			break;
			// PowerAttack comes from Tick54, the first step of the Tick9 sequence.
			case (int)ActionType.PowerAttack:
			{
				if(init && AIFPowerAttack != null)
				{
					if(AIFPowerAttack(sender) == Behave.Runtime.BehaveResult.Failure){
						result = Behave.Runtime.BehaveResult.Failure;
						break;
					}
				}
				else if(init && sender.ActiveAgent is BACombatBehaviorLibrary_NewCombatAgentBlueprint &&((BACombatBehaviorLibrary_NewCombatAgentBlueprint)sender.ActiveAgent).InitPowerAttackAction(sender) == Behave.Runtime.BehaveResult.Failure){
					result = Behave.Runtime.BehaveResult.Failure;
					break;
				}
				if(ATFPowerAttack != null){
					result = ATFPowerAttack(sender);
				}
				else if(sender.ActiveAgent is BACombatBehaviorLibrary_NewCombatAgentBlueprint)
					result = ((BACombatBehaviorLibrary_NewCombatAgentBlueprint)sender.ActiveAgent).TickPowerAttackAction(sender);
				else result = sender.ActiveAgent.Tick(sender);
			}
			break;
			default:
				// An id outside the 25 handled actions is logged and fails; no init or tick code
				// runs for it.
				Behave.Runtime.Resources.LogError("Tree evaluation error: Invalid ID: " + id);
				result = Behave.Runtime.BehaveResult.Failure;
				break;
		}
		// This cleanup runs on every path, including the early Failure breaks, because each of
		// those breaks only leaves the switch.
		activeID = -1;
		activeStringParameter = string.Empty;
		activeFloatParameter = 0f;
		return result;
	}

	/// <summary>
	/// Rewinds one action on behalf of a leaf's ResetN. A registered ARF delegate handles the reset
	/// alone and the method returns at once. Otherwise a blueprint agent's per-action reset method
	/// runs, followed by the agent's generic Reset; that generic Reset also runs for any other
	/// agent type and for any id.
	/// </summary>
	public override void ResetAgent(int id, Behave.Runtime.Tree sender, string stringParameter, float floatParameter)
	{
		// The parameters are exposed for the length of the reset, as in TickAgent, so reset code
		// can read them through the Active* properties.
		activeID = id;
		activeStringParameter = stringParameter;
		activeFloatParameter = floatParameter;
		// There is no default case, so an unknown id goes straight to the generic agent Reset
		// after the switch.
		switch(id)
		{
			// Idle, from Reset1. The same shape repeats for every action below.
			case (int)ActionType.Idle:{
				if( ARFIdle != null){
					ARFIdle(sender);
					// This early return skips the generic agent Reset and leaves the string and
					// float parameters set; on this path only activeID is cleared.
					activeID = -1;
					return;
				}
				else if(sender.ActiveAgent is BACombatBehaviorLibrary_NewCombatAgentBlueprint)
					((BACombatBehaviorLibrary_NewCombatAgentBlueprint)sender.ActiveAgent).ResetIdleAction(sender);
			} break;
			// Debug, from Reset3, which passes the same "Tree Restart" string as its tick did.
			case (int)ActionType.Debug:{
				if( ARFDebug != null){
					ARFDebug(sender);
					activeID = -1;
					return;
				}
				else if(sender.ActiveAgent is BACombatBehaviorLibrary_NewCombatAgentBlueprint)
					((BACombatBehaviorLibrary_NewCombatAgentBlueprint)sender.ActiveAgent).ResetDebugAction(sender);
			} break;
			// Flee, from Reset5.
			case (int)ActionType.Flee:{
				if( ARFFlee != null){
					ARFFlee(sender);
					activeID = -1;
					return;
				}
				else if(sender.ActiveAgent is BACombatBehaviorLibrary_NewCombatAgentBlueprint)
					((BACombatBehaviorLibrary_NewCombatAgentBlueprint)sender.ActiveAgent).ResetFleeAction(sender);
			} break;
			// Attack, from Reset6 and Reset30.
			case (int)ActionType.Attack:{
				if( ARFAttack != null){
					ARFAttack(sender);
					activeID = -1;
					return;
				}
				else if(sender.ActiveAgent is BACombatBehaviorLibrary_NewCombatAgentBlueprint)
					((BACombatBehaviorLibrary_NewCombatAgentBlueprint)sender.ActiveAgent).ResetAttackAction(sender);
			} break;
			// CmdInterrupt, from Reset11, which runs each time the guard finishes a tick.
			case (int)ActionType.CmdInterrupt:{
				if( ARFCmdInterrupt != null){
					ARFCmdInterrupt(sender);
					activeID = -1;
					return;
				}
				else if(sender.ActiveAgent is BACombatBehaviorLibrary_NewCombatAgentBlueprint)
					((BACombatBehaviorLibrary_NewCombatAgentBlueprint)sender.ActiveAgent).ResetCmdInterruptAction(sender);
			} break;
			// Spawn, from Reset13.
			case (int)ActionType.Spawn:{
				if( ARFSpawn != null){
					ARFSpawn(sender);
					activeID = -1;
					return;
				}
				else if(sender.ActiveAgent is BACombatBehaviorLibrary_NewCombatAgentBlueprint)
					((BACombatBehaviorLibrary_NewCombatAgentBlueprint)sender.ActiveAgent).ResetSpawnAction(sender);
			} break;
			case (int)ActionType.Cower:{
				if( ARFCower != null){
					ARFCower(sender);
					activeID = -1;
					return;
				}
				else if(sender.ActiveAgent is BACombatBehaviorLibrary_NewCombatAgentBlueprint)
					((BACombatBehaviorLibrary_NewCombatAgentBlueprint)sender.ActiveAgent).ResetCowerAction(sender);
			} break;
			// StunInterrupt, from Reset16, which runs each time the guard finishes a tick.
			case (int)ActionType.StunInterrupt:{
				if( ARFStunInterrupt != null){
					ARFStunInterrupt(sender);
					activeID = -1;
					return;
				}
				else if(sender.ActiveAgent is BACombatBehaviorLibrary_NewCombatAgentBlueprint)
					((BACombatBehaviorLibrary_NewCombatAgentBlueprint)sender.ActiveAgent).ResetStunInterruptAction(sender);
			} break;
			case (int)ActionType.Stunned:{
				if( ARFStunned != null){
					ARFStunned(sender);
					activeID = -1;
					return;
				}
				else if(sender.ActiveAgent is BACombatBehaviorLibrary_NewCombatAgentBlueprint)
					((BACombatBehaviorLibrary_NewCombatAgentBlueprint)sender.ActiveAgent).ResetStunnedAction(sender);
			} break;
			// Success, from Reset19, Reset26, Reset51 and Reset52.
			case (int)ActionType.Success:{
				if( ARFSuccess != null){
					ARFSuccess(sender);
					activeID = -1;
					return;
				}
				else if(sender.ActiveAgent is BACombatBehaviorLibrary_NewCombatAgentBlueprint)
					((BACombatBehaviorLibrary_NewCombatAgentBlueprint)sender.ActiveAgent).ResetSuccessAction(sender);
			} break;
			case (int)ActionType.Merge:{
				if( ARFMerge != null){
					ARFMerge(sender);
					activeID = -1;
					return;
				}
				else if(sender.ActiveAgent is BACombatBehaviorLibrary_NewCombatAgentBlueprint)
					((BACombatBehaviorLibrary_NewCombatAgentBlueprint)sender.ActiveAgent).ResetMergeAction(sender);
			} break;
			// EndCmd, from Reset21 and Reset33.
			case (int)ActionType.EndCmd:{
				if( ARFEndCmd != null){
					ARFEndCmd(sender);
					activeID = -1;
					return;
				}
				else if(sender.ActiveAgent is BACombatBehaviorLibrary_NewCombatAgentBlueprint)
					((BACombatBehaviorLibrary_NewCombatAgentBlueprint)sender.ActiveAgent).ResetEndCmdAction(sender);
			} break;
			case (int)ActionType.BeginScript:{
				if( ARFBeginScript != null){
					ARFBeginScript(sender);
					activeID = -1;
					return;
				}
				else if(sender.ActiveAgent is BACombatBehaviorLibrary_NewCombatAgentBlueprint)
					((BACombatBehaviorLibrary_NewCombatAgentBlueprint)sender.ActiveAgent).ResetBeginScriptAction(sender);
			} break;
			case (int)ActionType.PlayAnimation:{
				if( ARFPlayAnimation != null){
					ARFPlayAnimation(sender);
					activeID = -1;
					return;
				}
				else if(sender.ActiveAgent is BACombatBehaviorLibrary_NewCombatAgentBlueprint)
					((BACombatBehaviorLibrary_NewCombatAgentBlueprint)sender.ActiveAgent).ResetPlayAnimationAction(sender);
			} break;
			// MoveToDestination, from Reset25, Reset37 and Reset39.
			case (int)ActionType.MoveToDestination:{
				if( ARFMoveToDestination != null){
					ARFMoveToDestination(sender);
					activeID = -1;
					return;
				}
				else if(sender.ActiveAgent is BACombatBehaviorLibrary_NewCombatAgentBlueprint)
					((BACombatBehaviorLibrary_NewCombatAgentBlueprint)sender.ActiveAgent).ResetMoveToDestinationAction(sender);
			} break;
			// Reload, from Reset28 and Reset38.
			case (int)ActionType.Reload:{
				if( ARFReload != null){
					ARFReload(sender);
					activeID = -1;
					return;
				}
				else if(sender.ActiveAgent is BACombatBehaviorLibrary_NewCombatAgentBlueprint)
					((BACombatBehaviorLibrary_NewCombatAgentBlueprint)sender.ActiveAgent).ResetReloadAction(sender);
			} break;
			case (int)ActionType.PickTarget:{
				if( ARFPickTarget != null){
					ARFPickTarget(sender);
					activeID = -1;
					return;
				}
				else if(sender.ActiveAgent is BACombatBehaviorLibrary_NewCombatAgentBlueprint)
					((BACombatBehaviorLibrary_NewCombatAgentBlueprint)sender.ActiveAgent).ResetPickTargetAction(sender);
			} break;
			case (int)ActionType.InterruptScript:{
				if( ARFInterruptScript != null){
					ARFInterruptScript(sender);
					activeID = -1;
					return;
				}
				else if(sender.ActiveAgent is BACombatBehaviorLibrary_NewCombatAgentBlueprint)
					((BACombatBehaviorLibrary_NewCombatAgentBlueprint)sender.ActiveAgent).ResetInterruptScriptAction(sender);
			} break;
			// FaceEnemy, from Reset36 and Reset41.
			case (int)ActionType.FaceEnemy:{
				if( ARFFaceEnemy != null){
					ARFFaceEnemy(sender);
					activeID = -1;
					return;
				}
				else if(sender.ActiveAgent is BACombatBehaviorLibrary_NewCombatAgentBlueprint)
					((BACombatBehaviorLibrary_NewCombatAgentBlueprint)sender.ActiveAgent).ResetFaceEnemyAction(sender);
			} break;
			// ShouldRepeatScript, from Reset43; Tick43 calls it after every finished condition
			// check.
			case (int)ActionType.ShouldRepeatScript:{
				if( ARFShouldRepeatScript != null){
					ARFShouldRepeatScript(sender);
					activeID = -1;
					return;
				}
				else if(sender.ActiveAgent is BACombatBehaviorLibrary_NewCombatAgentBlueprint)
					((BACombatBehaviorLibrary_NewCombatAgentBlueprint)sender.ActiveAgent).ResetShouldRepeatScriptAction(sender);
			} break;
			case (int)ActionType.ScriptFailure:{
				if( ARFScriptFailure != null){
					ARFScriptFailure(sender);
					activeID = -1;
					return;
				}
				else if(sender.ActiveAgent is BACombatBehaviorLibrary_NewCombatAgentBlueprint)
					((BACombatBehaviorLibrary_NewCombatAgentBlueprint)sender.ActiveAgent).ResetScriptFailureAction(sender);
			} break;
			case (int)ActionType.CancelEnemy:{
				if( ARFCancelEnemy != null){
					ARFCancelEnemy(sender);
					activeID = -1;
					return;
				}
				else if(sender.ActiveAgent is BACombatBehaviorLibrary_NewCombatAgentBlueprint)
					((BACombatBehaviorLibrary_NewCombatAgentBlueprint)sender.ActiveAgent).ResetCancelEnemyAction(sender);
			} break;
			case (int)ActionType.IsReadyToMerge:{
				if( ARFIsReadyToMerge != null){
					ARFIsReadyToMerge(sender);
					activeID = -1;
					return;
				}
				else if(sender.ActiveAgent is BACombatBehaviorLibrary_NewCombatAgentBlueprint)
					((BACombatBehaviorLibrary_NewCombatAgentBlueprint)sender.ActiveAgent).ResetIsReadyToMergeAction(sender);
			} break;
			case (int)ActionType.TakeInterest:{
				if( ARFTakeInterest != null){
					ARFTakeInterest(sender);
					activeID = -1;
					return;
				}
				else if(sender.ActiveAgent is BACombatBehaviorLibrary_NewCombatAgentBlueprint)
					((BACombatBehaviorLibrary_NewCombatAgentBlueprint)sender.ActiveAgent).ResetTakeInterestAction(sender);
			} break;
			case (int)ActionType.PowerAttack:{
				if( ARFPowerAttack != null){
					ARFPowerAttack(sender);
					activeID = -1;
					return;
				}
				else if(sender.ActiveAgent is BACombatBehaviorLibrary_NewCombatAgentBlueprint)
					((BACombatBehaviorLibrary_NewCombatAgentBlueprint)sender.ActiveAgent).ResetPowerAttackAction(sender);
			} break;
		}
		// Reached after a blueprint per-action reset or when no reset forward exists, so a
		// blueprint agent gets both its action's reset method and its generic Reset in that order.
		sender.ActiveAgent.Reset(sender);
		activeID = -1;
		activeStringParameter = string.Empty;
		activeFloatParameter = 0f;
	}

	/// <summary>
	/// Stores the init forward for one action. Passing null empties the slot, and TickAgent then
	/// falls back to the blueprint's Init method on first ticks. Returns false without storing
	/// anything when the id is not one of the 25 actions.
	/// </summary>
	public override bool SetInitForward(int id, Behave.Runtime.TickForward init)
	{
		switch(id)
		{
			case (int)ActionType.Idle:
			AIFIdle = init;
			break;
			case (int)ActionType.Debug:
			AIFDebug = init;
			break;
			case (int)ActionType.Flee:
			AIFFlee = init;
			break;
			case (int)ActionType.Attack:
			AIFAttack = init;
			break;
			case (int)ActionType.CmdInterrupt:
			AIFCmdInterrupt = init;
			break;
			case (int)ActionType.Spawn:
			AIFSpawn = init;
			break;
			case (int)ActionType.Cower:
			AIFCower = init;
			break;
			case (int)ActionType.StunInterrupt:
			AIFStunInterrupt = init;
			break;
			case (int)ActionType.Stunned:
			AIFStunned = init;
			break;
			case (int)ActionType.Success:
			AIFSuccess = init;
			break;
			case (int)ActionType.Merge:
			AIFMerge = init;
			break;
			case (int)ActionType.EndCmd:
			AIFEndCmd = init;
			break;
			case (int)ActionType.BeginScript:
			AIFBeginScript = init;
			break;
			case (int)ActionType.PlayAnimation:
			AIFPlayAnimation = init;
			break;
			case (int)ActionType.MoveToDestination:
			AIFMoveToDestination = init;
			break;
			case (int)ActionType.Reload:
			AIFReload = init;
			break;
			case (int)ActionType.PickTarget:
			AIFPickTarget = init;
			break;
			case (int)ActionType.InterruptScript:
			AIFInterruptScript = init;
			break;
			case (int)ActionType.FaceEnemy:
			AIFFaceEnemy = init;
			break;
			case (int)ActionType.ShouldRepeatScript:
			AIFShouldRepeatScript = init;
			break;
			case (int)ActionType.ScriptFailure:
			AIFScriptFailure = init;
			break;
			case (int)ActionType.CancelEnemy:
			AIFCancelEnemy = init;
			break;
			case (int)ActionType.IsReadyToMerge:
			AIFIsReadyToMerge = init;
			break;
			case (int)ActionType.TakeInterest:
			AIFTakeInterest = init;
			break;
			case (int)ActionType.PowerAttack:
			AIFPowerAttack = init;
			break;
			// An unknown id leaves every slot untouched.
			default: return false;
		}
		return true;
	}

	/// <summary>
	/// Stores the per-tick forward. A non-null ATF delegate takes over that action's tick
	/// completely, ahead of both the blueprint's Tick method and the generic Tick. Returns false
	/// for an id outside the 25 actions.
	/// </summary>
	public override bool SetTickForward(int id, Behave.Runtime.TickForward tick)
	{
		switch(id)
		{
			case (int)ActionType.Idle:
			ATFIdle = tick;
			break;
			case (int)ActionType.Debug:
			ATFDebug = tick;
			break;
			case (int)ActionType.Flee:
			ATFFlee = tick;
			break;
			case (int)ActionType.Attack:
			ATFAttack = tick;
			break;
			case (int)ActionType.CmdInterrupt:
			ATFCmdInterrupt = tick;
			break;
			case (int)ActionType.Spawn:
			ATFSpawn = tick;
			break;
			case (int)ActionType.Cower:
			ATFCower = tick;
			break;
			case (int)ActionType.StunInterrupt:
			ATFStunInterrupt = tick;
			break;
			case (int)ActionType.Stunned:
			ATFStunned = tick;
			break;
			case (int)ActionType.Success:
			ATFSuccess = tick;
			break;
			case (int)ActionType.Merge:
			ATFMerge = tick;
			break;
			case (int)ActionType.EndCmd:
			ATFEndCmd = tick;
			break;
			case (int)ActionType.BeginScript:
			ATFBeginScript = tick;
			break;
			case (int)ActionType.PlayAnimation:
			ATFPlayAnimation = tick;
			break;
			case (int)ActionType.MoveToDestination:
			ATFMoveToDestination = tick;
			break;
			case (int)ActionType.Reload:
			ATFReload = tick;
			break;
			case (int)ActionType.PickTarget:
			ATFPickTarget = tick;
			break;
			case (int)ActionType.InterruptScript:
			ATFInterruptScript = tick;
			break;
			case (int)ActionType.FaceEnemy:
			ATFFaceEnemy = tick;
			break;
			case (int)ActionType.ShouldRepeatScript:
			ATFShouldRepeatScript = tick;
			break;
			case (int)ActionType.ScriptFailure:
			ATFScriptFailure = tick;
			break;
			case (int)ActionType.CancelEnemy:
			ATFCancelEnemy = tick;
			break;
			case (int)ActionType.IsReadyToMerge:
			ATFIsReadyToMerge = tick;
			break;
			case (int)ActionType.TakeInterest:
			ATFTakeInterest = tick;
			break;
			case (int)ActionType.PowerAttack:
			ATFPowerAttack = tick;
			break;
			default: return false;
		}
		return true;
	}

	/// <summary>
	/// Stores the reset forward. Once it is set, ResetAgent calls only this delegate for the action
	/// and skips both the blueprint reset and the generic Reset. Returns false for an unknown id.
	/// </summary>
	public override bool SetResetForward(int id, Behave.Runtime.ResetForward reset)
	{
		switch(id)
		{
			case (int)ActionType.Idle:
			ARFIdle = reset;
			break;
			case (int)ActionType.Debug:
			ARFDebug = reset;
			break;
			case (int)ActionType.Flee:
			ARFFlee = reset;
			break;
			case (int)ActionType.Attack:
			ARFAttack = reset;
			break;
			case (int)ActionType.CmdInterrupt:
			ARFCmdInterrupt = reset;
			break;
			case (int)ActionType.Spawn:
			ARFSpawn = reset;
			break;
			case (int)ActionType.Cower:
			ARFCower = reset;
			break;
			case (int)ActionType.StunInterrupt:
			ARFStunInterrupt = reset;
			break;
			case (int)ActionType.Stunned:
			ARFStunned = reset;
			break;
			case (int)ActionType.Success:
			ARFSuccess = reset;
			break;
			case (int)ActionType.Merge:
			ARFMerge = reset;
			break;
			case (int)ActionType.EndCmd:
			ARFEndCmd = reset;
			break;
			case (int)ActionType.BeginScript:
			ARFBeginScript = reset;
			break;
			case (int)ActionType.PlayAnimation:
			ARFPlayAnimation = reset;
			break;
			case (int)ActionType.MoveToDestination:
			ARFMoveToDestination = reset;
			break;
			case (int)ActionType.Reload:
			ARFReload = reset;
			break;
			case (int)ActionType.PickTarget:
			ARFPickTarget = reset;
			break;
			case (int)ActionType.InterruptScript:
			ARFInterruptScript = reset;
			break;
			case (int)ActionType.FaceEnemy:
			ARFFaceEnemy = reset;
			break;
			case (int)ActionType.ShouldRepeatScript:
			ARFShouldRepeatScript = reset;
			break;
			case (int)ActionType.ScriptFailure:
			ARFScriptFailure = reset;
			break;
			case (int)ActionType.CancelEnemy:
			ARFCancelEnemy = reset;
			break;
			case (int)ActionType.IsReadyToMerge:
			ARFIsReadyToMerge = reset;
			break;
			case (int)ActionType.TakeInterest:
			ARFTakeInterest = reset;
			break;
			case (int)ActionType.PowerAttack:
			ARFPowerAttack = reset;
			break;
			default: return false;
		}
		return true;
	}

	/// <summary>
	/// Passes each action id to the base ReflectForwards together with the name stem its blueprint
	/// methods share, such as "IdleAction" in InitIdleAction, TickIdleAction and ResetIdleAction. A
	/// null target does nothing.
	/// </summary>
	public override void ReflectForwards(object target)
	{
		if(target != null)
		{
			base.ReflectForwards(target, (int)ActionType.Idle, "IdleAction");
			base.ReflectForwards(target, (int)ActionType.Debug, "DebugAction");
			base.ReflectForwards(target, (int)ActionType.Flee, "FleeAction");
			base.ReflectForwards(target, (int)ActionType.Attack, "AttackAction");
			base.ReflectForwards(target, (int)ActionType.CmdInterrupt, "CmdInterruptAction");
			base.ReflectForwards(target, (int)ActionType.Spawn, "SpawnAction");
			base.ReflectForwards(target, (int)ActionType.Cower, "CowerAction");
			base.ReflectForwards(target, (int)ActionType.StunInterrupt, "StunInterruptAction");
			base.ReflectForwards(target, (int)ActionType.Stunned, "StunnedAction");
			base.ReflectForwards(target, (int)ActionType.Success, "SuccessAction");
			base.ReflectForwards(target, (int)ActionType.Merge, "MergeAction");
			base.ReflectForwards(target, (int)ActionType.EndCmd, "EndCmdAction");
			base.ReflectForwards(target, (int)ActionType.BeginScript, "BeginScriptAction");
			base.ReflectForwards(target, (int)ActionType.PlayAnimation, "PlayAnimationAction");
			base.ReflectForwards(target, (int)ActionType.MoveToDestination, "MoveToDestinationAction");
			base.ReflectForwards(target, (int)ActionType.Reload, "ReloadAction");
			base.ReflectForwards(target, (int)ActionType.PickTarget, "PickTargetAction");
			base.ReflectForwards(target, (int)ActionType.InterruptScript, "InterruptScriptAction");
			base.ReflectForwards(target, (int)ActionType.FaceEnemy, "FaceEnemyAction");
			base.ReflectForwards(target, (int)ActionType.ShouldRepeatScript, "ShouldRepeatScriptAction");
			base.ReflectForwards(target, (int)ActionType.ScriptFailure, "ScriptFailureAction");
			base.ReflectForwards(target, (int)ActionType.CancelEnemy, "CancelEnemyAction");
			base.ReflectForwards(target, (int)ActionType.IsReadyToMerge, "IsReadyToMergeAction");
			base.ReflectForwards(target, (int)ActionType.TakeInterest, "TakeInterestAction");
			base.ReflectForwards(target, (int)ActionType.PowerAttack, "PowerAttackAction");
		}
	}

	/// <summary>
	/// Hands every one of the 75 forward slots (three per action) by reference to
	/// Resources.ClearDelegate together with target, so the helper can replace the stored delegate
	/// in place.
	/// </summary>
	public override void ResetForwards(object target)
	{
		Behave.Runtime.Resources.ClearDelegate(ref AIFIdle, target);
		Behave.Runtime.Resources.ClearDelegate(ref ATFIdle, target);
		Behave.Runtime.Resources.ClearDelegate(ref ARFIdle, target);
		Behave.Runtime.Resources.ClearDelegate(ref AIFDebug, target);
		Behave.Runtime.Resources.ClearDelegate(ref ATFDebug, target);
		Behave.Runtime.Resources.ClearDelegate(ref ARFDebug, target);
		Behave.Runtime.Resources.ClearDelegate(ref AIFFlee, target);
		Behave.Runtime.Resources.ClearDelegate(ref ATFFlee, target);
		Behave.Runtime.Resources.ClearDelegate(ref ARFFlee, target);
		Behave.Runtime.Resources.ClearDelegate(ref AIFAttack, target);
		Behave.Runtime.Resources.ClearDelegate(ref ATFAttack, target);
		Behave.Runtime.Resources.ClearDelegate(ref ARFAttack, target);
		Behave.Runtime.Resources.ClearDelegate(ref AIFCmdInterrupt, target);
		Behave.Runtime.Resources.ClearDelegate(ref ATFCmdInterrupt, target);
		Behave.Runtime.Resources.ClearDelegate(ref ARFCmdInterrupt, target);
		Behave.Runtime.Resources.ClearDelegate(ref AIFSpawn, target);
		Behave.Runtime.Resources.ClearDelegate(ref ATFSpawn, target);
		Behave.Runtime.Resources.ClearDelegate(ref ARFSpawn, target);
		Behave.Runtime.Resources.ClearDelegate(ref AIFCower, target);
		Behave.Runtime.Resources.ClearDelegate(ref ATFCower, target);
		Behave.Runtime.Resources.ClearDelegate(ref ARFCower, target);
		Behave.Runtime.Resources.ClearDelegate(ref AIFStunInterrupt, target);
		Behave.Runtime.Resources.ClearDelegate(ref ATFStunInterrupt, target);
		Behave.Runtime.Resources.ClearDelegate(ref ARFStunInterrupt, target);
		Behave.Runtime.Resources.ClearDelegate(ref AIFStunned, target);
		Behave.Runtime.Resources.ClearDelegate(ref ATFStunned, target);
		Behave.Runtime.Resources.ClearDelegate(ref ARFStunned, target);
		Behave.Runtime.Resources.ClearDelegate(ref AIFSuccess, target);
		Behave.Runtime.Resources.ClearDelegate(ref ATFSuccess, target);
		Behave.Runtime.Resources.ClearDelegate(ref ARFSuccess, target);
		Behave.Runtime.Resources.ClearDelegate(ref AIFMerge, target);
		Behave.Runtime.Resources.ClearDelegate(ref ATFMerge, target);
		Behave.Runtime.Resources.ClearDelegate(ref ARFMerge, target);
		Behave.Runtime.Resources.ClearDelegate(ref AIFEndCmd, target);
		Behave.Runtime.Resources.ClearDelegate(ref ATFEndCmd, target);
		Behave.Runtime.Resources.ClearDelegate(ref ARFEndCmd, target);
		Behave.Runtime.Resources.ClearDelegate(ref AIFBeginScript, target);
		Behave.Runtime.Resources.ClearDelegate(ref ATFBeginScript, target);
		Behave.Runtime.Resources.ClearDelegate(ref ARFBeginScript, target);
		Behave.Runtime.Resources.ClearDelegate(ref AIFPlayAnimation, target);
		Behave.Runtime.Resources.ClearDelegate(ref ATFPlayAnimation, target);
		Behave.Runtime.Resources.ClearDelegate(ref ARFPlayAnimation, target);
		Behave.Runtime.Resources.ClearDelegate(ref AIFMoveToDestination, target);
		Behave.Runtime.Resources.ClearDelegate(ref ATFMoveToDestination, target);
		Behave.Runtime.Resources.ClearDelegate(ref ARFMoveToDestination, target);
		Behave.Runtime.Resources.ClearDelegate(ref AIFReload, target);
		Behave.Runtime.Resources.ClearDelegate(ref ATFReload, target);
		Behave.Runtime.Resources.ClearDelegate(ref ARFReload, target);
		Behave.Runtime.Resources.ClearDelegate(ref AIFPickTarget, target);
		Behave.Runtime.Resources.ClearDelegate(ref ATFPickTarget, target);
		Behave.Runtime.Resources.ClearDelegate(ref ARFPickTarget, target);
		Behave.Runtime.Resources.ClearDelegate(ref AIFInterruptScript, target);
		Behave.Runtime.Resources.ClearDelegate(ref ATFInterruptScript, target);
		Behave.Runtime.Resources.ClearDelegate(ref ARFInterruptScript, target);
		Behave.Runtime.Resources.ClearDelegate(ref AIFFaceEnemy, target);
		Behave.Runtime.Resources.ClearDelegate(ref ATFFaceEnemy, target);
		Behave.Runtime.Resources.ClearDelegate(ref ARFFaceEnemy, target);
		Behave.Runtime.Resources.ClearDelegate(ref AIFShouldRepeatScript, target);
		Behave.Runtime.Resources.ClearDelegate(ref ATFShouldRepeatScript, target);
		Behave.Runtime.Resources.ClearDelegate(ref ARFShouldRepeatScript, target);
		Behave.Runtime.Resources.ClearDelegate(ref AIFScriptFailure, target);
		Behave.Runtime.Resources.ClearDelegate(ref ATFScriptFailure, target);
		Behave.Runtime.Resources.ClearDelegate(ref ARFScriptFailure, target);
		Behave.Runtime.Resources.ClearDelegate(ref AIFCancelEnemy, target);
		Behave.Runtime.Resources.ClearDelegate(ref ATFCancelEnemy, target);
		Behave.Runtime.Resources.ClearDelegate(ref ARFCancelEnemy, target);
		Behave.Runtime.Resources.ClearDelegate(ref AIFIsReadyToMerge, target);
		Behave.Runtime.Resources.ClearDelegate(ref ATFIsReadyToMerge, target);
		Behave.Runtime.Resources.ClearDelegate(ref ARFIsReadyToMerge, target);
		Behave.Runtime.Resources.ClearDelegate(ref AIFTakeInterest, target);
		Behave.Runtime.Resources.ClearDelegate(ref ATFTakeInterest, target);
		Behave.Runtime.Resources.ClearDelegate(ref ARFTakeInterest, target);
		Behave.Runtime.Resources.ClearDelegate(ref AIFPowerAttack, target);
		Behave.Runtime.Resources.ClearDelegate(ref ATFPowerAttack, target);
		Behave.Runtime.Resources.ClearDelegate(ref ARFPowerAttack, target);
	}

	/// <summary>
	/// rst0 is set when Tick0 starts and cleared by Reset0; Reset0 does nothing while it is false.
	/// </summary>
	bool rst0 = false;
	/// <summary>
	/// Loop node under the root. It runs Tick18 until that finishes, then ticks Tick52. A Success
	/// from Tick52 rewinds the loop and returns Running, so Tick18 starts over from its first
	/// option on the next walk, not in this call. A Failure from Tick52 rewinds the loop and
	/// returns Tick18's last result. A Running body or condition returns Running and keeps the
	/// state.
	/// </summary>
	Behave.Runtime.BehaveResult Tick0(Behave.Runtime.Tree sender)
	{
		rst0 = true;
		SetActiveComponent(0);
		// subResult keeps the body's result so that the final branch below can return it instead
		// of the condition's result.
		var subResult = Tick18(sender);
		// Both finishing results rewind the body before the condition runs, so the next pass
		// begins at Tick18's first option.
		switch(subResult){
		case Behave.Runtime.BehaveResult.Failure:
			Reset18(sender);
			break;
		case Behave.Runtime.BehaveResult.Success:
			Reset18(sender);
			break;
		default:
			return subResult;
		}
		// The condition is reached only once the body has finished in this call; a Running body
		// has already returned above.
		switch(Tick52(sender))
		{
			case Behave.Runtime.BehaveResult.Success:
				// Example: body Failure followed by condition Success gives Running, not Failure.
				// The loop withholds the body's result until the condition fails.
				Reset0(sender);
				return Behave.Runtime.BehaveResult.Running;
			case Behave.Runtime.BehaveResult.Running:
				return Behave.Runtime.BehaveResult.Running;
			default:
				// On condition Failure the loop ends and reports the body's Success or Failure to
				// Tick12.
				Reset0(sender);
				return subResult;
		}
	}

	/// <summary>
	/// Rewinds body and condition. Tick0 also calls this itself when it completes, which clears
	/// rst0 so a later Reset12 passes over it.
	/// </summary>
	void Reset0(Behave.Runtime.Tree sender)
	{
		if(!rst0)
			return;
		Reset18(sender);
		Reset52(sender);
		rst0 = false;
	}

	bool rst1 = false;
	/// <summary>
	/// Leaf node for Idle, the second step of Tick2. Every leaf follows this shape: tick the action
	/// through sender.TickAgent with the leaf's init flag, record the action as last ticked, and
	/// then either rewind itself on Success or Failure and report that result, or report Running
	/// and keep its flags.
	/// </summary>
	Behave.Runtime.BehaveResult Tick1(Behave.Runtime.Tree sender)
	{
		rst1 = true;
		SetActiveComponent(1);
		// The action runs through the sender tree rather than this instance, so the forward slots
		// and ActiveAgent used are those of sender.
		var tr = sender.TickAgent((int)ActionType.Idle, init1, sender, string.Empty, 0f); 
		// This is set after TickAgent returns, so during the action's own tick LastTickedAction
		// still names the action ticked before it.
		sender.LastTickedAction = (int)ActionType.Idle;
		// After Running, the next call passes init false and the action continues. After Success
		// or Failure the flag turns true again, and Reset1 sets it true as well.
		init1 = (tr != Behave.Runtime.BehaveResult.Running);
		if(tr == Behave.Runtime.BehaveResult.Success)
		{
			// Rewinding here calls ResetAgent for Idle, so a finished action gets its reset step
			// right after its last tick, within the same walk.
			Reset1(sender);
			return Behave.Runtime.BehaveResult.Success;
		}
		else if(tr == Behave.Runtime.BehaveResult.Failure)
		{
			Reset1(sender);
			return Behave.Runtime.BehaveResult.Failure;
		}
		return Behave.Runtime.BehaveResult.Running;
	}

	/// <summary>
	/// Rewinds the Idle leaf: marks the next tick as a first tick and runs the action's reset. The
	/// rst1 guard keeps ResetAgent from being called for a leaf not ticked since its last rewind,
	/// for example when Reset2 rewinds all five children after only the first one ran.
	/// </summary>
	void Reset1(Behave.Runtime.Tree sender)
	{
		if(!rst1)
			return;
		init1 = true;
		sender.ResetAgent((int)ActionType.Idle, sender, string.Empty, 0f);
		rst1 = false;
	}

	/// <summary>
	/// idx2 is the cursor into Tick2's five children. It keeps its value between walks, so a child
	/// that returned Running resumes next time without the earlier children running again.
	/// </summary>
	bool rst2 = false;
	int idx2 = 0;
	/// <summary>
	/// Sequence of five: Debug (Tick3), Idle (Tick1), the script branch Tick27, the action selector
	/// Tick4 and Success (Tick19). A child's Success moves the cursor on, and a Failure rewinds and
	/// fails the sequence. The sequence succeeds only after the fifth child succeeds.
	/// </summary>
	Behave.Runtime.BehaveResult Tick2(Behave.Runtime.Tree sender)
	{
		rst2 = true;
		SetActiveComponent(2);
		// Only the child at the cursor is ticked; children before it are not checked again while
		// the sequence is part way through.
		switch(idx2)
		{
			case 0:
				switch(Tick3(sender))
				{
					case Behave.Runtime.BehaveResult.Success:
						idx2++;
						if(idx2 >= 5) // no more children
						{
							Reset2(sender);
							return Behave.Runtime.BehaveResult.Success;
						}
						else if (idx2 - 1 == 0)
							return Tick2(sender);
						else if (idx2 - 1 == 1)
							return Tick2(sender);
						else if (idx2 - 1 == 2)
							return Tick2(sender);
						else if (idx2 - 1 == 4)
							return Tick2(sender);
						// Reached only after a Success moved the cursor to an index that none of
						// the checks above matches.
						return Behave.Runtime.BehaveResult.Running;
					// Any child's failure fails the whole sequence; Reset2 rewinds every child
					// whose rst flag shows it was entered.
					case Behave.Runtime.BehaveResult.Failure:
						Reset2(sender);
						return Behave.Runtime.BehaveResult.Failure;
					default:
						return Behave.Runtime.BehaveResult.Running;
				}
			case 1:
				switch(Tick1(sender))
				{
					case Behave.Runtime.BehaveResult.Success:
						idx2++;
						if(idx2 >= 5) // no more children
						{
							Reset2(sender);
							return Behave.Runtime.BehaveResult.Success;
						}
						else if (idx2 - 1 == 0)
							return Tick2(sender);
						else if (idx2 - 1 == 1)
							return Tick2(sender);
						else if (idx2 - 1 == 2)
							return Tick2(sender);
						else if (idx2 - 1 == 4)
							return Tick2(sender);
						return Behave.Runtime.BehaveResult.Running;
					case Behave.Runtime.BehaveResult.Failure:
						Reset2(sender);
						return Behave.Runtime.BehaveResult.Failure;
					default:
						return Behave.Runtime.BehaveResult.Running;
				}
			case 2:
				switch(Tick27(sender))
				{
					case Behave.Runtime.BehaveResult.Success:
						idx2++;
						if(idx2 >= 5) // no more children
						{
							Reset2(sender);
							return Behave.Runtime.BehaveResult.Success;
						}
						else if (idx2 - 1 == 0)
							return Tick2(sender);
						else if (idx2 - 1 == 1)
							return Tick2(sender);
						else if (idx2 - 1 == 2)
							return Tick2(sender);
						else if (idx2 - 1 == 4)
							return Tick2(sender);
						return Behave.Runtime.BehaveResult.Running;
					case Behave.Runtime.BehaveResult.Failure:
						Reset2(sender);
						return Behave.Runtime.BehaveResult.Failure;
					default:
						return Behave.Runtime.BehaveResult.Running;
				}
			case 3:
				switch(Tick4(sender))
				{
					case Behave.Runtime.BehaveResult.Success:
						idx2++;
						if(idx2 >= 5) // no more children
						{
							Reset2(sender);
							return Behave.Runtime.BehaveResult.Success;
						}
						else if (idx2 - 1 == 0)
							return Tick2(sender);
						else if (idx2 - 1 == 1)
							return Tick2(sender);
						else if (idx2 - 1 == 2)
							return Tick2(sender);
						else if (idx2 - 1 == 4)
							return Tick2(sender);
						// Trace: Tick4 succeeds with idx2 at 3, so idx2 becomes 4 and idx2 - 1 is
						// 3. None of the checks above matches that, so this call returns Running
						// and Tick19 runs on the next walk.
						return Behave.Runtime.BehaveResult.Running;
					case Behave.Runtime.BehaveResult.Failure:
						Reset2(sender);
						return Behave.Runtime.BehaveResult.Failure;
					default:
						return Behave.Runtime.BehaveResult.Running;
				}
			case 4:
				switch(Tick19(sender))
				{
					case Behave.Runtime.BehaveResult.Success:
						idx2++;
						if(idx2 >= 5) // no more children
						{
							Reset2(sender);
							return Behave.Runtime.BehaveResult.Success;
						}
						else if (idx2 - 1 == 0)
							return Tick2(sender);
						else if (idx2 - 1 == 1)
							return Tick2(sender);
						else if (idx2 - 1 == 2)
							return Tick2(sender);
						else if (idx2 - 1 == 4)
							return Tick2(sender);
						return Behave.Runtime.BehaveResult.Running;
					case Behave.Runtime.BehaveResult.Failure:
						Reset2(sender);
						return Behave.Runtime.BehaveResult.Failure;
					default:
						return Behave.Runtime.BehaveResult.Running;
				}
		}
		Reset2(sender);
		return Behave.Runtime.BehaveResult.Success;
	}

	/// <summary>
	/// Rewinds the sequence: the cursor goes back to Debug, and each child's ResetN runs, returning
	/// early for children that were not entered.
	/// </summary>
	void Reset2(Behave.Runtime.Tree sender)
	{
		if(!rst2)
			return;
		idx2 = 0;
		Reset3(sender);
		Reset1(sender);
		Reset27(sender);
		Reset4(sender);
		Reset19(sender);
		rst2 = false;
	}

	bool rst3 = false;
	/// <summary>
	/// Leaf for Debug, the first step of Tick2. Tick10 rewinds Tick2 after each finished pass, so
	/// this runs at the start of every pass of that loop.
	/// </summary>
	Behave.Runtime.BehaveResult Tick3(Behave.Runtime.Tree sender)
	{
		rst3 = true;
		SetActiveComponent(3);
		// The "Tree Restart" string is visible to the action through ActiveStringParameter for
		// this call only; TickAgent clears it afterwards.
		var tr = sender.TickAgent((int)ActionType.Debug, init3, sender, "Tree Restart", 0f); 
		sender.LastTickedAction = (int)ActionType.Debug;
		init3 = (tr != Behave.Runtime.BehaveResult.Running);
		if(tr == Behave.Runtime.BehaveResult.Success)
		{
			Reset3(sender);
			return Behave.Runtime.BehaveResult.Success;
		}
		else if(tr == Behave.Runtime.BehaveResult.Failure)
		{
			Reset3(sender);
			return Behave.Runtime.BehaveResult.Failure;
		}
		return Behave.Runtime.BehaveResult.Running;
	}

	void Reset3(Behave.Runtime.Tree sender)
	{
		if(!rst3)
			return;
		init3 = true;
		// The reset passes the same string parameter as the tick, so reset code sees the same
		// value.
		sender.ResetAgent((int)ActionType.Debug, sender, "Tree Restart", 0f);
		rst3 = false;
	}

	bool rst4 = false;
	/// <summary>
	/// idx4 is the cursor over Tick4's options; options already failed are not tried again until
	/// the selector is rewound.
	/// </summary>
	int idx4 = 0;
	/// <summary>
	/// Selector of five options: Flee (Tick5), Cower (Tick14), TakeInterest (Tick53), the attack
	/// sequence Tick7 and Reload (Tick28). A Failure moves on to the next option, the first Success
	/// rewinds the selector and succeeds, and the selector fails only after Reload fails.
	/// </summary>
	Behave.Runtime.BehaveResult Tick4(Behave.Runtime.Tree sender)
	{
		rst4 = true;
		SetActiveComponent(4);
		switch(idx4)
		{
			case 0:
				switch(Tick5(sender))
				{
					// A failed option hands over to the next option. For the first three options
					// the handover happens within this same call.
					case Behave.Runtime.BehaveResult.Failure:
						idx4++;
						if(idx4 >= 5) // no more children
						{
							Reset4(sender);
							return Behave.Runtime.BehaveResult.Failure;
						}
						else if (idx4 - 1 == 0)
							return Tick4(sender);
						else if (idx4 - 1 == 1)
							return Tick4(sender);
						else if (idx4 - 1 == 2)
							return Tick4(sender);
						return Behave.Runtime.BehaveResult.Running;
					// Any option's Success ends the selector at once; the later options are not
					// ticked.
					case Behave.Runtime.BehaveResult.Success:
						Reset4(sender);
						return Behave.Runtime.BehaveResult.Success;
					default:
						return Behave.Runtime.BehaveResult.Running;
				}
			case 1:
				switch(Tick14(sender))
				{
					case Behave.Runtime.BehaveResult.Failure:
						idx4++;
						if(idx4 >= 5) // no more children
						{
							Reset4(sender);
							return Behave.Runtime.BehaveResult.Failure;
						}
						else if (idx4 - 1 == 0)
							return Tick4(sender);
						else if (idx4 - 1 == 1)
							return Tick4(sender);
						else if (idx4 - 1 == 2)
							return Tick4(sender);
						return Behave.Runtime.BehaveResult.Running;
					case Behave.Runtime.BehaveResult.Success:
						Reset4(sender);
						return Behave.Runtime.BehaveResult.Success;
					default:
						return Behave.Runtime.BehaveResult.Running;
				}
			case 2:
				switch(Tick53(sender))
				{
					case Behave.Runtime.BehaveResult.Failure:
						idx4++;
						if(idx4 >= 5) // no more children
						{
							Reset4(sender);
							return Behave.Runtime.BehaveResult.Failure;
						}
						else if (idx4 - 1 == 0)
							return Tick4(sender);
						else if (idx4 - 1 == 1)
							return Tick4(sender);
						else if (idx4 - 1 == 2)
							return Tick4(sender);
						return Behave.Runtime.BehaveResult.Running;
					case Behave.Runtime.BehaveResult.Success:
						Reset4(sender);
						return Behave.Runtime.BehaveResult.Success;
					default:
						return Behave.Runtime.BehaveResult.Running;
				}
			case 3:
				switch(Tick7(sender))
				{
					case Behave.Runtime.BehaveResult.Failure:
						idx4++;
						if(idx4 >= 5) // no more children
						{
							Reset4(sender);
							return Behave.Runtime.BehaveResult.Failure;
						}
						else if (idx4 - 1 == 0)
							return Tick4(sender);
						else if (idx4 - 1 == 1)
							return Tick4(sender);
						else if (idx4 - 1 == 2)
							return Tick4(sender);
						// Trace: Tick7 fails with idx4 at 3, so idx4 becomes 4, which none of the
						// checks above matches. This call returns Running, and Reload (Tick28) is
						// tried on the next walk.
						return Behave.Runtime.BehaveResult.Running;
					case Behave.Runtime.BehaveResult.Success:
						Reset4(sender);
						return Behave.Runtime.BehaveResult.Success;
					default:
						return Behave.Runtime.BehaveResult.Running;
				}
			case 4:
				switch(Tick28(sender))
				{
					case Behave.Runtime.BehaveResult.Failure:
						idx4++;
						if(idx4 >= 5) // no more children
						{
							Reset4(sender);
							return Behave.Runtime.BehaveResult.Failure;
						}
						else if (idx4 - 1 == 0)
							return Tick4(sender);
						else if (idx4 - 1 == 1)
							return Tick4(sender);
						else if (idx4 - 1 == 2)
							return Tick4(sender);
						return Behave.Runtime.BehaveResult.Running;
					case Behave.Runtime.BehaveResult.Success:
						Reset4(sender);
						return Behave.Runtime.BehaveResult.Success;
					default:
						return Behave.Runtime.BehaveResult.Running;
				}
		}
		Reset4(sender);
		return Behave.Runtime.BehaveResult.Failure;
	}

	void Reset4(Behave.Runtime.Tree sender)
	{
		if(!rst4)
			return;
		// The cursor goes back to Flee, so the next tick tries the options from the top.
		idx4 = 0;
		Reset5(sender);
		Reset14(sender);
		Reset53(sender);
		Reset7(sender);
		Reset28(sender);
		rst4 = false;
	}

	bool rst5 = false;
	/// <summary>
	/// Leaf for Flee, the first option Tick4 tries.
	/// </summary>
	Behave.Runtime.BehaveResult Tick5(Behave.Runtime.Tree sender)
	{
		rst5 = true;
		SetActiveComponent(5);
		var tr = sender.TickAgent((int)ActionType.Flee, init5, sender, string.Empty, 0f); 
		sender.LastTickedAction = (int)ActionType.Flee;
		init5 = (tr != Behave.Runtime.BehaveResult.Running);
		if(tr == Behave.Runtime.BehaveResult.Success)
		{
			Reset5(sender);
			return Behave.Runtime.BehaveResult.Success;
		}
		else if(tr == Behave.Runtime.BehaveResult.Failure)
		{
			Reset5(sender);
			return Behave.Runtime.BehaveResult.Failure;
		}
		return Behave.Runtime.BehaveResult.Running;
	}

	void Reset5(Behave.Runtime.Tree sender)
	{
		if(!rst5)
			return;
		// The next Flee tick after a rewind is a first tick, so its init step runs again.
		init5 = true;
		sender.ResetAgent((int)ActionType.Flee, sender, string.Empty, 0f);
		rst5 = false;
	}

	bool rst6 = false;
	/// <summary>
	/// Leaf for Attack at the end of the Tick7 sequence. Tick30 is a separate leaf for the same
	/// action.
	/// </summary>
	Behave.Runtime.BehaveResult Tick6(Behave.Runtime.Tree sender)
	{
		rst6 = true;
		SetActiveComponent(6);
		var tr = sender.TickAgent((int)ActionType.Attack, init6, sender, string.Empty, 0f); 
		sender.LastTickedAction = (int)ActionType.Attack;
		// init6 is independent of init30, so a Running attack here does not make Tick30's next
		// call a continued tick.
		init6 = (tr != Behave.Runtime.BehaveResult.Running);
		if(tr == Behave.Runtime.BehaveResult.Success)
		{
			Reset6(sender);
			return Behave.Runtime.BehaveResult.Success;
		}
		else if(tr == Behave.Runtime.BehaveResult.Failure)
		{
			Reset6(sender);
			return Behave.Runtime.BehaveResult.Failure;
		}
		return Behave.Runtime.BehaveResult.Running;
	}

	void Reset6(Behave.Runtime.Tree sender)
	{
		if(!rst6)
			return;
		init6 = true;
		sender.ResetAgent((int)ActionType.Attack, sender, string.Empty, 0f);
		rst6 = false;
	}

	bool rst7 = false;
	int idx7 = 0;
	/// <summary>
	/// Sequence of five: Reload (Tick38), PickTarget (Tick29), the move-or-cancel selector Tick46,
	/// FaceEnemy (Tick36) and Attack (Tick6). The checks after a Success list every index from 0 to
	/// 4, so each finished step starts the next one within the same call.
	/// </summary>
	Behave.Runtime.BehaveResult Tick7(Behave.Runtime.Tree sender)
	{
		rst7 = true;
		SetActiveComponent(7);
		switch(idx7)
		{
			case 0:
				switch(Tick38(sender))
				{
					case Behave.Runtime.BehaveResult.Success:
						idx7++;
						if(idx7 >= 5) // no more children
						{
							Reset7(sender);
							return Behave.Runtime.BehaveResult.Success;
						}
						else if (idx7 - 1 == 0)
							return Tick7(sender);
						else if (idx7 - 1 == 1)
							return Tick7(sender);
						else if (idx7 - 1 == 2)
							return Tick7(sender);
						else if (idx7 - 1 == 3)
							return Tick7(sender);
						else if (idx7 - 1 == 4)
							return Tick7(sender);
						return Behave.Runtime.BehaveResult.Running;
					// A failed step fails the whole sequence, and Tick4 treats that as a failed
					// option, moving on to Reload.
					case Behave.Runtime.BehaveResult.Failure:
						Reset7(sender);
						return Behave.Runtime.BehaveResult.Failure;
					default:
						return Behave.Runtime.BehaveResult.Running;
				}
			case 1:
				switch(Tick29(sender))
				{
					case Behave.Runtime.BehaveResult.Success:
						idx7++;
						if(idx7 >= 5) // no more children
						{
							Reset7(sender);
							return Behave.Runtime.BehaveResult.Success;
						}
						else if (idx7 - 1 == 0)
							return Tick7(sender);
						else if (idx7 - 1 == 1)
							return Tick7(sender);
						else if (idx7 - 1 == 2)
							return Tick7(sender);
						else if (idx7 - 1 == 3)
							return Tick7(sender);
						else if (idx7 - 1 == 4)
							return Tick7(sender);
						return Behave.Runtime.BehaveResult.Running;
					case Behave.Runtime.BehaveResult.Failure:
						Reset7(sender);
						return Behave.Runtime.BehaveResult.Failure;
					default:
						return Behave.Runtime.BehaveResult.Running;
				}
			case 2:
				switch(Tick46(sender))
				{
					case Behave.Runtime.BehaveResult.Success:
						idx7++;
						if(idx7 >= 5) // no more children
						{
							Reset7(sender);
							return Behave.Runtime.BehaveResult.Success;
						}
						else if (idx7 - 1 == 0)
							return Tick7(sender);
						else if (idx7 - 1 == 1)
							return Tick7(sender);
						else if (idx7 - 1 == 2)
							return Tick7(sender);
						else if (idx7 - 1 == 3)
							return Tick7(sender);
						else if (idx7 - 1 == 4)
							return Tick7(sender);
						return Behave.Runtime.BehaveResult.Running;
					case Behave.Runtime.BehaveResult.Failure:
						Reset7(sender);
						return Behave.Runtime.BehaveResult.Failure;
					default:
						return Behave.Runtime.BehaveResult.Running;
				}
			case 3:
				switch(Tick36(sender))
				{
					case Behave.Runtime.BehaveResult.Success:
						idx7++;
						if(idx7 >= 5) // no more children
						{
							Reset7(sender);
							return Behave.Runtime.BehaveResult.Success;
						}
						else if (idx7 - 1 == 0)
							return Tick7(sender);
						else if (idx7 - 1 == 1)
							return Tick7(sender);
						else if (idx7 - 1 == 2)
							return Tick7(sender);
						else if (idx7 - 1 == 3)
							return Tick7(sender);
						else if (idx7 - 1 == 4)
							return Tick7(sender);
						return Behave.Runtime.BehaveResult.Running;
					case Behave.Runtime.BehaveResult.Failure:
						Reset7(sender);
						return Behave.Runtime.BehaveResult.Failure;
					default:
						return Behave.Runtime.BehaveResult.Running;
				}
			case 4:
				switch(Tick6(sender))
				{
					case Behave.Runtime.BehaveResult.Success:
						idx7++;
						if(idx7 >= 5) // no more children
						{
							Reset7(sender);
							return Behave.Runtime.BehaveResult.Success;
						}
						else if (idx7 - 1 == 0)
							return Tick7(sender);
						else if (idx7 - 1 == 1)
							return Tick7(sender);
						else if (idx7 - 1 == 2)
							return Tick7(sender);
						else if (idx7 - 1 == 3)
							return Tick7(sender);
						else if (idx7 - 1 == 4)
							return Tick7(sender);
						return Behave.Runtime.BehaveResult.Running;
					case Behave.Runtime.BehaveResult.Failure:
						Reset7(sender);
						return Behave.Runtime.BehaveResult.Failure;
					default:
						return Behave.Runtime.BehaveResult.Running;
				}
		}
		Reset7(sender);
		return Behave.Runtime.BehaveResult.Success;
	}

	void Reset7(Behave.Runtime.Tree sender)
	{
		if(!rst7)
			return;
		// The cursor goes back to Reload, and each entered step's leaf is rewound in order.
		idx7 = 0;
		Reset38(sender);
		Reset29(sender);
		Reset46(sender);
		Reset36(sender);
		Reset6(sender);
		rst7 = false;
	}

	bool rst8 = false;
	/// <summary>
	/// Guarded node: CmdInterrupt (Tick11) is ticked on every call, and the body Tick31 runs in the
	/// same call only when the guard succeeds. A guard Failure rewinds this node, including a
	/// Tick31 body that was Running, so the body's running actions get their ResetAgent calls.
	/// </summary>
	Behave.Runtime.BehaveResult Tick8(Behave.Runtime.Tree sender)
	{
		rst8 = true;
		SetActiveComponent(8);
		// The guard is not skipped while the body is running, and Tick11 rewinds itself after each
		// finished tick, so every call here is a first tick for CmdInterrupt.
		switch(Tick11(sender))
		{
			case Behave.Runtime.BehaveResult.Failure:
				Reset8(sender);
				return Behave.Runtime.BehaveResult.Failure;
			case Behave.Runtime.BehaveResult.Running:
				return Behave.Runtime.BehaveResult.Running;
			default:
				// The body's result is passed up unchanged. This node does not rewind itself when
				// the body finishes; Reset32 rewinds it later.
				return Tick31(sender);
		}
	}

	void Reset8(Behave.Runtime.Tree sender)
	{
		if(!rst8)
			return;
		// The body is rewound before the guard.
		Reset31(sender);
		Reset11(sender);
		rst8 = false;
	}

	bool rst9 = false;
	int idx9 = 0;
	/// <summary>
	/// Sequence of four: PowerAttack (Tick54), the move-or-merge-ready selector Tick49, the
	/// attack-or-merge selector Tick40, then EndCmd (Tick21). It is the second option of Tick32,
	/// tried after the command branch Tick8 fails.
	/// </summary>
	Behave.Runtime.BehaveResult Tick9(Behave.Runtime.Tree sender)
	{
		rst9 = true;
		SetActiveComponent(9);
		switch(idx9)
		{
			case 0:
				switch(Tick54(sender))
				{
					case Behave.Runtime.BehaveResult.Success:
						idx9++;
						if(idx9 >= 4) // no more children
						{
							Reset9(sender);
							return Behave.Runtime.BehaveResult.Success;
						}
						else if (idx9 - 1 == 0)
							return Tick9(sender);
						else if (idx9 - 1 == 1)
							return Tick9(sender);
						else if (idx9 - 1 == 2)
							return Tick9(sender);
						else if (idx9 - 1 == 3)
							return Tick9(sender);
						return Behave.Runtime.BehaveResult.Running;
					// A failed step fails Tick9, and Tick32 then moves on to EndCmd (Tick33).
					case Behave.Runtime.BehaveResult.Failure:
						Reset9(sender);
						return Behave.Runtime.BehaveResult.Failure;
					default:
						return Behave.Runtime.BehaveResult.Running;
				}
			case 1:
				switch(Tick49(sender))
				{
					case Behave.Runtime.BehaveResult.Success:
						idx9++;
						if(idx9 >= 4) // no more children
						{
							Reset9(sender);
							return Behave.Runtime.BehaveResult.Success;
						}
						else if (idx9 - 1 == 0)
							return Tick9(sender);
						else if (idx9 - 1 == 1)
							return Tick9(sender);
						else if (idx9 - 1 == 2)
							return Tick9(sender);
						else if (idx9 - 1 == 3)
							return Tick9(sender);
						return Behave.Runtime.BehaveResult.Running;
					case Behave.Runtime.BehaveResult.Failure:
						Reset9(sender);
						return Behave.Runtime.BehaveResult.Failure;
					default:
						return Behave.Runtime.BehaveResult.Running;
				}
			case 2:
				switch(Tick40(sender))
				{
					case Behave.Runtime.BehaveResult.Success:
						idx9++;
						if(idx9 >= 4) // no more children
						{
							Reset9(sender);
							return Behave.Runtime.BehaveResult.Success;
						}
						else if (idx9 - 1 == 0)
							return Tick9(sender);
						else if (idx9 - 1 == 1)
							return Tick9(sender);
						else if (idx9 - 1 == 2)
							return Tick9(sender);
						else if (idx9 - 1 == 3)
							return Tick9(sender);
						return Behave.Runtime.BehaveResult.Running;
					case Behave.Runtime.BehaveResult.Failure:
						Reset9(sender);
						return Behave.Runtime.BehaveResult.Failure;
					default:
						return Behave.Runtime.BehaveResult.Running;
				}
			case 3:
				switch(Tick21(sender))
				{
					case Behave.Runtime.BehaveResult.Success:
						idx9++;
						if(idx9 >= 4) // no more children
						{
							Reset9(sender);
							return Behave.Runtime.BehaveResult.Success;
						}
						else if (idx9 - 1 == 0)
							return Tick9(sender);
						else if (idx9 - 1 == 1)
							return Tick9(sender);
						else if (idx9 - 1 == 2)
							return Tick9(sender);
						else if (idx9 - 1 == 3)
							return Tick9(sender);
						return Behave.Runtime.BehaveResult.Running;
					case Behave.Runtime.BehaveResult.Failure:
						Reset9(sender);
						return Behave.Runtime.BehaveResult.Failure;
					default:
						return Behave.Runtime.BehaveResult.Running;
				}
		}
		Reset9(sender);
		return Behave.Runtime.BehaveResult.Success;
	}

	void Reset9(Behave.Runtime.Tree sender)
	{
		if(!rst9)
			return;
		// The cursor goes back to PowerAttack.
		idx9 = 0;
		Reset54(sender);
		Reset49(sender);
		Reset40(sender);
		Reset21(sender);
		rst9 = false;
	}

	bool rst10 = false;
	/// <summary>
	/// Loop node built like Tick0, with body Tick2 and condition Tick51. While Tick51 succeeds
	/// after a finished pass, the call returns Running and the next walk starts Tick2 again from
	/// Debug. Only a failing Tick51 lets the loop report the body's result.
	/// </summary>
	Behave.Runtime.BehaveResult Tick10(Behave.Runtime.Tree sender)
	{
		rst10 = true;
		SetActiveComponent(10);
		// A Running body is returned at once; the condition is not ticked until the body finishes.
		var subResult = Tick2(sender);
		switch(subResult){
		case Behave.Runtime.BehaveResult.Failure:
			Reset2(sender);
			break;
		case Behave.Runtime.BehaveResult.Success:
			Reset2(sender);
			break;
		default:
			return subResult;
		}
		switch(Tick51(sender))
		{
			case Behave.Runtime.BehaveResult.Success:
				// The loop rewinds itself and reports Running, so Tick31 above passes Running up
				// and the next walk re-enters through the guards.
				Reset10(sender);
				return Behave.Runtime.BehaveResult.Running;
			case Behave.Runtime.BehaveResult.Running:
				return Behave.Runtime.BehaveResult.Running;
			default:
				// The condition failed: report the body's finished result after rewinding.
				Reset10(sender);
				return subResult;
		}
	}

	void Reset10(Behave.Runtime.Tree sender)
	{
		if(!rst10)
			return;
		Reset2(sender);
		Reset51(sender);
		rst10 = false;
	}

	bool rst11 = false;
	/// <summary>
	/// Leaf for CmdInterrupt, used as Tick8's guard.
	/// </summary>
	Behave.Runtime.BehaveResult Tick11(Behave.Runtime.Tree sender)
	{
		rst11 = true;
		SetActiveComponent(11);
		var tr = sender.TickAgent((int)ActionType.CmdInterrupt, init11, sender, string.Empty, 0f); 
		sender.LastTickedAction = (int)ActionType.CmdInterrupt;
		init11 = (tr != Behave.Runtime.BehaveResult.Running);
		// A finished tick in either direction rewinds the leaf at once, so Tick8's next call ticks
		// CmdInterrupt as a first tick again.
		if(tr == Behave.Runtime.BehaveResult.Success)
		{
			Reset11(sender);
			return Behave.Runtime.BehaveResult.Success;
		}
		else if(tr == Behave.Runtime.BehaveResult.Failure)
		{
			Reset11(sender);
			return Behave.Runtime.BehaveResult.Failure;
		}
		return Behave.Runtime.BehaveResult.Running;
	}

	void Reset11(Behave.Runtime.Tree sender)
	{
		if(!rst11)
			return;
		init11 = true;
		sender.ResetAgent((int)ActionType.CmdInterrupt, sender, string.Empty, 0f);
		rst11 = false;
	}

	bool rst12 = false;
	/// <summary>
	/// idx12 keeps the root's place between walks: 0 means Spawn has not yet succeeded, 1 means the
	/// walk goes straight into Tick0.
	/// </summary>
	int idx12 = 0;
	/// <summary>
	/// Root node: a sequence of Spawn (Tick13) then the Tick0 loop. Once Spawn succeeds the cursor
	/// stays at 1, so Spawn runs again only after the root is rewound, either by Reset or because
	/// Tick0 finished.
	/// </summary>
	Behave.Runtime.BehaveResult Tick12(Behave.Runtime.Tree sender)
	{
		rst12 = true;
		SetActiveComponent(12);
		switch(idx12)
		{
			case 0:
				switch(Tick13(sender))
				{
					case Behave.Runtime.BehaveResult.Success:
						idx12++;
						if(idx12 >= 2) // no more children
						{
							Reset12(sender);
							return Behave.Runtime.BehaveResult.Success;
						}
						else if (idx12 - 1 == 0)
							return Tick12(sender);
						else if (idx12 - 1 == 1)
							return Tick12(sender);
						return Behave.Runtime.BehaveResult.Running;
					// A failed Spawn fails the walk and rewinds the root, so the next walk tries
					// Spawn again as a first tick.
					case Behave.Runtime.BehaveResult.Failure:
						Reset12(sender);
						return Behave.Runtime.BehaveResult.Failure;
					default:
						return Behave.Runtime.BehaveResult.Running;
				}
			case 1:
				// Tick0 returns Running for as long as its condition keeps succeeding, so the root
				// usually reports Running and stays at this case.
				switch(Tick0(sender))
				{
					case Behave.Runtime.BehaveResult.Success:
						idx12++;
						if(idx12 >= 2) // no more children
						{
							Reset12(sender);
							return Behave.Runtime.BehaveResult.Success;
						}
						else if (idx12 - 1 == 0)
							return Tick12(sender);
						else if (idx12 - 1 == 1)
							return Tick12(sender);
						return Behave.Runtime.BehaveResult.Running;
					case Behave.Runtime.BehaveResult.Failure:
						Reset12(sender);
						return Behave.Runtime.BehaveResult.Failure;
					default:
						return Behave.Runtime.BehaveResult.Running;
				}
		}
		Reset12(sender);
		return Behave.Runtime.BehaveResult.Success;
	}

	/// <summary>
	/// Rewinds Spawn and the Tick0 loop. Reset calls this to rewind the whole tree, and the root
	/// calls it when it finishes.
	/// </summary>
	void Reset12(Behave.Runtime.Tree sender)
	{
		if(!rst12)
			return;
		idx12 = 0;
		Reset13(sender);
		Reset0(sender);
		rst12 = false;
	}

	bool rst13 = false;
	/// <summary>
	/// Leaf for Spawn, the first action of a fresh walk.
	/// </summary>
	Behave.Runtime.BehaveResult Tick13(Behave.Runtime.Tree sender)
	{
		rst13 = true;
		SetActiveComponent(13);
		// The init13 flag stays false across walks while Spawn keeps returning Running, so the
		// action continues instead of restarting.
		var tr = sender.TickAgent((int)ActionType.Spawn, init13, sender, string.Empty, 0f); 
		sender.LastTickedAction = (int)ActionType.Spawn;
		init13 = (tr != Behave.Runtime.BehaveResult.Running);
		if(tr == Behave.Runtime.BehaveResult.Success)
		{
			Reset13(sender);
			return Behave.Runtime.BehaveResult.Success;
		}
		else if(tr == Behave.Runtime.BehaveResult.Failure)
		{
			Reset13(sender);
			return Behave.Runtime.BehaveResult.Failure;
		}
		return Behave.Runtime.BehaveResult.Running;
	}

	void Reset13(Behave.Runtime.Tree sender)
	{
		if(!rst13)
			return;
		init13 = true;
		sender.ResetAgent((int)ActionType.Spawn, sender, string.Empty, 0f);
		rst13 = false;
	}

	bool rst14 = false;
	/// <summary>
	/// Leaf for Cower, Tick4's second option.
	/// </summary>
	Behave.Runtime.BehaveResult Tick14(Behave.Runtime.Tree sender)
	{
		rst14 = true;
		SetActiveComponent(14);
		var tr = sender.TickAgent((int)ActionType.Cower, init14, sender, string.Empty, 0f); 
		sender.LastTickedAction = (int)ActionType.Cower;
		init14 = (tr != Behave.Runtime.BehaveResult.Running);
		if(tr == Behave.Runtime.BehaveResult.Success)
		{
			Reset14(sender);
			return Behave.Runtime.BehaveResult.Success;
		}
		else if(tr == Behave.Runtime.BehaveResult.Failure)
		{
			Reset14(sender);
			return Behave.Runtime.BehaveResult.Failure;
		}
		return Behave.Runtime.BehaveResult.Running;
	}

	void Reset14(Behave.Runtime.Tree sender)
	{
		if(!rst14)
			return;
		init14 = true;
		sender.ResetAgent((int)ActionType.Cower, sender, string.Empty, 0f);
		rst14 = false;
	}

	bool rst15 = false;
	/// <summary>
	/// Guarded node built like Tick8, with StunInterrupt (Tick16) as guard and the Tick32 selector
	/// as body. It is Tick18's first option. A guard Failure rewinds the whole command, merge and
	/// script subtree beneath it and makes Tick18 fall back to Stunned.
	/// </summary>
	Behave.Runtime.BehaveResult Tick15(Behave.Runtime.Tree sender)
	{
		rst15 = true;
		SetActiveComponent(15);
		switch(Tick16(sender))
		{
			case Behave.Runtime.BehaveResult.Failure:
				Reset15(sender);
				return Behave.Runtime.BehaveResult.Failure;
			case Behave.Runtime.BehaveResult.Running:
				return Behave.Runtime.BehaveResult.Running;
			default:
				// The guard succeeded in this call, so the body runs or resumes; its result goes
				// to Tick18 as the result of this option.
				return Tick32(sender);
		}
	}

	void Reset15(Behave.Runtime.Tree sender)
	{
		if(!rst15)
			return;
		// The body is rewound before the guard, so the subtree's running actions are reset first.
		Reset32(sender);
		Reset16(sender);
		rst15 = false;
	}

	bool rst16 = false;
	/// <summary>
	/// Leaf for StunInterrupt, Tick15's guard. It is rewound after every finished tick, so every
	/// check is a first tick.
	/// </summary>
	Behave.Runtime.BehaveResult Tick16(Behave.Runtime.Tree sender)
	{
		rst16 = true;
		SetActiveComponent(16);
		var tr = sender.TickAgent((int)ActionType.StunInterrupt, init16, sender, string.Empty, 0f); 
		sender.LastTickedAction = (int)ActionType.StunInterrupt;
		init16 = (tr != Behave.Runtime.BehaveResult.Running);
		if(tr == Behave.Runtime.BehaveResult.Success)
		{
			Reset16(sender);
			return Behave.Runtime.BehaveResult.Success;
		}
		else if(tr == Behave.Runtime.BehaveResult.Failure)
		{
			Reset16(sender);
			return Behave.Runtime.BehaveResult.Failure;
		}
		return Behave.Runtime.BehaveResult.Running;
	}

	void Reset16(Behave.Runtime.Tree sender)
	{
		if(!rst16)
			return;
		init16 = true;
		sender.ResetAgent((int)ActionType.StunInterrupt, sender, string.Empty, 0f);
		rst16 = false;
	}

	bool rst17 = false;
	/// <summary>
	/// Leaf for Stunned, Tick18's fallback option.
	/// </summary>
	Behave.Runtime.BehaveResult Tick17(Behave.Runtime.Tree sender)
	{
		rst17 = true;
		SetActiveComponent(17);
		var tr = sender.TickAgent((int)ActionType.Stunned, init17, sender, string.Empty, 0f); 
		sender.LastTickedAction = (int)ActionType.Stunned;
		init17 = (tr != Behave.Runtime.BehaveResult.Running);
		if(tr == Behave.Runtime.BehaveResult.Success)
		{
			Reset17(sender);
			return Behave.Runtime.BehaveResult.Success;
		}
		else if(tr == Behave.Runtime.BehaveResult.Failure)
		{
			Reset17(sender);
			return Behave.Runtime.BehaveResult.Failure;
		}
		return Behave.Runtime.BehaveResult.Running;
	}

	void Reset17(Behave.Runtime.Tree sender)
	{
		if(!rst17)
			return;
		init17 = true;
		sender.ResetAgent((int)ActionType.Stunned, sender, string.Empty, 0f);
		rst17 = false;
	}

	bool rst18 = false;
	int idx18 = 0;
	/// <summary>
	/// Selector of two: the StunInterrupt-guarded branch Tick15, then Stunned (Tick17). It is the
	/// body of the Tick0 loop, which rewinds it after every finished pass, so each pass starts with
	/// Tick15 again.
	/// </summary>
	Behave.Runtime.BehaveResult Tick18(Behave.Runtime.Tree sender)
	{
		rst18 = true;
		SetActiveComponent(18);
		switch(idx18)
		{
			case 0:
				switch(Tick15(sender))
				{
					// Failure of Tick15 hands over to Stunned within this same call.
					case Behave.Runtime.BehaveResult.Failure:
						idx18++;
						if(idx18 >= 2) // no more children
						{
							Reset18(sender);
							return Behave.Runtime.BehaveResult.Failure;
						}
						else if (idx18 - 1 == 0)
							return Tick18(sender);
						else if (idx18 - 1 == 1)
							return Tick18(sender);
						return Behave.Runtime.BehaveResult.Running;
					case Behave.Runtime.BehaveResult.Success:
						Reset18(sender);
						return Behave.Runtime.BehaveResult.Success;
					default:
						return Behave.Runtime.BehaveResult.Running;
				}
			case 1:
				switch(Tick17(sender))
				{
					case Behave.Runtime.BehaveResult.Failure:
						idx18++;
						if(idx18 >= 2) // no more children
						{
							Reset18(sender);
							return Behave.Runtime.BehaveResult.Failure;
						}
						else if (idx18 - 1 == 0)
							return Tick18(sender);
						else if (idx18 - 1 == 1)
							return Tick18(sender);
						return Behave.Runtime.BehaveResult.Running;
					case Behave.Runtime.BehaveResult.Success:
						Reset18(sender);
						return Behave.Runtime.BehaveResult.Success;
					default:
						return Behave.Runtime.BehaveResult.Running;
				}
		}
		Reset18(sender);
		return Behave.Runtime.BehaveResult.Failure;
	}

	void Reset18(Behave.Runtime.Tree sender)
	{
		if(!rst18)
			return;
		// The cursor goes back to Tick15, so the guarded branch is tried first again.
		idx18 = 0;
		Reset15(sender);
		Reset17(sender);
		rst18 = false;
	}

	bool rst19 = false;
	/// <summary>
	/// Leaf for Success, the fifth and last step of Tick2.
	/// </summary>
	Behave.Runtime.BehaveResult Tick19(Behave.Runtime.Tree sender)
	{
		rst19 = true;
		SetActiveComponent(19);
		var tr = sender.TickAgent((int)ActionType.Success, init19, sender, string.Empty, 0f); 
		sender.LastTickedAction = (int)ActionType.Success;
		init19 = (tr != Behave.Runtime.BehaveResult.Running);
		if(tr == Behave.Runtime.BehaveResult.Success)
		{
			Reset19(sender);
			return Behave.Runtime.BehaveResult.Success;
		}
		else if(tr == Behave.Runtime.BehaveResult.Failure)
		{
			Reset19(sender);
			return Behave.Runtime.BehaveResult.Failure;
		}
		return Behave.Runtime.BehaveResult.Running;
	}

	void Reset19(Behave.Runtime.Tree sender)
	{
		if(!rst19)
			return;
		init19 = true;
		sender.ResetAgent((int)ActionType.Success, sender, string.Empty, 0f);
		rst19 = false;
	}

	bool rst20 = false;
	/// <summary>
	/// Leaf for Merge, Tick40's second option.
	/// </summary>
	Behave.Runtime.BehaveResult Tick20(Behave.Runtime.Tree sender)
	{
		rst20 = true;
		SetActiveComponent(20);
		var tr = sender.TickAgent((int)ActionType.Merge, init20, sender, string.Empty, 0f); 
		sender.LastTickedAction = (int)ActionType.Merge;
		init20 = (tr != Behave.Runtime.BehaveResult.Running);
		if(tr == Behave.Runtime.BehaveResult.Success)
		{
			Reset20(sender);
			return Behave.Runtime.BehaveResult.Success;
		}
		else if(tr == Behave.Runtime.BehaveResult.Failure)
		{
			Reset20(sender);
			return Behave.Runtime.BehaveResult.Failure;
		}
		return Behave.Runtime.BehaveResult.Running;
	}

	void Reset20(Behave.Runtime.Tree sender)
	{
		if(!rst20)
			return;
		init20 = true;
		sender.ResetAgent((int)ActionType.Merge, sender, string.Empty, 0f);
		rst20 = false;
	}

	bool rst21 = false;
	/// <summary>
	/// Leaf for EndCmd, the last step of Tick9. Tick33 is a separate EndCmd leaf.
	/// </summary>
	Behave.Runtime.BehaveResult Tick21(Behave.Runtime.Tree sender)
	{
		rst21 = true;
		SetActiveComponent(21);
		var tr = sender.TickAgent((int)ActionType.EndCmd, init21, sender, string.Empty, 0f); 
		sender.LastTickedAction = (int)ActionType.EndCmd;
		init21 = (tr != Behave.Runtime.BehaveResult.Running);
		if(tr == Behave.Runtime.BehaveResult.Success)
		{
			Reset21(sender);
			return Behave.Runtime.BehaveResult.Success;
		}
		else if(tr == Behave.Runtime.BehaveResult.Failure)
		{
			Reset21(sender);
			return Behave.Runtime.BehaveResult.Failure;
		}
		return Behave.Runtime.BehaveResult.Running;
	}

	void Reset21(Behave.Runtime.Tree sender)
	{
		if(!rst21)
			return;
		init21 = true;
		sender.ResetAgent((int)ActionType.EndCmd, sender, string.Empty, 0f);
		rst21 = false;
	}

	bool rst22 = false;
	/// <summary>
	/// Leaf for BeginScript, the first step of Tick23 and therefore of each pass of the Tick50
	/// script loop.
	/// </summary>
	Behave.Runtime.BehaveResult Tick22(Behave.Runtime.Tree sender)
	{
		rst22 = true;
		SetActiveComponent(22);
		var tr = sender.TickAgent((int)ActionType.BeginScript, init22, sender, string.Empty, 0f); 
		sender.LastTickedAction = (int)ActionType.BeginScript;
		init22 = (tr != Behave.Runtime.BehaveResult.Running);
		if(tr == Behave.Runtime.BehaveResult.Success)
		{
			Reset22(sender);
			return Behave.Runtime.BehaveResult.Success;
		}
		else if(tr == Behave.Runtime.BehaveResult.Failure)
		{
			Reset22(sender);
			return Behave.Runtime.BehaveResult.Failure;
		}
		return Behave.Runtime.BehaveResult.Running;
	}

	void Reset22(Behave.Runtime.Tree sender)
	{
		if(!rst22)
			return;
		init22 = true;
		sender.ResetAgent((int)ActionType.BeginScript, sender, string.Empty, 0f);
		rst22 = false;
	}

	bool rst23 = false;
	int idx23 = 0;
	/// <summary>
	/// Sequence of three: BeginScript (Tick22), MoveToDestination (Tick25), PlayAnimation (Tick24).
	/// It is the first option of Tick44, so a failure in any step sends Tick44 on to ScriptFailure.
	/// </summary>
	Behave.Runtime.BehaveResult Tick23(Behave.Runtime.Tree sender)
	{
		rst23 = true;
		SetActiveComponent(23);
		switch(idx23)
		{
			case 0:
				switch(Tick22(sender))
				{
					case Behave.Runtime.BehaveResult.Success:
						idx23++;
						if(idx23 >= 3) // no more children
						{
							Reset23(sender);
							return Behave.Runtime.BehaveResult.Success;
						}
						else if (idx23 - 1 == 0)
							return Tick23(sender);
						else if (idx23 - 1 == 1)
							return Tick23(sender);
						else if (idx23 - 1 == 2)
							return Tick23(sender);
						return Behave.Runtime.BehaveResult.Running;
					// A failed step fails the script sequence, and Tick44 then tries ScriptFailure
					// in the same call.
					case Behave.Runtime.BehaveResult.Failure:
						Reset23(sender);
						return Behave.Runtime.BehaveResult.Failure;
					default:
						return Behave.Runtime.BehaveResult.Running;
				}
			case 1:
				switch(Tick25(sender))
				{
					case Behave.Runtime.BehaveResult.Success:
						idx23++;
						if(idx23 >= 3) // no more children
						{
							Reset23(sender);
							return Behave.Runtime.BehaveResult.Success;
						}
						else if (idx23 - 1 == 0)
							return Tick23(sender);
						else if (idx23 - 1 == 1)
							return Tick23(sender);
						else if (idx23 - 1 == 2)
							return Tick23(sender);
						return Behave.Runtime.BehaveResult.Running;
					case Behave.Runtime.BehaveResult.Failure:
						Reset23(sender);
						return Behave.Runtime.BehaveResult.Failure;
					default:
						return Behave.Runtime.BehaveResult.Running;
				}
			case 2:
				switch(Tick24(sender))
				{
					case Behave.Runtime.BehaveResult.Success:
						idx23++;
						if(idx23 >= 3) // no more children
						{
							Reset23(sender);
							return Behave.Runtime.BehaveResult.Success;
						}
						else if (idx23 - 1 == 0)
							return Tick23(sender);
						else if (idx23 - 1 == 1)
							return Tick23(sender);
						else if (idx23 - 1 == 2)
							return Tick23(sender);
						return Behave.Runtime.BehaveResult.Running;
					case Behave.Runtime.BehaveResult.Failure:
						Reset23(sender);
						return Behave.Runtime.BehaveResult.Failure;
					default:
						return Behave.Runtime.BehaveResult.Running;
				}
		}
		Reset23(sender);
		return Behave.Runtime.BehaveResult.Success;
	}

	void Reset23(Behave.Runtime.Tree sender)
	{
		if(!rst23)
			return;
		// The cursor goes back to BeginScript.
		idx23 = 0;
		Reset22(sender);
		Reset25(sender);
		Reset24(sender);
		rst23 = false;
	}

	bool rst24 = false;
	/// <summary>
	/// Leaf for PlayAnimation, the last step of Tick23.
	/// </summary>
	Behave.Runtime.BehaveResult Tick24(Behave.Runtime.Tree sender)
	{
		rst24 = true;
		SetActiveComponent(24);
		var tr = sender.TickAgent((int)ActionType.PlayAnimation, init24, sender, string.Empty, 0f); 
		sender.LastTickedAction = (int)ActionType.PlayAnimation;
		init24 = (tr != Behave.Runtime.BehaveResult.Running);
		if(tr == Behave.Runtime.BehaveResult.Success)
		{
			Reset24(sender);
			return Behave.Runtime.BehaveResult.Success;
		}
		else if(tr == Behave.Runtime.BehaveResult.Failure)
		{
			Reset24(sender);
			return Behave.Runtime.BehaveResult.Failure;
		}
		return Behave.Runtime.BehaveResult.Running;
	}

	void Reset24(Behave.Runtime.Tree sender)
	{
		if(!rst24)
			return;
		init24 = true;
		sender.ResetAgent((int)ActionType.PlayAnimation, sender, string.Empty, 0f);
		rst24 = false;
	}

	bool rst25 = false;
	/// <summary>
	/// Leaf for MoveToDestination, the second step of Tick23; Tick37 and Tick39 are separate leaves
	/// for the same action.
	/// </summary>
	Behave.Runtime.BehaveResult Tick25(Behave.Runtime.Tree sender)
	{
		rst25 = true;
		SetActiveComponent(25);
		var tr = sender.TickAgent((int)ActionType.MoveToDestination, init25, sender, string.Empty, 0f); 
		sender.LastTickedAction = (int)ActionType.MoveToDestination;
		init25 = (tr != Behave.Runtime.BehaveResult.Running);
		if(tr == Behave.Runtime.BehaveResult.Success)
		{
			Reset25(sender);
			return Behave.Runtime.BehaveResult.Success;
		}
		else if(tr == Behave.Runtime.BehaveResult.Failure)
		{
			Reset25(sender);
			return Behave.Runtime.BehaveResult.Failure;
		}
		return Behave.Runtime.BehaveResult.Running;
	}

	void Reset25(Behave.Runtime.Tree sender)
	{
		if(!rst25)
			return;
		init25 = true;
		sender.ResetAgent((int)ActionType.MoveToDestination, sender, string.Empty, 0f);
		rst25 = false;
	}

	bool rst26 = false;
	/// <summary>
	/// Leaf for Success, the second option of Tick27, reached only after the Tick34 script branch
	/// fails.
	/// </summary>
	Behave.Runtime.BehaveResult Tick26(Behave.Runtime.Tree sender)
	{
		rst26 = true;
		SetActiveComponent(26);
		var tr = sender.TickAgent((int)ActionType.Success, init26, sender, string.Empty, 0f); 
		sender.LastTickedAction = (int)ActionType.Success;
		init26 = (tr != Behave.Runtime.BehaveResult.Running);
		if(tr == Behave.Runtime.BehaveResult.Success)
		{
			Reset26(sender);
			return Behave.Runtime.BehaveResult.Success;
		}
		else if(tr == Behave.Runtime.BehaveResult.Failure)
		{
			Reset26(sender);
			return Behave.Runtime.BehaveResult.Failure;
		}
		return Behave.Runtime.BehaveResult.Running;
	}

	void Reset26(Behave.Runtime.Tree sender)
	{
		if(!rst26)
			return;
		init26 = true;
		sender.ResetAgent((int)ActionType.Success, sender, string.Empty, 0f);
		rst26 = false;
	}

	bool rst27 = false;
	int idx27 = 0;
	/// <summary>
	/// Selector of two: the InterruptScript-guarded script loop Tick34, then Success (Tick26). It
	/// sits third in Tick2, so Tick2 goes on to Tick4 only if one of these two succeeds.
	/// </summary>
	Behave.Runtime.BehaveResult Tick27(Behave.Runtime.Tree sender)
	{
		rst27 = true;
		SetActiveComponent(27);
		switch(idx27)
		{
			case 0:
				switch(Tick34(sender))
				{
					// A failed script branch hands over to Tick26 within this same call.
					case Behave.Runtime.BehaveResult.Failure:
						idx27++;
						if(idx27 >= 2) // no more children
						{
							Reset27(sender);
							return Behave.Runtime.BehaveResult.Failure;
						}
						else if (idx27 - 1 == 0)
							return Tick27(sender);
						else if (idx27 - 1 == 1)
							return Tick27(sender);
						return Behave.Runtime.BehaveResult.Running;
					case Behave.Runtime.BehaveResult.Success:
						Reset27(sender);
						return Behave.Runtime.BehaveResult.Success;
					default:
						return Behave.Runtime.BehaveResult.Running;
				}
			case 1:
				switch(Tick26(sender))
				{
					case Behave.Runtime.BehaveResult.Failure:
						idx27++;
						if(idx27 >= 2) // no more children
						{
							Reset27(sender);
							return Behave.Runtime.BehaveResult.Failure;
						}
						else if (idx27 - 1 == 0)
							return Tick27(sender);
						else if (idx27 - 1 == 1)
							return Tick27(sender);
						return Behave.Runtime.BehaveResult.Running;
					case Behave.Runtime.BehaveResult.Success:
						Reset27(sender);
						return Behave.Runtime.BehaveResult.Success;
					default:
						return Behave.Runtime.BehaveResult.Running;
				}
		}
		Reset27(sender);
		return Behave.Runtime.BehaveResult.Failure;
	}

	void Reset27(Behave.Runtime.Tree sender)
	{
		if(!rst27)
			return;
		idx27 = 0;
		Reset34(sender);
		Reset26(sender);
		rst27 = false;
	}

	bool rst28 = false;
	/// <summary>
	/// Leaf for Reload, the last option of Tick4; Tick38 is a separate Reload leaf with its own
	/// init flag.
	/// </summary>
	Behave.Runtime.BehaveResult Tick28(Behave.Runtime.Tree sender)
	{
		rst28 = true;
		SetActiveComponent(28);
		var tr = sender.TickAgent((int)ActionType.Reload, init28, sender, string.Empty, 0f); 
		sender.LastTickedAction = (int)ActionType.Reload;
		init28 = (tr != Behave.Runtime.BehaveResult.Running);
		if(tr == Behave.Runtime.BehaveResult.Success)
		{
			Reset28(sender);
			return Behave.Runtime.BehaveResult.Success;
		}
		else if(tr == Behave.Runtime.BehaveResult.Failure)
		{
			Reset28(sender);
			return Behave.Runtime.BehaveResult.Failure;
		}
		return Behave.Runtime.BehaveResult.Running;
	}

	void Reset28(Behave.Runtime.Tree sender)
	{
		if(!rst28)
			return;
		init28 = true;
		sender.ResetAgent((int)ActionType.Reload, sender, string.Empty, 0f);
		rst28 = false;
	}

	bool rst29 = false;
	/// <summary>
	/// Leaf for PickTarget, the second step of Tick7.
	/// </summary>
	Behave.Runtime.BehaveResult Tick29(Behave.Runtime.Tree sender)
	{
		rst29 = true;
		SetActiveComponent(29);
		var tr = sender.TickAgent((int)ActionType.PickTarget, init29, sender, string.Empty, 0f); 
		sender.LastTickedAction = (int)ActionType.PickTarget;
		init29 = (tr != Behave.Runtime.BehaveResult.Running);
		if(tr == Behave.Runtime.BehaveResult.Success)
		{
			Reset29(sender);
			return Behave.Runtime.BehaveResult.Success;
		}
		else if(tr == Behave.Runtime.BehaveResult.Failure)
		{
			Reset29(sender);
			return Behave.Runtime.BehaveResult.Failure;
		}
		return Behave.Runtime.BehaveResult.Running;
	}

	void Reset29(Behave.Runtime.Tree sender)
	{
		if(!rst29)
			return;
		init29 = true;
		sender.ResetAgent((int)ActionType.PickTarget, sender, string.Empty, 0f);
		rst29 = false;
	}

	bool rst30 = false;
	/// <summary>
	/// Leaf for Attack, the second step of Tick42; it shares the action with Tick6 but keeps its
	/// own init30 flag.
	/// </summary>
	Behave.Runtime.BehaveResult Tick30(Behave.Runtime.Tree sender)
	{
		rst30 = true;
		SetActiveComponent(30);
		var tr = sender.TickAgent((int)ActionType.Attack, init30, sender, string.Empty, 0f); 
		sender.LastTickedAction = (int)ActionType.Attack;
		init30 = (tr != Behave.Runtime.BehaveResult.Running);
		if(tr == Behave.Runtime.BehaveResult.Success)
		{
			Reset30(sender);
			return Behave.Runtime.BehaveResult.Success;
		}
		else if(tr == Behave.Runtime.BehaveResult.Failure)
		{
			Reset30(sender);
			return Behave.Runtime.BehaveResult.Failure;
		}
		return Behave.Runtime.BehaveResult.Running;
	}

	void Reset30(Behave.Runtime.Tree sender)
	{
		if(!rst30)
			return;
		init30 = true;
		sender.ResetAgent((int)ActionType.Attack, sender, string.Empty, 0f);
		rst30 = false;
	}

	bool rst31 = false;
	/// <summary>
	/// Decorator around the Tick10 loop. It passes Success, Failure and Running up unchanged, and
	/// when the loop finishes it rewinds itself, which rewinds Tick10 as well.
	/// </summary>
	Behave.Runtime.BehaveResult Tick31(Behave.Runtime.Tree sender)
	{
		rst31 = true;
		SetActiveComponent(31);
		switch(Tick10(sender))
		{
			case Behave.Runtime.BehaveResult.Success:
				Reset31(sender);
				return Behave.Runtime.BehaveResult.Success;
			case Behave.Runtime.BehaveResult.Failure:
				Reset31(sender);
				return Behave.Runtime.BehaveResult.Failure;
		}
		// Any result other than Success or Failure comes back as Running.
		return Behave.Runtime.BehaveResult.Running;
	}

	void Reset31(Behave.Runtime.Tree sender)
	{
		if(!rst31)
			return;
		// Rewinding here reaches the whole Tick10 loop and, through it, the Tick2 sequence.
		Reset10(sender);
		rst31 = false;
	}

	bool rst32 = false;
	int idx32 = 0;
	/// <summary>
	/// Selector of three under the StunInterrupt guard: the command branch Tick8, the merge branch
	/// Tick9 and EndCmd (Tick33). The checks after a Failure list indices 0 to 2, so each failed
	/// option hands over within the same call.
	/// </summary>
	Behave.Runtime.BehaveResult Tick32(Behave.Runtime.Tree sender)
	{
		rst32 = true;
		SetActiveComponent(32);
		switch(idx32)
		{
			case 0:
				switch(Tick8(sender))
				{
					case Behave.Runtime.BehaveResult.Failure:
						idx32++;
						if(idx32 >= 3) // no more children
						{
							Reset32(sender);
							return Behave.Runtime.BehaveResult.Failure;
						}
						else if (idx32 - 1 == 0)
							return Tick32(sender);
						else if (idx32 - 1 == 1)
							return Tick32(sender);
						else if (idx32 - 1 == 2)
							return Tick32(sender);
						return Behave.Runtime.BehaveResult.Running;
					// The first option to succeed ends the selector and rewinds it, which also
					// rewinds the Tick8 guard node.
					case Behave.Runtime.BehaveResult.Success:
						Reset32(sender);
						return Behave.Runtime.BehaveResult.Success;
					default:
						return Behave.Runtime.BehaveResult.Running;
				}
			case 1:
				switch(Tick9(sender))
				{
					case Behave.Runtime.BehaveResult.Failure:
						idx32++;
						if(idx32 >= 3) // no more children
						{
							Reset32(sender);
							return Behave.Runtime.BehaveResult.Failure;
						}
						else if (idx32 - 1 == 0)
							return Tick32(sender);
						else if (idx32 - 1 == 1)
							return Tick32(sender);
						else if (idx32 - 1 == 2)
							return Tick32(sender);
						return Behave.Runtime.BehaveResult.Running;
					case Behave.Runtime.BehaveResult.Success:
						Reset32(sender);
						return Behave.Runtime.BehaveResult.Success;
					default:
						return Behave.Runtime.BehaveResult.Running;
				}
			case 2:
				switch(Tick33(sender))
				{
					case Behave.Runtime.BehaveResult.Failure:
						idx32++;
						if(idx32 >= 3) // no more children
						{
							Reset32(sender);
							return Behave.Runtime.BehaveResult.Failure;
						}
						else if (idx32 - 1 == 0)
							return Tick32(sender);
						else if (idx32 - 1 == 1)
							return Tick32(sender);
						else if (idx32 - 1 == 2)
							return Tick32(sender);
						return Behave.Runtime.BehaveResult.Running;
					case Behave.Runtime.BehaveResult.Success:
						Reset32(sender);
						return Behave.Runtime.BehaveResult.Success;
					default:
						return Behave.Runtime.BehaveResult.Running;
				}
		}
		Reset32(sender);
		return Behave.Runtime.BehaveResult.Failure;
	}

	void Reset32(Behave.Runtime.Tree sender)
	{
		if(!rst32)
			return;
		// The cursor goes back to the command branch Tick8.
		idx32 = 0;
		Reset8(sender);
		Reset9(sender);
		Reset33(sender);
		rst32 = false;
	}

	bool rst33 = false;
	/// <summary>
	/// Leaf for EndCmd, Tick32's last option.
	/// </summary>
	Behave.Runtime.BehaveResult Tick33(Behave.Runtime.Tree sender)
	{
		rst33 = true;
		SetActiveComponent(33);
		var tr = sender.TickAgent((int)ActionType.EndCmd, init33, sender, string.Empty, 0f); 
		sender.LastTickedAction = (int)ActionType.EndCmd;
		init33 = (tr != Behave.Runtime.BehaveResult.Running);
		if(tr == Behave.Runtime.BehaveResult.Success)
		{
			Reset33(sender);
			return Behave.Runtime.BehaveResult.Success;
		}
		else if(tr == Behave.Runtime.BehaveResult.Failure)
		{
			Reset33(sender);
			return Behave.Runtime.BehaveResult.Failure;
		}
		return Behave.Runtime.BehaveResult.Running;
	}

	void Reset33(Behave.Runtime.Tree sender)
	{
		if(!rst33)
			return;
		init33 = true;
		sender.ResetAgent((int)ActionType.EndCmd, sender, string.Empty, 0f);
		rst33 = false;
	}

	bool rst34 = false;
	/// <summary>
	/// Guarded node built like Tick8: InterruptScript (Tick35) is ticked on every call, and the
	/// repeat loop Tick50 runs only while it succeeds.
	/// </summary>
	Behave.Runtime.BehaveResult Tick34(Behave.Runtime.Tree sender)
	{
		rst34 = true;
		SetActiveComponent(34);
		switch(Tick35(sender))
		{
			case Behave.Runtime.BehaveResult.Failure:
				Reset34(sender);
				// A failed InterruptScript check rewinds a Tick50 loop that was running, and
				// Tick27 then falls back to Success (Tick26).
				return Behave.Runtime.BehaveResult.Failure;
			case Behave.Runtime.BehaveResult.Running:
				return Behave.Runtime.BehaveResult.Running;
			default:
				// The loop's result goes straight up to Tick27 without a rewind; Reset27 handles
				// that later.
				return Tick50(sender);
		}
	}

	void Reset34(Behave.Runtime.Tree sender)
	{
		if(!rst34)
			return;
		Reset50(sender);
		Reset35(sender);
		rst34 = false;
	}

	bool rst35 = false;
	/// <summary>
	/// Leaf for InterruptScript, the guard of Tick34.
	/// </summary>
	Behave.Runtime.BehaveResult Tick35(Behave.Runtime.Tree sender)
	{
		rst35 = true;
		SetActiveComponent(35);
		var tr = sender.TickAgent((int)ActionType.InterruptScript, init35, sender, string.Empty, 0f); 
		sender.LastTickedAction = (int)ActionType.InterruptScript;
		init35 = (tr != Behave.Runtime.BehaveResult.Running);
		if(tr == Behave.Runtime.BehaveResult.Success)
		{
			Reset35(sender);
			return Behave.Runtime.BehaveResult.Success;
		}
		else if(tr == Behave.Runtime.BehaveResult.Failure)
		{
			Reset35(sender);
			return Behave.Runtime.BehaveResult.Failure;
		}
		return Behave.Runtime.BehaveResult.Running;
	}

	void Reset35(Behave.Runtime.Tree sender)
	{
		if(!rst35)
			return;
		init35 = true;
		sender.ResetAgent((int)ActionType.InterruptScript, sender, string.Empty, 0f);
		rst35 = false;
	}

	bool rst36 = false;
	/// <summary>
	/// Leaf for FaceEnemy, the fourth step of Tick7.
	/// </summary>
	Behave.Runtime.BehaveResult Tick36(Behave.Runtime.Tree sender)
	{
		rst36 = true;
		SetActiveComponent(36);
		var tr = sender.TickAgent((int)ActionType.FaceEnemy, init36, sender, string.Empty, 0f); 
		sender.LastTickedAction = (int)ActionType.FaceEnemy;
		init36 = (tr != Behave.Runtime.BehaveResult.Running);
		if(tr == Behave.Runtime.BehaveResult.Success)
		{
			Reset36(sender);
			return Behave.Runtime.BehaveResult.Success;
		}
		else if(tr == Behave.Runtime.BehaveResult.Failure)
		{
			Reset36(sender);
			return Behave.Runtime.BehaveResult.Failure;
		}
		return Behave.Runtime.BehaveResult.Running;
	}

	void Reset36(Behave.Runtime.Tree sender)
	{
		if(!rst36)
			return;
		init36 = true;
		sender.ResetAgent((int)ActionType.FaceEnemy, sender, string.Empty, 0f);
		rst36 = false;
	}

	bool rst37 = false;
	/// <summary>
	/// Leaf for MoveToDestination, Tick46's first option.
	/// </summary>
	Behave.Runtime.BehaveResult Tick37(Behave.Runtime.Tree sender)
	{
		rst37 = true;
		SetActiveComponent(37);
		var tr = sender.TickAgent((int)ActionType.MoveToDestination, init37, sender, string.Empty, 0f); 
		sender.LastTickedAction = (int)ActionType.MoveToDestination;
		init37 = (tr != Behave.Runtime.BehaveResult.Running);
		if(tr == Behave.Runtime.BehaveResult.Success)
		{
			Reset37(sender);
			return Behave.Runtime.BehaveResult.Success;
		}
		else if(tr == Behave.Runtime.BehaveResult.Failure)
		{
			Reset37(sender);
			return Behave.Runtime.BehaveResult.Failure;
		}
		return Behave.Runtime.BehaveResult.Running;
	}

	void Reset37(Behave.Runtime.Tree sender)
	{
		if(!rst37)
			return;
		init37 = true;
		sender.ResetAgent((int)ActionType.MoveToDestination, sender, string.Empty, 0f);
		rst37 = false;
	}

	bool rst38 = false;
	/// <summary>
	/// Leaf for Reload, the first step of Tick7.
	/// </summary>
	Behave.Runtime.BehaveResult Tick38(Behave.Runtime.Tree sender)
	{
		rst38 = true;
		SetActiveComponent(38);
		var tr = sender.TickAgent((int)ActionType.Reload, init38, sender, string.Empty, 0f); 
		sender.LastTickedAction = (int)ActionType.Reload;
		init38 = (tr != Behave.Runtime.BehaveResult.Running);
		if(tr == Behave.Runtime.BehaveResult.Success)
		{
			Reset38(sender);
			return Behave.Runtime.BehaveResult.Success;
		}
		else if(tr == Behave.Runtime.BehaveResult.Failure)
		{
			Reset38(sender);
			return Behave.Runtime.BehaveResult.Failure;
		}
		return Behave.Runtime.BehaveResult.Running;
	}

	void Reset38(Behave.Runtime.Tree sender)
	{
		if(!rst38)
			return;
		init38 = true;
		sender.ResetAgent((int)ActionType.Reload, sender, string.Empty, 0f);
		rst38 = false;
	}

	bool rst39 = false;
	/// <summary>
	/// Leaf for MoveToDestination, Tick49's first option.
	/// </summary>
	Behave.Runtime.BehaveResult Tick39(Behave.Runtime.Tree sender)
	{
		rst39 = true;
		SetActiveComponent(39);
		var tr = sender.TickAgent((int)ActionType.MoveToDestination, init39, sender, string.Empty, 0f); 
		sender.LastTickedAction = (int)ActionType.MoveToDestination;
		init39 = (tr != Behave.Runtime.BehaveResult.Running);
		if(tr == Behave.Runtime.BehaveResult.Success)
		{
			Reset39(sender);
			return Behave.Runtime.BehaveResult.Success;
		}
		else if(tr == Behave.Runtime.BehaveResult.Failure)
		{
			Reset39(sender);
			return Behave.Runtime.BehaveResult.Failure;
		}
		return Behave.Runtime.BehaveResult.Running;
	}

	void Reset39(Behave.Runtime.Tree sender)
	{
		if(!rst39)
			return;
		init39 = true;
		sender.ResetAgent((int)ActionType.MoveToDestination, sender, string.Empty, 0f);
		rst39 = false;
	}

	bool rst40 = false;
	int idx40 = 0;
	/// <summary>
	/// Selector of two: the face-and-attack sequence Tick42, then Merge (Tick20). It is the third
	/// step of Tick9.
	/// </summary>
	Behave.Runtime.BehaveResult Tick40(Behave.Runtime.Tree sender)
	{
		rst40 = true;
		SetActiveComponent(40);
		switch(idx40)
		{
			case 0:
				switch(Tick42(sender))
				{
					case Behave.Runtime.BehaveResult.Failure:
						idx40++;
						if(idx40 >= 2) // no more children
						{
							Reset40(sender);
							return Behave.Runtime.BehaveResult.Failure;
						}
						else if (idx40 - 1 == 0)
							return Tick40(sender);
						else if (idx40 - 1 == 1)
							return Tick40(sender);
						return Behave.Runtime.BehaveResult.Running;
					case Behave.Runtime.BehaveResult.Success:
						Reset40(sender);
						return Behave.Runtime.BehaveResult.Success;
					default:
						return Behave.Runtime.BehaveResult.Running;
				}
			case 1:
				switch(Tick20(sender))
				{
					case Behave.Runtime.BehaveResult.Failure:
						idx40++;
						if(idx40 >= 2) // no more children
						{
							Reset40(sender);
							return Behave.Runtime.BehaveResult.Failure;
						}
						else if (idx40 - 1 == 0)
							return Tick40(sender);
						else if (idx40 - 1 == 1)
							return Tick40(sender);
						return Behave.Runtime.BehaveResult.Running;
					case Behave.Runtime.BehaveResult.Success:
						Reset40(sender);
						return Behave.Runtime.BehaveResult.Success;
					default:
						return Behave.Runtime.BehaveResult.Running;
				}
		}
		Reset40(sender);
		return Behave.Runtime.BehaveResult.Failure;
	}

	void Reset40(Behave.Runtime.Tree sender)
	{
		if(!rst40)
			return;
		// The cursor goes back to the face-and-attack sequence.
		idx40 = 0;
		Reset42(sender);
		Reset20(sender);
		rst40 = false;
	}

	bool rst41 = false;
	/// <summary>
	/// Leaf for FaceEnemy, the first step of Tick42.
	/// </summary>
	Behave.Runtime.BehaveResult Tick41(Behave.Runtime.Tree sender)
	{
		rst41 = true;
		SetActiveComponent(41);
		var tr = sender.TickAgent((int)ActionType.FaceEnemy, init41, sender, string.Empty, 0f); 
		sender.LastTickedAction = (int)ActionType.FaceEnemy;
		init41 = (tr != Behave.Runtime.BehaveResult.Running);
		if(tr == Behave.Runtime.BehaveResult.Success)
		{
			Reset41(sender);
			return Behave.Runtime.BehaveResult.Success;
		}
		else if(tr == Behave.Runtime.BehaveResult.Failure)
		{
			Reset41(sender);
			return Behave.Runtime.BehaveResult.Failure;
		}
		return Behave.Runtime.BehaveResult.Running;
	}

	void Reset41(Behave.Runtime.Tree sender)
	{
		if(!rst41)
			return;
		init41 = true;
		sender.ResetAgent((int)ActionType.FaceEnemy, sender, string.Empty, 0f);
		rst41 = false;
	}

	bool rst42 = false;
	int idx42 = 0;
	/// <summary>
	/// Sequence of two: FaceEnemy (Tick41) then Attack (Tick30). A finished FaceEnemy starts Attack
	/// within the same call.
	/// </summary>
	Behave.Runtime.BehaveResult Tick42(Behave.Runtime.Tree sender)
	{
		rst42 = true;
		SetActiveComponent(42);
		switch(idx42)
		{
			case 0:
				switch(Tick41(sender))
				{
					case Behave.Runtime.BehaveResult.Success:
						idx42++;
						if(idx42 >= 2) // no more children
						{
							Reset42(sender);
							return Behave.Runtime.BehaveResult.Success;
						}
						else if (idx42 - 1 == 0)
							return Tick42(sender);
						else if (idx42 - 1 == 1)
							return Tick42(sender);
						return Behave.Runtime.BehaveResult.Running;
					// A failed FaceEnemy fails the sequence, and Tick40 moves on to Merge.
					case Behave.Runtime.BehaveResult.Failure:
						Reset42(sender);
						return Behave.Runtime.BehaveResult.Failure;
					default:
						return Behave.Runtime.BehaveResult.Running;
				}
			case 1:
				switch(Tick30(sender))
				{
					case Behave.Runtime.BehaveResult.Success:
						idx42++;
						if(idx42 >= 2) // no more children
						{
							Reset42(sender);
							return Behave.Runtime.BehaveResult.Success;
						}
						else if (idx42 - 1 == 0)
							return Tick42(sender);
						else if (idx42 - 1 == 1)
							return Tick42(sender);
						return Behave.Runtime.BehaveResult.Running;
					case Behave.Runtime.BehaveResult.Failure:
						Reset42(sender);
						return Behave.Runtime.BehaveResult.Failure;
					default:
						return Behave.Runtime.BehaveResult.Running;
				}
		}
		Reset42(sender);
		return Behave.Runtime.BehaveResult.Success;
	}

	void Reset42(Behave.Runtime.Tree sender)
	{
		if(!rst42)
			return;
		idx42 = 0;
		Reset41(sender);
		Reset30(sender);
		rst42 = false;
	}

	bool rst43 = false;
	/// <summary>
	/// Leaf for ShouldRepeatScript, the condition of the Tick50 loop. It rewinds itself after each
	/// finished check.
	/// </summary>
	Behave.Runtime.BehaveResult Tick43(Behave.Runtime.Tree sender)
	{
		rst43 = true;
		SetActiveComponent(43);
		var tr = sender.TickAgent((int)ActionType.ShouldRepeatScript, init43, sender, string.Empty, 0f); 
		sender.LastTickedAction = (int)ActionType.ShouldRepeatScript;
		init43 = (tr != Behave.Runtime.BehaveResult.Running);
		if(tr == Behave.Runtime.BehaveResult.Success)
		{
			Reset43(sender);
			return Behave.Runtime.BehaveResult.Success;
		}
		else if(tr == Behave.Runtime.BehaveResult.Failure)
		{
			Reset43(sender);
			return Behave.Runtime.BehaveResult.Failure;
		}
		return Behave.Runtime.BehaveResult.Running;
	}

	void Reset43(Behave.Runtime.Tree sender)
	{
		if(!rst43)
			return;
		init43 = true;
		sender.ResetAgent((int)ActionType.ShouldRepeatScript, sender, string.Empty, 0f);
		rst43 = false;
	}

	bool rst44 = false;
	int idx44 = 0;
	/// <summary>
	/// Selector of two: the script sequence Tick23, then ScriptFailure (Tick45). After a Failure
	/// only idx44 - 1 == 0 is checked, which covers the one handover from Tick23 to Tick45; a
	/// Failure of Tick45 is caught first by the idx44 &gt;= 2 test.
	/// </summary>
	Behave.Runtime.BehaveResult Tick44(Behave.Runtime.Tree sender)
	{
		rst44 = true;
		SetActiveComponent(44);
		switch(idx44)
		{
			case 0:
				switch(Tick23(sender))
				{
					case Behave.Runtime.BehaveResult.Failure:
						idx44++;
						if(idx44 >= 2) // no more children
						{
							Reset44(sender);
							return Behave.Runtime.BehaveResult.Failure;
						}
						else if (idx44 - 1 == 0)
							return Tick44(sender);
						return Behave.Runtime.BehaveResult.Running;
					// A successful script pass ends the selector with Success, which Tick50 then
					// follows with the ShouldRepeatScript check.
					case Behave.Runtime.BehaveResult.Success:
						Reset44(sender);
						return Behave.Runtime.BehaveResult.Success;
					default:
						return Behave.Runtime.BehaveResult.Running;
				}
			case 1:
				switch(Tick45(sender))
				{
					case Behave.Runtime.BehaveResult.Failure:
						idx44++;
						if(idx44 >= 2) // no more children
						{
							Reset44(sender);
							return Behave.Runtime.BehaveResult.Failure;
						}
						else if (idx44 - 1 == 0)
							return Tick44(sender);
						return Behave.Runtime.BehaveResult.Running;
					case Behave.Runtime.BehaveResult.Success:
						Reset44(sender);
						return Behave.Runtime.BehaveResult.Success;
					default:
						return Behave.Runtime.BehaveResult.Running;
				}
		}
		Reset44(sender);
		return Behave.Runtime.BehaveResult.Failure;
	}

	void Reset44(Behave.Runtime.Tree sender)
	{
		if(!rst44)
			return;
		// The cursor goes back to the script sequence.
		idx44 = 0;
		Reset23(sender);
		Reset45(sender);
		rst44 = false;
	}

	bool rst45 = false;
	/// <summary>
	/// Leaf for ScriptFailure, Tick44's fallback option.
	/// </summary>
	Behave.Runtime.BehaveResult Tick45(Behave.Runtime.Tree sender)
	{
		rst45 = true;
		SetActiveComponent(45);
		var tr = sender.TickAgent((int)ActionType.ScriptFailure, init45, sender, string.Empty, 0f); 
		sender.LastTickedAction = (int)ActionType.ScriptFailure;
		init45 = (tr != Behave.Runtime.BehaveResult.Running);
		if(tr == Behave.Runtime.BehaveResult.Success)
		{
			Reset45(sender);
			return Behave.Runtime.BehaveResult.Success;
		}
		else if(tr == Behave.Runtime.BehaveResult.Failure)
		{
			Reset45(sender);
			return Behave.Runtime.BehaveResult.Failure;
		}
		return Behave.Runtime.BehaveResult.Running;
	}

	void Reset45(Behave.Runtime.Tree sender)
	{
		if(!rst45)
			return;
		init45 = true;
		sender.ResetAgent((int)ActionType.ScriptFailure, sender, string.Empty, 0f);
		rst45 = false;
	}

	bool rst46 = false;
	int idx46 = 0;
	/// <summary>
	/// Selector of two: MoveToDestination (Tick37), then CancelEnemy (Tick47). As the third step of
	/// Tick7 it must succeed for the attack sequence to continue.
	/// </summary>
	Behave.Runtime.BehaveResult Tick46(Behave.Runtime.Tree sender)
	{
		rst46 = true;
		SetActiveComponent(46);
		switch(idx46)
		{
			case 0:
				switch(Tick37(sender))
				{
					// A failed move hands over to CancelEnemy within this same call.
					case Behave.Runtime.BehaveResult.Failure:
						idx46++;
						if(idx46 >= 2) // no more children
						{
							Reset46(sender);
							return Behave.Runtime.BehaveResult.Failure;
						}
						else if (idx46 - 1 == 0)
							return Tick46(sender);
						else if (idx46 - 1 == 1)
							return Tick46(sender);
						return Behave.Runtime.BehaveResult.Running;
					case Behave.Runtime.BehaveResult.Success:
						Reset46(sender);
						return Behave.Runtime.BehaveResult.Success;
					default:
						return Behave.Runtime.BehaveResult.Running;
				}
			case 1:
				switch(Tick47(sender))
				{
					case Behave.Runtime.BehaveResult.Failure:
						idx46++;
						if(idx46 >= 2) // no more children
						{
							Reset46(sender);
							return Behave.Runtime.BehaveResult.Failure;
						}
						else if (idx46 - 1 == 0)
							return Tick46(sender);
						else if (idx46 - 1 == 1)
							return Tick46(sender);
						return Behave.Runtime.BehaveResult.Running;
					case Behave.Runtime.BehaveResult.Success:
						Reset46(sender);
						return Behave.Runtime.BehaveResult.Success;
					default:
						return Behave.Runtime.BehaveResult.Running;
				}
		}
		Reset46(sender);
		return Behave.Runtime.BehaveResult.Failure;
	}

	void Reset46(Behave.Runtime.Tree sender)
	{
		if(!rst46)
			return;
		idx46 = 0;
		Reset37(sender);
		Reset47(sender);
		rst46 = false;
	}

	bool rst47 = false;
	/// <summary>
	/// Leaf for CancelEnemy, Tick46's fallback option.
	/// </summary>
	Behave.Runtime.BehaveResult Tick47(Behave.Runtime.Tree sender)
	{
		rst47 = true;
		SetActiveComponent(47);
		var tr = sender.TickAgent((int)ActionType.CancelEnemy, init47, sender, string.Empty, 0f); 
		sender.LastTickedAction = (int)ActionType.CancelEnemy;
		init47 = (tr != Behave.Runtime.BehaveResult.Running);
		if(tr == Behave.Runtime.BehaveResult.Success)
		{
			Reset47(sender);
			return Behave.Runtime.BehaveResult.Success;
		}
		else if(tr == Behave.Runtime.BehaveResult.Failure)
		{
			Reset47(sender);
			return Behave.Runtime.BehaveResult.Failure;
		}
		return Behave.Runtime.BehaveResult.Running;
	}

	void Reset47(Behave.Runtime.Tree sender)
	{
		if(!rst47)
			return;
		init47 = true;
		sender.ResetAgent((int)ActionType.CancelEnemy, sender, string.Empty, 0f);
		rst47 = false;
	}

	bool rst48 = false;
	/// <summary>
	/// Leaf for IsReadyToMerge, Tick49's fallback option.
	/// </summary>
	Behave.Runtime.BehaveResult Tick48(Behave.Runtime.Tree sender)
	{
		rst48 = true;
		SetActiveComponent(48);
		var tr = sender.TickAgent((int)ActionType.IsReadyToMerge, init48, sender, string.Empty, 0f); 
		sender.LastTickedAction = (int)ActionType.IsReadyToMerge;
		init48 = (tr != Behave.Runtime.BehaveResult.Running);
		if(tr == Behave.Runtime.BehaveResult.Success)
		{
			Reset48(sender);
			return Behave.Runtime.BehaveResult.Success;
		}
		else if(tr == Behave.Runtime.BehaveResult.Failure)
		{
			Reset48(sender);
			return Behave.Runtime.BehaveResult.Failure;
		}
		return Behave.Runtime.BehaveResult.Running;
	}

	void Reset48(Behave.Runtime.Tree sender)
	{
		if(!rst48)
			return;
		init48 = true;
		sender.ResetAgent((int)ActionType.IsReadyToMerge, sender, string.Empty, 0f);
		rst48 = false;
	}

	bool rst49 = false;
	int idx49 = 0;
	/// <summary>
	/// Selector of two: MoveToDestination (Tick39), then IsReadyToMerge (Tick48). It is the second
	/// step of Tick9.
	/// </summary>
	Behave.Runtime.BehaveResult Tick49(Behave.Runtime.Tree sender)
	{
		rst49 = true;
		SetActiveComponent(49);
		switch(idx49)
		{
			case 0:
				switch(Tick39(sender))
				{
					case Behave.Runtime.BehaveResult.Failure:
						idx49++;
						if(idx49 >= 2) // no more children
						{
							Reset49(sender);
							return Behave.Runtime.BehaveResult.Failure;
						}
						else if (idx49 - 1 == 0)
							return Tick49(sender);
						else if (idx49 - 1 == 1)
							return Tick49(sender);
						return Behave.Runtime.BehaveResult.Running;
					case Behave.Runtime.BehaveResult.Success:
						Reset49(sender);
						return Behave.Runtime.BehaveResult.Success;
					default:
						return Behave.Runtime.BehaveResult.Running;
				}
			case 1:
				switch(Tick48(sender))
				{
					case Behave.Runtime.BehaveResult.Failure:
						idx49++;
						if(idx49 >= 2) // no more children
						{
							Reset49(sender);
							return Behave.Runtime.BehaveResult.Failure;
						}
						else if (idx49 - 1 == 0)
							return Tick49(sender);
						else if (idx49 - 1 == 1)
							return Tick49(sender);
						return Behave.Runtime.BehaveResult.Running;
					case Behave.Runtime.BehaveResult.Success:
						Reset49(sender);
						return Behave.Runtime.BehaveResult.Success;
					default:
						return Behave.Runtime.BehaveResult.Running;
				}
		}
		Reset49(sender);
		return Behave.Runtime.BehaveResult.Failure;
	}

	void Reset49(Behave.Runtime.Tree sender)
	{
		if(!rst49)
			return;
		idx49 = 0;
		Reset39(sender);
		Reset48(sender);
		rst49 = false;
	}

	/// <summary>
	/// rst50 is cleared inside the loop by Reset50 on each repeat and set again only when the next
	/// Tick50 call starts.
	/// </summary>
	bool rst50 = false;
	/// <summary>
	/// Repeat-until loop around the script selector Tick44. After each completed pass it ticks
	/// ShouldRepeatScript (action 20, Tick43). While that succeeds, Tick44 runs again inside this
	/// same call. The call returns Running when the body or the condition reports Running;
	/// otherwise, once the condition fails, it returns the body's last completed result, never
	/// the condition's.
	/// </summary>
	Behave.Runtime.BehaveResult Tick50(Behave.Runtime.Tree sender)
	{
		rst50 = true;
		SetActiveComponent(50);
		// tempResult keeps the body's last finished result so it can be returned once the loop
		// ends.
		Behave.Runtime.BehaveResult tempResult;
		// Each iteration rewinds Tick44 after it finishes, so every pass starts again at
		// BeginScript, the first step of Tick23.
		while(true){
			tempResult = Tick44(sender);
			switch(tempResult)
			{
				case Behave.Runtime.BehaveResult.Failure:
					Reset44(sender);
					break;
				case Behave.Runtime.BehaveResult.Success:
					Reset44(sender);
					break;
				default:
					return tempResult;
			}
			var untilResult = Tick43(sender);
			if(untilResult == Behave.Runtime.BehaveResult.Success)
			{
				// Besides rewinding body and condition, this clears rst50. If the repeated body
				// then returns Running, rst50 stays false until the next call sets it again.
				Reset50(sender);
				continue;
			}
			// A Running condition ends the call, as in Tick0 and Tick10; the next tick passes
			// through Tick44 again before asking the condition.
			if(untilResult == Behave.Runtime.BehaveResult.Running)
				return untilResult;
			break;
		}
		// After one or more repeats rst50 is already false, so this call returns at once. The body
		// was rewound in the switch, and Tick43 rewound itself when it finished.
		Reset50(sender);
		return tempResult;
	}

	void Reset50(Behave.Runtime.Tree sender)
	{
		if(!rst50)
			return;
		// Body first, then the condition, matching the order in which they run.
		Reset44(sender);
		Reset43(sender);
		rst50 = false;
	}

	bool rst51 = false;
	/// <summary>
	/// Leaf for Success, used as the condition of the Tick10 loop.
	/// </summary>
	Behave.Runtime.BehaveResult Tick51(Behave.Runtime.Tree sender)
	{
		rst51 = true;
		SetActiveComponent(51);
		var tr = sender.TickAgent((int)ActionType.Success, init51, sender, string.Empty, 0f); 
		sender.LastTickedAction = (int)ActionType.Success;
		init51 = (tr != Behave.Runtime.BehaveResult.Running);
		if(tr == Behave.Runtime.BehaveResult.Success)
		{
			Reset51(sender);
			return Behave.Runtime.BehaveResult.Success;
		}
		else if(tr == Behave.Runtime.BehaveResult.Failure)
		{
			Reset51(sender);
			return Behave.Runtime.BehaveResult.Failure;
		}
		return Behave.Runtime.BehaveResult.Running;
	}

	void Reset51(Behave.Runtime.Tree sender)
	{
		if(!rst51)
			return;
		init51 = true;
		sender.ResetAgent((int)ActionType.Success, sender, string.Empty, 0f);
		rst51 = false;
	}

	bool rst52 = false;
	/// <summary>
	/// Leaf for Success, used as the condition of the Tick0 loop under the root.
	/// </summary>
	Behave.Runtime.BehaveResult Tick52(Behave.Runtime.Tree sender)
	{
		rst52 = true;
		SetActiveComponent(52);
		var tr = sender.TickAgent((int)ActionType.Success, init52, sender, string.Empty, 0f); 
		sender.LastTickedAction = (int)ActionType.Success;
		init52 = (tr != Behave.Runtime.BehaveResult.Running);
		if(tr == Behave.Runtime.BehaveResult.Success)
		{
			Reset52(sender);
			return Behave.Runtime.BehaveResult.Success;
		}
		else if(tr == Behave.Runtime.BehaveResult.Failure)
		{
			Reset52(sender);
			return Behave.Runtime.BehaveResult.Failure;
		}
		return Behave.Runtime.BehaveResult.Running;
	}

	void Reset52(Behave.Runtime.Tree sender)
	{
		if(!rst52)
			return;
		init52 = true;
		sender.ResetAgent((int)ActionType.Success, sender, string.Empty, 0f);
		rst52 = false;
	}

	bool rst53 = false;
	/// <summary>
	/// Leaf for TakeInterest, Tick4's third option.
	/// </summary>
	Behave.Runtime.BehaveResult Tick53(Behave.Runtime.Tree sender)
	{
		rst53 = true;
		SetActiveComponent(53);
		var tr = sender.TickAgent((int)ActionType.TakeInterest, init53, sender, string.Empty, 0f); 
		sender.LastTickedAction = (int)ActionType.TakeInterest;
		init53 = (tr != Behave.Runtime.BehaveResult.Running);
		if(tr == Behave.Runtime.BehaveResult.Success)
		{
			Reset53(sender);
			return Behave.Runtime.BehaveResult.Success;
		}
		else if(tr == Behave.Runtime.BehaveResult.Failure)
		{
			Reset53(sender);
			return Behave.Runtime.BehaveResult.Failure;
		}
		return Behave.Runtime.BehaveResult.Running;
	}

	void Reset53(Behave.Runtime.Tree sender)
	{
		if(!rst53)
			return;
		init53 = true;
		sender.ResetAgent((int)ActionType.TakeInterest, sender, string.Empty, 0f);
		rst53 = false;
	}

	bool rst54 = false;
	/// <summary>
	/// Leaf for PowerAttack, the first step of Tick9.
	/// </summary>
	Behave.Runtime.BehaveResult Tick54(Behave.Runtime.Tree sender)
	{
		rst54 = true;
		SetActiveComponent(54);
		var tr = sender.TickAgent((int)ActionType.PowerAttack, init54, sender, string.Empty, 0f); 
		sender.LastTickedAction = (int)ActionType.PowerAttack;
		init54 = (tr != Behave.Runtime.BehaveResult.Running);
		if(tr == Behave.Runtime.BehaveResult.Success)
		{
			Reset54(sender);
			return Behave.Runtime.BehaveResult.Success;
		}
		else if(tr == Behave.Runtime.BehaveResult.Failure)
		{
			Reset54(sender);
			return Behave.Runtime.BehaveResult.Failure;
		}
		return Behave.Runtime.BehaveResult.Running;
	}

	void Reset54(Behave.Runtime.Tree sender)
	{
		if(!rst54)
			return;
		init54 = true;
		sender.ResetAgent((int)ActionType.PowerAttack, sender, string.Empty, 0f);
		rst54 = false;
	}

}
