using System;
using System.Collections.Generic;
using UnityEngine;

public class GoalKillOneOfSet : BaseGoal
{
    public BaseCharacter[] unitsTargetSet;
    private List<BaseCharacter> targetSet;
    
    protected override void OnStart()
    {
        //Convert Array to List for easier handling
        targetSet = new List<BaseCharacter>(unitsTargetSet);
        RegisterForUnitDeathEvents();
    }

    /// <summary>
    /// This is in the event we need to populate this list from another class
    /// Have the calling class simply register for the event after having constructed the arrays.
    /// This allows us to bypass the Inspector hookup.
    /// </summary>
    public void AddUnitToUnitsTargetSet(BaseCharacter unit)
    {
        targetSet.Add(unit);
    }

    public void RegisterForUnitDeathEvents()
    {
        foreach (BaseCharacter unit in targetSet)
        {
            // Removing first means repeated calls never subscribe twice.
            unit.DeathEvent -= GotOne;
            //We only ever want to register for this event once.
            unit.DeathEvent += GotOne;
        }
    }
    /// <summary>
    /// Method handles all events that hit for unit deaths.
    /// The first death of any unit in the set completes the goal.
    /// </summary>
    /// <param name="unit"></param>
    private void GotOne(BaseCharacter unit, UnDO.WeaponHit hit)
    {
        // Handlers stay subscribed after completion, so later deaths land here and do nothing.
        if (!IsComplete())
        {
            SetCompleted();
        }
    }
}
