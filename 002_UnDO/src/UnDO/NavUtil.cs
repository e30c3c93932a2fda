/*
 * Helpers over a NavMeshAgent: whether it is still travelling, whether a path can be calculated,
 * stopping it, and squared path length for comparing destinations.
 */
using UnityEngine;

namespace UnDO {
    public static class NavUtil {
        public static bool HasPath(NavMeshAgent agent) {
            // Travelling while a path is pending or more than 0.1 beyond stopping distance
            // remains, e.g. stoppingDistance 1 with 1.05 remaining gives false.
            if (agent.hasPath && agent.remainingDistance > agent.stoppingDistance + 0.1f) {
                return true;
            }
            else if (agent.pathPending) {
                return true;
            }
            return false;
        }

        public static bool CanFindPath(NavMeshAgent agent, Vector3 destination) {
            NavMeshPath path = new NavMeshPath();
            // The path is discarded and its status unchecked, unlike GetPathDistSqr, which
            // requires PathComplete.
            return agent.CalculatePath(destination, path);
        }
        
        public static void EndPath(NavMeshAgent agent) {
            agent.Stop();
            agent.ResetPath();
            // The next destination uses stopping distance 0 unless the caller sets it again.
            agent.stoppingDistance = 0.0f;
        }

        /// <summary>
        /// The squared path length: segments 3 and 4 give (3 + 4)^2 = 49. Fewer than two corners
        /// gives 0.
        /// </summary>
        public static float GetPathLengthSqr(NavMeshPath path) {
            float dist = 0.0f;
            for (int i = 0; i < path.corners.Length - 1; ++i) {
                Vector3 diff = path.corners[i + 1] - path.corners[i];
                dist += diff.magnitude;
            }
            return dist * dist;
        }

        /// <summary>
        /// Incomplete or failed paths give PositiveInfinity, so they rank last when compared.
        /// </summary>
        public static float GetPathDistSqr(NavMeshAgent agent, Vector3 destination) {
            NavMeshPath path = new NavMeshPath();
            if (NavMesh.CalculatePath(agent.transform.position, destination, agent.walkableMask, path) && path.status == NavMeshPathStatus.PathComplete) {
                return GetPathLengthSqr(path);
            }
            return float.PositiveInfinity;
        }

        public static float GetPathDistSqr(NavMeshAgent agent, Vector3 destination, out NavMeshPath path) {
            // Created before the calculation, so callers receive the path even when Infinity is
            // returned.
            path = new NavMeshPath();
            if (NavMesh.CalculatePath(agent.transform.position, destination, agent.walkableMask, path) && path.status == NavMeshPathStatus.PathComplete) {
                return GetPathLengthSqr(path);
            }
            return float.PositiveInfinity;
        }
    }
}
