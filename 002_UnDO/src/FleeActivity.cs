/*
 * Runs away from sensed enemies as a Behave task. Tick builds an away direction weighted toward
 * nearer enemies, and beginFlee scores HintNode colliders on hintMask within hintRadius, keeping
 * the best as fleeToHint. Tick then runs NavBehavior to that hint, or 3 units along the away
 * direction. The task stays Running while navigation is ready, and ends through EndFlee once no
 * enemies are sensed or navigation stops; EndFlee clears the enemy, the path and the chosen hint.
 */
using UnityEngine;
using System;
using Behave.Runtime;
using UnDO;

public class FleeActivity : MonoBehaviour
{
    public LayerMask hintMask;
    /// <summary>
    /// Path distance below which beginFlee treats a hint as too close and raises its score.
    /// </summary>
    public float fleeDistance = 10.0f;

    public float hintRadius = 40.0f;

    private HintNode fleeToHint;
    private CombatAgent mAgent;

    private bool isFleeing;

    private void Awake()
    {
        mAgent = GetComponent<CombatAgent>();
    }

    /// <summary>
    /// The lowest score wins. A zero hintMask skips the hint search and leaves fleeToHint
    /// unchanged.
    /// </summary>
    private void beginFlee(Vector3 awayDir)
    {
        isFleeing = true;
        if (0 == hintMask)
        {
            return;
        }

        HintNode hintNode = null;
        Collider[] hitNearest = Physics.OverlapSphere(transform.position, this.hintRadius, hintMask);
        if (hitNearest == null || hitNearest.Length == 0)
        {
            mAgent.mLogger.Debug("No hint nodes in range");
        }
        else
        {
            float bestPathScore = float.PositiveInfinity;
            foreach (Collider currCollider in hitNearest)
            {
                HintNode hint = currCollider.GetComponent<HintNode>();
                if (null == hint)
                {
                    mAgent.mLogger.Log(PL.Levels.Error, "Collider in HintMask layer has no HintNode component!", currCollider.gameObject);
                    continue;
                }

                NavMeshPath navPath;
                // Distance is measured along the nav path (square root of the squared path
                // distance), not in a straight line.
                float pathDist = NavUtil.GetPathDistSqr(mAgent.PathBehavior.NavAgent, hint.transform.position, out navPath);
                pathDist = Mathf.Sqrt(pathDist);
                float currPathScore = pathDist;
                string info = hint + " d=" + pathDist;
                // Scoring with fleeDistance 10: a hint 12 away scores 12, one 4 away scores (10 +
                // 6) * 2 = 32, and one under 1 away scores 1000, so hints past fleeDistance are
                // preferred.
                if (pathDist < fleeDistance)
                {
                    if (pathDist < 1)
                    {
                        currPathScore = 1000;
                        info = info + "WAYTooClose=" + currPathScore;
                    }
                    else
                    {

                        currPathScore = (fleeDistance + (fleeDistance - pathDist)) * 2;
                        info = info + "tooClose=" + currPathScore;
                    }
                }

                // If the path's first leg (corner 1 minus our position) points against awayDir,
                // toward the enemies, the score is multiplied by 4, so 12 becomes 48.
                if (navPath.corners.Length > 1)
                {
                    Vector3 delta = navPath.corners[1] - transform.position;
                    if (Vector3.Dot(delta, awayDir) < 0)
                    {
                        currPathScore *= 4;
                        info = info + " wrongWay=" + currPathScore;
                    }
                }

                if (currPathScore < bestPathScore)
                {
                    bestPathScore = currPathScore;
                    hintNode = hint;
                }

                mAgent.mLogger.Log(PL.Levels.Finer, info, hint.gameObject);
            }

            // When no hint is chosen, any earlier fleeToHint stays in place.
            if (null == hintNode)
            {
                mAgent.mLogger.Debug("Hints found, none in range.");
            }
            else
            {
                fleeToHint = hintNode;
            }
        }

    }

    /// <summary>
    /// Scans every HintNode in the scene for the smallest squared straight-line distance, returning
    /// null when there are none.
    /// </summary>
    private HintNode GetNearestHint()
    {
        UnityEngine.Object[] hintNodes = UnityEngine.Object.FindObjectsOfType(typeof(HintNode));

        float nearestDistSQR = float.MaxValue;
        HintNode nearestHint = null;
        foreach (UnityEngine.Object hintNodeCandidate in hintNodes)
        {
            HintNode hintNode = hintNodeCandidate as HintNode;
            float distSQr = Vector3.SqrMagnitude(hintNode.transform.position - transform.position);

            // prefer closer to me.
            if (distSQr < nearestDistSQR)
            {
                nearestDistSQR = distSQr;
                nearestHint = hintNode;
            }
        }

        return nearestHint;
    }

    /// <summary>
    /// True when the agent's enemy list holds at least one entry; no new sensing is done here.
    /// </summary>
    public bool ShouldFlee()
    {
        return null != mAgent.Enemies && mAgent.Enemies.Count > 0;
    }

    public void EndFlee()
    {
        isFleeing = false;
        mAgent.CombatBehavior.SetEnemy(null);
        mAgent.PathBehavior.EndPath();
        fleeToHint = null;
    }

    public BehaveResult Tick()
    {
        if (mAgent.SenseEnemies() == 0)
        {
            mAgent.mLogger.Debug("No sensed enemies, done fleeing.");
            EndFlee();
            return BehaveResult.Success;
        }

        // do move to hint node
        Vector3 awayDir = Vector3.zero;
        // Each enemy adds delta / |delta|^2, a unit vector scaled by 1 / distance. Enemies 2 and 4
        // units away contribute 0.5 and 0.25, so the nearer one dominates.
        foreach (BaseCharacter enemy in mAgent.Enemies)
        {
            Vector3 delta = transform.position - enemy.transform.position;
            float invMag2 = 1.0f / delta.sqrMagnitude;
            awayDir += delta * invMag2;
        }

        beginFlee(awayDir);

        NavBehavior behavior = GetComponent<NavBehavior>();
        behavior.SetFollowPrecision(behavior.defaultFollowPrecision);
        behavior.SetMoveType(NavBehavior.MoveType.Run);

        if (null == fleeToHint)
        {
            // Without a hint, the target is a point 3 units along the normalised away direction,
            // recomputed every tick.
            behavior.MoveToPosition(transform.position + awayDir.normalized * 3.0f);
        }
        else
        {
            behavior.MoveToPosition(fleeToHint.transform.position);
        }

        // If nav system isn't ready, assume we didn't actually get a flee command...
        if (behavior.IsReady())
        {
            // If navigation is not ready after MoveToPosition, the flee ends as Success instead.
            return BehaveResult.Running;
        }
        else
        {
            mAgent.mLogger.Debug("Nav no longer ready, done fleeing.");
            EndFlee();
            return BehaveResult.Success;
        }
    }
}
