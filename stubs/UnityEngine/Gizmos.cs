// Stand-in for the Unity engine (UnityEngine.Gizmos): headless, written for this project. Gizmos are editor
// drawings; there is no editor here, so they draw nothing.
namespace UnityEngine
{
    public static class Gizmos
    {
        public static void DrawLine(Vector3 from, Vector3 to) { }
        public static void DrawRay(Ray r) { }
        public static void DrawWireSphere(Vector3 center, float radius) { }
    }
}
