/*
 * Runs a configurable set of reactions (assigning scripted sequences to units, playing an
 * animation, playing a sound, destroying a target) whenever one of several events fires on a
 * source object. Awake fills in missing references from this object or its parent and warns about
 * incomplete setups. Start subscribes one shared handler to each event whose flag is set, looking
 * up the event's component on eventSourceUnit. Every event, whatever its arguments, ends in
 * DoAction, which runs each enabled reaction in a fixed order. Each reaction method is public and
 * can also be called directly.
 */
using UnityEngine;
using System;
using PL;

public class ActionOnEvent : MonoBehaviour {
	public bool assigntoSequenceOnEvent;
	public bool animateOnEvent;
	public bool audioOnEvent;
	public bool destructOnEvent;
	
	/// <summary>
	/// Copied onto every SequenceBehavior that DoAssignment sets up.
	/// </summary>
	public bool isInterruptible = false;
	
	public System.Collections.Generic.List<CombatAgent> units;
	public ScriptedSequence[] paths;
	
	public Animation  objectToAnimate;
	public string animationName;
	
	public SoundData soundData;
	public AudioClip audioClip;
	/// <summary>
	/// Not serialized; Awake fills it from this object's AudioSource, or from the parent's if this
	/// object has none.
	/// </summary>
	private AudioSource audioSource;
	
	public Destructible destructibleScript;

	public bool doDamageTakenEvent = false;
	public bool doAttackHappenedEvent = false;
	public bool doAcquiredNewTargetEvent = false;
    public bool doExplosionHappened = false;
    public bool doDestructionHappened = false;
	/// <summary>
	/// Object whose components provide the events; Awake falls back to this object when it is left
	/// empty.
	/// </summary>
	public GameObject eventSourceUnit;

    private PL.Prolog mLogger;
	
	void Awake () {
        mLogger = PL.Prolog.AttachLogger(gameObject);
        
		if(eventSourceUnit == null){
			eventSourceUnit = gameObject;
		}
		if(objectToAnimate == null){
			objectToAnimate = gameObject.animation;
		}
		if(audioSource == null){
			if(audio != null){
				audioSource = audio;
			}else if(transform.parent != null && transform.parent.audio != null){
				audioSource = transform.parent.audio;
			}
		}
		// Because && binds tighter than ||, each clause checks one enabled reaction against its
		// own data. A bad setup only logs a warning and the component stays active.
		if(assigntoSequenceOnEvent && 
			(units.Count < 1 || paths.Length < 1) ||
			(animateOnEvent && 
			(objectToAnimate == null || String.IsNullOrEmpty(animationName))) ||
			(audioOnEvent && 
			(soundData == null && audioClip == null)) ||
			(destructOnEvent && 
			destructibleScript == null)){
			mLogger.Warn("AssignSequenceOnEvent: Awake: Missing data link(s).");
		}
	}
	
	void Start () {
        // Each flag is handled on its own, so several events can be wired at once and all of them
        // trigger the same reactions. A missing component only logs an error and skips that event.
        if (doDamageTakenEvent)
        {
            BaseCharacter b = eventSourceUnit.GetComponent<BaseCharacter>();
            if (b != null)
            {
                b.DamageEvent += new Action<BaseCharacter,UnDO.WeaponHit>(OnEventHappened);
            }
            else
            {
                mLogger.Error("AssignSequenceOnEvent: Start: doDamageTakenEvent requested, but no BaseCharacter found!");
            }
        }

        if (doAttackHappenedEvent)
        {
            CombatBehavior b = eventSourceUnit.GetComponent<CombatBehavior>();
            if (b != null)
            {
                b.AttackHappened += new OnAttackEventHandler(OnEventHappened);
            }
            else
            {
                mLogger.Error("AssignSequenceOnEvent: Start: doAttackHappenedEvent requested, but no CombatBehavior found!");
            }
        }

        if(doAcquiredNewTargetEvent){
			CombatBehavior b = eventSourceUnit.GetComponent<CombatBehavior>();
			if(b != null){
				b.SetEnemyHappened += new Action(OnEventHappened);
			}
			else{
                mLogger.Error("AssignSequenceOnEvent: Start: doAcquiredNewTargetEvent requested, but no CombatBehavior found!");
			}
		}

        if(doExplosionHappened){
			Explosive d = eventSourceUnit.GetComponent<Explosive>();
			if(d != null){
				d.ExplosionHappened += new Action(OnEventHappened);
			}
			else{
                mLogger.Error("AssignSequenceOnEvent: Start: doAcquiredNewTargetEvent requested, but no Explosive found!");
			}
		}

        if (doDestructionHappened)
        {
            Destructible d = eventSourceUnit.GetComponent<Destructible>();
            if (d != null)
            {
                d.DestructEvent += new Action<Destructible>(OnEventHappened);
            }
            else
            {
                mLogger.Error("AssignSequenceOnEvent: Start: doAcquiredNewTargetEvent requested, but no Destructible found!");
            }
        }
	}
	
