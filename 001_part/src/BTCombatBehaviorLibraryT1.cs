/*
 * Runs a two-step sequence for the tree named Follow: first MoveToDestination, then FaceEnemy,
 * each routed through TickAgent to a forward delegate or to the agent's own Tick and Reset. Tick
 * exposes the agent and data only for one pass, and a Reset that arrives mid-pass is deferred
 * until the pass ends. The sequence keeps its position in idx0 across calls, so a Running action
 * is resumed on the next Tick, while a success moves on to the next action in the same call. Any
 * failure resets the whole sequence.
 */
using System;
using Behave;
using Behave.Runtime;
using TickForward = Behave.Runtime.TickForward;
using ResetForward = Behave.Runtime.ResetForward;
using ActionType = BLCombatBehaviorLibrary.ActionType;

public class BTCombatBehaviorLibraryT1 : Behave.Runtime.Tree
{
	/// <summary>
	/// Per-call context read through the overriding properties; activeID and the two parameters are
	/// set only inside TickAgent and ResetAgent and return to -1, empty and zero afterwards.
	/// </summary>
	private int activeComponent = -1;
	private int activeID = -1;
	private string activeStringParameter = string.Empty;
	private float activeFloatParameter;
	private IAgent activeAgent;
	private object activeData;
	private BLCombatBehaviorLibrary.ContextType activeContext = BLCombatBehaviorLibrary.ContextType.Unknown;
	private Tree activeReferenceTree;
	private BLCombatBehaviorLibrary.ActionType lastTickedAction = BLCombatBehaviorLibrary.ActionType.Unknown;
	private BLCombatBehaviorLibrary.DecoratorType lastTickedDecorator = BLCombatBehaviorLibrary.DecoratorType.Unknown;
	private float lastTickTime = 0.0f;
	private int lastTicked = 0;
	private bool tickActive = false;
	private bool resetRequest = false;
	private bool init = false;
	/// <summary>
	/// init1 and init2 start true so the first tick of each action is passed as an init tick; they
	/// stay false while the action keeps reporting Running.
	/// </summary>
	private bool init1 = true;
	private bool init2 = true;
	private TickForward AIFMoveToDestination;
	private TickForward ATFMoveToDestination;
	private ResetForward ARFMoveToDestination;
	private TickForward AIFFaceEnemy;
	private TickForward ATFFaceEnemy;
	private ResetForward ARFFaceEnemy;
	/// <summary>
	/// idx0 is the current child (0 MoveToDestination, 1 FaceEnemy); each rst flag records that its
	/// node was ticked since its last reset, so its Reset step does work at most once per
	/// activation.
	/// </summary>
	private int idx0 = 0;
	private bool rst0 = false;
	private bool rst1 = false;
	private bool rst2 = false;

    internal BTCombatBehaviorLibraryT1()
    {
        Core.Init();
    }

    internal BTCombatBehaviorLibraryT1(IAgent agent, bool reflectAgent)
    {
        Core.Init();
        Init(agent);
        if (reflectAgent)
        {
            ReflectForwards(agent);
        }
    }
	
    internal BTCombatBehaviorLibraryT1(IAgent agent) : this(agent, true) { }
	public override Type LibraryActions { get { return typeof(BLCombatBehaviorLibrary.ActionType); } }
	public override bool TickActive { get { return tickActive; } }
	public override int ActiveContext { get { return (int)activeContext; } set { activeContext = (BLCombatBehaviorLibrary.ContextType)value; } }

	public override float Frequency { get { return 1.0f; } }
	public override int ActiveID { get { return activeID; } }
	public override string ActiveStringParameter { get { return activeStringParameter; } }
	public override float ActiveFloatParameter { get { return activeFloatParameter; } }
	public override IAgent ActiveAgent { get { return activeAgent; } }
	public override object ActiveData { get { return activeData; } }
	public override int LastTicked { get { return lastTicked; } }
	/// <summary>
	/// Setting the last ticked action or decorator also writes lastTicked, so LastTicked holds
	/// whichever of the two was set most recently.
	/// </summary>
	public override int LastTickedAction { get { return (int)lastTickedAction; } set { lastTickedAction = (BLCombatBehaviorLibrary.ActionType)(lastTicked = value); } }
	public override int LastTickedDecorator { get { return (int)lastTickedDecorator; } set { lastTickedDecorator = (BLCombatBehaviorLibrary.DecoratorType)(lastTicked = value); } }
	public override float LastTickTime { get { return lastTickTime; } }
	public override string Name { get { return "Follow"; } }
	public override string ToString() { return Name; }
	public override int ActiveComponent { get { return activeComponent; } }
	public override bool TickInit { get { return init; } }
	public override Tree ActiveReferenceTree { get { return activeReferenceTree; } }
	public override int DataSize { get { return 46; } }
	public override bool DebugAvailable { get { return false; } }
	public override byte[] AssetData { get { return null; } }
	public override bool Plugged { get { return true; } set { } }

