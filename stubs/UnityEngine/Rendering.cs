// Stand-in for the Unity engine: rendering data (Renderer, Material, Shader, Texture, Mesh, LineRenderer, TextMesh, GUIText/GUITexture, Light, Font) - state only, nothing is drawn
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum TextAnchor
    {
        UpperLeft = 0,
        UpperCenter = 1,
        UpperRight = 2,
        MiddleLeft = 3,
        MiddleCenter = 4,
        MiddleRight = 5,
        LowerLeft = 6,
        LowerCenter = 7,
        LowerRight = 8
    }

    public enum TextAlignment
    {
        Left = 0,
        Center = 1,
        Right = 2
    }

    public enum FontStyle
    {
        Normal = 0,
        Bold = 1,
        Italic = 2,
        BoldAndItalic = 3
    }

    public enum TextureFormat
    {
        Alpha8 = 1,
        ARGB4444 = 2,
        RGB24 = 3,
        RGBA32 = 4,
        ARGB32 = 5,
        RGB565 = 7,
        DXT1 = 10,
        DXT5 = 12,
        PVRTC_RGB2 = 30,
        PVRTC_RGBA2 = 31,
        PVRTC_RGB4 = 32,
        PVRTC_RGBA4 = 33,
        ETC_RGB4 = 34
    }

    public enum FilterMode
    {
        Point = 0,
        Bilinear = 1,
        Trilinear = 2
    }

    public enum TextureWrapMode
    {
        Repeat = 0,
        Clamp = 1
    }

    public enum LightType
    {
        Spot = 0,
        Directional = 1,
        Point = 2,
        Area = 3
    }

    public class Shader : Object
    {
        private static readonly Dictionary<string, Shader> s_shaders = new Dictionary<string, Shader>();

        public Shader() { }
        public Shader(string name) { m_name = name ?? ""; }

        /// <summary>The shader of that name (one object per name).</summary>
        public static Shader Find(string name)
        {
            if (name == null) return null;
            Shader s;
            if (!s_shaders.TryGetValue(name, out s) || IsNull(s))
            {
                s = new Shader(name);
                s_shaders[name] = s;
            }
            return s;
        }

        public bool isSupported { get { return true; } }
        public int renderQueue { get; set; } = 2000;
    }

    /// <summary>Properties by name; "_Color" and "_MainTex" are always there.</summary>
    public class Material : Object
    {
        private Shader m_shader;
        private Dictionary<string, object> m_props = new Dictionary<string, object>();

        public Material(Shader shader)
        {
            m_shader = shader;
            m_name = "";
            m_props["_Color"] = Color.white;
        }

        public Material(Material source)
        {
            if (IsNull(source))
            {
                m_props["_Color"] = Color.white;
                return;
            }
            m_name = source.m_name;
            m_shader = source.m_shader;
            m_props = new Dictionary<string, object>(source.m_props);
            renderQueue = source.renderQueue;
        }

        public Material(string contents)
        {
            m_shader = Shader.Find("Diffuse");
            m_props["_Color"] = Color.white;
        }

        internal override Object CloneAsset()
        {
            Material m = (Material)base.CloneAsset();
            m.m_props = new Dictionary<string, object>(m_props);
            return m;
        }

        public Shader shader
        {
            get { return m_shader; }
            set { m_shader = value; }
        }

        public int renderQueue { get; set; } = -1;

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

        public Vector2 mainTextureOffset
        {
            get { return GetTextureOffset("_MainTex"); }
            set { SetTextureOffset("_MainTex", value); }
        }

        public Vector2 mainTextureScale
        {
            get { return GetTextureScale("_MainTex"); }
            set { SetTextureScale("_MainTex", value); }
        }

        public bool HasProperty(string propertyName)
        {
            return propertyName == "_Color" || propertyName == "_MainTex" || m_props.ContainsKey(propertyName);
        }

        private T Get<T>(string name, T fallback)
        {
            object v;
            return m_props.TryGetValue(name, out v) && v is T ? (T)v : fallback;
        }

        public float GetFloat(string propertyName) { return Get(propertyName, 0f); }
        public void SetFloat(string propertyName, float value) { m_props[propertyName] = value; }
        public int GetInt(string propertyName) { return (int)GetFloat(propertyName); }
        public void SetInt(string propertyName, int value) { SetFloat(propertyName, value); }
        public Color GetColor(string propertyName) { return Get(propertyName, propertyName == "_Color" ? Color.white : Color.clear); }
        public void SetColor(string propertyName, Color color) { m_props[propertyName] = color; }
        public Vector4 GetVector(string propertyName) { return Get(propertyName, Vector4.zero); }
        public void SetVector(string propertyName, Vector4 vector) { m_props[propertyName] = vector; }
        public Texture GetTexture(string propertyName) { return Get<Texture>(propertyName, null); }
        public void SetTexture(string propertyName, Texture texture) { m_props[propertyName] = texture; }
        public Vector2 GetTextureOffset(string propertyName) { return Get(propertyName + "_ST_Offset", Vector2.zero); }
        public void SetTextureOffset(string propertyName, Vector2 offset) { m_props[propertyName + "_ST_Offset"] = offset; }
        public Vector2 GetTextureScale(string propertyName) { return Get(propertyName + "_ST_Scale", Vector2.one); }
        public void SetTextureScale(string propertyName, Vector2 scale) { m_props[propertyName + "_ST_Scale"] = scale; }

        public void CopyPropertiesFromMaterial(Material mat)
        {
            if (!IsNull(mat)) m_props = new Dictionary<string, object>(mat.m_props);
        }
    }

    public class Texture : Object
    {
        private int m_width;
        private int m_height;

        public virtual int width { get { return m_width; } set { m_width = value; } }
        public virtual int height { get { return m_height; } set { m_height = value; } }
        public FilterMode filterMode { get; set; } = FilterMode.Bilinear;
        public TextureWrapMode wrapMode { get; set; }
        public int anisoLevel { get; set; } = 1;
        public float mipMapBias { get; set; }
    }

    public class Texture2D : Texture
    {
        public Texture2D(int width, int height)
        {
            this.width = width;
            this.height = height;
            format = TextureFormat.ARGB32;
        }

        public Texture2D(int width, int height, TextureFormat format, bool mipmap) : this(width, height)
        {
            this.format = format;
        }

        public TextureFormat format { get; private set; }
        public int mipmapCount { get { return 1; } }

        /// <summary>Takes the size from a PNG, GIF or JPEG header; anything else gives an 8x8 texture and false.</summary>
        public bool LoadImage(byte[] data)
        {
            int w, h;
            if (ImageSize(data, out w, out h))
            {
                width = w;
                height = h;
                return true;
            }
            width = 8;
            height = 8;
            return false;
        }

        internal static bool ImageSize(byte[] d, out int w, out int h)
        {
            w = h = 0;
            if (d == null) return false;
            if (d.Length >= 24 && d[0] == 0x89 && d[1] == 'P' && d[2] == 'N' && d[3] == 'G')
            {
                w = (d[16] << 24) | (d[17] << 16) | (d[18] << 8) | d[19];
                h = (d[20] << 24) | (d[21] << 16) | (d[22] << 8) | d[23];
                return true;
            }
            if (d.Length >= 10 && d[0] == 'G' && d[1] == 'I' && d[2] == 'F')
            {
                w = d[6] | (d[7] << 8);
                h = d[8] | (d[9] << 8);
                return true;
            }
            if (d.Length >= 4 && d[0] == 0xFF && d[1] == 0xD8)
            {
                int i = 2;
                while (i + 9 < d.Length)
                {
                    if (d[i] != 0xFF)
                    {
                        i++;
                        continue;
                    }
                    byte marker = d[i + 1];
                    int len = (d[i + 2] << 8) | d[i + 3];
                    if (marker >= 0xC0 && marker <= 0xCF && marker != 0xC4 && marker != 0xC8 && marker != 0xCC)
                    {
                        h = (d[i + 5] << 8) | d[i + 6];
                        w = (d[i + 7] << 8) | d[i + 8];
                        return true;
                    }
                    i += 2 + len;
                }
            }
            return false;
        }

        public void Apply() { }
        public void Apply(bool updateMipmaps) { }
        public void Apply(bool updateMipmaps, bool makeNoLongerReadable) { }
        public bool Resize(int width, int height)
        {
            this.width = width;
            this.height = height;
            return true;
        }
        public void SetPixel(int x, int y, Color color) { }
        public Color GetPixel(int x, int y) { return Color.white; }
        public void SetPixels(Color[] colors) { }
        public Color[] GetPixels() { return new Color[width * height]; }
        public byte[] EncodeToPNG() { return new byte[0]; }
    }

    public class Font : Object
    {
        public Font() { }
        public Font(string name) { m_name = name ?? ""; }

        public Material material { get; set; }
    }

    public class Mesh : Object
    {
        public Mesh() { }

        public Vector3[] vertices { get; set; } = new Vector3[0];
        public int[] triangles { get; set; } = new int[0];
        public Vector2[] uv { get; set; } = new Vector2[0];
        public Vector3[] normals { get; set; } = new Vector3[0];
        public Color[] colors { get; set; } = new Color[0];
        public int vertexCount { get { return vertices == null ? 0 : vertices.Length; } }

        public Bounds bounds
        {
            get
            {
                if (vertices == null || vertices.Length == 0) return new Bounds(Vector3.zero, Vector3.one);
                Bounds b = new Bounds(vertices[0], Vector3.zero);
                foreach (Vector3 v in vertices) b.Encapsulate(v);
                return b;
            }
            set { }
        }

        public void Clear() { vertices = new Vector3[0]; triangles = new int[0]; }
        public void RecalculateBounds() { }
        public void RecalculateNormals() { }
    }

    public class MeshFilter : Component
    {
        public Mesh mesh;
        public Mesh sharedMesh
        {
            get { return mesh; }
            set { mesh = value; }
        }
    }

    public class Renderer : Component
    {
        public bool enabled = true;
        public bool castShadows = true;
        public bool receiveShadows = true;
        private Material[] m_sharedMaterials = new Material[0];
        [NonSerialized] internal bool m_instanced;

        /// <summary>The first material; reading it makes it this renderer's own copy, as Unity does.</summary>
        public Material material
        {
            get
            {
                if (m_sharedMaterials.Length == 0)
                {
                    Material m = new Material(Shader.Find("Diffuse"));
                    m.name = "Default-Diffuse (Instance)";
                    m_sharedMaterials = new Material[] { m };
                    m_instanced = true;
                }
                if (!m_instanced)
                {
                    InstanceMaterials();
                }
                return m_sharedMaterials[0];
            }
            set
            {
                SetFirst(value);
                m_instanced = true;
            }
        }

        public Material sharedMaterial
        {
            get { return m_sharedMaterials.Length == 0 ? null : m_sharedMaterials[0]; }
            set { SetFirst(value); }
        }

        public Material[] materials
        {
            get
            {
                if (!m_instanced) InstanceMaterials();
                return (Material[])m_sharedMaterials.Clone();
            }
            set
            {
                m_sharedMaterials = value == null ? new Material[0] : (Material[])value.Clone();
                m_instanced = true;
            }
        }

        public Material[] sharedMaterials
        {
            get { return (Material[])m_sharedMaterials.Clone(); }
            set { m_sharedMaterials = value == null ? new Material[0] : (Material[])value.Clone(); }
        }

        private void SetFirst(Material m)
        {
            if (m_sharedMaterials.Length == 0) m_sharedMaterials = new Material[1];
            else m_sharedMaterials = (Material[])m_sharedMaterials.Clone();
            m_sharedMaterials[0] = m;
        }

        private void InstanceMaterials()
        {
            Material[] copies = new Material[m_sharedMaterials.Length];
            for (int i = 0; i < copies.Length; i++)
            {
                Material src = m_sharedMaterials[i];
                if (IsNull(src))
                {
                    copies[i] = src;
                    continue;
                }
                copies[i] = new Material(src);
                copies[i].name = src.name + " (Instance)";
            }
            m_sharedMaterials = copies;
            m_instanced = true;
        }

        public bool isVisible { get { return enabled && m_gameObject.IsLive; } }

        public int sortingOrder { get; set; }
        public int lightmapIndex { get; set; } = -1;

        /// <summary>World box of the object's BoxCollider if it has one, else of a unit cube through its transform.</summary>
        public Bounds bounds
        {
            get
            {
                BoxCollider box = m_gameObject.GetComponent<BoxCollider>();
                if (!ReferenceEquals(box, null)) return box.bounds;
                return Collider.WorldBounds(transform, Vector3.zero, Vector3.one);
            }
        }

        internal override void AfterClone()
        {
            m_instanced = false;
        }
    }

    public class MeshRenderer : Renderer
    {
    }

    public class SkinnedMeshRenderer : Renderer
    {
        public Mesh sharedMesh;
    }

    public class LineRenderer : Renderer
    {
        public bool useWorldSpace = true;
        private Vector3[] m_positions = new Vector3[2];
        public float startWidth = 1f;
        public float endWidth = 1f;
        public Color startColor = Color.white;
        public Color endColor = Color.white;

        public int positionCount
        {
            get { return m_positions.Length; }
            set { Array.Resize(ref m_positions, Math.Max(0, value)); }
        }

        public void SetVertexCount(int count) { positionCount = count; }

        public void SetPosition(int index, Vector3 position)
        {
            if (index < 0 || index >= m_positions.Length) throw new UnityException("LineRenderer.SetPosition index out of bounds!");
            m_positions[index] = position;
        }

        public Vector3 GetPosition(int index) { return m_positions[index]; }

        public void SetWidth(float start, float end)
        {
            startWidth = start;
            endWidth = end;
        }

        public void SetColors(Color start, Color end)
        {
            startColor = start;
            endColor = end;
        }

        internal override void AfterClone()
        {
            base.AfterClone();
            m_positions = (Vector3[])m_positions.Clone();
        }
    }

    public class TrailRenderer : Renderer
    {
        public float time = 5f;
        public float startWidth = 1f;
        public float endWidth = 1f;
        public bool autodestruct;
    }

    [RequireComponent(typeof(MeshRenderer))]
    public class TextMesh : Component
    {
        public string text = "";
        public Font font;
        public int fontSize;
        public FontStyle fontStyle;
        public float characterSize = 1f;
        public float lineSpacing = 1f;
        public float offsetZ;
        public float tabSize = 4f;
        public TextAnchor anchor = TextAnchor.UpperLeft;
        public TextAlignment alignment = TextAlignment.Left;
        public Color color = Color.white;
        public bool richText = true;
    }

    public class Light : Behaviour
    {
        public float intensity = 1f;
        public Color color = Color.white;
        public float range = 10f;
        public float spotAngle = 30f;
        public LightType type = LightType.Point;
        public int cullingMask = -1;
        public float shadowStrength = 1f;
    }

    public class GUIElement : Behaviour
    {
        /// <summary>True when the screen point is inside the element's screen rectangle.</summary>
        public bool HitTest(Vector3 screenPosition)
        {
            return m_enabled && m_gameObject.IsLive && GetScreenRect().Contains(screenPosition);
        }

        public bool HitTest(Vector3 screenPosition, Camera camera) { return HitTest(screenPosition); }

        public virtual Rect GetScreenRect() { return new Rect(0f, 0f, 0f, 0f); }
        public Rect GetScreenRect(Camera camera) { return GetScreenRect(); }
    }

    public class GUITexture : GUIElement
    {
        public Texture texture;
        public Color color = new Color(0.5f, 0.5f, 0.5f, 0.5f);
        public Rect pixelInset;
        public RectOffset border = new RectOffset();

        /// <summary>The pixel inset, in screen pixels, from the object's position in viewport coordinates.</summary>
        public override Rect GetScreenRect()
        {
            Vector3 p = transform.position;
            return new Rect(p.x * Screen.width + pixelInset.x, p.y * Screen.height + pixelInset.y, pixelInset.width, pixelInset.height);
        }
    }

    public class GUIText : GUIElement
    {
        public string text = "";
        public Font font;
        public int fontSize;
        public FontStyle fontStyle;
        public TextAnchor anchor = TextAnchor.UpperLeft;
        public TextAlignment alignment = TextAlignment.Left;
        public Vector2 pixelOffset;
        public float lineSpacing = 1f;
        public float tabSize = 4f;
        public bool richText = true;
        public Color color = Color.white;
        private Material m_material;

        public Material material
        {
            get
            {
                if (IsNull(m_material)) m_material = new Material(Shader.Find("GUI/Text Shader"));
                return m_material;
            }
            set { m_material = value; }
        }

        public override Rect GetScreenRect()
        {
            Vector3 p = transform.position;
            float w = (text ?? "").Length * 8f, h = 16f;
            return new Rect(p.x * Screen.width + pixelOffset.x, p.y * Screen.height + pixelOffset.y - h, w, h);
        }
    }

    public class GUILayer : Behaviour
    {
        public GUIElement HitTest(Vector3 screenPosition)
        {
            foreach (GUIElement e in Object.FindObjectsOfType<GUIElement>())
                if (e.HitTest(screenPosition)) return e;
            return null;
        }
    }

    public class Projector : Behaviour
    {
        public Material material;
    }

    public class LensFlare : Behaviour
    {
        public float brightness = 1f;
        public Color color = Color.white;
    }
}
