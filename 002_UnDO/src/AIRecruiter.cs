using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Hands a pool of scripted sequences to the AI units it recruits, up to capacity living recruits
/// at a time; a recruit's death frees its place. A recruit that finishes its sequence asks again
/// (SequenceBehavior with recruitOnComplete) and gets another from the pool, never the one it just
/// had unless the pool holds only that one.
/// </summary>
public class AIRecruiter : MonoBehaviour
{
    public ScriptedSequence[] sequences;
    public int capacity = 10;

    private class Recruit
    {
        public SequenceBehavior behavior;
        public ScriptedSequence lastSequence;
    }

    private List<Recruit> mRecruits = new List<Recruit>();
    private PL.Prolog mLogger;

    void Awake()
    {
        mLogger = PL.Prolog.AttachLogger(gameObject);
    }

    public bool CanRecruit()
    {
        // Recruits destroyed without dying no longer hold a place.
        mRecruits.RemoveAll(delegate(Recruit r) { return r.behavior == null; });
        return mRecruits.Count < capacity;
    }

    /// <summary>
    /// Returns the agent's SequenceBehavior, added if it has none, or null when the recruiter is
    /// full. An agent recruited twice holds one place.
    /// </summary>
    public SequenceBehavior RecruitAgent(CombatAgent agent)
    {
        SequenceBehavior behavior = agent.GetComponent<SequenceBehavior>();
        if (behavior != null && FindRecruit(behavior) != null)
        {
            return behavior;
        }

        if (!CanRecruit())
        {
            mLogger.Debug("AIRecruiter: full, not recruiting " + agent.name);
            return null;
        }

        if (behavior == null)
        {
            behavior = agent.gameObject.AddComponent<SequenceBehavior>();
        }

        Recruit recruit = new Recruit();
        recruit.behavior = behavior;
        mRecruits.Add(recruit);
        agent.Character.DeathEvent += OnRecruitDeath;

        mLogger.Debug("AIRecruiter: recruited " + agent.name + " (" + mRecruits.Count + "/" + capacity + ")");
        return behavior;
    }

    /// <summary>
    /// A random sequence from the pool, other than the one this behavior was last given. Null when
    /// the pool is empty.
    /// </summary>
    public ScriptedSequence AssignSequenceForBehavior(SequenceBehavior behavior)
    {
        if (sequences == null || sequences.Length == 0)
        {
            mLogger.Warn("AIRecruiter: no sequences to assign");
            return null;
        }

        Recruit recruit = FindRecruit(behavior);
        ScriptedSequence last = recruit != null ? recruit.lastSequence : null;

        List<ScriptedSequence> choices = new List<ScriptedSequence>(sequences);
        if (choices.Count > 1)
        {
            choices.Remove(last);
        }
        ScriptedSequence sequence = choices[Random.Range(0, choices.Count)];

        if (recruit != null)
        {
            recruit.lastSequence = sequence;
        }

        mLogger.Debug("AIRecruiter: assigned " + sequence.name + " to " + behavior.name);
        return sequence;
    }

    private Recruit FindRecruit(SequenceBehavior behavior)
    {
        foreach (Recruit recruit in mRecruits)
        {
            if (recruit.behavior == behavior)
            {
                return recruit;
            }
        }
        return null;
    }

    private void OnRecruitDeath(BaseCharacter character, UnDO.WeaponHit killingBlow)
    {
        character.DeathEvent -= OnRecruitDeath;
        Recruit recruit = FindRecruit(character.GetComponent<SequenceBehavior>());
        if (recruit != null)
        {
            mRecruits.Remove(recruit);
        }
    }
}
