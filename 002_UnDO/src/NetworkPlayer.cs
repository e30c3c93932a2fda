/*
 * Holds a user id and an untyped list of GameObjects treated as that user's combat entities.
 * getCombatEntities returns the list itself, so changes made by callers show up here.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class NetworkPlayer
{
	private int userId
	{
		get; set;
	}
	

	private IList combatEntities = new ArrayList();
	
	public NetworkPlayer( int userId )
	{
		this.userId = userId;
	}

	public int GetUserId()
	{
		return userId;
	}
	
	public void addCombatEntity( GameObject combatEntity )
	{
		combatEntities.Add (combatEntity);
	}

	public void removeCombatEntity( GameObject combatEntity )
	{
		combatEntities.Remove (combatEntity);
	}

	public IList getCombatEntities()
	{
		return combatEntities;
	}
}
