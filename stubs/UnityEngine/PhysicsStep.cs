// Stand-in for the Unity engine: the player loop's physics step, filled in by Physics.cs.
namespace UnityEngine
{
    public static partial class Physics
    {
        static partial void Simulate();

        internal static void Step() { Simulate(); }

        internal static void Reset() { sContacts.Clear(); }
    }
}
