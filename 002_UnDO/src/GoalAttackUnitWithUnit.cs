/*
 * Completes when the given attacker's CombatBehavior reports an attack on the assigned victim; the
 * subscription is removed in OnDestroy. The arrow points at this goal's own transform, not at the
 * victim.
 */
using UnityEngine;

public class GoalAttackUnitWithUnit : BaseGoal
{
    public GameObject attacker;
    public BaseCharacter victim;
    private BaseCharacter victimBaseCharacter;

    public override bool HasPosition
    {
        get
        {
            return true;
        }
    }

    public override Transform Transform
    {
        get
        {
            return this.transform;
        }
    }

    protected override void OnStart()
    {
        // A missing victim is only logged, and setup carries on.
        if (victim == null)
        {
            mLogger.Debug("GoalAttackUnitWithUnit: No victim assigned!");
        }
        if (attacker == null)
        {
            mLogger.Debug("GoalAttackUnitWithUnit: No attacker assigned!");
            return;
        }
       CombatBehavior behavior = attacker.GetComponent<CombatBehavior>();
        if (behavior != null)
        {
            behavior.AttackHappened += OnAttack;
        }
        else
        {
            mLogger.Debug("GoalAttackUnitWithUnit: Could not find CombatBehavior for attacker!");
        }
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
        // Fetches the CombatBehavior again to unsubscribe, so the handler is not left on an
        // attacker that outlives this goal.
        if (attacker != null)
        {
            CombatBehavior behavior = attacker.GetComponent<CombatBehavior>();
            if (behavior != null)
            {
                behavior.AttackHappened -= OnAttack;
            }
        }
        
    }

    void OnAttack( BaseCharacter enemy)
    {
        if (enemy == victim)
        {
            SetCompleted();
        }
    }

}
