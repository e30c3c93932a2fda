using UnityEngine;

/// <summary>
/// Marks a flee hint: a spot that fleeing humans run to. It sits on a collider in one of
/// FleeActivity's hintMask layers, and FleeActivity scores the hints by their path distance.
/// </summary>
public class HintNode : MonoBehaviour
{
}
