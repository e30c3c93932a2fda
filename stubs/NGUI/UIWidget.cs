// Stand-in for the NGUI UI kit (UIWidget, UILabel, UISprite): headless, written for this project.
using UnityEngine;

/// A rectangle of width x height, centred on its transform, with a colour. Nothing is drawn.
public class UIWidget : MonoBehaviour
{
    [SerializeField] Color mColor = Color.white;
    [SerializeField] int mWidth = 100;
    [SerializeField] int mHeight = 100;
    Transform mTrans;

    public Color color
    {
        get { return mColor; }
        set { mColor = value; }
    }

    public int width
    {
        get { return mWidth; }
        set { mWidth = value; }
    }

    public int height
    {
        get { return mHeight; }
        set { mHeight = value; }
    }

    public Transform cachedTransform
    {
        get
        {
            if (mTrans == null) mTrans = transform;
            return mTrans;
        }
    }

    protected void Start() { OnStart(); }

    protected virtual void OnStart() { }

    protected virtual void OnEnable() { }

    /// Marks the geometry for a rebuild; headless there is none to rebuild.
    public virtual void Invalidate(bool includeChildren) { }

    /// The four corners (bottom-left, top-left, top-right, bottom-right) in world space.
    internal Vector3[] WorldCorners()
    {
        float x = mWidth * 0.5f, y = mHeight * 0.5f;
        Transform t = cachedTransform;
        return new Vector3[]
        {
            t.TransformPoint(new Vector3(-x, -y, 0f)),
            t.TransformPoint(new Vector3(-x, y, 0f)),
            t.TransformPoint(new Vector3(x, y, 0f)),
            t.TransformPoint(new Vector3(x, -y, 0f)),
        };
    }
}

public class UILabel : UIWidget
{
    [SerializeField] string mText = "";

    public string text
    {
        get { return mText; }
        set { mText = value ?? ""; }
    }
}

public class UISprite : UIWidget
{
    [SerializeField] string mSpriteName;

    public string spriteName
    {
        get { return mSpriteName; }
        set { mSpriteName = value; }
    }
}
