/*
 * Holds a list of selected characters and removes each one when its DeathEvent fires. DestroyGroup
 * detaches those handlers.
 */
using UnityEngine;
using System.Collections.Generic;
using UnDO;

public class SelectGroup
{
	public List<BaseCharacter> mSelectedBodies = new List<BaseCharacter>();
	
	public SelectGroup(List<BaseCharacter> selections)
	{
		mSelectedBodies.AddRange(selections);
		
		foreach(BaseCharacter unit in mSelectedBodies)
		{
			// Removing before adding leaves a single handler even if a unit appears twice in the
			// selection.
			unit.DeathEvent -= OnDeath;
			unit.DeathEvent += OnDeath;
		}
	}
	
	void OnDeath(BaseCharacter unit, WeaponHit hit)
	{
		mSelectedBodies.Remove(unit);
		unit.DeathEvent -= OnDeath;
	}
	
	public void DestroyGroup()
	{
		foreach(BaseCharacter unit in mSelectedBodies)
		{
			unit.DeathEvent -= OnDeath;
		}
	}
}
