/*
 * Moves the owner to a ground point the player clicks. Activate asks the RTS controls for a
 * selection with this object as the selector. Unit clicks are refused and the mask is empty, so
 * only ground clicks within maxTeleportDistance succeed. A valid click plays an effect and moves
 * the owner's transform while its NavMeshAgent is disabled.
 */
using UnityEngine;
using System.Collections;

public class TeleportAbility : SpecialAbility, IUnitSelector
{
	public enum AbilityState
	{
		Inactive,
		WaitForTarget
	};

	public ParticleSystem effectPrefab;
	public AbilityState abilityState = AbilityState.Inactive;
	public float maxTeleportDistance = 10f;
	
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
		get { return false; }
	}

	public BaseCharacter GetTarget(BaseCharacter bc)
	{
		return null;
	}
	
	public LayerMask Mask
	{
		get { return 0; }
	}
	
	public bool UnitSelected(BaseCharacter unit)
	{
		return false;
	}
	
	public bool GroundSelected(Vector3 ground)
	{
		Debug.Log("ground=" + ground);
		// Points that are too far away return false. For example, a click 12 m away with the
		// default limit of 10 is refused.
		if (Vector3.Distance(owner.transform.position, ground) > maxTeleportDistance)
			return false;
		if (effectPrefab!= null)
		{
            // The effect spawns at this component's position, taken before the owner moves.
            ParticleSystem effectInstance = Instantiate(
				effectPrefab, transform.position, Quaternion.identity)
					as ParticleSystem;
            effectInstance.Play();
		}
		
		NavMeshAgent nav = owner.CombatAgent.PathBehavior.NavAgent;
		// With the agent switched off, the new position is set on the transform directly instead
		// of going through the agent.
		nav.enabled = false;
		owner.transform.position = ground;
		nav.enabled = true;

		return true;
	}
	
	IEnumerator ResumePathNextFrame(NavBehavior nav)
	{
		yield return null;
		nav.enabled = true;
		nav.Resume();
	}
	
	public void SelectCancelled()
	{
		abilityState = AbilityState.Inactive;
	}
	
	void OnEndControl(Commandable unit)
	{
		Debug.Log("Returning control of " + unit);
		PlayerManager.Instance.RemoveControlledZombie(unit.Character);
		if(unit.IsInCommand()){
			unit.EndCommand();
		}

		unit.Character.CombatBehavior.SetEnemy(null);

		unit.gameObject.layer = unit.StartLayer;
		
		SenseEnemies senses = unit.GetComponent<SenseEnemies>();
		if(senses != null)
		{
			senses.enemyLayers = unit.StartEnemiesMask;
		}
		
		unit.GetComponent<CombatAgent>().RemoveCommandable();
		
	}
	
	BaseCharacter IUnitSelector.Owner
	{
		get { return Owner; }
	}
}
