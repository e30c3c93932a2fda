using UnityEngine;

// This script is used to create pre formed effects by simulating the particle system on start.
public class SimulateEffect : MonoBehaviour
{
    public float timeToSimulate = 1.0f;
    public bool withChildren = true;

    void Start()
    {
        // Advances the system timeToSimulate seconds so the effect starts already formed.
        particleSystem.Simulate(timeToSimulate, withChildren);
    }
}
