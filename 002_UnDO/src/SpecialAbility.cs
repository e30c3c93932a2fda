/*
 * Holds the state shared by special abilities: an active flag and a ready flag, set by subclasses,
 * plus duration and cooldown settings. GetSelector returns null unless a subclass overrides it.
 */
using UnityEngine;
using UnDO;

public abstract class SpecialAbility : BaseEquipable
{
	public bool isPassive;
	public float duration = 3.0f;
	public float cooldownTime = 6f;

	protected bool _isActive = false;
	protected bool _isReady = true;
	
	public bool IsActive() {
		return _isActive;
	}
	
	public virtual bool IsReady() {
		// A disabled component is never ready, whatever _isReady holds.
		return enabled && _isReady;
	}
	
	public abstract bool Activate();
	
	public virtual void DoAbility() {
	}
	
	public virtual IUnitSelector GetSelector() {
		return null;
	}
}
