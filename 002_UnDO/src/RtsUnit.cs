/*
 * Holds a unit label passed to the constructor, next to unit state, type and id fields; only the
 * label is set here.
 */
using UnityEngine;

#pragma warning disable 0219

public class RtsUnit
{
	#region enums
	/**
	 * Different types of available Zombies
	 */
	public enum Type
	{
		Zombie,
		BrainZombie,
		TankZombie
	}
	#endregion
	#region properties
	private string label;
	private UnitState state;
	private Type unitType;
	private long id;
		
	#endregion
	public RtsUnit( string label )
	{
		this.label = label;
			
	}
}
#pragma warning restore 0219
