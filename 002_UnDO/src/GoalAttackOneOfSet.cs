/*
 * Completes when any watched attacker attacks a unit from unitsTargetSet. If the attackers array
 * is non-empty, its entries are watched. Otherwise every player unit with both a CombatBehavior
 * and a Commandable is watched, along with units added later through UnitAdded.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class GoalAttackOneOfSet : BaseGoal 
{
    public GameObject[] attackers;
    public BaseCharacter[] unitsTargetSet;
    
    protected override void OnStart()
    {
        if (attackers.Length > 0)
        {
            foreach (GameObject attacker in attackers)
            {
                CombatBehavior behavior = attacker.GetComponent<CombatBehavior>();
                if (behavior != null)
                {
                    behavior.AttackHappened += OnAttack;
                }
                else
                {
                    mLogger.Debug("GoalAttackUnitWithUnit: Could not find CombatBehavior for an attacker!");
                }
            }
        }
        else
        {
            //If we don't have attackers defined in the inspector, assign all units on the player's side
            List<BaseCharacter> units = PlayerManager.Instance.Units;
            // Units lacking a Commandable are skipped and logged even if they have a
            // CombatBehavior.
            foreach( var unit in units )
            {
                CombatBehavior behavior = unit.GetComponent<CombatBehavior>();
                Commandable commandable = unit.GetComponent<Commandable>();
                if ( behavior != null && commandable != null )
                {
                    behavior.AttackHappened += OnAttack;
                }
                else
                {
                    mLogger.Debug("GoalAttackUnitWithUnit: Could not find CombatBehavior for an attacker!");
                }
            }
            
            //We should check if a new ally has been recruited mid-level
            PlayerManager.Instance.UnitAdded += OneMoreZombie;
        }
    }

    /// <summary>
    /// Units recruited later only need a CombatBehavior; no Commandable check is made here.
    /// </summary>
    private void OneMoreZombie(GameObject zombie)
    {
        CombatBehavior behavior = zombie.GetComponent<CombatBehavior>();
        if (behavior != null )
        {
            behavior.AttackHappened += OnAttack;
        }
        else
        {
            mLogger.Debug("GoalAttackUnitWithUnit: Could not find CombatBehavior for an attacker!");
        }
    }

    /// <summary>
    /// Several matches, or later attacks, cause no repeat completion because SetCompleted acts only
    /// once.
    /// </summary>
    void OnAttack( BaseCharacter enemy)
    {
        foreach (BaseCharacter victim in unitsTargetSet)
        {
            if (victim.Equals(enemy))
            {
                SetCompleted();
            }
        }
    }

}
