using UnityEngine;

/// <summary>
/// Completes when the player pans the camera to this object. The camera rig is the player object,
/// and the camera looks at the rig's position, so that position is what has to come near.
/// </summary>
public class GoalMoveCameraToLocation : BaseGoal
{
	// How near the rig must come, measured on the ground (x and z only).
	public float radius = 5f;
	public bool showArrowInScene = true;

	public override bool HasPosition
	{
		get
		{
			return showArrowInScene;
		}
	}

	public override Transform Transform
	{
		get
		{
			return this.transform;
		}
	}

	protected override void doGoalUpdate()
	{
		if (PlayerManager.Instance == null)
		{
			return;
		}

		// There is no rig until the player has spawned.
		GameObject player = PlayerManager.Instance.GetPlayerObject();
		if (player == null)
		{
			return;
		}

		Vector3 offset = player.transform.position - transform.position;
		offset.y = 0;
		if (offset.sqrMagnitude <= radius * radius)
		{
			Complete();
		}
	}

	/// <summary>
	/// Also called from outside to complete the goal early, as the tutorial does when the targets
	/// are attacked.
	/// </summary>
	public void Complete()
	{
		SetCompleted();
	}
}
