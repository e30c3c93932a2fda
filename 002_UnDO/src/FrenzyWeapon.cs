/*
 * A special ability that multiplies the owner's run speed and nav agent speed by frenzyFactor for
 * duration seconds, then restores them. It then waits cooldownTime before it is ready again.
 * Activate starts only when the ability is ready and not already active.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Behave.Runtime;

public class FrenzyWeapon : SpecialAbility
{
    private float originalSpeed;

    public float frenzyFactor = 1.5f;

    public override bool Activate()
    {
        UnityEngine.Debug.Log("FRENZY?");
        if (_isActive == false && _isReady == true)
        {
            _isActive = true;
            _isReady = false;

            UnityEngine.Debug.Log("FRENZY...");
            
            StartCoroutine(DoFrenzy());

            return true;
        }

        return false;
    }

    private IEnumerator DoFrenzy()
    {
        UnityEngine.Debug.Log("FRENZY!");

        // For example, a run speed of 4 with a factor of 1.5 gives 6 during the frenzy, and 4 is
        // written back afterwards.
        originalSpeed = owner.CombatAgent.PathBehavior.runSpeed;

        owner.CombatAgent.PathBehavior.runSpeed = originalSpeed * frenzyFactor;
        owner.CombatAgent.PathBehavior.NavAgent.speed = originalSpeed * frenzyFactor;

        yield return new WaitForSeconds(duration);

        owner.CombatAgent.PathBehavior.NavAgent.speed = originalSpeed;
        owner.CombatAgent.PathBehavior.runSpeed = originalSpeed;

        _isActive = false;

        yield return new WaitForSeconds(cooldownTime);

        _isReady = true;
    }
}