    /// <summary>
    /// These overloads exist only to match each event's delegate signature; the arguments are
    /// ignored and every one just calls DoAction.
    /// </summary>
    private void OnEventHappened()
    {
		DoAction();
	}

    private void OnEventHappened(BaseCharacter enemy)
    {
        DoAction();
    }

    private void OnEventHappened(BaseCharacter unit, UnDO.WeaponHit hit)
    {
		DoAction();
    }

    private void OnEventHappened(Destructible d)
    {
        DoAction();
    }
	
	/// <summary>
	/// Reactions run in this order: assignment, animation, audio, destruction, so destruction comes
	/// after the sound has started.
	/// </summary>
	private void DoAction(){
		if(assigntoSequenceOnEvent){
			DoAssignment();
		}
		if(animateOnEvent){
			DoAnimate();
		}
		if(audioOnEvent){
			DoAudio();
		}
		if(destructOnEvent){
			DoDestruction();
		}
	}
	
	public void DoAssignment(){
		// With an empty list, the source's own CombatAgent is added. It stays in the list, so
		// later calls reuse it until it dies and is removed.
		if(units.Count == 0 && eventSourceUnit != null){
			CombatAgent agent = eventSourceUnit.GetComponent<CombatAgent>();
			if(agent != null){
				units.Add(agent);
			}
		}
		
		if(units.Count > 0 && paths.Length > 0) {
            // The loop runs backwards so RemoveAt does not shift entries that are still to be
            // visited.
            for (int i = units.Count - 1; i >= 0; i--)
            {
                if (null == units[i] || !units[i].IsAlive)
                {
                    units.RemoveAt(i);
                }
                else
                {
                    SequenceBehavior seqBehavior = units[i].GetComponent<SequenceBehavior>();
                    if (seqBehavior == null)
                    {
                        // A unit without a SequenceBehavior gets one added, so every live unit
                        // ends up running a sequence.
                        seqBehavior = units[i].gameObject.AddComponent<SequenceBehavior>();
                    }

                    // The integer overload excludes its upper bound: with 3 paths the index is 0,
                    // 1 or 2. Each unit draws its own index, so units can get different paths.
                    int pathIndex = UnityEngine.Random.Range(0, paths.Length);
                    seqBehavior.scriptedSequence = paths[pathIndex];
                    seqBehavior.enabled = true;
                    seqBehavior.isInterruptible = isInterruptible;
                }
			}
		}
	}
	
	public void DoAnimate (){
		// A ZombieAnimationSynchronizer on the animated object takes over playback; otherwise the
		// Animation component plays the clip directly.
		ZombieAnimationSynchronizer s = objectToAnimate.GetComponent<ZombieAnimationSynchronizer>();
		if(s != null){
			s.PlayCustom(animationName);
		}else{
		    // The indexer returns null for an unknown clip name, so a misspelled name does
		    // nothing.
		    AnimationState animState = objectToAnimate[animationName];
		    if(animState != null) {
			    objectToAnimate.Play(animationName);
		    }
		}
	}
	
	public void DoAudio (){
		// Nothing plays while no SoundManager instance exists. soundData takes precedence over
		// audioClip.
		if(SoundManager.Instance != null){
			if(soundData != null){
				if(audioSource != null){
					SoundManager.Instance.PlaySound(soundData, audioSource);
				}else{
                    mLogger.Error("ActionOnEvent: could not find an audio source!");
				}
			}else if(audioClip != null){
				if(audioSource != null){
					SoundManager.Instance.PlayAudioClip(audioClip, audioSource);
				}else{
                    mLogger.Error("ActionOnEvent: could not find an audio source!");
				}
			}
		}
	}
	
	public void DoDestruction (){
		if(destructibleScript != null){
			destructibleScript.DoDestruction();
		}
	}
}
