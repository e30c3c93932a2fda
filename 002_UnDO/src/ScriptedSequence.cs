/*
 * Describes one scene-placed scripted step: move type, optional animation, random start delay
 * range, acceptance radius and the next linked step.
 */
using UnityEngine;

public class ScriptedSequence : MonoBehaviour {
    public AnimationClip scriptedAnimation;
    public bool loopSingleAnimation = false;

    public ScriptedSequence next;

    public NavBehavior.MoveType moveType;
    public bool toggleInterruptible = false;

    public float minDelay = 0.0f;
    public float maxDelay = 0.0f;

    public bool alwaysEndInAcceptanceRadius = false;
    public float acceptanceRadius = 2.0f; 
}
