// Stand-in for the Unity engine: rendering data (Renderer, Material, Shader, Texture, MeshFilter/MeshRenderer, LineRenderer, TextMesh, GUIText/GUITexture, Light, Font) - state only, nothing is drawn
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum TextAnchor
    {
        UpperCenter = 1,
        MiddleLeft = 3,
        MiddleCenter = 4,
        MiddleRight = 5
    }

    public class Shader : Object
    {
        private static readonly Dictionary<string, Shader> s_shaders = new Dictionary<string, Shader>();

        public Shader(string name) { m_name = name ?? ""; }

        /// <summary>The shader of that name (one object per name).</summary>
        public static Shader Find(string name)
        {
            if (name == null) return null;
            Shader s;
            // Every name gets a shader here, made on first request and cached, so this never
            // returns null for a non-null name; Unity returns null when it cannot find a shader of
            // that name.
            if (!s_shaders.TryGetValue(name, out s) || IsNull(s))
            {
                s = new Shader(name);
                s_shaders[name] = s;
            }
            return s;
        }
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

        public bool HasProperty(string propertyName)
        {
            // "_Color" and "_MainTex" count as present whatever the shader; in Unity the answer
            // depends on the properties the material's shader declares.
            return propertyName == "_Color" || propertyName == "_MainTex" || m_props.ContainsKey(propertyName);
        }

        private T Get<T>(string name, T fallback)
        {
            object v;
            return m_props.TryGetValue(name, out v) && v is T ? (T)v : fallback;
        }

        public float GetFloat(string propertyName) { return Get(propertyName, 0f); }
        public void SetFloat(string propertyName, float value) { m_props[propertyName] = value; }
        public Color GetColor(string propertyName) { return Get(propertyName, propertyName == "_Color" ? Color.white : Color.clear); }
        public void SetColor(string propertyName, Color color) { m_props[propertyName] = color; }
        public Texture GetTexture(string propertyName) { return Get<Texture>(propertyName, null); }
        public void SetTexture(string propertyName, Texture texture) { m_props[propertyName] = texture; }
    }

    public class Texture : Object
    {
        private int m_width;
        private int m_height;

        public virtual int width { get { return m_width; } set { m_width = value; } }
        public virtual int height { get { return m_height; } set { m_height = value; } }
    }

    public class Texture2D : Texture
    {
        public Texture2D(int width, int height)
        {
            this.width = width;
            this.height = height;
        }

        /// <summary>Takes the size from a PNG, GIF or JPEG header; anything else gives an 8x8 texture and false.</summary>
        public bool LoadImage(byte[] data)
        {
            int w, h;
            // Only the width and height are read from the header, and no pixels are decoded,
            // whereas Unity decodes the image into the texture; Unity also loads only PNG and JPEG
            // data, while a GIF header is accepted here.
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
    }

    public class Font : Object
    {
        public Font(string name) { m_name = name ?? ""; }
    }

    public class MeshFilter : Component
    {
    }

    public class Renderer : Component
    {
        public bool enabled = true;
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

        /// <summary>World box of the object's BoxCollider if it has one, else of a unit cube through its transform.</summary>
        public Bounds bounds
        {
            get
            {
                // Unity takes Renderer.bounds from the rendered geometry, not from a collider;
                // here a BoxCollider's box is used, or else a unit cube.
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

    public class LineRenderer : Renderer
    {
    }

    [RequireComponent(typeof(MeshRenderer))]
    public class TextMesh : Component
    {
        public string text = "";
    }

    public class Light : Behaviour
    {
        public float intensity = 1f;
    }

    public class GUIElement : Behaviour
    {
        /// <summary>True when the screen point is inside the element's screen rectangle.</summary>
        public bool HitTest(Vector3 screenPosition)
        {
            return m_enabled && m_gameObject.IsLive && GetScreenRect().Contains(screenPosition);
        }

        /// <summary>
        /// The camera argument is ignored, so this always gives the same result as the one-argument
        /// test, unlike Unity, where the given camera is used for the test.
        /// </summary>
        public bool HitTest(Vector3 screenPosition, Camera camera) { return HitTest(screenPosition); }

        public virtual Rect GetScreenRect() { return new Rect(0f, 0f, 0f, 0f); }
    }

    public class GUITexture : GUIElement
    {
        public Texture texture;
        public Color color = new Color(0.5f, 0.5f, 0.5f, 0.5f);
        public Rect pixelInset;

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
        public Vector2 pixelOffset;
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
            // The size is a fixed estimate of 8 pixels per character by 16 pixels high; Unity
            // measures the text with its font.
            float w = (text ?? "").Length * 8f, h = 16f;
            return new Rect(p.x * Screen.width + pixelOffset.x, p.y * Screen.height + pixelOffset.y - h, w, h);
        }
    }
}
