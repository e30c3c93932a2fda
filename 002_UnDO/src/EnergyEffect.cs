/*
 * Draws numWaves wavy lines from this object toward a target, each built as a LineRenderer on its
 * own new GameObject. StartEffect creates the lines. Update moves each line to this object and
 * rebuilds its vertices every frame, following a straight path with a sine offset in y.
 * StopEffect, which also runs when this object is destroyed, removes them. Nothing is drawn while
 * the target or the lines are missing.
 */
using UnityEngine;

public class EnergyEffect : MonoBehaviour
{
    #region Public Interface

    public bool startOnCreate = false;
    public Transform target;
    public Material material;
    public float amplitudeOffset = 0;
    public float amplitude = 0.5f;
    public float frequency = 8.0f;
    /// <summary>
    /// Sets the vertex count of each line and the number of steps the distance is divided into.
    /// </summary>
    public int numSegments = 16;
    public Color startColor = Color.white;
    public Color endColor = Color.white;
    public float startWidth = 0.25f;
    public float endWidth = 0.25f;
    public int numWaves = 2;
    /// <summary>
    /// Adds to the phase of each successive line.
    /// </summary>
    public float waveShift = Mathf.PI;

    public bool IsActive { get; private set; }
    #endregion

    #region Private API

    /// <summary>
    /// Null whenever the effect is stopped. StartEffect and StopEffect both test this to avoid
    /// running twice.
    /// </summary>
    private GameObject[] objs;

    void Awake()
    {
        IsActive = false;
    }

    void Start()
    {
        if (startOnCreate)
        {
            StartEffect();
        }
    }

    void Update()
    {
        if (target == null || objs == null)
        {
            return;
        }
        // Vertex j sits at dir*j, so the last vertex lies one step short of the target. With 16
        // segments over 16 units, the step is 1 and the last vertex is at 15.
        Vector3 dir = (target.position - transform.position) / numSegments;

        float alpha = Time.time * frequency;

        for (int i = 0; i < objs.Length; ++i)
        {
            // The lines use local space and are not parented, so they are moved here every frame
            // to follow this object.
            objs[i].transform.position = transform.position;

            LineRenderer line = objs[i].GetComponent<LineRenderer>();
            // The shift accumulates across lines. With waveShift π, the lines get extra phases of
            // 0, π and 3π.
            alpha += i * waveShift;

            for (int j = 0; j < numSegments; ++j)
            {
                Vector3 vec = dir * j;
                // The magnitude is read before y is changed, so the phase grows with distance
                // along the path rather than with the wave itself.
                vec.y += Mathf.Sin(alpha + (vec.magnitude)) * amplitude + amplitudeOffset;
                line.SetPosition(j, vec);
            }
        }
    }

    void OnDestroy()
    {
        Debug.Log("EnergyEffect: OnDestroy()");
        StopEffect();
    }
    #endregion

    #region Public Methods
    /// <summary>
    /// Colours, widths, material and vertex count are copied when the lines are created. Later
    /// field changes need a stop and a restart.
    /// </summary>
    public void StartEffect()
    {
        if (objs != null)
        {
            return;
        }

        // create a line renderer
        objs = new GameObject[numWaves];

        for (int i = 0; i < numWaves; ++i)
        {
            objs[i] = new GameObject();
            objs[i].AddComponent<LineRenderer>();

            LineRenderer line = objs[i].GetComponent<LineRenderer>();

            line.SetColors(startColor, endColor);
            line.material = material;
            line.SetWidth(startWidth, endWidth);
            line.SetVertexCount(numSegments);
            line.useWorldSpace = false;
        }

        IsActive = true;
    }

    public void StopEffect()
    {
        if (objs == null)
        {
            return;
        }
        Debug.Log("EnergyEffect: StopEffect()");
        // Destroys every line object and resets the array, so StartEffect can build fresh lines.
        for (int i = objs.Length - 1; i >= 0; --i )
        {
            Destroy(objs[i]);
        }
        objs = null;

        IsActive = false;
    }

    #endregion
}
