/*
 * After each unit removal, checks whether every unit tracked by PlayerManager is a controlled
 * zombie, and completes when that is so.
 */
using System.Collections.Generic;
using UnityEngine;

public class GoalKillAllHumans : BaseGoal
{
    protected override void OnStart()
    {
        if (PlayerManager.Instance != null)
        {
            PlayerManager.Instance.UnitRemoved += AnotherOneBitesTheDust;
        }
    }

    private void AnotherOneBitesTheDust(GameObject unit)
    {
        var playerUnits = ((RtsPlayerManager)PlayerManager.Instance).GetControlledZombies();
        List<BaseCharacter> allUnits = PlayerManager.Instance.Units;
        if (playerUnits != null && allUnits != null)
        {
            // Counts are compared, not identities: 6 units with 6 controlled zombies completes the
            // goal, while 6 with 5 does not.
            if (playerUnits.Count == allUnits.Count && !IsComplete())
            {
                SetCompleted();
            }
        }
        else
        {
            mLogger.Warn("GoalKillAllHumans: Could not get one of the lists needed!");
        }
    }
}
