// Stand-in of the Unity engine: textures, sprites, materials, meshes, renderers and lights. Nothing is drawn; each
// keeps what it is given (a Renderer its materials, a Material its colours and values) and reports it back.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    /// <summary>
    /// Imitates Unity's rendering types for code that runs with no graphics device: textures keep a
    /// pixel array, materials keep a table keyed by Shader.PropertyToID, and a renderer copies its
    /// materials the first time material is read.
    /// </summary>
    public enum TextureFormat { RGB24 = 3, RGBA32 = 4, ARGB32 = 5 }
    public enum RenderTextureFormat { ARGBHalf = 2 }
    public enum RenderTextureReadWrite { sRGB = 2 }
    public enum TextureWrapMode { Clamp = 1 }

    public class Texture : Object
    {
        public virtual int width { get; set; }
        public virtual int height { get; set; }
        public TextureWrapMode wrapMode { get; set; }
    }

    /// <summary>Keeps its size and pixels; an image given to LoadImage is read for its size only (PNG, JPEG).</summary>
    public class Texture2D : Texture
    {
        Color[] pixels;

        /// <summary>A blank placeholder, as Resources makes one from a data file.</summary>
        Texture2D() : this(2, 2) { }
        public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, true) { }
        public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain)
        {
            Resize(width, height);
            format = textureFormat;
        }

        public TextureFormat format { get; private set; }

        public bool Resize(int width, int height)
        {
            this.width = Math.Max(width, 1);
            this.height = Math.Max(height, 1);
            pixels = new Color[this.width * this.height];
            return true;
        }

        public void SetPixel(int x, int y, Color color) { if (x >= 0 && y >= 0 && x < width && y < height) pixels[y * width + x] = color; }
        public void SetPixels32(Color32[] colors)
        {
            if (colors != null && colors.Length == pixels.Length)
                for (int i = 0; i < colors.Length; i++) pixels[i] = colors[i];
        }
        /// <summary>
        /// Apply does nothing here, whereas Unity uploads the changed pixels to the graphics card.
        /// </summary>
        public void Apply() { }

        /// <summary>Reads the image's size from a PNG or JPEG header; the pixels stay blank.</summary>
        public bool LoadImage(byte[] data) => LoadImage(data, false);

        public bool LoadImage(byte[] data, bool markNonReadable)
        {
            if (!ImageSize(data, out int w, out int h)) return false;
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
                    if (d[i] != 0xFF) return false;
                    byte marker = d[i + 1];
                    int length = (d[i + 2] << 8) | d[i + 3];
                    if (marker >= 0xC0 && marker <= 0xCF && marker != 0xC4 && marker != 0xC8 && marker != 0xCC)
                    {
                        h = (d[i + 5] << 8) | d[i + 6];
                        w = (d[i + 7] << 8) | d[i + 8];
                        return w > 0 && h > 0;
                    }
                    i += 2 + length;
                }
            }
            return false;
        }
    }

    public class RenderTexture : Texture
    {
        static readonly List<RenderTexture> temporary = new List<RenderTexture>();

        public RenderTexture(int width, int height, int depth) { this.width = width; this.height = height; this.depth = depth; }
        public RenderTexture(int width, int height, int depth, RenderTextureFormat format) : this(width, height, depth) { this.format = format; }
        public RenderTexture(int width, int height, int depth, RenderTextureFormat format, RenderTextureReadWrite readWrite) : this(width, height, depth, format) { }

        public int depth { get; set; }
        public RenderTextureFormat format { get; set; }
        public static RenderTexture active { get; set; }

        public static RenderTexture GetTemporary(int width, int height, int depthBuffer)
        {
            var t = new RenderTexture(width, height, depthBuffer);
            temporary.Add(t);
            return t;
        }

        public static void ReleaseTemporary(RenderTexture temp)
        {
            if (temporary.Remove(temp)) DestroyImmediate(temp);
        }
    }

    /// <summary>The cube texture: a blank placeholder.</summary>
    public class Cubemap : Texture { }

    /// <summary>A region of a texture; nothing is drawn.</summary>
    public class Sprite : Object
    {
        public Texture2D texture { get; private set; }
        public Rect rect { get; private set; }
        public Vector2 pivot { get; private set; }
        public float pixelsPerUnit { get; private set; } = 100f;

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit)
        {
            if (texture == null) throw new ArgumentNullException(nameof(texture));
            return new Sprite { texture = texture, rect = rect, pivot = new Vector2(pivot.x * rect.width, pivot.y * rect.height), pixelsPerUnit = pixelsPerUnit };
        }
    }

    /// <summary>Shaders are known by name only.</summary>
    public class Shader : Object
    {
        static readonly Dictionary<string, int> propertyIds = new Dictionary<string, int>();
        static readonly Dictionary<int, object> globals = new Dictionary<int, object>();

        internal static void ResetGlobals() => globals.Clear();

        /// <summary>
        /// Find gives a new shader for any name here, unlike Unity, which returns null for a shader
        /// it cannot find.
        /// </summary>
        public static Shader Find(string name) => new Shader { name = name };

        public static int PropertyToID(string name)
        {
            lock (propertyIds)
            {
                if (!propertyIds.TryGetValue(name, out int id)) propertyIds[name] = id = propertyIds.Count + 1;
                return id;
            }
        }

        public static void SetGlobalFloat(string name, float value) => globals[PropertyToID(name)] = value;
        public static void SetGlobalVector(string name, Vector4 value) => globals[PropertyToID(name)] = value;
    }

    /// <summary>Keeps the values set on it by property name.</summary>
    public class Material : Object
    {
        readonly Dictionary<int, object> properties = new Dictionary<int, object>();

        public Material(Shader shader) { this.shader = shader; }
        public Material(Material source)
        {
            shader = source.shader;
            foreach (var p in source.properties) properties[p.Key] = p.Value;
            name = source.name;
        }
        Material() { }

        public Shader shader { get; set; }

        T Get<T>(int id, T fallback) => properties.TryGetValue(id, out object v) && v is T t ? t : fallback;

        /// <summary>
        /// HasProperty reports only names already set on this material, unlike Unity, which asks
        /// whether the shader declares the property.
        /// </summary>
        public bool HasProperty(string name) => properties.ContainsKey(Shader.PropertyToID(name));
        public void SetFloat(string name, float value) => properties[Shader.PropertyToID(name)] = value;
        public void SetColor(string name, Color value) => properties[Shader.PropertyToID(name)] = value;
        public void SetColor(int nameID, Color value) => properties[nameID] = value;
        /// <summary>Nothing is drawn: the pass is reported as set.</summary>
        public bool SetPass(int pass) => true;
    }

    /// <summary>Keeps its vertices and triangles; nothing is drawn.</summary>
    public class Mesh : Object
    {
        Vector3[] verts = Array.Empty<Vector3>();

        public Vector3[] vertices { get => (Vector3[])verts.Clone(); set { verts = value ?? Array.Empty<Vector3>(); RecalculateBounds(); } }
        public int[] triangles { get; set; } = Array.Empty<int>();
        public Vector3[] normals { get; set; } = Array.Empty<Vector3>();
        public Vector4[] tangents { get; set; } = Array.Empty<Vector4>();
        public Vector2[] uv { get; set; } = Array.Empty<Vector2>();
        public Color[] colors { get; set; } = Array.Empty<Color>();
        public int vertexCount => verts.Length;
        public Bounds bounds { get; set; }

        public void Clear() { verts = Array.Empty<Vector3>(); triangles = Array.Empty<int>(); normals = Array.Empty<Vector3>(); tangents = Array.Empty<Vector4>(); uv = Array.Empty<Vector2>(); colors = Array.Empty<Color>(); }
        /// <summary>
        /// RecalculateNormals leaves the normals as they are, whereas Unity computes them from the
        /// triangles.
        /// </summary>
        public void RecalculateNormals() { }
        public void RecalculateBounds()
        {
            if (verts.Length == 0) { bounds = new Bounds(); return; }
            var b = new Bounds(verts[0], Vector3.zero);
            foreach (Vector3 v in verts) b.Encapsulate(v);
            bounds = b;
        }
    }

    public class MeshFilter : Component
    {
        public Mesh mesh { get; set; }
        /// <summary>
        /// mesh and sharedMesh are one field here, unlike Unity, where reading mesh gives the
        /// filter its own copy of the shared mesh.
        /// </summary>
        public Mesh sharedMesh { get => mesh; set => mesh = value; }
    }

    /// <summary>Keeps its materials; material gives an instance of the first shared material, as in Unity.</summary>
    public class Renderer : Component
    {
        [SerializeField] Material[] m_Materials = Array.Empty<Material>();
        bool instanced;
        bool enabledFlag = true;

        public bool enabled { get => enabledFlag; set => enabledFlag = value; }
        /// <summary>
        /// isVisible here depends only on enabled and the object being active, whereas in Unity it
        /// is true while some camera renders the renderer.
        /// </summary>
        public bool isVisible => enabledFlag && gameObject.activeInHierarchy;
        public Bounds localBounds { get; set; }

        public Material sharedMaterial
        {
            get => m_Materials.Length > 0 ? m_Materials[0] : null;
            set { if (m_Materials.Length == 0) m_Materials = new Material[1]; m_Materials[0] = value; }
        }

        public Material material
        {
            get { InstanceMaterials(); return sharedMaterial; }
            set => sharedMaterial = value;
        }

        void InstanceMaterials()
        {
            if (instanced) return;
            instanced = true;
            m_Materials = m_Materials.Select(m => m == null ? null : new Material(m) { name = m.name + " (Instance)" }).ToArray();
        }
    }

    public class MeshRenderer : Renderer { }

    public class SkinnedMeshRenderer : Renderer
    {
        public Transform rootBone { get; set; }
    }

    public class Light : Behaviour
    {
    }

    /// <summary>Nothing is drawn: these calls do nothing.</summary>
    public static class GL
    {
        public const int QUADS = 7;
        public const int LINES = 1;

        public static void Begin(int mode) { }
        public static void End() { }
        public static void Vertex3(float x, float y, float z) { }
        public static void Color(Color c) { }
        public static void Clear(bool clearDepth, bool clearColor, Color backgroundColor) { }
        public static void PushMatrix() { }
        public static void PopMatrix() { }
        public static void LoadOrtho() { }
        public static void LoadIdentity() { }
        public static void LoadProjectionMatrix(Matrix4x4 mat) { }
    }

    /// <summary>Nothing is drawn: these calls do nothing.</summary>
    public static class Graphics
    {
        public static void Blit(Texture source, RenderTexture dest, Material mat, int pass) { }
        public static void SetRenderTarget(RenderTexture rt) => RenderTexture.active = rt;
        public static void DrawTexture(Rect screenRect, Texture texture, Material mat) { }
    }

    /// <summary>No scene view: gizmo calls keep the colour and matrix, and draw nothing.</summary>
    public static class Gizmos
    {
        public static Color color { get; set; } = Color.white;
        public static Matrix4x4 matrix { get; set; } = Matrix4x4.identity;
        public static void DrawRay(Vector3 from, Vector3 direction) { }
        public static void DrawWireCube(Vector3 center, Vector3 size) { }
    }

    public static class QualitySettings
    {
        /// <summary>
        /// The level names are fixed here, whereas Unity takes them from the project's quality
        /// settings.
        /// </summary>
        static readonly string[] levels = { "Very Low", "Low", "Medium", "High", "Very High", "Ultra" };
        internal const int DefaultLevel = 3;
        static int level = DefaultLevel;

        public static string[] names => (string[])levels.Clone();
        public static int GetQualityLevel() => level;
        public static void SetQualityLevel(int index) => SetQualityLevel(index, true);
        public static void SetQualityLevel(int index, bool applyExpensiveChanges) => level = Mathf.Clamp(index, 0, levels.Length - 1);
    }

    /// <summary>A fixed description of the host.</summary>
    public static class SystemInfo
    {
        public static int systemMemorySize => 4096;
    }
}