	private void SetActiveComponent(int id)
	{
		activeComponent = id;
		activeReferenceTree = null;
	}

	/// <summary>
	/// The agent and data are visible through ActiveAgent and ActiveData only while Tick0 runs; a
	/// reset requested during that time is applied once the pass is over.
	/// </summary>
	public override BehaveResult Tick(IAgent agent, Tree sender, object data)
	{
		tickActive = true; activeAgent = agent; activeData = data;
		lastTickTime = Resources.Time;

		BehaveResult result = Tick0(sender);

		activeData = null; activeAgent = null;
		tickActive = false;
		if (resetRequest)
		{
			Reset(agent, sender, data);
		}
		return result;
	}

	public override void Reset(IAgent agent, Tree sender, object data)
	{
		// A reset called during a tick, for example from inside an action, is only flagged, so
		// node state is not torn down while Tick0 is still using it.
		if (tickActive)
		{
			resetRequest = true;
			return;
		}

		resetRequest = false;
		activeAgent = agent; activeData = data;

		Reset0(sender);

		activeData = null; activeAgent = null;
		lastTickedAction = BLCombatBehaviorLibrary.ActionType.Unknown;
		lastTickedDecorator = BLCombatBehaviorLibrary.DecoratorType.Unknown;
		activeContext = BLCombatBehaviorLibrary.ContextType.Unknown;
	}

	public override BehaveResult TickAgent(int id, bool init, Tree sender, string stringParameter, float floatParameter)
	{
		BehaveResult result = BehaveResult.Success;
		activeID = id; this.init = init; activeStringParameter = stringParameter; activeFloatParameter = floatParameter;
		switch (id)
		{
			case (int)ActionType.MoveToDestination:
				// An init forward returning Failure vetoes the action; any other result falls
				// through to the tick forward in the same call.
				if (init && AIFMoveToDestination != null && AIFMoveToDestination(sender) == BehaveResult.Failure)
				{
					result = BehaveResult.Failure; // Init ForwardDelegate tells us not to run this action
				}
				else if (ATFMoveToDestination != null)
				{
					result = ATFMoveToDestination(sender);
				}
				else
				{
					// Without a tick forward the call goes to the agent held by sender, whose
					// blueprint default is Success.
					result = sender.ActiveAgent.Tick(sender);
				}
				break;
			case (int)ActionType.FaceEnemy:
				if (init && AIFFaceEnemy != null && AIFFaceEnemy(sender) == BehaveResult.Failure)
				{
					result = BehaveResult.Failure; // Init ForwardDelegate tells us not to run this action
				}
				else if (ATFFaceEnemy != null)
				{
					result = ATFFaceEnemy(sender);
				}
				else
				{
					result = sender.ActiveAgent.Tick(sender);
				}
				break;
			default:
				// Only the two sequence actions are valid here; any other id is logged and
				// reported as Failure to the calling node.
				Resources.LogError("Tree evaluation error: Invalid ID: " + id);
				result = BehaveResult.Failure;
				break;
		}
		activeID = -1; activeStringParameter = string.Empty; activeFloatParameter = 0.0f;
		return result;
	}

	public override void ResetAgent(int id, Tree sender, string stringParameter, float floatParameter)
	{
		activeID = id;
		activeStringParameter = stringParameter;
		activeFloatParameter = floatParameter;
		switch (id)
		{
			case (int)ActionType.MoveToDestination:
				// A reset forward replaces the agent's Reset entirely and returns early; without
				// one the agent's Reset runs instead.
				if (ARFMoveToDestination != null)
				{
					ARFMoveToDestination(sender);
					activeID = -1;
					return;
				}
				break;
			case (int)ActionType.FaceEnemy:
				if (ARFFaceEnemy != null)
				{
					ARFFaceEnemy(sender);
					activeID = -1;
					return;
				}
				break;
		}
		sender.ActiveAgent.Reset(sender);
		activeID = -1; activeStringParameter = string.Empty; activeFloatParameter = 0.0f;
	}

	public override bool SetInitForward(int id, TickForward init)
	{
		switch (id)
		{
			case (int)ActionType.MoveToDestination:
				AIFMoveToDestination = init;
				break;
			case (int)ActionType.FaceEnemy:
				AIFFaceEnemy = init;
				break;
			default:
				// Ids other than the two sequence actions are refused with false and nothing is
				// stored; the tick and reset setters below behave the same way.
				return (false);
		}
		return (true);
	}

	public override bool SetTickForward(int id, TickForward tick)
	{
		switch (id)
		{
			case (int)ActionType.MoveToDestination:
				ATFMoveToDestination = tick;
				break;
			case (int)ActionType.FaceEnemy:
				ATFFaceEnemy = tick;
				break;
			default:
				return (false);
		}
		return (true);
	}

