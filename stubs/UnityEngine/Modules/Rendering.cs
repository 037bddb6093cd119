// Stand-in for Unity's rendering types (Renderer, MeshRenderer, MeshFilter, Mesh, Material, Shader,
// Texture, Texture2D, RenderTexture, TextMesh, GUILayer, FlareLayer): draws nothing; keeps the state
// the game reads back. Texture2D holds a real pixel array.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum TextureWrapMode { Repeat = 0, Clamp = 1 }

    public class Renderer : Component
    {
        public bool enabled = true;
        public int sortingOrder;

        Material m_SharedMaterial;
        [System.NonSerialized] bool m_OwnMaterial;
        int m_SortingLayerID;

        // Sorting layers by name; "Default" is 0, other names get ids in the order they are first used.
        static readonly List<string> s_SortingLayers = new List<string> { "Default" };

        public int sortingLayerID
        {
            get { return m_SortingLayerID; }
            set { m_SortingLayerID = value; }
        }

        public string sortingLayerName
        {
            get { return m_SortingLayerID >= 0 && m_SortingLayerID < s_SortingLayers.Count ? s_SortingLayers[m_SortingLayerID] : "Default"; }
            set
            {
                string name = string.IsNullOrEmpty(value) ? "Default" : value;
                int id = s_SortingLayers.IndexOf(name);
                // An unknown name adds a new layer here. In Unity, sorting layers are fixed in the
                // project settings.
                if (id < 0) { id = s_SortingLayers.Count; s_SortingLayers.Add(name); }
                m_SortingLayerID = id;
            }
        }

        public Material sharedMaterial
        {
            get { return m_SharedMaterial; }
            set { m_SharedMaterial = value; m_OwnMaterial = false; }
        }

        // The renderer's own copy of its material, made on first use (a default one if it has none).
        public Material material
        {
            get
            {
                if (!m_OwnMaterial || m_SharedMaterial == null)
                {
                    // The copy keeps the source's name. Unity adds " (Instance)" to a material it
                    // copies this way.
                    m_SharedMaterial = m_SharedMaterial != null ? new Material(m_SharedMaterial) : new Material((Shader)null) { name = "Default-Material" };
                    m_OwnMaterial = true;
                }
                return m_SharedMaterial;
            }
            set { m_SharedMaterial = value; m_OwnMaterial = true; }
        }
    }

    public class MeshRenderer : Renderer
    {
    }

    public class MeshFilter : Component
    {
        public Mesh sharedMesh;
    }

    public class Mesh : Object
    {
        Vector3[] m_Vertices = new Vector3[0];
        Vector2[] m_Uv = new Vector2[0];

        public Bounds bounds;

        public Vector2[] uv
        {
            get { return (Vector2[])m_Uv.Clone(); }
            set { m_Uv = value != null ? (Vector2[])value.Clone() : new Vector2[0]; }
        }

        public void RecalculateBounds()
        {
            if (m_Vertices.Length == 0) { bounds = new Bounds(Vector3.zero, Vector3.zero); return; }
            Vector3 min = m_Vertices[0], max = m_Vertices[0];
            foreach (Vector3 v in m_Vertices) { min = Vector3.Min(min, v); max = Vector3.Max(max, v); }
            bounds = new Bounds((min + max) * 0.5f, max - min);
        }
    }

    public class Shader : Object
    {
        /// <summary>
        /// Always true here. Unity reports whether the shader can run on the current graphics
        /// hardware.
        /// </summary>
        public bool isSupported { get { return true; } }

        static readonly Dictionary<string, Shader> s_Shaders = new Dictionary<string, Shader>();

        public static Shader Find(string name)
        {
            Shader s;
            // Any name gives a shader here, made and cached on first use. Unity returns null for a
            // name it does not know.
            if (!s_Shaders.TryGetValue(name, out s) || s == null)
                s_Shaders[name] = s = new Shader { name = name };
            return s;
        }
    }

    public class Material : Object
    {
        public Shader shader;

        readonly Dictionary<string, object> m_Props = new Dictionary<string, object>();

        Material() { }

        public Material(Shader shader) { this.shader = shader; }

        public Material(Material source)
        {
            shader = source.shader;
            name = source.name;
            foreach (var kv in source.m_Props) m_Props[kv.Key] = kv.Value;
        }

        T Get<T>(string prop, T fallback)
        {
            object v;
            return m_Props.TryGetValue(prop, out v) && v is T ? (T)v : fallback;
        }

        public Color color { get { return GetColor("_Color"); } set { SetColor("_Color", value); } }
        public Texture mainTexture { get { return GetTexture("_MainTex"); } set { SetTexture("_MainTex", value); } }

        public void SetColor(string prop, Color value) { m_Props[prop] = value; }
        public Color GetColor(string prop) { return Get(prop, Color.white); }
        public void SetVector(string prop, Vector4 value) { m_Props[prop] = value; }
        public Vector4 GetVector(string prop) { return Get(prop, Vector4.zero); }
        public void SetTexture(string prop, Texture value) { m_Props[prop] = value; }
        public Texture GetTexture(string prop) { return Get<Texture>(prop, null); }
    }

    public class Texture : Object
    {
        protected int m_Width;
        protected int m_Height;

        public TextureWrapMode wrapMode;

        public int width { get { return m_Width; } }
        public int height { get { return m_Height; } }
    }

    public class Texture2D : Texture
    {
        Color[] m_Pixels;

        // A blank placeholder (art that has no file): 32x32 opaque white.
        Texture2D() : this(32, 32) { }

        public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, true) { }

        // A new texture is opaque white.
        public Texture2D(int width, int height, TextureFormat format, bool mipmap)
        {
            // Format and mipmap are ignored here. Unity keeps them and reports them through format
            // and mipmapCount.
            Resize(width, height);
        }

        public bool Resize(int width, int height)
        {
            m_Width = Mathf.Max(1, width);
            m_Height = Mathf.Max(1, height);
            m_Pixels = new Color[m_Width * m_Height];
            for (int i = 0; i < m_Pixels.Length; i++) m_Pixels[i] = Color.white;
            return true;
        }

        static Texture2D s_White;

        public static Texture2D whiteTexture
        {
            get { return s_White != null ? s_White : (s_White = new Texture2D(4, 4) { name = "UnityWhite" }); }
        }

        // Coordinates out of range wrap (Repeat) or clamp, by wrapMode.
        int Index(int x, int y)
        {
            if (wrapMode == TextureWrapMode.Clamp)
            {
                x = Mathf.Clamp(x, 0, m_Width - 1);
                y = Mathf.Clamp(y, 0, m_Height - 1);
            }
            else
            {
                x = ((x % m_Width) + m_Width) % m_Width;
                y = ((y % m_Height) + m_Height) % m_Height;
            }
            return y * m_Width + x;
        }

        public Color GetPixel(int x, int y) { return m_Pixels[Index(x, y)]; }

        public void SetPixel(int x, int y, Color color) { m_Pixels[Index(x, y)] = color; }

        public Color[] GetPixels() { return (Color[])m_Pixels.Clone(); }

        public void SetPixels(Color[] colors)
        {
            if (colors == null || colors.Length != m_Pixels.Length)
            {
                Debug.LogError("SetPixels: array size does not match the texture");
                return;
            }
            System.Array.Copy(colors, m_Pixels, colors.Length);
        }

        public void Apply() { }

        // Reads the size from a PNG or JPEG header; the pixels stay white (no decoding).
        public bool LoadImage(byte[] data)
        {
            int w, h;
            if (!ImageSize(data, out w, out h)) { Resize(8, 8); return false; }
            Resize(w, h);
            return true;
        }

        static bool ImageSize(byte[] d, out int w, out int h)
        {
            w = h = 0;
            if (d == null || d.Length < 24) return false;
            if (d[0] == 0x89 && d[1] == 'P' && d[2] == 'N' && d[3] == 'G')
            {
                w = (d[16] << 24) | (d[17] << 16) | (d[18] << 8) | d[19];
                h = (d[20] << 24) | (d[21] << 16) | (d[22] << 8) | d[23];
                return w > 0 && h > 0;
            }
            if (d[0] == 0xFF && d[1] == 0xD8)
            {
                int i = 2;
                while (i + 9 < d.Length)
                {
                    if (d[i] != 0xFF) { i++; continue; }
                    byte marker = d[i + 1];
                    int len = (d[i + 2] << 8) | d[i + 3];
                    if (marker >= 0xC0 && marker <= 0xCF && marker != 0xC4 && marker != 0xC8 && marker != 0xCC)
                    {
                        h = (d[i + 5] << 8) | d[i + 6];
                        w = (d[i + 7] << 8) | d[i + 8];
                        return w > 0 && h > 0;
                    }
                    i += 2 + len;
                }
            }
            return false;
        }
    }

    public class RenderTexture : Texture
    {
    }

    public class TextMesh : Component
    {
        public string text = "";
    }

    // Old per-camera layers; nothing to draw.
    public class GUILayer : Behaviour
    {
    }

    public class FlareLayer : Behaviour
    {
    }
}
