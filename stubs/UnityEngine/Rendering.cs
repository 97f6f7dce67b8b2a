// Stand-in for the Unity engine (UnityEngine, UnityEngine.Rendering): cameras, renderers, materials, shaders, textures, sprites, meshes, gizmos, IMGUI, quality level, frustum tests; nothing is drawn, values are kept.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        static readonly List<Camera> all = new List<Camera>();
        public Camera() { all.Add(this); }
        public float fieldOfView { get; set; } = 60f;
        public float nearClipPlane { get; set; } = 0.3f;
        public float farClipPlane { get; set; } = 1000f;
        public float depth { get; set; }
        public Rect rect { get; set; } = new Rect(0, 0, 1, 1);
        public RenderTexture targetTexture { get; set; }
        public int cullingMask { get; set; } = -1;
        float PixelWidth => Screen.width * rect.width;
        float PixelHeight => Screen.height * rect.height;
        float? aspectSet;
        public float aspect { get => aspectSet ?? PixelWidth / PixelHeight; set => aspectSet = value; }
        /// <summary>
        /// Both matrices just hold what was last set (a default matrix until then); Unity instead
        /// derives projectionMatrix from the field of view, clip planes and aspect, and
        /// worldToCameraMatrix from the transform.
        /// </summary>
        public Matrix4x4 projectionMatrix { get; set; }
        public Matrix4x4 worldToCameraMatrix { get; set; }
        public void SetReplacementShader(Shader shader, string replacementTag) { }
        /// <summary>
        /// Draws nothing and leaves targetTexture untouched, while Unity renders the camera into
        /// its target immediately; the replacement shader above is likewise ignored.
        /// </summary>
        public void Render() { }

        // Perspective maths from the camera's transform, field of view and the screen size.
        float HalfHeight(float z) => z * Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);
        static Quaternion Inverse(Quaternion q) => new Quaternion(-q.x, -q.y, -q.z, q.w);
        internal Vector3 ViewportToWorldPoint(Vector3 v)
        {
            float h = HalfHeight(v.z);
            var local = new Vector3((v.x * 2f - 1f) * h * aspect, (v.y * 2f - 1f) * h, v.z);
            return transform.position + transform.rotation * local;
        }
        public Vector3 WorldToViewportPoint(Vector3 w)
        {
            var l = Inverse(transform.rotation) * (w - transform.position);
            float h = HalfHeight(l.z);
            if (h == 0f) return new Vector3(0.5f, 0.5f, l.z);
            return new Vector3(l.x / (h * aspect) * 0.5f + 0.5f, l.y / h * 0.5f + 0.5f, l.z);
        }
        public Vector3 ScreenToWorldPoint(Vector3 s) => ViewportToWorldPoint(new Vector3(s.x / PixelWidth, s.y / PixelHeight, s.z));
        public Vector3 WorldToScreenPoint(Vector3 w)
        {
            var v = WorldToViewportPoint(w);
            return new Vector3(v.x * PixelWidth, v.y * PixelHeight, v.z);
        }
        public Ray ScreenPointToRay(Vector3 s)
        {
            var near = ScreenToWorldPoint(new Vector3(s.x, s.y, nearClipPlane));
            var far = ScreenToWorldPoint(new Vector3(s.x, s.y, farClipPlane));
            return new Ray(near, (far - near).normalized);
        }
    }

    public class Renderer : Component
    {
        Material[] mats = new Material[0];
        bool instanced;
        public bool enabled { get; set; } = true;
        public Bounds bounds { get; set; }
        public int sortingOrder { get; set; }
        public Material sharedMaterial { get => mats.Length > 0 ? mats[0] : null; set => mats = new[] { value }; }
        public Material[] sharedMaterials { get => (Material[])mats.Clone(); set => mats = value ?? new Material[0]; }
        // The first read of material gives this renderer its own copies of its materials.
        public Material material
        {
            get
            {
                if (mats.Length == 0) return null;
                if (!instanced) { instanced = true; for (int i = 0; i < mats.Length; i++) if (mats[i] != null) mats[i] = new Material(mats[i]); }
                return mats[0];
            }
            set { mats = new[] { value }; instanced = true; }
        }
    }
    public class MeshRenderer : Renderer { }
    public class SkinnedMeshRenderer : Renderer { }
    public class TrailRenderer : Renderer { public float time { get; set; } = 5f; public float startWidth { get; set; } = 1f; }
    public class SpriteRenderer : Renderer
    {
        public Sprite sprite { get; set; }
        public Color color { get; set; } = Color.white;
    }

    public class Shader : Object
    {
        static readonly Dictionary<string, object> globals = new Dictionary<string, object>();
        public static void SetGlobalFloat(string n, float v) => globals[n] = v;
        public static void SetGlobalTexture(string n, Texture v) => globals[n] = v;
        public static void SetGlobalColor(string n, Color v) => globals[n] = v;
        public static void SetGlobalMatrix(string n, Matrix4x4 v) => globals[n] = v;
        public static void SetGlobalVector(string n, Vector4 v) => globals[n] = v;
    }

    public class Material : Object
    {
        readonly Dictionary<string, object> props = new Dictionary<string, object>();
        public Material(Shader shader) { this.shader = shader; }
        public Material(Material source) { if (source == null) return; shader = source.shader; name = source.name; CopyPropertiesFromMaterial(source); }
        public Shader shader { get; set; }
        public Vector2 mainTextureOffset { get; set; }
        public void CopyPropertiesFromMaterial(Material mat)
        {
            props.Clear();
            foreach (var kv in mat.props) props[kv.Key] = kv.Value;
            mainTextureOffset = mat.mainTextureOffset;
        }
        T Get<T>(string n) => props.TryGetValue(n, out var v) && v is T t ? t : default;
        public void SetColor(string n, Color v) => props[n] = v;
        public Color GetColor(string n) => Get<Color>(n);
        public void SetFloat(string n, float v) => props[n] = v;
        public float GetFloat(string n) => Get<float>(n);
        public void SetTexture(string n, Texture v) => props[n] = v;
        public Texture GetTexture(string n) => Get<Texture>(n);
    }

    public enum TextureFormat { Alpha8 = 1, ARGB4444 = 2, RGB24 = 3, RGBA32 = 4, ARGB32 = 5, RGB565 = 7, DXT5 = 12, RGBAFloat = 20, ATC_RGBA8 = 36, ETC2_RGBA8 = 47 }

    public enum RenderTextureFormat { ARGB32 = 0, Depth = 1, ARGBHalf = 2, Default = 7, R8 = 16 }

    public class Texture : Object
    {
        public virtual int width { get; set; }
        public virtual int height { get; set; }
    }

    public class Texture2D : Texture
    {
        static Texture2D white;
        public static Texture2D whiteTexture => white ?? (white = new Texture2D(4, 4));
        byte[] data;
        Color[] pixels;
        public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, true) { }
        public Texture2D(int width, int height, TextureFormat format, bool mipChain) { this.width = width; this.height = height; }
        // The bytes are kept as given; the size is read from a PNG header when there is one.
        public bool LoadImage(byte[] bytes)
        {
            if (bytes == null || bytes.Length == 0) return false;
            data = bytes; pixels = null;
            if (bytes.Length >= 24 && bytes[0] == 0x89 && bytes[1] == 0x50 && bytes[2] == 0x4E && bytes[3] == 0x47)
            {
                width = bytes[16] << 24 | bytes[17] << 16 | bytes[18] << 8 | bytes[19];
                height = bytes[20] << 24 | bytes[21] << 16 | bytes[22] << 8 | bytes[23];
            }
            return true;
        }
        /// <summary>
        /// Gives back the bytes last passed to LoadImage unchanged (an empty array before any
        /// load), whereas Unity encodes the texture's current pixels as PNG, so a loaded JPG comes
        /// back here as the same JPG bytes.
        /// </summary>
        public byte[] EncodeToPNG() => data ?? new byte[0];
        /// <summary>
        /// Pixels are never decoded or written, so every read gives the zero colour (coordinates
        /// clamped into range), unlike Unity, which returns the texture's actual colour, white for
        /// whiteTexture.
        /// </summary>
        public Color GetPixel(int x, int y)
        {
            if (width <= 0 || height <= 0) return default;
            pixels = pixels ?? new Color[width * height];
            return pixels[Mathf.Clamp(y, 0, height - 1) * width + Mathf.Clamp(x, 0, width - 1)];
        }
        /// <summary>
        /// Copies nothing: Unity reads the rectangle from the active render target into this
        /// texture, so after this and Apply the texture here keeps its old contents.
        /// </summary>
        public void ReadPixels(Rect source, int destX, int destY) { }
        public void Apply() { }
    }

    public class RenderTexture : Texture
    {
        public static RenderTexture active { get; set; }
        public RenderTexture(int width, int height, int depth) { this.width = width; this.height = height; }
        /// <summary>
        /// The format argument, like depth, is dropped; Unity creates the texture with that format.
        /// </summary>
        public RenderTexture(int width, int height, int depth, RenderTextureFormat format) : this(width, height, depth) { }
        public bool Create() => true;
        public bool useMipMap { get; set; }
        public int antiAliasing { get; set; } = 1;
        public void Release() { }
    }

    public class Sprite : Object
    {
        public Texture2D texture { get; private set; }
        public Rect rect { get; private set; }
        public Vector2 pivot { get; private set; }
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot)
            => new Sprite { texture = texture, rect = rect, pivot = new Vector2(pivot.x * rect.width, pivot.y * rect.height) };
    }

    public class Mesh : Object
    {
        public Vector3[] vertices { get; set; } = new Vector3[0];
        public Vector2[] uv { get; set; } = new Vector2[0];
        public Color[] colors { get; set; } = new Color[0];
        public Vector3[] normals { get; set; } = new Vector3[0];
        public int[] triangles { get; set; } = new int[0];
        public Bounds bounds { get; set; }
        public void RecalculateBounds()
        {
            if (vertices.Length == 0) { bounds = default; return; }
            Vector3 min = vertices[0], max = vertices[0];
            foreach (var v in vertices) { min = Vector3.Min(min, v); max = Vector3.Max(max, v); }
            bounds = new Bounds((min + max) * 0.5f, max - min);
        }
    }

    public class MeshFilter : Component
    {
        public Mesh sharedMesh { get; set; }
        /// <summary>
        /// Returns the shared mesh itself, creating an empty one only when none is set; Unity's
        /// mesh getter instead gives this filter its own copy of the shared mesh on first access,
        /// so edits here also change every other user of that mesh.
        /// </summary>
        public Mesh mesh { get => sharedMesh ?? (sharedMesh = new Mesh()); set => sharedMesh = value; }
    }

    public static class Gizmos
    {
        public static Color color { get; set; } = Color.white;
        public static Matrix4x4 matrix { get; set; }
        public static void DrawWireCube(Vector3 center, Vector3 size) { }
        public static void DrawCube(Vector3 center, Vector3 size) { }
        public static void DrawLine(Vector3 from, Vector3 to) { }
        public static void DrawSphere(Vector3 center, float radius) { }
        public static void DrawIcon(Vector3 center, string name) { }
    }

    public static class GUI
    {
        public static Color color { get; set; } = Color.white;
        public static void Box(Rect position, string text) { }
    }

    public static class GUILayout
    {
        public static void BeginHorizontal() { }
        public static void EndHorizontal() { }
    }

    public static class QualitySettings
    {
        static int level;
        public static int GetQualityLevel() => level;
        public static void SetQualityLevel(int index, bool applyExpensiveChanges) => level = index;
    }

    public static class GeometryUtility
    {
        // Six planes, each facing into the frustum: left, right, bottom, top, near, far.
        public static Plane[] CalculateFrustumPlanes(Camera camera)
        {
            var p = camera.transform.position;
            var c = new Vector3[4];
            for (int i = 0; i < 4; i++) c[i] = camera.ViewportToWorldPoint(new Vector3(i % 2, i / 2, camera.farClipPlane));
            var fwd = camera.transform.rotation * Vector3.forward;
            var planes = new Plane[6];
            planes[0] = new Plane(p, c[2], c[0]);
            planes[1] = new Plane(p, c[1], c[3]);
            planes[2] = new Plane(p, c[0], c[1]);
            planes[3] = new Plane(p, c[3], c[2]);
            planes[4] = new Plane(fwd, p + fwd * camera.nearClipPlane);
            planes[5] = new Plane(fwd * -1f, p + fwd * camera.farClipPlane);
            return planes;
        }
        public static bool TestPlanesAABB(Plane[] planes, Bounds bounds)
        {
            foreach (var pl in planes)
            {
                var n = pl.normal;
                var far = new Vector3(n.x >= 0 ? bounds.max.x : bounds.min.x, n.y >= 0 ? bounds.max.y : bounds.min.y, n.z >= 0 ? bounds.max.z : bounds.min.z);
                if (Vector3.Dot(n, far) + pl.distance < 0) return false;
            }
            return true;
        }
    }
}

namespace UnityEngine.Rendering
{
    public enum ShadowCastingMode { Off, On, TwoSided, ShadowsOnly }
}
