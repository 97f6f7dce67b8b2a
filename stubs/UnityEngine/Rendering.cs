// Stand-in for the Unity engine (UnityEngine): cameras, renderers, materials, shaders, textures, sprites, meshes; nothing is drawn, values are kept.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        static readonly List<Camera> all = new List<Camera>();
        public static Camera main
        {
            get
            {
                all.RemoveAll(c => c == null);
                Camera any = null;
                foreach (var c in all)
                {
                    if (!c.isActiveAndEnabled) continue;
                    if (c.CompareTag("MainCamera")) return c;
                    if (any == null) any = c;
                }
                return any;
            }
        }
        public Camera() { all.Add(this); }
        public float fieldOfView { get; set; } = 60f;
        public float orthographicSize { get; set; } = 5f;
        public bool orthographic { get; set; }
        public float nearClipPlane { get; set; } = 0.3f;
        public float farClipPlane { get; set; } = 1000f;
        public float depth { get; set; }
        public Rect rect { get; set; } = new Rect(0, 0, 1, 1);
        public RenderTexture targetTexture { get; set; }
        public Color backgroundColor { get; set; }
        public int cullingMask { get; set; } = -1;
        public int pixelWidth => (int)(Screen.width * rect.width);
        public int pixelHeight => (int)(Screen.height * rect.height);
        public float aspect { get => aspectSet ?? (float)pixelWidth / pixelHeight; set => aspectSet = value; }
        float? aspectSet;
        public Matrix4x4 projectionMatrix { get; set; }
        public Matrix4x4 worldToCameraMatrix { get; set; }
        public Shader replacementShader { get; private set; }
        public void SetReplacementShader(Shader shader, string replacementTag) => replacementShader = shader;
        public void ResetReplacementShader() => replacementShader = null;
        public void Render() { }

        // Camera-space offset for a viewport point at distance z (camera looks along its forward).
        Vector3 ViewportToLocal(Vector3 v)
        {
            float halfH = orthographic ? orthographicSize : v.z * Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);
            return new Vector3((v.x * 2f - 1f) * halfH * aspect, (v.y * 2f - 1f) * halfH, v.z);
        }
        Vector3 LocalToViewport(Vector3 l)
        {
            float halfH = orthographic ? orthographicSize : l.z * Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);
            if (halfH == 0f) return new Vector3(0.5f, 0.5f, l.z);
            return new Vector3(l.x / (halfH * aspect) * 0.5f + 0.5f, l.y / halfH * 0.5f + 0.5f, l.z);
        }
        Vector3 ToWorld(Vector3 local) => transform.position + transform.rotation * local;
        Vector3 ToLocal(Vector3 world) => Inverse(transform.rotation) * (world - transform.position);

        static Quaternion Inverse(Quaternion q) => new Quaternion(-q.x, -q.y, -q.z, q.w);

        public Vector3 ViewportToWorldPoint(Vector3 v) => ToWorld(ViewportToLocal(v));
        public Vector3 WorldToViewportPoint(Vector3 w) => LocalToViewport(ToLocal(w));
        public Vector3 ScreenToViewportPoint(Vector3 s) => new Vector3(s.x / pixelWidth, s.y / pixelHeight, s.z);
        public Vector3 ViewportToScreenPoint(Vector3 v) => new Vector3(v.x * pixelWidth, v.y * pixelHeight, v.z);
        public Vector3 ScreenToWorldPoint(Vector3 s) => ViewportToWorldPoint(ScreenToViewportPoint(s));
        public Vector3 WorldToScreenPoint(Vector3 w) => ViewportToScreenPoint(WorldToViewportPoint(w));
        public Ray ViewportPointToRay(Vector3 v)
        {
            var near = ViewportToWorldPoint(new Vector3(v.x, v.y, nearClipPlane));
            var far = ViewportToWorldPoint(new Vector3(v.x, v.y, farClipPlane));
            return new Ray(near, (far - near).normalized);
        }
        public Ray ScreenPointToRay(Vector3 s) => ViewportPointToRay(ScreenToViewportPoint(s));
    }

    public class Renderer : Component
    {
        Material[] mats = new Material[0];
        public bool enabled { get; set; } = true;
        public bool isVisible => false;
        public Bounds bounds { get; set; }
        public int sortingOrder { get; set; }
        public int sortingLayerID { get; set; }
        public string sortingLayerName { get; set; } = "Default";
        public Rendering.ShadowCastingMode shadowCastingMode { get; set; } = Rendering.ShadowCastingMode.On;
        public bool receiveShadows { get; set; } = true;
        public Material sharedMaterial { get => mats.Length > 0 ? mats[0] : null; set => mats = new[] { value }; }
        public Material[] sharedMaterials { get => (Material[])mats.Clone(); set => mats = value ?? new Material[0]; }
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
        public Material[] materials { get { var _ = material; return (Material[])mats.Clone(); } set { mats = value ?? new Material[0]; instanced = true; } }
        bool instanced;
    }
    public class MeshRenderer : Renderer { }
    public class SkinnedMeshRenderer : Renderer { public Mesh sharedMesh { get; set; } }
    public class TrailRenderer : Renderer { public float time { get; set; } = 5f; public float startWidth { get; set; } = 1f; public float endWidth { get; set; } = 1f; public bool emitting { get; set; } = true; public void Clear() { } }
    public class SpriteRenderer : Renderer
    {
        public Sprite sprite { get; set; }
        public Color color { get; set; } = Color.white;
        public bool flipX { get; set; }
        public bool flipY { get; set; }
    }

    public class Shader : Object
    {
        static readonly Dictionary<string, int> ids = new Dictionary<string, int>();
        static readonly Dictionary<int, object> globals = new Dictionary<int, object>();
        public static int PropertyToID(string name)
        {
            if (!ids.TryGetValue(name, out var id)) { id = ids.Count + 1; ids[name] = id; }
            return id;
        }
        public static Shader Find(string name) => new Shader { name = name };
        public static void SetGlobalFloat(string n, float v) => globals[PropertyToID(n)] = v;
        public static void SetGlobalFloat(int id, float v) => globals[id] = v;
        public static void SetGlobalTexture(string n, Texture v) => globals[PropertyToID(n)] = v;
        public static void SetGlobalTexture(int id, Texture v) => globals[id] = v;
        public static void SetGlobalColor(string n, Color v) => globals[PropertyToID(n)] = v;
        public static void SetGlobalColor(int id, Color v) => globals[id] = v;
        public static void SetGlobalMatrix(string n, Matrix4x4 v) => globals[PropertyToID(n)] = v;
        public static void SetGlobalMatrix(int id, Matrix4x4 v) => globals[id] = v;
        public static void SetGlobalVector(string n, Vector4 v) => globals[PropertyToID(n)] = v;
        public static void SetGlobalVector(int id, Vector4 v) => globals[id] = v;
    }

    public class Material : Object
    {
        readonly Dictionary<int, object> props = new Dictionary<int, object>();
        readonly HashSet<string> keywords = new HashSet<string>();
        public Material(Shader shader) { this.shader = shader; }
        public Material(Material source)
        {
            shader = source.shader; name = source.name; renderQueue = source.renderQueue;
            foreach (var kv in source.props) props[kv.Key] = kv.Value;
            keywords.UnionWith(source.keywords);
        }
        public Shader shader { get; set; }
        public int renderQueue { get; set; } = -1;
        public Color color { get => GetColor("_Color"); set => SetColor("_Color", value); }
        public Texture mainTexture { get => GetTexture("_MainTex"); set => SetTexture("_MainTex", value); }
        public Vector2 mainTextureOffset { get; set; }
        public void CopyPropertiesFromMaterial(Material mat)
        {
            props.Clear(); keywords.Clear();
            foreach (var kv in mat.props) props[kv.Key] = kv.Value;
            keywords.UnionWith(mat.keywords);
            mainTextureOffset = mat.mainTextureOffset;
        }
        T Get<T>(int id) => props.TryGetValue(id, out var v) && v is T t ? t : default;
        public bool HasProperty(string n) => props.ContainsKey(Shader.PropertyToID(n));
        public bool HasProperty(int id) => props.ContainsKey(id);
        public void SetColor(string n, Color v) => props[Shader.PropertyToID(n)] = v;
        public void SetColor(int id, Color v) => props[id] = v;
        public Color GetColor(string n) => Get<Color>(Shader.PropertyToID(n));
        public Color GetColor(int id) => Get<Color>(id);
        public void SetFloat(string n, float v) => props[Shader.PropertyToID(n)] = v;
        public void SetFloat(int id, float v) => props[id] = v;
        public float GetFloat(string n) => Get<float>(Shader.PropertyToID(n));
        public float GetFloat(int id) => Get<float>(id);
        public void SetInt(string n, int v) => props[Shader.PropertyToID(n)] = (float)v;
        public void SetInt(int id, int v) => props[id] = (float)v;
        public int GetInt(string n) => (int)GetFloat(n);
        public void SetVector(string n, Vector4 v) => props[Shader.PropertyToID(n)] = v;
        public void SetVector(int id, Vector4 v) => props[id] = v;
        public Vector4 GetVector(string n) => Get<Vector4>(Shader.PropertyToID(n));
        public Vector4 GetVector(int id) => Get<Vector4>(id);
        public void SetTexture(string n, Texture v) => props[Shader.PropertyToID(n)] = v;
        public void SetTexture(int id, Texture v) => props[id] = v;
        public Texture GetTexture(string n) => Get<Texture>(Shader.PropertyToID(n));
        public Texture GetTexture(int id) => Get<Texture>(id);
        public void SetMatrix(string n, Matrix4x4 v) => props[Shader.PropertyToID(n)] = v;
        public void SetMatrix(int id, Matrix4x4 v) => props[id] = v;
        public void EnableKeyword(string k) => keywords.Add(k);
        public void DisableKeyword(string k) => keywords.Remove(k);
        public bool IsKeywordEnabled(string k) => keywords.Contains(k);
    }

    public enum TextureFormat { Alpha8 = 1, ARGB4444 = 2, RGB24 = 3, RGBA32 = 4, ARGB32 = 5, RGB565 = 7, DXT5 = 12, RGBAFloat = 20, ATC_RGBA8 = 36, ETC2_RGBA8 = 47 }
    public enum RenderTextureFormat { ARGB32 = 0, Depth = 1, ARGBHalf = 2, Default = 7, R8 = 16 }
    public enum FilterMode { Point, Bilinear, Trilinear }
    public enum TextureWrapMode { Repeat, Clamp }

    public class Texture : Object
    {
        public virtual int width { get; set; }
        public virtual int height { get; set; }
        public FilterMode filterMode { get; set; } = FilterMode.Bilinear;
        public TextureWrapMode wrapMode { get; set; }
    }

    public class Texture2D : Texture
    {
        static Texture2D white;
        public static Texture2D whiteTexture => white ?? (white = new Texture2D(4, 4));
        byte[] data;
        Color[] pixels;
        public TextureFormat format { get; }
        public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, true) { }
        public Texture2D(int width, int height, TextureFormat format, bool mipChain)
        {
            this.width = width; this.height = height; this.format = format;
        }
        Color[] Pixels => pixels ?? (pixels = new Color[width * height]);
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
        public byte[] EncodeToPNG() => data ?? new byte[0];
        public byte[] EncodeToJPG() => data ?? new byte[0];
        public byte[] EncodeToJPG(int quality) => EncodeToJPG();
        public Color GetPixel(int x, int y) => Pixels[Mathf.Clamp(y, 0, height - 1) * width + Mathf.Clamp(x, 0, width - 1)];
        public void SetPixel(int x, int y, Color c) { if (x >= 0 && y >= 0 && x < width && y < height) Pixels[y * width + x] = c; }
        public Color[] GetPixels() => (Color[])Pixels.Clone();
        public void SetPixels(Color[] colors) { pixels = (Color[])colors.Clone(); }
        public void ReadPixels(Rect source, int destX, int destY) { }
        public void ReadPixels(Rect source, int destX, int destY, bool recalculateMipMaps) { }
        public void Apply() { }
        public void Apply(bool updateMipmaps) { }
    }

    public class RenderTexture : Texture
    {
        public static RenderTexture active { get; set; }
        public RenderTexture(int width, int height, int depth) { this.width = width; this.height = height; this.depth = depth; }
        public RenderTexture(int width, int height, int depth, RenderTextureFormat format) : this(width, height, depth) { this.format = format; }
        public int depth { get; set; }
        public RenderTextureFormat format { get; set; }
        public bool useMipMap { get; set; }
        public int antiAliasing { get; set; } = 1;
        public bool Create() => true;
        public void Release() { }
        public bool IsCreated() => true;
        public static RenderTexture GetTemporary(int width, int height, int depth) => new RenderTexture(width, height, depth);
        public static void ReleaseTemporary(RenderTexture t) { }
    }

    public class Sprite : Object
    {
        public Texture2D texture { get; private set; }
        public Rect rect { get; private set; }
        public Rect textureRect => rect;
        public Vector2 pivot { get; private set; }
        public float pixelsPerUnit { get; private set; } = 100f;
        public Bounds bounds => new Bounds(Vector3.zero, new Vector3(rect.width / pixelsPerUnit, rect.height / pixelsPerUnit, 0));
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) => Create(texture, rect, pivot, 100f);
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit)
            => new Sprite { texture = texture, rect = rect, pivot = new Vector2(pivot.x * rect.width, pivot.y * rect.height), pixelsPerUnit = pixelsPerUnit };
    }

    public class Mesh : Object
    {
        public Vector3[] vertices { get; set; } = new Vector3[0];
        public int[] triangles { get; set; } = new int[0];
        public Vector2[] uv { get; set; } = new Vector2[0];
        public Color[] colors { get; set; } = new Color[0];
        public Vector3[] normals { get; set; } = new Vector3[0];
        public Bounds bounds { get; set; }
        public int vertexCount => vertices.Length;
        public void Clear() { vertices = new Vector3[0]; triangles = new int[0]; uv = new Vector2[0]; colors = new Color[0]; normals = new Vector3[0]; }
        public void RecalculateBounds()
        {
            if (vertices.Length == 0) { bounds = default; return; }
            Vector3 min = vertices[0], max = vertices[0];
            foreach (var v in vertices)
            {
                min = new Vector3(Mathf.Min(min.x, v.x), Mathf.Min(min.y, v.y), Mathf.Min(min.z, v.z));
                max = new Vector3(Mathf.Max(max.x, v.x), Mathf.Max(max.y, v.y), Mathf.Max(max.z, v.z));
            }
            bounds = new Bounds((min + max) * 0.5f, max - min);
        }
        public void RecalculateNormals() { }
    }

    public class MeshFilter : Component
    {
        Mesh shared;
        public Mesh sharedMesh { get => shared; set => shared = value; }
        public Mesh mesh { get => shared ?? (shared = new Mesh()); set => shared = value; }
    }

    public static class Gizmos
    {
        public static Color color { get; set; } = Color.white;
        public static Matrix4x4 matrix { get; set; }
        public static void DrawWireCube(Vector3 center, Vector3 size) { }
        public static void DrawCube(Vector3 center, Vector3 size) { }
        public static void DrawLine(Vector3 from, Vector3 to) { }
        public static void DrawSphere(Vector3 center, float radius) { }
        public static void DrawWireSphere(Vector3 center, float radius) { }
        public static void DrawIcon(Vector3 center, string name) { }
        public static void DrawIcon(Vector3 center, string name, bool allowScaling) { }
    }

    public static class GUI
    {
        public static Color color { get; set; } = Color.white;
        public static void Box(Rect position, string text) { }
        public static void Label(Rect position, string text) { }
        public static bool Button(Rect position, string text) => false;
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
        public static void SetQualityLevel(int index) => level = index;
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
