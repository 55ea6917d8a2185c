// Stand-in for the Unity engine (UnityEngine): cameras project for real; renderers, materials, shaders,
// textures, sprites and meshes keep their values only (nothing is drawn).
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum CameraClearFlags { Skybox = 1, Color = 2, SolidColor = 2, Depth = 3, Nothing = 4 }
    public enum DepthTextureMode { None = 0, Depth = 1, DepthNormals = 2, MotionVectors = 4 }

    public partial class Camera : Behaviour
    {
        public bool orthographic { get; set; }
        public float orthographicSize { get; set; } = 5f;
        public float fieldOfView { get; set; } = 60f;
        public float nearClipPlane { get; set; } = 0.3f;
        public float farClipPlane { get; set; } = 1000f;
        public float depth { get; set; }
        public int cullingMask { get; set; } = -1;
        public int eventMask { get; set; } = -1;
        public Color backgroundColor { get; set; } = new Color(0.19f, 0.3f, 0.47f, 0f);
        public CameraClearFlags clearFlags { get; set; } = CameraClearFlags.Skybox;
        public DepthTextureMode depthTextureMode { get; set; }
        public Rect rect { get; set; } = new Rect(0, 0, 1, 1);
        public RenderTexture targetTexture { get; set; }
        public bool useOcclusionCulling { get; set; } = true;
        public float aspect { get => aspectOverride ?? (pixelHeight > 0 ? (float)pixelWidth / pixelHeight : 1f); set => aspectOverride = value; }
        [NonSerialized] private float? aspectOverride;
        public Rect pixelRect => new Rect(rect.x * Screen.width, rect.y * Screen.height, rect.width * Screen.width, rect.height * Screen.height);
        public int pixelWidth => (int)pixelRect.width;
        public int pixelHeight => (int)pixelRect.height;
        public static Camera main => Object.FindObjectsOfType<Camera>().FirstOrDefault(c => c.CompareTag("MainCamera"));
        /// <summary>
        /// This is simply the main camera here. In Unity it is the camera that is rendering at that
        /// moment, and null outside rendering.
        /// </summary>
        public static Camera current => main;
        public static Camera[] allCameras => Object.FindObjectsOfType<Camera>();
        public static int allCamerasCount => allCameras.Length;
        public void ResetAspect() => aspectOverride = null;
        public void Render() { }

        private Matrix4x4 CameraToWorld => Matrix4x4.TRS(transform.position, transform.rotation, Vector3.one);
        public Matrix4x4 worldToCameraMatrix => Matrix4x4.Scale(new Vector3(1, 1, -1)) * CameraToWorld.inverse;
        public Matrix4x4 projectionMatrix => orthographic ? Matrix4x4.Ortho(-orthographicSize * aspect, orthographicSize * aspect, -orthographicSize, orthographicSize, nearClipPlane, farClipPlane) : Matrix4x4.Perspective(fieldOfView, aspect, nearClipPlane, farClipPlane);

        private float HalfHeightAt(float distance) => orthographic ? orthographicSize : Mathf.Tan(fieldOfView * Mathf.Deg2Rad / 2f) * distance;

        public Vector3 ViewportToWorldPoint(Vector3 v)
        {
            var h = HalfHeightAt(v.z);
            var local = new Vector3((v.x - 0.5f) * 2f * h * aspect, (v.y - 0.5f) * 2f * h, v.z);
            return CameraToWorld.MultiplyPoint3x4(local);
        }
        public Vector3 WorldToViewportPoint(Vector3 p)
        {
            var local = CameraToWorld.inverse.MultiplyPoint3x4(p);
            var h = HalfHeightAt(local.z);
            if (h == 0f) return new Vector3(0.5f, 0.5f, local.z);
            return new Vector3(local.x / (2f * h * aspect) + 0.5f, local.y / (2f * h) + 0.5f, local.z);
        }
        public Vector3 ScreenToViewportPoint(Vector3 p) { var r = pixelRect; return new Vector3((p.x - r.x) / r.width, (p.y - r.y) / r.height, p.z); }
        public Vector3 ViewportToScreenPoint(Vector3 v) { var r = pixelRect; return new Vector3(v.x * r.width + r.x, v.y * r.height + r.y, v.z); }
        public Vector3 ScreenToWorldPoint(Vector3 p) => ViewportToWorldPoint(ScreenToViewportPoint(p));
        public Vector3 WorldToScreenPoint(Vector3 p) => ViewportToScreenPoint(WorldToViewportPoint(p));
        public Ray ViewportPointToRay(Vector3 v)
        {
            var near = ViewportToWorldPoint(new Vector3(v.x, v.y, nearClipPlane));
            if (orthographic) return new Ray(near, transform.forward);
            return new Ray(near, near - transform.position);
        }
        public Ray ScreenPointToRay(Vector3 p) => ViewportPointToRay(ScreenToViewportPoint(p));
    }

    public partial class Shader : Object
    {
        private static readonly Dictionary<string, int> ids = new Dictionary<string, int>();
        /// <summary>
        /// A new shader with the given name comes back for any name here, whereas Unity gives null
        /// for a shader it cannot find.
        /// </summary>
        public static Shader Find(string name) => new Shader { name = name };
        public static int PropertyToID(string name) { if (!ids.TryGetValue(name, out var id)) ids[name] = id = ids.Count + 1; return id; }
        internal static string NameOf(int id) => ids.FirstOrDefault(p => p.Value == id).Key;
        public int renderQueue { get; set; } = 2000;
    }

    public partial class Material : Object
    {
        private Dictionary<string, object> props = new Dictionary<string, object>();
        private HashSet<string> keywords = new HashSet<string>();
        public Shader shader { get; set; }
        public int renderQueue { get; set; } = 2000;
        public Material(Shader shader) { this.shader = shader; name = shader?.name ?? ""; }
        public Material(Material source)
        {
            shader = source.shader; name = source.name; renderQueue = source.renderQueue;
            props = new Dictionary<string, object>(source.props); keywords = new HashSet<string>(source.keywords);
        }
        private T Get<T>(string n, T def) => props.TryGetValue(n, out var v) && v is T t ? t : def;
        public Color color { get => GetColor("_Color"); set => SetColor("_Color", value); }
        public Texture mainTexture { get => GetTexture("_MainTex"); set => SetTexture("_MainTex", value); }
        public Vector2 mainTextureOffset { get => GetTextureOffset("_MainTex"); set => SetTextureOffset("_MainTex", value); }
        public Vector2 mainTextureScale { get => GetTextureScale("_MainTex"); set => SetTextureScale("_MainTex", value); }
        /// <summary>
        /// This is always true here. Unity answers true only when the material's shader has the
        /// property.
        /// </summary>
        public bool HasProperty(string n) => true;
        public bool HasProperty(int id) => true;
        public void SetColor(string n, Color c) => props[n] = c;
        public void SetColor(int id, Color c) => SetColor(Shader.NameOf(id), c);
        public Color GetColor(string n) => Get(n, Color.white);
        public Color GetColor(int id) => GetColor(Shader.NameOf(id));
        public void SetFloat(string n, float f) => props[n] = f;
        public void SetFloat(int id, float f) => SetFloat(Shader.NameOf(id), f);
        public float GetFloat(string n) => Get(n, 0f);
        public float GetFloat(int id) => GetFloat(Shader.NameOf(id));
        public void SetInt(string n, int i) => props[n] = (float)i;
        public int GetInt(string n) => (int)GetFloat(n);
        public void SetVector(string n, Vector4 v) => props[n] = v;
        public Vector4 GetVector(string n) => Get(n, Vector4.zero);
        public void SetTexture(string n, Texture t) => props[n] = t;
        public void SetTexture(int id, Texture t) => SetTexture(Shader.NameOf(id), t);
        public Texture GetTexture(string n) => Get<Texture>(n, null);
        public void SetTextureOffset(string n, Vector2 v) => props[n + "_ST_offset"] = v;
        public Vector2 GetTextureOffset(string n) => Get(n + "_ST_offset", Vector2.zero);
        public void SetTextureScale(string n, Vector2 v) => props[n + "_ST_scale"] = v;
        public Vector2 GetTextureScale(string n) => Get(n + "_ST_scale", Vector2.one);
        public void EnableKeyword(string k) => keywords.Add(k);
        public void DisableKeyword(string k) => keywords.Remove(k);
        public bool IsKeywordEnabled(string k) => keywords.Contains(k);
        public void CopyPropertiesFromMaterial(Material m) { props = new Dictionary<string, object>(m.props); }
    }

    public enum FilterMode { Point = 0, Bilinear = 1, Trilinear = 2 }
    public enum TextureWrapMode { Repeat = 0, Clamp = 1, Mirror = 2 }
    public enum TextureFormat { Alpha8 = 1, RGB24 = 3, RGBA32 = 4, ARGB32 = 5, DXT1 = 10, DXT5 = 12 }

    public partial class Texture : Object
    {
        public virtual int width { get; set; }
        public virtual int height { get; set; }
        public FilterMode filterMode { get; set; } = FilterMode.Bilinear;
        public TextureWrapMode wrapMode { get; set; }
        public int anisoLevel { get; set; } = 1;
    }

    public partial class Texture2D : Texture
    {
        private Color[] pixels;
        public TextureFormat format { get; private set; } = TextureFormat.RGBA32;
        public Texture2D(int width, int height) { this.width = width; this.height = height; pixels = new Color[Math.Max(0, width * height)]; }
        public Texture2D(int width, int height, TextureFormat format, bool mipChain) : this(width, height) { this.format = format; }
        /// <summary>
        /// A new texture is made on each read here, whereas Unity hands back one shared built-in
        /// texture.
        /// </summary>
        public static Texture2D whiteTexture { get { var t = new Texture2D(4, 4); for (int i = 0; i < 16; i++) t.pixels[i] = Color.white; return t; } }
        public static Texture2D blackTexture { get { var t = new Texture2D(4, 4); for (int i = 0; i < 16; i++) t.pixels[i] = Color.black; return t; } }
        /// <summary>
        /// Coordinates that are out of range are always clamped here. Unity clamps or repeats them
        /// according to the texture's wrap mode.
        /// </summary>
        public Color GetPixel(int x, int y) => pixels.Length == 0 ? Color.clear : pixels[Mathf.Clamp(y, 0, height - 1) * width + Mathf.Clamp(x, 0, width - 1)];
        public void SetPixel(int x, int y, Color c) { if (x >= 0 && y >= 0 && x < width && y < height) pixels[y * width + x] = c; }
        public Color[] GetPixels() => (Color[])pixels.Clone();
        /// <summary>
        /// An array of any length is taken as the new pixel buffer here. Unity needs exactly width
        /// times height colors.
        /// </summary>
        public void SetPixels(Color[] colors) => pixels = (Color[])colors.Clone();
        public void Apply() { }
        public void Apply(bool updateMipmaps) { }
        public bool Resize(int w, int h) { width = w; height = h; pixels = new Color[w * h]; return true; }
        /// <summary>Reads the image size from PNG or JPEG data; pixels are not decoded.</summary>
        public bool LoadImage(byte[] data)
        {
            if (data == null || data.Length < 24) return false;
            if (data[0] == 0x89 && data[1] == 0x50)
            {
                Resize((data[16] << 24) | (data[17] << 16) | (data[18] << 8) | data[19], (data[20] << 24) | (data[21] << 16) | (data[22] << 8) | data[23]);
                encoded = data; return true;
            }
            if (data[0] == 0xFF && data[1] == 0xD8)
            {
                for (int i = 2; i + 8 < data.Length;)
                {
                    if (data[i] != 0xFF) { i++; continue; }
                    var marker = data[i + 1];
                    if (marker >= 0xC0 && marker <= 0xC3) { Resize((data[i + 7] << 8) | data[i + 8], (data[i + 5] << 8) | data[i + 6]); encoded = data; return true; }
                    i += 2 + ((data[i + 2] << 8) | data[i + 3]);
                }
            }
            return false;
        }
        [NonSerialized] private byte[] encoded;
        /// <summary>
        /// This gives back the bytes that LoadImage last accepted, even JPEG ones, or null if none
        /// were accepted; the pixels are not encoded. Unity encodes the current pixels as PNG.
        /// </summary>
        public byte[] EncodeToPNG() => encoded;
    }

    public partial class RenderTexture : Texture
    {
        public RenderTexture(int width, int height, int depth) { this.width = width; this.height = height; }
        public static RenderTexture active { get; set; }
        public void Release() { }
    }

    public enum SpriteMeshType { FullRect = 0, Tight = 1 }

    public partial class Sprite : Object
    {
        public Texture2D texture { get; private set; }
        public Rect rect { get; private set; }
        public Vector2 pivot { get; private set; }
        public float pixelsPerUnit { get; private set; } = 100f;
        /// <summary>
        /// The bounds are centred on zero whatever the pivot is here, whereas Unity offsets a
        /// sprite's bounds by its pivot.
        /// </summary>
        public Bounds bounds => new Bounds(Vector3.zero, new Vector3(rect.width / pixelsPerUnit, rect.height / pixelsPerUnit, 0f));
        public Rect textureRect => rect;
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) => Create(texture, rect, pivot, 100f);
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit) => new Sprite { texture = texture, rect = rect, pivot = pivot, pixelsPerUnit = pixelsPerUnit };
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit, uint extrude, SpriteMeshType meshType) => Create(texture, rect, pivot, pixelsPerUnit);
    }

    public partial class Mesh : Object
    {
        public Vector3[] vertices { get; set; } = new Vector3[0];
        public Vector3[] normals { get; set; } = new Vector3[0];
        public Vector2[] uv { get; set; } = new Vector2[0];
        public Vector2[] uv2 { get; set; } = new Vector2[0];
        public Color[] colors { get; set; } = new Color[0];
        public Color32[] colors32 { get; set; } = new Color32[0];
        public Vector4[] tangents { get; set; } = new Vector4[0];
        public int[] triangles { get; set; } = new int[0];
        public int vertexCount => vertices.Length;
        public int subMeshCount { get; set; } = 1;
        public Bounds bounds { get; set; }
        public void Clear() { vertices = new Vector3[0]; triangles = new int[0]; uv = new Vector2[0]; colors = new Color[0]; normals = new Vector3[0]; }
        public void RecalculateBounds()
        {
            if (vertices.Length == 0) { bounds = new Bounds(); return; }
            var b = new Bounds(vertices[0], Vector3.zero);
            foreach (var v in vertices) b.Encapsulate(v);
            bounds = b;
        }
        /// <summary>
        /// Every normal is set to forward here, whereas Unity computes the normals from the
        /// triangles.
        /// </summary>
        public void RecalculateNormals() => normals = vertices.Select(_ => Vector3.forward).ToArray();
        public void RecalculateTangents() { }
        public void MarkDynamic() { }
        public void SetVertices(List<Vector3> v) => vertices = v.ToArray();
        /// <summary>
        /// The submesh index is ignored here, so each set replaces the whole triangle list and
        /// GetTriangles gives all of them. In Unity each submesh keeps its own list.
        /// </summary>
        public void SetTriangles(int[] t, int submesh) => triangles = t;
        public void SetTriangles(List<int> t, int submesh) => triangles = t.ToArray();
        public void SetUVs(int channel, List<Vector2> uvs) { if (channel == 0) uv = uvs.ToArray(); else uv2 = uvs.ToArray(); }
        public void SetColors(List<Color> c) => colors = c.ToArray();
        public int[] GetTriangles(int submesh) => triangles;
    }

    public partial class MeshFilter : Component
    {
        public Mesh mesh { get => meshField ??= sharedMesh != null ? Object.Instantiate(sharedMesh) : new Mesh(); set => meshField = value; }
        private Mesh meshField;
        public Mesh sharedMesh { get => meshField ?? sharedMeshField; set => sharedMeshField = value; }
        private Mesh sharedMeshField;
    }

    namespace Rendering
    {
        public enum ShadowCastingMode { Off = 0, On = 1, TwoSided = 2, ShadowsOnly = 3 }
    }

    public partial class Renderer : Component
    {
        private bool enabledField = true;
        private Material[] sharedMaterialsField = new Material[0];
        [NonSerialized] private bool instanced;
        public bool enabled { get => enabledField; set => enabledField = value; }
        /// <summary>
        /// This depends only on the enabled flag and the active state here. In Unity it means a
        /// camera sees the renderer.
        /// </summary>
        public bool isVisible => enabledField && gameObject.activeInHierarchy;
        public int sortingOrder { get; set; }
        public string sortingLayerName { get; set; } = "Default";
        public int sortingLayerID { get; set; }
        public bool receiveShadows { get; set; } = true;
        public Rendering.ShadowCastingMode shadowCastingMode { get; set; } = Rendering.ShadowCastingMode.On;
        public virtual Bounds bounds => new Bounds(transform.position, transform.lossyScale);
        public Material sharedMaterial { get => sharedMaterialsField.Length > 0 ? sharedMaterialsField[0] : null; set => sharedMaterialsField = new[] { value }; }
        public Material[] sharedMaterials { get => (Material[])sharedMaterialsField.Clone(); set => sharedMaterialsField = (Material[])value.Clone(); }
        public Material material { get { Instance(); return sharedMaterial; } set { sharedMaterial = value; instanced = true; } }
        public Material[] materials { get { Instance(); return sharedMaterials; } set { sharedMaterials = value; instanced = true; } }
        private void Instance()
        {
            if (instanced) return;
            instanced = true;
            sharedMaterialsField = sharedMaterialsField.Select(m => m == null ? null : new Material(m) { name = m.name + " (Instance)" }).ToArray();
            if (sharedMaterialsField.Length == 0) sharedMaterialsField = new[] { new Material((Shader)null) { name = "Default-Material (Instance)" } };
        }
    }

    public partial class MeshRenderer : Renderer
    {
        public override Bounds bounds
        {
            get
            {
                var mf = GetComponent<MeshFilter>();
                if (mf == null || mf.sharedMesh == null || mf.sharedMesh.vertexCount == 0) return base.bounds;
                var m = transform.localToWorldMatrix; var lb = mf.sharedMesh.bounds;
                var b = new Bounds(m.MultiplyPoint3x4(lb.center), Vector3.zero);
                for (int i = 0; i < 8; i++) b.Encapsulate(m.MultiplyPoint3x4(lb.center + Vector3.Scale(lb.extents, new Vector3((i & 1) == 0 ? -1 : 1, (i & 2) == 0 ? -1 : 1, (i & 4) == 0 ? -1 : 1))));
                return b;
            }
        }
    }
    public partial class SkinnedMeshRenderer : Renderer { public Mesh sharedMesh { get; set; } }

    public partial class SpriteRenderer : Renderer
    {
        public Sprite sprite { get; set; }
        public Color color { get; set; } = Color.white;
        public bool flipX { get; set; }
        public bool flipY { get; set; }
        public Vector2 size { get; set; } = Vector2.one;
    }

    public partial class LineRenderer : Renderer
    {
        private Vector3[] points = new Vector3[0];
        public int positionCount { get => points.Length; set => Array.Resize(ref points, value); }
        public float startWidth { get; set; } = 1f;
        public float endWidth { get; set; } = 1f;
        public Color startColor { get; set; } = Color.white;
        public Color endColor { get; set; } = Color.white;
        public bool useWorldSpace { get; set; } = true;
        public void SetPosition(int index, Vector3 p) => points[index] = p;
        public Vector3 GetPosition(int index) => points[index];
        public void SetPositions(Vector3[] ps) => points = (Vector3[])ps.Clone();
        public void SetVertexCount(int count) => positionCount = count;
        public void SetWidth(float start, float end) { startWidth = start; endWidth = end; }
    }

    public partial class TrailRenderer : Renderer
    {
        public float time { get; set; } = 5f;
        public float startWidth { get; set; } = 1f;
        public float endWidth { get; set; } = 1f;
        public bool emitting { get; set; } = true;
        public void Clear() { }
    }

    public partial class Light : Behaviour
    {
        public Color color { get; set; } = Color.white;
        public float intensity { get; set; } = 1f;
        public float range { get; set; } = 10f;
    }

    /// <summary>The device's Java side is not rebuilt: a class keeps static fields that the host may set
    /// (SetStatic); the device reports a current Android version unless set otherwise.</summary>
    public partial class AndroidJavaObject : IDisposable
    {
        private readonly string className;
        internal static readonly Dictionary<string, Dictionary<string, object>> statics = new Dictionary<string, Dictionary<string, object>>();
        internal static void Reset() { statics.Clear(); statics["android.os.Build$VERSION"] = new Dictionary<string, object> { ["SDK_INT"] = 28 }; }
        static AndroidJavaObject() => Reset();
        public AndroidJavaObject(string className, params object[] args) { this.className = className; }
        public T GetStatic<T>(string fieldName) => statics.TryGetValue(className, out var f) && f.TryGetValue(fieldName, out var v) ? (T)v : default;
        public void SetStatic<T>(string fieldName, T value) { if (!statics.TryGetValue(className, out var f)) statics[className] = f = new Dictionary<string, object>(); f[fieldName] = value; }
        public T Call<T>(string methodName, params object[] args) => default;
        public void Call(string methodName, params object[] args) { }
        public T CallStatic<T>(string methodName, params object[] args) => default;
        public void CallStatic(string methodName, params object[] args) { }
        public void Dispose() { }
    }

    public partial class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className) { }
    }
}
