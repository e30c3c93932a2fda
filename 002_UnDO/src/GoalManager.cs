using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Keeps the mission's objectives. Goals register themselves in BaseGoal.Start; the active ones are
/// updated every frame, and the goal arrow floats over the newest active goal that has a position.
/// </summary>
public class GoalManager : MonoBehaviour
{
	private static GoalManager instance;

	// Found in the scene when not linked.
	public GoalArrow goalArrow;

	/// <summary>
	/// In the order of activation: ActivateGoal moves a goal to the end, so the last active goal
	/// with a position is the newest one.
	/// </summary>
	private List<BaseGoal> mObjectives = new List<BaseGoal>();

	private PL.Prolog mLogger;

	public static GoalManager Instance
	{
		get { return instance; }
	}

	void Awake()
	{
		// The most recently awakened manager becomes Instance.
		instance = this;
		mLogger = PL.Prolog.AttachLogger(gameObject);
	}

	public void AddObjective(BaseGoal goal)
	{
		if (!mObjectives.Contains(goal))
		{
			mObjectives.Add(goal);
		}
	}

	/// <summary>
	/// A goal that is already complete stays inactive.
	/// </summary>
	public void ActivateGoal(BaseGoal goal)
	{
		if (goal.IsComplete())
		{
			mLogger.Debug("GoalManager: ActivateGoal: goal " + goal.name + " is already complete");
			return;
		}

		mObjectives.Remove(goal);
		mObjectives.Add(goal);
		goal.IsActive = true;
	}

	public void DeactivateGoal(BaseGoal goal)
	{
		goal.IsActive = false;
	}

	void Update()
	{
		IGoal arrowGoal = null;

		// A goal that completes in its update deactivates itself, which is why IsActive is read
		// again afterwards. The copy lets goals be activated from inside an update.
		BaseGoal[] objectives = mObjectives.ToArray();
		foreach (BaseGoal goal in objectives)
		{
			if (goal.IsActive)
			{
				goal.UpdateGoal();
				if (goal.IsActive && goal.HasPosition)
				{
					arrowGoal = goal;
				}
			}
		}

		PointArrowAt(arrowGoal);
	}

	/// <summary>
	/// The arrow is hidden while no active goal has a position.
	/// </summary>
	private void PointArrowAt(IGoal goal)
	{
		if (goalArrow == null)
		{
			if (goal == null)
			{
				return;
			}
			goalArrow = FindObjectOfType(typeof(GoalArrow)) as GoalArrow;
			if (goalArrow == null)
			{
				return;
			}
		}

		goalArrow.currentGoal = goal;
		if (goalArrow.gameObject.activeSelf != (goal != null))
		{
			goalArrow.gameObject.SetActive(goal != null);
		}
	}
}
