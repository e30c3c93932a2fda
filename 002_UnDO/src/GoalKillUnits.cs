/*
 * Counts down a list of units to kill. Each listed unit's death removes it from the list, and when
 * the list empties the goal completes and activates the optional notification object.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class GoalKillUnits : BaseGoal
{
    public BaseCharacter[] unitsToKill;
    List<BaseCharacter> killList = new List<BaseCharacter>();

    public GameObject notificationForCompletion;
    public bool showArrowInScene = true;

    public override bool HasPosition
    {
        get
        {
            return showArrowInScene;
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
        //Convert Array to List for easier handling
        killList = new List<BaseCharacter>(unitsToKill);
        // Units added with AddUnitToKillList after this point are only watched if
        // RegisterForUnitDeathEvents is called again.
        RegisterForUnitDeathEvents();
    }

    public void AddUnitToKillList(BaseCharacter unit)
    {
        killList.Add(unit);
    }

    protected override void handleOnCompleted()
    {
        if (notificationForCompletion != null)
        {
            notificationForCompletion.SetActive(true);
        }
    }

    public void RegisterForUnitDeathEvents()
    {
        foreach (BaseCharacter unit in killList)
        {
            // Unsubscribing first keeps one subscription per unit, however often this runs.
            unit.DeathEvent -= AnotherOneBitesTheDust;
            //We only ever want to register for this event once.
            unit.DeathEvent += AnotherOneBitesTheDust;
        }
    }
    private void AnotherOneBitesTheDust(BaseCharacter unit, UnDO.WeaponHit hit)
    {
        // With three listed units, the third death empties the list and completes the goal; deaths
        // of unlisted units only re-check the count. With an empty list no handler is registered,
        // so the goal never completes.
        if (killList.Contains(unit))
        {
            //remove this particular unit
            killList.Remove(unit);
        }
       // else do nothing.. must be a non-zombie.

        if (killList.Count <= 0 && !IsComplete())
        {
            SetCompleted();
        }
    }
}
