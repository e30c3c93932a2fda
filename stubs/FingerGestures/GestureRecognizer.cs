// Stand-in for the FingerGestures gesture kit (the gesture recognizer components): headless, written for this project.
using System;
using UnityEngine;

public abstract class GestureRecognizer : MonoBehaviour
{
    public int RequiredFingerCount = 1;

    internal virtual string MessageName { get { return null; } }

    internal bool CanRaise(Gesture gesture)
    {
        if (mDestroyed || !gameObject.InScene || !isActiveAndEnabled) return false;
        if (gesture.Fingers.Count == 0) return FingerGestures.ShouldProcessTouch(0, gesture.Position);
        for (int i = 0; i < gesture.Fingers.Count; i++)
        {
            FingerGestures.Finger finger = gesture.Fingers[i];
            if (!FingerGestures.ShouldProcessTouch(finger.Index, finger.Position)) return false;
        }
        return true;
    }
}

public abstract class GestureRecognizerTS<T> : GestureRecognizer where T : Gesture
{
    public delegate void GestureEventHandler(T gesture);

    public event GestureEventHandler OnGesture;

    /// <summary>
    /// The host's side, not kit API: raises the gesture as if the kit had recognized it. Nothing happens
    /// when the recognizer is disabled or inactive, or when the global touch filter refuses a finger of
    /// the gesture (or its position, for a gesture without fingers). Returns whether it was raised.
    /// </summary>
    public bool Raise(T gesture)
    {
        if (!CanRaise(gesture)) return false;
        gesture.Recognizer = this;
        try
        {
            if (OnGesture != null) OnGesture(gesture);
            if (MessageName != null) gameObject.SendMessage(MessageName, gesture, SendMessageOptions.DontRequireReceiver);
        }
        catch (Exception e)
        {
            Debug.LogException(e);
        }
        return true;
    }
}

public class TapRecognizer : GestureRecognizerTS<TapGesture>
{
    public int RequiredTaps = 1;

    internal override string MessageName { get { return "OnTap"; } }
}

public class DragRecognizer : GestureRecognizerTS<DragGesture>
{
}

public class PinchRecognizer : GestureRecognizerTS<PinchGesture>
{
}

public class TwistRecognizer : GestureRecognizerTS<TwistGesture>
{
}

public class LongPressRecognizer : GestureRecognizerTS<LongPressGesture>
{
}
