/*
 * Wraps a NavMeshAgent so its walkable mask can be read and edited, with OR adding layers and AND
 * with the complement removing them; also carries a plain settable Failed flag.
 */
using UnityEngine;

public class PathBehavior {

    private NavMeshAgent mAgent;

    public PathBehavior(NavMeshAgent agent)
    {
        mAgent = agent;
    }

	public bool Failed {get;set;}

    public int WalkableMask {
        get {
            return mAgent.walkableMask;
        }
    }

    public void AddLayerToWalkableMaskForNavAgent(int layerMask)
    {
        mAgent.walkableMask |= layerMask;
    }

    public void SubtractLayerFromWalkableMaskForNavAgent(int layerMask)
    {
        mAgent.walkableMask &= ~layerMask;
    }
}
