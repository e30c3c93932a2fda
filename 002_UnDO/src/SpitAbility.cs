/*
 * Runs a targeted spit attack as a four-state machine. Activate asks the RTS controls to pick a
 * target, with this object as the selector. A click on a unit or the ground creates a marker
 * character from targetTemplate at that point, equips the spit weapon and sends the owner after
 * the marker. When the spit launches, the marker is removed, weapons[0] is equipped again and a
 * cooldown starts, after which the state returns to Inactive.
 */
using UnityEngine;
using UnDO;

public class SpitAbility : SpecialAbility, IUnitSelector
{
	public enum AbilityState
	{
		Inactive,
		WaitForTarget,
		Attacking,
		Cooldown
	};

	public AbilityState abilityState = AbilityState.Inactive;
	public SpitWeapon weapon;
	public BaseCharacter targetTemplate;
	/// <summary>
	/// A marker clone created for each target choice and destroyed in ResetUnit.
	/// </summary>
	BaseCharacter currentTarget;

	private CombatBehavior mCombatBehavior;
	/// <summary>
	/// Counts the first AttackEnded received while Attacking, so the reset happens on the second
	/// one.
	/// </summary>
	bool weaponSwitched = false;
	
	protected override void OnStart()
	{
		mCombatBehavior = owner.GetComponent<CombatBehavior>();
		if(weapon != null)
		{
			// The weapon's events drive the state changes, so the spit never finishes without a
			// SpitWeapon.
			weapon.ProjectileLaunched += SpitLaunched;
			weapon.AttackEnded += EndAttackEvent;
		}
		else{
			Debug.LogWarning("No spit weapon attached to the spit ability.  Sipt attack will not work.");
		}
	}

	public override bool IsReady()
	{
		// The ability can be activated again while still waiting for a target, but not while
		// attacking or cooling down.
		return enabled && (abilityState == AbilityState.Inactive ||
			abilityState == AbilityState.WaitForTarget);
	}

	public override bool Activate()
	{
		abilityState = AbilityState.WaitForTarget;
		PlayerManager.Instance.GetRtsControls().RequestSelect(this);
		return true;
	}

	public bool HandlesGroundClicks
	{
		get { return true; }
	}

	public bool HandlesUnitClicks
	{
		get { return true; }
	}

	public BaseCharacter GetTarget(BaseCharacter bc)
	{
		return bc;
	}

	public LayerMask Mask
	{
		// Clicks are resolved against the humans layer.
		get { return GameUtil.LayerHumansMask; }
	}

	public bool UnitSelected(BaseCharacter unit)
	{
		// A clicked unit is not attacked directly; a marker is placed at its position at the
		// moment of the click.
		SelectLocation(unit.transform.position);
		return true;
	}

	public bool GroundSelected(Vector3 ground)
	{
		SelectLocation(ground);
		return true;
	}
	
	public void SelectLocation(Vector3 location)
	{
		CharacterAudio audio = owner.GetComponent<CharacterAudio>();
		if(null != audio)
			audio.OnGuiAction();
		
		mCombatBehavior.SetWeapon(weapon);
		currentTarget = Instantiate(targetTemplate)
			as BaseCharacter;
		
		currentTarget.transform.position = location;
		// The owner pursues the marker instead of a real enemy, so the spit lands where the player
		// clicked.
		owner.GetComponent<Commandable>().PursueEnemy(currentTarget);
		abilityState = AbilityState.Attacking;
	}

	public void SelectCancelled()
	{
		// Cancelling only matters before a location is chosen; an attack already under way keeps
		// going.
		if (abilityState == AbilityState.WaitForTarget)
		{
			abilityState = AbilityState.Inactive;
			Debug.Log("Spit attack cancelled");
		}
	}

	public void SpitLaunched()
	{
		// Setting Cooldown before ResetUnit keeps that state, because ResetUnit only returns
		// Attacking to Inactive.
		abilityState = AbilityState.Cooldown;
		
		ResetUnit();
		
		StartCoroutine(CooldownCoroutine());
	}
	
	private System.Collections.IEnumerator CooldownCoroutine()
	{
		yield return new WaitForSeconds(cooldownTime);
		abilityState = AbilityState.Inactive;
	}
	
	public void EndAttackEvent()
	{
		//this was being broken. commandable would end prematurely leaving the attack state in spit.
		//I changed this to wait until two attack ends are called. It might be great to build some state machines.
		if(abilityState == AbilityState.Attacking)
		{
			if (weaponSwitched)
			{
				ResetUnit();
			}
			else
			{
				weaponSwitched = true;
			}
		}
	}
	
	private void ResetUnit()
	{
		// Does nothing when Inactive or WaitForTarget, so extra AttackEnded events cannot switch
		// weapons by mistake.
		if (abilityState == AbilityState.Attacking ||
			abilityState == AbilityState.Cooldown)
		{
			if (currentTarget != null)
			{
				Destroy(currentTarget.gameObject);
				currentTarget = null;
			}
			if(abilityState == AbilityState.Attacking)
			{
				abilityState = AbilityState.Inactive;
			}
			// weapons[0] is treated as the default weapon and must exist.
			mCombatBehavior.SetWeapon(mCombatBehavior.weapons[0]);
			weaponSwitched = false;
		}
	}
	
	BaseCharacter IUnitSelector.Owner
	{
		get { return Owner; }
	}
}
