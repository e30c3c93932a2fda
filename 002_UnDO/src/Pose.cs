/*
 * Holds a transform's local position, rotation, scale and name, with helpers to write it back and
 * to blend two poses. UpdateTransform never writes the name, and blends keep the first pose's
 * name.
 */
using UnityEngine;

public class Pose
{
	public Vector3 Position;
	public UnityEngine.Quaternion Rotation;
	public Vector3 Scale;
	public string Name;

	public Pose()
	{
	}
	
	public Pose(Transform t)
	{
		Position = t.localPosition;
		Rotation = t.localRotation;
		Scale = t.localScale;
		Name = t.name;
	}

	public void UpdateTransform(Transform t)
	{
		t.localPosition = Position;
		t.localRotation = Rotation;
		t.localScale = Scale;
	}
	
	public static Pose Lerp (Pose a, Pose b, float t)
	{
		return new Pose(){Position = Vector3.Lerp(a.Position, b.Position, t), Rotation = UnityEngine.Quaternion.Lerp(a.Rotation, b.Rotation, t), Scale = Vector3.Lerp(a.Scale, b.Scale, t), Name = a.Name} ;
	}
	
	/// <summary>
	/// Vector3.Slerp treats position and scale as directions, blending both angle and length.
	/// </summary>
	public static Pose Slerp(Pose a, Pose b, float t)
	{
		return new Pose(){Position = Vector3.Slerp(a.Position, b.Position, t), Rotation = UnityEngine.Quaternion.Slerp(a.Rotation, b.Rotation, t), Scale = Vector3.Slerp(a.Scale, b.Scale, t), Name = a.Name} ;
	}
}
