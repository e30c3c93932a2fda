/*
 * Sends one or more combat agents onto a randomly chosen scripted sequence when the source object
 * takes damage, attacks or acquires a new target. Awake requires at least one unit and one path
 * and throws if either is missing. Start subscribes to the enabled events, and OnDestroy removes
 * all three handlers. Removing a handler that was never added does nothing, so the flags do not
 * need to be checked there.
 */
using UnityEngine;
using System;
using PL;

public class AssignSequenceOnEvent : MonoBehaviour {
	public bool isInterruptible = false;
	
	public System.Collections.Generic.List<CombatAgent> units;
	public ScriptedSequence[] paths;
	
	public LayerMask filterLayer;

	/// <summary>
	/// All three triggers are on by default, unlike in ActionOnEvent.
	/// </summary>
	public bool doDamageTakenEvent = true;
	public bool doAttackHappenedEvent = true;
	public bool doAcquiredNewTargetEvent = true;
	public GameObject eventSourceUnit;
	
	void Awake () {
		if(eventSourceUnit == null){
			eventSourceUnit = gameObject;
		}
		// Unlike ActionOnEvent, a missing list or path array is a hard error, thrown during Awake.
		if((units.Count < 1 || paths.Length < 1) ||
			(eventSourceUnit == null)){
			throw new UnassignedReferenceException("AssignSequenceOnEvent: Awake: Missing data link(s)");
		}
	}
	
	void Start () {
		if(doDamageTakenEvent){
			BaseCharacter b = eventSourceUnit.GetComponent<BaseCharacter>();
			if(b != null){
				b.DamageEvent += new Action<BaseCharacter, UnDO.WeaponHit>(OnDamageTaken);
			}
			else{
				Debug.LogError("AssignSequenceOnEvent: Start: doDamageTakenEvent requested, but no BaseCharacter found!");
			}
		}
		if(doAttackHappenedEvent){
			CombatBehavior b = eventSourceUnit.GetComponent<CombatBehavior>();
			if(b != null){
				b.AttackHappened += new OnAttackEventHandler(OnAttackHappened);
			}
			else{
				Debug.LogError("AssignSequenceOnEvent: Start: doAttackHappenedEvent requested, but no CombatBehavior found!");
			}
		}
		if(doAcquiredNewTargetEvent){
			CombatBehavior b = eventSourceUnit.GetComponent<CombatBehavior>();
			if(b != null){
				// DoAssignment already takes no arguments, so it is subscribed directly instead of
				// through a wrapper.
				b.SetEnemyHappened += new Action(DoAssignment);
			}
			else{
				Debug.LogError("AssignSequenceOnEvent: Start: doAcquiredNewTargetEvent requested, but no CombatBehavior found!");
			}
		}
	}
	
	void OnDestroy () {
		if(eventSourceUnit == null){
			return;
		}
		BaseCharacter b = eventSourceUnit.GetComponent<BaseCharacter>();
		if(b != null){
			b.DamageEvent -= OnDamageTaken;
		}
		CombatBehavior c = eventSourceUnit.GetComponent<CombatBehavior>();
		if(c != null){
			c.AttackHappened -= OnAttackHappened;
			c.SetEnemyHappened -= DoAssignment;
		}
	}
	
	private void OnAttackHappened( BaseCharacter enemy )
	{
		DoAssignment();
	}
	
	private void OnDamageTaken( BaseCharacter unit, UnDO.WeaponHit hit )
	{
		DoAssignment();
	}
	
	public void DoAssignment(){
		// Awake requires units to be non-empty, so this fallback only takes effect after every
		// listed unit has died and been removed. From then on, the source's own agent is used.
		if(units.Count == 0 && eventSourceUnit != null){
			CombatAgent agent = eventSourceUnit.GetComponent<CombatAgent>();
			if(agent != null){
				units.Add(agent);
			}
		}
		
		if(units.Count > 0 && paths.Length > 0){
			// Dead or destroyed units are dropped going backwards. Each survivor gets a separately
			// drawn random path and an enabled SequenceBehavior.
			for(int i = units.Count-1; i >= 0; i--){
				if(null == units[i] || !units[i].IsAlive) 
                {
					units.RemoveAt(i);
				}
				else
                {
					SequenceBehavior seqBehavior = units[i].GetComponent<SequenceBehavior>();
					if(seqBehavior == null)
                    {
						seqBehavior = units[i].gameObject.AddComponent<SequenceBehavior>();
					}
					
					int pathIndex = UnityEngine.Random.Range(0, paths.Length);
					seqBehavior.scriptedSequence = paths[pathIndex];
					seqBehavior.enabled = true;
					seqBehavior.isInterruptible = isInterruptible;
				}
			}
		}
	}
}
