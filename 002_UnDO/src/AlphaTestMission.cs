using UnityEngine;

/// <summary>
/// Base of the missions made for the alpha test, such as Skirmish01. It adds nothing of its own; it
/// marks the mission script as an alpha test mission.
/// </summary>
public abstract class AlphaTestMission : MonoBehaviour
{
}
