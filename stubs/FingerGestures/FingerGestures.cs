// Stand-in for the FingerGestures gesture kit (FingerGestures, its fingers and the global touch filter): headless, written for this project.
using System.Collections.Generic;
using UnityEngine;

public static class FingerGestures
{
    public delegate bool GlobalTouchFilterDelegate(int fingerIndex, Vector2 position);

    /// <summary>Asked before a gesture is raised; answering false keeps that touch from any gesture.</summary>
    public static GlobalTouchFilterDelegate GlobalTouchFilter;

    internal static bool ShouldProcessTouch(int fingerIndex, Vector2 position)
    {
        return GlobalTouchFilter == null || GlobalTouchFilter(fingerIndex, position);
    }

    public class Finger
    {
        readonly int index;

        public Finger(int index, Vector2 position)
        {
            this.index = index;
            Position = position;
        }

        public int Index { get { return index; } }
        public Vector2 Position { get; set; }
    }

    public interface IFingerList
    {
        Finger this[int index] { get; }
        int Count { get; }
    }

    public class FingerList : IFingerList
    {
        readonly List<Finger> list;

        public FingerList(params Finger[] fingers) { list = new List<Finger>(fingers); }

        public Finger this[int index] { get { return list[index]; } }
        public int Count { get { return list.Count; } }
    }
}
