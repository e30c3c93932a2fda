// Stand-in for the Unity engine (Renderer, MeshRenderer, SkinnedMeshRenderer, LineRenderer, Material, Shader, Texture,
// Texture2D, Light): headless, written for this project. Nothing is drawn; these only hold their values.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Renderer : Component
    {
        [SerializeField] bool m_Enabled = true;
        [SerializeField] bool m_ReceiveShadows = true;
        [SerializeField] Material[] m_Materials = new Material[0];
        readonly List<Material> mInstances = new List<Material>();   // the copies that this renderer made and owns

        public bool enabled
        {
            get { return m_Enabled; }
            set { m_Enabled = value; }
        }

        public bool receiveShadows
        {
            get { return m_ReceiveShadows; }
            set { m_ReceiveShadows = value; }
        }

        public Material sharedMaterial
        {
            get { return m_Materials.Length > 0 ? m_Materials[0] : null; }
            set { SetFirst(value); }
        }

        public Material[] sharedMaterials
        {
            get { return (Material[])m_Materials.Clone(); }
            set { m_Materials = value == null ? new Material[0] : (Material[])value.Clone(); }
        }

        /// <summary>Like Unity, the first read copies a shared material into an instance that only this renderer uses.</summary>
        public Material material
        {
            get { return m_Materials.Length > 0 ? Instance(0) : null; }
            set { SetFirst(value); }
        }

        public Material[] materials
        {
            get
            {
                for (int i = 0; i < m_Materials.Length; i++) Instance(i);
                return (Material[])m_Materials.Clone();
            }
            set { sharedMaterials = value; }
        }

        void SetFirst(Material value)
        {
            if (m_Materials.Length == 0) m_Materials = new Material[1];
            m_Materials[0] = value;
        }

        Material Instance(int index)
        {
            Material m = m_Materials[index];
            if (m == null || mInstances.Exists(x => ReferenceEquals(x, m))) return m;
            Material copy = new Material(m);
            copy.name = m.name + " (Instance)";
            mInstances.Add(copy);
            m_Materials[index] = copy;
            return copy;
        }

        /// <summary>A unit box around the object, scaled like it.</summary>
        public Bounds bounds { get { return new Bounds(transform.position, transform.lossyScale); } }

        /// <summary>Enabled, active, and its centre inside the view of an enabled camera.</summary>
        public bool isVisible
        {
            get
            {
                // Unity tests the whole bounds, not just the centre, and also counts Scene view
                // cameras and shadow casting, so an object partly in view or only casting a shadow
                // can be visible there but not here.
                if (!m_Enabled || mDestroyed || !gameObject.InScene || !gameObject.activeInHierarchy) return false;
                foreach (Camera cam in Camera.allCameras)
                    if (cam.Sees(bounds.center)) return true;
                return false;
            }
        }
    }

    public class MeshRenderer : Renderer { }

    public class SkinnedMeshRenderer : Renderer { }

    public sealed class LineRenderer : Renderer
    {
        [SerializeField] Vector3[] m_Positions = new Vector3[2];
        [SerializeField] float m_StartWidth = 1f, m_EndWidth = 1f;
        [SerializeField] Color m_StartColor = Color.white, m_EndColor = Color.white;
        [SerializeField] bool m_UseWorldSpace = true;

        public bool useWorldSpace
        {
            get { return m_UseWorldSpace; }
            set { m_UseWorldSpace = value; }
        }

        public void SetVertexCount(int count)
        {
            Vector3[] positions = new Vector3[Mathf.Max(0, count)];
            System.Array.Copy(m_Positions, positions, Mathf.Min(m_Positions.Length, positions.Length));
            m_Positions = positions;
        }

        public void SetPosition(int index, Vector3 position)
        {
            if (index < 0 || index >= m_Positions.Length)
            {
                Debug.LogError("LineRenderer.SetPosition index out of bounds!");
                return;
            }
            m_Positions[index] = position;
        }

        public void SetWidth(float start, float end)
        {
            m_StartWidth = start;
            m_EndWidth = end;
        }

        public void SetColors(Color start, Color end)
        {
            m_StartColor = start;
            m_EndColor = end;
        }
        internal Vector3 Position(int index) { return m_Positions[index]; }
    }

    /// <summary>Shader.Find gives one Shader per name; there is no shader code.</summary>
    public sealed class Shader : Object
    {
        static readonly Dictionary<string, Shader> sShaders = new Dictionary<string, Shader>();

        Shader(string name) { this.name = name; }

        public static Shader Find(string name)
        {
            if (string.IsNullOrEmpty(name)) return null;
            Shader s;
            // Any non-empty name gets a shader here; Unity returns null for a name it cannot find
            // among its shaders.
            if (!sShaders.TryGetValue(name, out s) || s == null) sShaders[name] = s = new Shader(name);
            return s;
        }

        /// <summary>Transparent (3000) for the transparent and particle shaders, else Geometry (2000).</summary>
        public int renderQueue
        {
            get { return name.StartsWith("Transparent") || name.StartsWith("Particles/") || name.Contains("/Transparent") ? 3000 : 2000; }
        }
    }

    /// <summary>Properties by name; a color never set reads white, a float 0, a texture null.</summary>
    public class Material : Object
    {
        Shader mShader;
        int mRenderQueue = -1;
        Dictionary<string, Color> mColors = new Dictionary<string, Color>();
        Dictionary<string, float> mFloats = new Dictionary<string, float>();
        Dictionary<string, Texture> mTextures = new Dictionary<string, Texture>();
        Dictionary<string, Vector2> mOffsets = new Dictionary<string, Vector2>();
        int mTablesOf;   // the instance the tables belong to: a copy made by Instantiate takes its own before it changes them

        public Material(Shader shader)
        {
            mShader = shader;
            mTablesOf = GetInstanceID();
            mColors["_Color"] = Color.white;
        }

        public Material(Material source)
        {
            mTablesOf = GetInstanceID();
            if (source == null) return;
            name = source.name;
            mShader = source.mShader;
            mRenderQueue = source.mRenderQueue;
            mColors = new Dictionary<string, Color>(source.mColors);
            mFloats = new Dictionary<string, float>(source.mFloats);
            mTextures = new Dictionary<string, Texture>(source.mTextures);
            mOffsets = new Dictionary<string, Vector2>(source.mOffsets);
        }

        void Own()
        {
            if (mTablesOf == GetInstanceID()) return;
            mTablesOf = GetInstanceID();
            mColors = new Dictionary<string, Color>(mColors);
            mFloats = new Dictionary<string, float>(mFloats);
            mTextures = new Dictionary<string, Texture>(mTextures);
            mOffsets = new Dictionary<string, Vector2>(mOffsets);
        }

        public Shader shader
        {
            get { return mShader; }
            set { mShader = value; }
        }

        public int renderQueue
        {
            get { return mRenderQueue >= 0 ? mRenderQueue : (mShader != null ? mShader.renderQueue : 2000); }
            set { mRenderQueue = value; }
        }

        public Color color
        {
            get { return GetColor("_Color"); }
            set { SetColor("_Color", value); }
        }

        public Texture mainTexture
        {
            get { return GetTexture("_MainTex"); }
            set { SetTexture("_MainTex", value); }
        }

        public void SetColor(string propertyName, Color color) { Own(); mColors[propertyName] = color; }

        public Color GetColor(string propertyName)
        {
            Color c;
            return mColors.TryGetValue(propertyName, out c) ? c : Color.white;
        }

        public void SetFloat(string propertyName, float value) { Own(); mFloats[propertyName] = value; }

        public float GetFloat(string propertyName)
        {
            float f;
            return mFloats.TryGetValue(propertyName, out f) ? f : 0f;
        }

        public void SetTexture(string propertyName, Texture texture) { Own(); mTextures[propertyName] = texture; }

        public Texture GetTexture(string propertyName)
        {
            Texture t;
            return mTextures.TryGetValue(propertyName, out t) ? t : null;
        }

        public void SetTextureOffset(string propertyName, Vector2 offset) { Own(); mOffsets[propertyName] = offset; }

        public Vector2 GetTextureOffset(string propertyName)
        {
            Vector2 v;
            return mOffsets.TryGetValue(propertyName, out v) ? v : Vector2.zero;
        }
    }

    public class Texture : Object
    {
        internal int mWidth, mHeight;

        public virtual int width { get { return mWidth; } }
        public virtual int height { get { return mHeight; } }
    }

    public class Texture2D : Texture
    {
        public Texture2D(int width, int height)
        {
            mWidth = width;
            mHeight = height;
        }
    }

    public sealed class Light : Behaviour
    {
        [SerializeField] float m_Range = 10f;
        [SerializeField] Color m_Color = Color.white;
        public float range { get { return m_Range; } set { m_Range = value; } }
        public Color color { get { return m_Color; } set { m_Color = value; } }
    }
}
