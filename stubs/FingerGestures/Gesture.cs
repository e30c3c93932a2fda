// Stand-in for the FingerGestures gesture kit (Gesture and its kinds): headless, written for this project.
using UnityEngine;

public enum GestureRecognitionState
{
    Ready,
    Started,
    InProgress,
    Failed,
    Recognized,
    Ended = Recognized
}

public abstract class Gesture
{
    FingerGestures.FingerList fingers = new FingerGestures.FingerList();

    public GestureRecognitionState State { get; set; }
    public Vector2 StartPosition { get; set; }
    public Vector2 Position { get; set; }

    public FingerGestures.FingerList Fingers
    {
        get { return fingers; }
        set { fingers = value ?? new FingerGestures.FingerList(); }
    }

    /// <summary>The recognizer that raised this gesture (set when it is raised).</summary>
    public GestureRecognizer Recognizer { get; internal set; }
}

public class TapGesture : Gesture
{
}

public class DragGesture : Gesture
{
    public Vector2 DeltaMove { get; set; }
    public Vector2 TotalMove { get { return Position - StartPosition; } }
}

public class PinchGesture : Gesture
{
    public float Delta { get; set; }
}

public class TwistGesture : Gesture
{
    public float DeltaRotation { get; set; }
    public float TotalRotation { get; set; }
}

public class LongPressGesture : Gesture
{
}