	public override bool SetResetForward(int id, ResetForward reset)
	{
		switch (id)
		{
			case (int)ActionType.MoveToDestination:
				ARFMoveToDestination = reset;
				break;
			case (int)ActionType.FaceEnemy:
				ARFFaceEnemy = reset;
				break;
			default:
				return (false);
		}
		return (true);
	}

	public override void ReflectForwards(object target)
	{
		if (target != null)
		{
			base.ReflectForwards(target, (int)ActionType.MoveToDestination, "MoveToDestinationAction");
			base.ReflectForwards(target, (int)ActionType.FaceEnemy, "FaceEnemyAction");
		}
	}

	public override void ResetForwards(object target)
	{
		// Each forward field is passed by ref together with target, so the helper can change the
		// field itself.
		Resources.ClearDelegate<TickForward>(ref AIFMoveToDestination, target);
		Resources.ClearDelegate<TickForward>(ref ATFMoveToDestination, target);
		Resources.ClearDelegate<ResetForward>(ref ARFMoveToDestination, target);
		Resources.ClearDelegate<TickForward>(ref AIFFaceEnemy, target);
		Resources.ClearDelegate<TickForward>(ref ATFFaceEnemy, target);
		Resources.ClearDelegate<ResetForward>(ref ARFFaceEnemy, target);
	}

	private BehaveResult Tick0(Tree sender)
	{
		rst0 = true;
		SetActiveComponent(0);
		BehaveResult result;
		// Example: MoveToDestination returns Running, idx0 stays 0 and Running is returned; on the
		// next call it succeeds, idx0 becomes 1 and Tick0 recurses into FaceEnemy; if that
		// succeeds too, idx0 reaches 2, the sequence resets and reports Success.
		switch (idx0)
		{
			case 0:
				result = Tick1(sender);
				break;
			case 1:
				result = Tick2(sender);
				break;
			default:
				Reset0(sender);
				return BehaveResult.Success;
		}
		switch (result)
		{
			case BehaveResult.Success:
				idx0++;
				if (idx0 >= 2)
				{
					Reset0(sender);
					return BehaveResult.Success;
				}
				// Both remaining indexes recurse into Tick0, so the next child starts in the same
				// call instead of waiting for the next Tick.
				switch (idx0 % (2))
				{
					case 0: // MoveToDestinationAction
						return Tick0(sender);
					case 1: // FaceEnemyAction
						return Tick0(sender);
					default:
						return BehaveResult.Running;
				}
			case BehaveResult.Failure:
				// A failing child ends the sequence at once; the reset sets idx0 back to 0, so the
				// next Tick starts again with MoveToDestination.
				Reset0(sender);
				return BehaveResult.Failure;
			default:
				return BehaveResult.Running;
		}
	}

	private void Reset0(Tree sender)
	{
		if (!rst0)
		{
			return;
		}
		idx0 = 0;
		Reset1(sender);
		Reset2(sender);
		rst0 = false;
	}

	private BehaveResult Tick1(Tree sender)
	{
		rst1 = true;
		SetActiveComponent(1);
		// Dispatch goes through sender rather than this, so the tree passed in decides which
		// forwards handle the action.
		BehaveResult result = sender.TickAgent((int)ActionType.MoveToDestination, init1, sender, string.Empty, 0.0f);
		sender.LastTickedAction = (int)ActionType.MoveToDestination;
		// The next tick counts as an init tick unless this one left the action Running.
		init1 = result != BehaveResult.Running;
		if (result == BehaveResult.Success)
		{
			// Resetting on completion, success or failure alike, sends ResetAgent so the agent can
			// clear per-action state before the action runs again.
			Reset1(sender);
			return BehaveResult.Success;
		}
		else if (result == BehaveResult.Failure)
		{
			Reset1(sender);
			return BehaveResult.Failure;
		}
		return BehaveResult.Running;
	}

	private void Reset1(Tree sender)
	{
		if (!rst1)
		{
			return;
		}
		init1 = true;
		sender.ResetAgent((int)ActionType.MoveToDestination, sender, string.Empty, 0.0f);
		rst1 = false;
	}

	private BehaveResult Tick2(Tree sender)
	{
		rst2 = true;
		SetActiveComponent(2);
		// Same pattern as Tick1 for FaceEnemy, the last child, whose Success is what completes the
		// sequence in Tick0.
		BehaveResult result = sender.TickAgent((int)ActionType.FaceEnemy, init2, sender, string.Empty, 0.0f);
		sender.LastTickedAction = (int)ActionType.FaceEnemy;
		init2 = result != BehaveResult.Running;
		if (result == BehaveResult.Success)
		{
			Reset2(sender);
			return BehaveResult.Success;
		}
		else if (result == BehaveResult.Failure)
		{
			Reset2(sender);
			return BehaveResult.Failure;
		}
		return BehaveResult.Running;
	}

	private void Reset2(Tree sender)
	{
		if (!rst2)
		{
			return;
		}
		init2 = true;
		sender.ResetAgent((int)ActionType.FaceEnemy, sender, string.Empty, 0.0f);
		rst2 = false;
	}
}
