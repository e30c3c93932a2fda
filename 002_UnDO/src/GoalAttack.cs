/*
 * Completes on the first AttackHappened event raised by the target's CombatBehavior, whoever the
 * enemy is.
 */
using UnityEngine;

public class GoalAttack : BaseGoal
{
    public BaseCharacter target;

    protected override void OnStart()
    {
        target.CombatBehavior.AttackHappened += OnAttack;
    }

    void OnAttack( BaseCharacter enemy)
    {
        SetCompleted();
    }

}
