using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Behave.Runtime;

/// <summary>
/// Melee weapon that speeds the owner up once the target is within rushRange. It ends the attack
/// when the target is in weapon range, the enemy changes, rushActiveTime passes, or the rush is
/// deactivated.
/// </summary>
public class GrappleWeapon : MeleeWeapon
{
    public float rushSpeedFactor = 2.0f;
    public float rushRange = 4.0f;
    public float rushActiveTime = 2.0f;

    private float originalSpeed;

    private bool _isActive = false;

    private BaseCharacter _target;

    public override void Activate(BaseCharacter target)
    {
        if (null == target)
            return;

        // The rush is restarted only when inactive or when the target changes.
        if (!_isActive || _target != target)
        {
            _isActive = true;
            _target = target;

            // Only one rush runs at a time, so none saves another's boosted speed as the original.
            StopAllCoroutines();
            StartCoroutine(WaitForTarget());
        }
    }

    private IEnumerator WaitForTarget()
    {
        // Polls every 0.1 s until the target is within rushRange, 4 by default, unless the attack
        // ends or the target is gone first.
        while (_isActive && _target && Vector3.Distance(owner.transform.position, _target.transform.position) > rushRange)
        {

            yield return new WaitForSeconds(0.1f);
        }
        if (!_isActive || !_target)
            yield break;

        originalSpeed = owner.CombatAgent.PathBehavior.NavAgent.speed;

        // The rush speed comes from runSpeed, not from the current speed. Example: runSpeed 3
        // times rushSpeedFactor 2 gives 6.
        owner.CombatAgent.PathBehavior.NavAgent.speed = owner.CombatAgent.PathBehavior.runSpeed * rushSpeedFactor;

        float deadline = Time.time + rushActiveTime;
        while (_isActive && _target && Time.time < deadline && owner.CombatBehavior.GetEnemy() == _target && Vector3.Distance(owner.transform.position, _target.transform.position) > range)
        {
            Debug.Log("Waiting");
            yield return new WaitForSeconds(0.1f);
        }

        EndAttack();
    }

    public override UnDO.BaseWeapon.BeginAttackResult BeginAttack(Transform target)
    {
        return base.BeginAttack(target);
    }

    public override void DoDamage(BaseCharacter enemyAgent)
    {
        base.DoDamage(enemyAgent);
    }

    public override void EndAttack()
    {
        // Restores the NavAgent speed captured just before the rush.
        owner.CombatAgent.PathBehavior.NavAgent.speed = originalSpeed;

        _isActive = false;
        base.EndAttack();
    }
}
