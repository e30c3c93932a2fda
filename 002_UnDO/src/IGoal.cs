using UnityEngine;

/// <summary>
/// What GoalArrow needs of a goal: whether it has a place in the scene, and that place.
/// </summary>
public interface IGoal
{
	bool HasPosition { get; }

	// Only read when HasPosition is true.
	Transform Transform { get; }
}
