/*
 * Switches the unit's ConsumeFleshAbility on or off by upgrade level, and returns false when the
 * unit has no such ability.
 */
using UnityEngine;

public class CannibalizeUpgrade : Upgrade 
{
	public override bool Apply( BaseCharacter unit )
	{
		// find the consume flesh special ability on the unit
		SpecialAbility ability = unit.CombatBehavior.specialAbilities.Find(
			(SpecialAbility a) => { return a is ConsumeFleshAbility; });
		
		if (ability == null)
		{
			return false;
		}
		
		// Level 0 disables the ability and level 1 enables it; any other level changes nothing but
		// still returns true.
		switch (level)
		{
		case 0:
		{
			ability.enabled = false;
		}
			break;
		case 1:
		{
			ability.enabled = true;
		}
			break;
		}
		
		return true;
	}
}
