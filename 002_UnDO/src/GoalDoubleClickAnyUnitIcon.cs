/*
 * Completes the first time any unit icon on the player's RtsHUD is double-clicked, then
 * unsubscribes from the HUD.
 */
using System;
using UnityEngine;
using PL;

public class GoalDoubleClickAnyUnitIcon : BaseGoal
{
    protected override void OnStart()
    {
        RtsHUD hud = PlayerManager.Instance.GetRtsHUD();
        if (hud == null)
        {
            // Without a HUD the goal could never complete, so the error is logged and then thrown
            // out of Start.
            NullReferenceException nre = new NullReferenceException("Couldn't find RtsHUD on player!");
            mLogger.Error(nre.Message);
            throw nre;
        }
        else
        {
            hud.UnitIconDoubleClickHappened += OnDoubleClick;
        }
    }

    void OnDoubleClick()
    {
        Complete();
    }

    private void Complete()
    {
        // Completion happens before the HUD lookup, so a missing HUD at this point still leaves
        // the goal complete.
        SetCompleted();

        RtsHUD hud = PlayerManager.Instance.GetRtsHUD();
        if (hud == null)
        {
            NullReferenceException nre = new NullReferenceException("Couldn't find RtsHUD on player!");
            mLogger.Error(nre.Message);
            throw nre;
        }
        else
        {
            hud.UnitIconDoubleClickHappened -= OnDoubleClick;
        }
    }
}
