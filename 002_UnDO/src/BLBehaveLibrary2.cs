/*
 * Holds two nested enums: action results and priority kinds, numbered from zero in declaration
 * order.
 */
using Behave.Runtime;

using UnityEngine;

public class BLBehaveLibrary2 {
    public enum ActionType {
        Idle = 0,
        CmdFinished
    }

    public enum PriorityType {
        DoSpawn = 0,
        DoScripted,
        DoCmdMerge,
        DoAI,
        DoCmdAttack,
        DoCmdPowerAttack,
        DoCmdMove,
        DoFlee,
        DoCower,
        DoAttack,
        DoIgnore
    }

}
