/*
 * Completes when, after a unit is removed, the player controls no zombies and no meatsacks remain.
 * It only listens when the level's endGameOnNoZombies is set; otherwise it disables itself.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class GoalGameOver : BaseGoal
{
    protected override void OnStart()
    {
        if (PlayerManager.Instance != null && PlayerManager.Instance.LevelInfo.endGameOnNoZombies)
        {
            PlayerManager.Instance.UnitRemoved += AnotherOneBitesTheDust;
        }
        else
        {
            this.enabled = false;
        }
    }

    private void AnotherOneBitesTheDust(GameObject unit)
    {
        // This cast expects PlayerManager.Instance to be an RtsPlayerManager and throws if it is
        // not.
        var playerUnits = ((RtsPlayerManager)PlayerManager.Instance).GetControlledZombies();
        List<BaseCharacter> meatsacks = PlayerManager.Instance.Meatsacks;
        if (playerUnits != null)
        {
            if (playerUnits.Count <= 0 && meatsacks.Count <= 0)
            {
                SetCompleted();
            }
        }
        else
        {
            mLogger.Warn("GoalGameOver: Could not get the list of controlled zombies from RtsPlayerManager!");
        }
    }
}
