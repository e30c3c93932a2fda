using System;
using UnityEngine;

/// <summary>
/// Holds a character's level-of-detail models, best first, and shows the one that suits the
/// distance to the main camera. Only the current model is active. Bones and attach points belong
/// to the current model, so LodChanged listeners find them again after each switch.
/// </summary>
public class SimpleLOD : MonoBehaviour
{
    /// <summary>
    /// Set by the 'TAKE A LOD OFF' cheat: every character keeps its best model.
    /// </summary>
    public static bool BestOnly = false;

    /// <summary>
    /// The models, each a child with its own skeleton and Animation, from best to worst.
    /// </summary>
    public GameObject[] lodModels;

    /// <summary>
    /// lodDistances[i] is the camera distance up to which lodModels[i] is shown. Past the last
    /// distance the worst model is shown. For example, distances 15 and 30 with three models show
    /// the second model at 20 and the third at 40.
    /// </summary>
    public float[] lodDistances;

    public event Action<SimpleLOD> LodChanged;

    private int mCurrentLOD = 0;
    private bool mEnableLOD = true;
    private bool mSwitchingEnabled = true;
    private PL.Prolog mLogger;

    /// <summary>
    /// False hides every model, as when the ragdoll is shown instead. The current model is kept and
    /// shown again when set back to true.
    /// </summary>
    public bool EnableLOD
    {
        get { return mEnableLOD; }
        set
        {
            mEnableLOD = value;
            ShowCurrentOnly();
        }
    }

    void Awake()
    {
        mLogger = PL.Prolog.AttachLogger(gameObject);
        ShowCurrentOnly();
    }

    void Update()
    {
        if (!mEnableLOD || !mSwitchingEnabled)
        {
            return;
        }

        int lod = BestOnly ? 0 : PickLODForCamera();
        if (lod != mCurrentLOD)
        {
            SwitchTo(lod);
        }
    }

    /// <summary>
    /// Valid from the moment the object exists, before this component's Awake, because other
    /// components read it in their own Awake.
    /// </summary>
    public GameObject GetCurrentLODModel()
    {
        if (lodModels == null || lodModels.Length == 0)
        {
            return null;
        }
        return lodModels[mCurrentLOD];
    }

    /// <summary>
    /// Searches the whole hierarchy of the current model, the model itself included. Returns null
    /// when no transform has that name.
    /// </summary>
    public Transform FindTransformOnCurrentLODModel(string boneName)
    {
        GameObject model = GetCurrentLODModel();
        if (model == null)
        {
            return null;
        }
        return FindInHierarchy(model.transform, boneName);
    }

    /// <summary>
    /// While switched off the current model stays, whatever the distance. Switched back on, the
    /// next Update picks the model for the distance again.
    /// </summary>
    public void EnableLODSwitching(bool enable)
    {
        mSwitchingEnabled = enable;
    }

    private int PickLODForCamera()
    {
        Camera cam = Camera.main;
        if (cam == null)
        {
            return mCurrentLOD;
        }

        float distance = Vector3.Distance(cam.transform.position, transform.position);
        int last = lodModels.Length - 1;
        for (int i = 0; i < last && i < lodDistances.Length; i++)
        {
            if (distance <= lodDistances[i])
            {
                return i;
            }
        }
        return last;
    }

    private void SwitchTo(int lod)
    {
        GameObject oldModel = GetCurrentLODModel();
        mCurrentLOD = lod;
        GameObject newModel = GetCurrentLODModel();

        mLogger.Finer("SimpleLOD: switching " + oldModel.name + " to " + newModel.name);

        oldModel.SetActive(false);
        newModel.SetActive(true);

        if (LodChanged != null)
        {
            LodChanged(this);
        }
    }

    private void ShowCurrentOnly()
    {
        if (lodModels == null)
        {
            return;
        }
        for (int i = 0; i < lodModels.Length; i++)
        {
            lodModels[i].SetActive(mEnableLOD && i == mCurrentLOD);
        }
    }

    private static Transform FindInHierarchy(Transform t, string name)
    {
        if (t.name == name)
        {
            return t;
        }
        for (int i = 0; i < t.childCount; i++)
        {
            Transform found = FindInHierarchy(t.GetChild(i), name);
            if (found != null)
            {
                return found;
            }
        }
        return null;
    }
}
