/*
 * Arranges a group of Commandables into a formation and sends each agent to its own slot around a
 * shared destination. SetNavGroup stores each agent's offset from the group centroid, sorts them
 * nearest first, then rewrites the offsets so slots don't overlap; SetDestination must come after
 * it, since it walks the stored nodes.
 */
using UnityEngine;
using System.Collections.Generic;

public class NavGroup : IComparer<NavNode> {
    
    private List<NavNode> mNodes;
    private Vector3 mDestination;
    
    public void DrawGizmos() {
        if (mNodes == null) {
            return;
        }
        Gizmos.DrawWireSphere(mDestination, 0.5f);
        foreach (NavNode node in mNodes) {
            Gizmos.DrawLine(mDestination + node.transform, mDestination);
        }
    }
    
    public void SetNavGroup(List<Commandable> navGroup) {
        
        // Find the group center
        Vector3 groupCenter = Vector3.zero;
        foreach (Commandable c in navGroup) {
            groupCenter += c.transform.position;
        }
        // An empty list divides by zero here, leaving a NaN centre and no nodes.
        groupCenter /= navGroup.Count;
        
        // Initialize nodes
        mNodes = new List<NavNode>();
        foreach (Commandable c in navGroup) {
            NavNode node = new NavNode();
            node.transform = c.transform.position - groupCenter;
            node.radius = c.NavAgent.radius;
            node.agent = c;
            mNodes.Add(node);
        }
        
        // Sort by distance from center
        mNodes.Sort(this);
        
        // Formation constraints (similar to sphere-sphere collision detection constraint)
        for (int i = 0; i < mNodes.Count; i++) {
            // transformVal starts at zero, so the nearest node, and any node overlapping no
            // earlier slot, ends at the centre. E.g. radii 0.5 and 0.5 against a first slot at
            // zero: d = 0 < r = 0.5, so the node moves sqrt(0.5) + 0.5 ≈ 1.21 along its original
            // direction.
            float distVal = 0.0f;
            Vector3 transformVal = Vector3.zero;
            NavNode x = mNodes[i];
            Vector3 xNormalized = x.transform.normalized;
            for (int j = 0; j < i; j++) {
                Vector3 t = transformVal - mNodes[j].transform;
                float d = t.sqrMagnitude;
                float r = (mNodes[j].radius * mNodes[j].radius) + (x.radius * x.radius);
                // Compares squared distance with the sum of squared radii; earlier nodes already
                // hold their final slots, since NavNode is a class updated in place.
                if (d < r) {
                    distVal = mNodes[j].transform.magnitude + Mathf.Sqrt(d + r) + x.radius;
                    transformVal = xNormalized * distVal;
                }
            }
            x.transform = transformVal;
        }
    }
    
    public void SetDestination(Vector3 position) {
        mDestination = position;
        foreach (NavNode node in mNodes) {
            node.agent.GoToPosition(position + node.transform);
        }
    }
    
    /// <summary>
    /// Orders by squared offset length; List.Sort is unstable, so equal lengths may come out in any
    /// order.
    /// </summary>
    public int Compare(NavNode x, NavNode y) {
        float x2 = x.transform.sqrMagnitude;
        float y2 = y.transform.sqrMagnitude;
        if (x2 < y2) {
            return -1;
        }
        if (x2 > y2) {
            return 1;
        }
        return 0;
    }
}

public class NavNode {
    public Vector3 transform;
    public float radius;
    public Commandable agent;
}
