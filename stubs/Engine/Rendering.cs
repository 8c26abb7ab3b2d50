// Stand-in for Unity's rendering, audio, animation and 2D physics components. Nothing is drawn: the
// components keep their state, bounds follow the transform, and 2D hit tests use collider bounds.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    /// <summary>Art is a blank placeholder named after its resource path.</summary>
    public class Texture : Object
    {
        public int width { get; set; } = 100;
        public int height { get; set; } = 100;
        public FilterMode filterMode { get; set; }
        public TextureWrapMode wrapMode { get; set; }
    }
    public class Texture2D : Texture
    {
        readonly Dictionary<(int, int), Color> pixels = new Dictionary<(int, int), Color>();
        public Texture2D(int w, int h) { width = w; height = h; }
        public Texture2D(int w, int h, TextureFormat f, bool mip) : this(w, h) { }
        public void SetPixel(int x, int y, Color c) => pixels[(x, y)] = c;
        public Color GetPixel(int x, int y) => pixels.TryGetValue((x, y), out Color c) ? c : Color.clear;
        public void Apply() { }
        /// <summary>
        /// A new 4x4 texture is returned on each read, not one shared texture.
        /// </summary>
        public static Texture2D whiteTexture => new Texture2D(4, 4);
    }
    public class RenderTexture : Texture
    {
        public RenderTexture(int w, int h, int depth) { width = w; height = h; }
        public static RenderTexture GetTemporary(int w, int h, int depth = 0) => new RenderTexture(w, h, depth);
        public static void ReleaseTemporary(RenderTexture t) { }
        public static RenderTexture active { get; set; }
    }

    public class Sprite : Object
    {
        public Texture2D texture { get; internal set; }
        public Rect rect { get; internal set; } = new Rect(0, 0, 100, 100);
        public Vector2 pivot { get; internal set; } = new Vector2(50, 50);
        public float pixelsPerUnit { get; internal set; } = 100f;
        public Bounds bounds => new Bounds(new Vector3((rect.width / 2 - pivot.x) / pixelsPerUnit, (rect.height / 2 - pivot.y) / pixelsPerUnit, 0), new Vector3(rect.width / pixelsPerUnit, rect.height / pixelsPerUnit, 0.2f));
        public Vector4 border { get; internal set; }
        public static Sprite Create(Texture2D t, Rect r, Vector2 pivot, float ppu = 100f) =>
            new Sprite { texture = t, rect = r, pivot = new Vector2(pivot.x * r.width, pivot.y * r.height), pixelsPerUnit = ppu, name = t?.name ?? "" };
        public static Sprite Create(Texture2D t, Rect r, Vector2 pivot, float ppu, uint extrude, SpriteMeshType m, Vector4 border) =>
            Create(t, r, pivot, ppu);
    }
    public enum SpriteMeshType { FullRect, Tight }

    public class Shader : Object
    {
        public static Shader Find(string name) => new Shader { name = name };
        public static int PropertyToID(string name) => name.GetHashCode();
    }

    public class Material : Object
    {
        readonly Dictionary<string, object> props = new Dictionary<string, object>();
        public Shader shader { get; set; }
        public Texture mainTexture { get; set; }
        public Color color { get; set; } = Color.white;
        public int renderQueue { get; set; }
        public Material(Shader s) { shader = s; name = s?.name ?? ""; }
        public Material(Material m) { shader = m.shader; mainTexture = m.mainTexture; color = m.color; name = m.name; foreach (var kv in m.props) props[kv.Key] = kv.Value; }
        public void SetFloat(string n, float v) => props[n] = v;
        public void SetInt(string n, int v) => props[n] = v;
        public void SetColor(string n, Color v) => props[n] = v;
        public void SetVector(string n, Vector4 v) => props[n] = v;
        public void SetTexture(string n, Texture v) => props[n] = v;
        public void SetTextureOffset(string n, Vector2 offset) => props[n + "_Offset"] = offset;
        public Vector2 GetTextureOffset(string n) => props.TryGetValue(n + "_Offset", out object v) ? (Vector2)v : Vector2.zero;
        public Vector2 mainTextureOffset { get => GetTextureOffset("_MainTex"); set => SetTextureOffset("_MainTex", value); }
        public float GetFloat(string n) => props.TryGetValue(n, out object v) ? Convert.ToSingle(v) : 0f;
        public Color GetColor(string n) => props.TryGetValue(n, out object v) ? (Color)v : Color.white;
        public Vector4 GetVector(string n) => props.TryGetValue(n, out object v) ? (Vector4)v : Vector4.zero;
        /// <summary>
        /// HasProperty is always true here, whatever the shader; Unity checks the shader for the
        /// property.
        /// </summary>
        public bool HasProperty(string n) => true;
        public void EnableKeyword(string k) { }
        public void DisableKeyword(string k) { }
    }

    public class MaterialPropertyBlock
    {
        readonly Dictionary<string, object> props = new Dictionary<string, object>();
        public void SetVector(string n, Vector4 v) => props[n] = v;
        public void SetFloat(string n, float v) => props[n] = v;
        public void SetColor(string n, Color v) => props[n] = v;
        public void SetTexture(string n, Texture v) => props[n] = v;
        public void Clear() => props.Clear();
    }

    public class Renderer : Component
    {
        public bool enabled = true;
        Material _material;
        /// <summary>
        /// sharedMaterial and material are the same object in this stub. Unity's material getter
        /// gives the renderer its own copy, but here changing one changes the other. A renderer
        /// with no material gets a "Default" one on the first read of either.
        /// </summary>
        public Material sharedMaterial { get => material; set => _material = value; }
        public Material material
        {
            get { if (_material == null) _material = new Material((Shader)null) { name = "Default" }; return _material; }
            set => _material = value;
        }
        /// <summary>
        /// Only the first material is kept. Reading gives a one-element array, and setting keeps
        /// element 0, or null for an empty array.
        /// </summary>
        public Material[] materials { get => new[] { material }; set => _material = value.FirstOrDefault(); }
        public Material[] sharedMaterials { get => new[] { sharedMaterial }; set => _material = value.FirstOrDefault(); }
        public int sortingLayerID, sortingOrder;
        public string sortingLayerName = "Default";
        /// <summary>
        /// isVisible only checks enabled and active in hierarchy, not whether any camera sees it.
        /// </summary>
        public bool isVisible => enabled && gameObject.activeInHierarchy;
        internal MaterialPropertyBlock block;
        public void SetPropertyBlock(MaterialPropertyBlock b) => block = b;
        /// <summary>
        /// The block passed in is left unchanged, where Unity copies the renderer's properties into
        /// it.
        /// </summary>
        public void GetPropertyBlock(MaterialPropertyBlock b) { }
        /// <summary>Local bounds before the transform: a sprite's or a text's size.</summary>
        internal virtual Bounds LocalBounds => new Bounds(Vector3.zero, Vector3.one);
        public Bounds bounds => WorldBounds(transform, LocalBounds);
        internal static Bounds WorldBounds(Transform t, Bounds local)
        {
            Vector3 a = t.TransformPoint(local.min), b = t.TransformPoint(local.max);
            Bounds r = new Bounds(a, Vector3.zero);
            r.Encapsulate(b);
            r.Encapsulate(t.TransformPoint(new Vector3(local.min.x, local.max.y, local.min.z)));
            r.Encapsulate(t.TransformPoint(new Vector3(local.max.x, local.min.y, local.max.z)));
            return r;
        }
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;
        public Color color = Color.white;
        public bool flipX, flipY;
        /// <summary>
        /// The size setter does nothing.
        /// </summary>
        public Vector2 size { get => sprite != null ? (Vector2)sprite.bounds.size : Vector2.zero; set { } }
        internal override Bounds LocalBounds => sprite != null ? sprite.bounds : new Bounds(Vector3.zero, Vector3.zero);
    }
    public class MeshRenderer : Renderer
    {
        internal override Bounds LocalBounds
        {
            get
            {
                TextMesh tm = GetComponent<TextMesh>();
                if (tm != null) return tm.LocalBounds;
                MeshFilter mf = GetComponent<MeshFilter>();
                return mf != null && mf.mesh != null ? mf.mesh.bounds : new Bounds(Vector3.zero, Vector3.one);
            }
        }
    }
    public class SkinnedMeshRenderer : MeshRenderer { }
    public class LineRenderer : Renderer
    {
        public int positionCount { get; set; }
        public void SetPosition(int i, Vector3 p) { }
    }

    public class Mesh : Object
    {
        public Vector3[] vertices = new Vector3[0];
        public Vector2[] uv = new Vector2[0];
        public int[] triangles = new int[0];
        public Color[] colors = new Color[0];
        public Bounds bounds
        {
            get
            {
                if (vertices.Length == 0) return new Bounds(Vector3.zero, Vector3.zero);
                Bounds b = new Bounds(vertices[0], Vector3.zero);
                foreach (Vector3 v in vertices) b.Encapsulate(v);
                return b;
            }
        }
        public void Clear() { vertices = new Vector3[0]; uv = new Vector2[0]; triangles = new int[0]; }
        public void RecalculateBounds() { }
        public void RecalculateNormals() { }
    }
    public class MeshFilter : Component
    {
        public Mesh sharedMesh;
        public Mesh mesh { get => sharedMesh ?? (sharedMesh = new Mesh()); set => sharedMesh = value; }
    }

    public class Font : Object
    {
        public int fontSize = 32;
        public Material material { get; set; }
    }
    public enum TextAnchor { UpperLeft, UpperCenter, UpperRight, MiddleLeft, MiddleCenter, MiddleRight, LowerLeft, LowerCenter, LowerRight }
    public enum TextAlignment { Left, Center, Right }
    public enum FontStyle { Normal, Bold, Italic, BoldAndItalic }

    /// <summary>Text in the world; its bounds are an estimate from the characters and the font size.</summary>
    [RequireComponent(typeof(MeshRenderer))]
    public class TextMesh : Component
    {
        public string text = "";
        public Color color = Color.white;
        public int fontSize;
        public float characterSize = 1f;
        public float lineSpacing = 1f;
        public float offsetZ;
        public TextAnchor anchor;
        public TextAlignment alignment;
        public FontStyle fontStyle;
        public bool richText = true;
        public Font font;
        public float tabSize = 4;
        internal Bounds LocalBounds
        {
            get
            {
                string[] lines = (text ?? "").Split('\n');
                float em = (fontSize == 0 ? 13 : fontSize) * characterSize * 0.1f / 10f;
                float w = lines.Max(l => l.Sum(ch => ch > 0xff ? 1f : 0.55f)) * em, h = lines.Length * em * lineSpacing;
                int col = (int)anchor % 3, row = (int)anchor / 3;
                float cx = col == 0 ? w / 2 : col == 1 ? 0 : -w / 2, cy = row == 0 ? -h / 2 : row == 1 ? 0 : h / 2;
                return new Bounds(new Vector3(cx, cy, 0), new Vector3(w, h, 0));
            }
        }
    }

    public enum CameraClearFlags { Skybox = 1, Color = 2, SolidColor = 2, Depth = 3, Nothing = 4 }

    /// <summary>An orthographic camera: screen and world points, viewport and the main camera by tag.</summary>
    public class Camera : Behaviour
    {
        public bool orthographic = true;
        public float orthographicSize = 3.2f;
        public float fieldOfView = 60f;
        public float nearClipPlane = 0.3f, farClipPlane = 1000f;
        public float depth;
        public Color backgroundColor = Color.black;
        public CameraClearFlags clearFlags = CameraClearFlags.SolidColor;
        public int cullingMask = -1;
        public RenderTexture targetTexture;
        public Rect rect = new Rect(0, 0, 1, 1);
        /// <summary>
        /// Pixel size and aspect always come from Screen; rect and targetTexture are ignored.
        /// </summary>
        public float aspect => (float)pixelWidth / pixelHeight;
        public int pixelWidth => Screen.width;
        public int pixelHeight => Screen.height;
        public Rect pixelRect => new Rect(0, 0, pixelWidth, pixelHeight);

        public static Camera main => GameObject.FindGameObjectsWithTag("MainCamera").Select(g => g.GetComponent<Camera>()).FirstOrDefault(c => c != null && c.enabled);
        public static Camera[] allCameras => Object.FindObjectsOfType<Camera>();
        public static Camera current => main;

        float UnitsPerPixel => orthographicSize * 2f / pixelHeight;
        /// <summary>
        /// The mapping is always orthographic and ignores the camera's rotation and the
        /// orthographic flag. With a 1136x640 screen and size 3.2, one pixel is 6.4/640 = 0.01
        /// units, so screen (1136, 640) maps to 5.68 right of and 3.2 above the camera.
        /// </summary>
        public Vector3 ScreenToWorldPoint(Vector3 s)
        {
            Vector3 p = transform.position;
            return new Vector3(p.x + (s.x - pixelWidth / 2f) * UnitsPerPixel, p.y + (s.y - pixelHeight / 2f) * UnitsPerPixel, p.z + s.z);
        }
        public Vector3 WorldToScreenPoint(Vector3 w)
        {
            Vector3 p = transform.position;
            return new Vector3((w.x - p.x) / UnitsPerPixel + pixelWidth / 2f, (w.y - p.y) / UnitsPerPixel + pixelHeight / 2f, w.z - p.z);
        }
        public Vector3 ScreenToViewportPoint(Vector3 s) => new Vector3(s.x / pixelWidth, s.y / pixelHeight, s.z);
        public Vector3 ViewportToScreenPoint(Vector3 v) => new Vector3(v.x * pixelWidth, v.y * pixelHeight, v.z);
        public Vector3 ViewportToWorldPoint(Vector3 v) => ScreenToWorldPoint(ViewportToScreenPoint(v));
        public Vector3 WorldToViewportPoint(Vector3 w) => ScreenToViewportPoint(WorldToScreenPoint(w));
        public Ray ScreenPointToRay(Vector3 s) => new Ray(ScreenToWorldPoint(new Vector3(s.x, s.y, nearClipPlane)), transform.forward);
        public void Render() { }
    }

    public struct Ray
    {
        public Vector3 origin, direction;
        public Ray(Vector3 o, Vector3 d) { origin = o; direction = d.normalized; }
        public Vector3 GetPoint(float d) => origin + direction * d;
    }

    public static class Graphics
    {
        public static void Blit(Texture src, RenderTexture dst) { }
        public static void Blit(Texture src, RenderTexture dst, Material mat, int pass = -1) { }
    }

    public static class Gizmos
    {
        public static Color color { get; set; }
        public static void DrawLine(Vector3 a, Vector3 b) { }
        public static void DrawWireSphere(Vector3 c, float r) { }
        public static void DrawWireCube(Vector3 c, Vector3 s) { }
        public static void DrawCube(Vector3 c, Vector3 s) { }
        public static void DrawSphere(Vector3 c, float r) { }
    }

    public class TextAsset : Object
    {
        public TextAsset() { }
        public TextAsset(string text) { this.text = text; }
        public string text { get; internal set; } = "";
        public byte[] bytes => System.Text.Encoding.UTF8.GetBytes(text);
    }

    /// <summary>
    /// Every clip reports a length of 1 second.
    /// </summary>
    public class AudioClip : Object { public float length => 1f; }
    public class AudioListener : Behaviour { public static float volume { get; set; } = 1f; }
    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1f, pitch = 1f;
        public bool loop, mute, playOnAwake;
        public bool isPlaying { get; private set; }
        public float time { get; set; }
        /// <summary>
        /// Play sets isPlaying only when a clip is set, and it then stays true until Stop or Pause,
        /// even for a clip that does not loop. PlayOneShot does nothing.
        /// </summary>
        public void Play() => isPlaying = clip != null;
        public void PlayOneShot(AudioClip c, float v = 1f) { }
        public void Stop() => isPlaying = false;
        public void Pause() => isPlaying = false;
    }

    public struct AnimatorStateInfo
    {
        internal string state;
        internal float start, length;
        public int fullPathHash => Animator.StringToHash(state ?? "");
        public int shortNameHash => fullPathHash;
        public float normalizedTime => length <= 0 ? 1f : (Time.time - start) / length;
        public float length2 => length;
        public bool IsName(string name) => state == name || (state != null && state.EndsWith("." + name));
    }

    /// <summary>Keeps the state it was told to play and its parameters; a state lasts one second.</summary>
    public class Animator : Behaviour
    {
        readonly Dictionary<string, object> parameters = new Dictionary<string, object>();
        string state;
        float stateStart;
        public float speed = 1f;
        /// <summary>
        /// These hashes come from this stub's own formula (start at 17, times 31 plus each char),
        /// so they need not equal Unity's values.
        /// </summary>
        public static int StringToHash(string name) { unchecked { int h = 17; foreach (char c in name) h = h * 31 + c; return h; } }
        public void Play(string stateName, int layer = -1, float normalizedTime = 0f) { state = stateName; stateStart = Time.time; }
        /// <summary>
        /// Playing by hash stores the hash's decimal digits as the state name. IsName with the real
        /// name then fails, and fullPathHash is the hash of those digits, not the hash that was
        /// passed.
        /// </summary>
        public void Play(int hash, int layer = -1, float normalizedTime = 0f) { state = hash.ToString(); stateStart = Time.time; }
        public void SetBool(string n, bool v) => parameters[n] = v;
        public void SetFloat(string n, float v) => parameters[n] = v;
        public void SetFloat(int id, float v) => parameters["#" + id] = v;
        public float GetFloat(int id) => parameters.TryGetValue("#" + id, out object v) ? (float)v : 0f;
        public void SetInteger(string n, int v) => parameters[n] = v;
        public void SetBool(int id, bool v) => parameters["#" + id] = v;
        public void SetInteger(int id, int v) => parameters["#" + id] = v;
        public void SetTrigger(int id) => parameters["#" + id] = true;
        public void SetTrigger(string n) => parameters[n] = true;
        public void ResetTrigger(string n) => parameters.Remove(n);
        public bool GetBool(string n) => parameters.TryGetValue(n, out object v) && (bool)v;
        public float GetFloat(string n) => parameters.TryGetValue(n, out object v) ? (float)v : 0f;
        public int GetInteger(string n) => parameters.TryGetValue(n, out object v) ? (int)v : 0;
        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layer) => new AnimatorStateInfo { state = state, start = stateStart, length = 1f };
    }
    public class Animation : Behaviour
    {
        public bool isPlaying { get; private set; }
        public bool Play() { isPlaying = true; return true; }
        public bool Play(string name) { isPlaying = true; return true; }
        public void Stop() => isPlaying = false;
    }

    public class ParticleSystem : Component
    {
        public bool isPlaying { get; private set; }
        public bool isStopped => !isPlaying;
        public void Play() => isPlaying = true;
        public void Play(bool withChildren) => isPlaying = true;
        public void Stop() => isPlaying = false;
        public void Stop(bool withChildren) => isPlaying = false;
        public void Clear() { }
        public void Clear(bool withChildren) { }
        public void Pause() => isPlaying = false;
    }

    public class Rigidbody2D : Component
    {
        public Vector2 velocity;
        public float gravityScale = 1f, mass = 1f, angularVelocity;
        public bool isKinematic;
        /// <summary>
        /// AddForce changes velocity at once by f/mass, and nothing moves the body afterwards.
        /// </summary>
        public void AddForce(Vector2 f) => velocity += f / mass;
    }

    public class Collider2D : Behaviour
    {
        public Vector2 offset;
        public bool isTrigger;
        internal virtual Bounds LocalBounds => new Bounds(offset, Vector3.zero);
        public Bounds bounds => Renderer.WorldBounds(transform, LocalBounds);
        /// <summary>
        /// The hit test uses the world bounding box, so a circle's corners and a polygon's concave
        /// gaps also count as hits.
        /// </summary>
        public bool OverlapPoint(Vector2 p) { Bounds b = bounds; return p.x >= b.min.x && p.x <= b.max.x && p.y >= b.min.y && p.y <= b.max.y; }
    }
    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = Vector2.one;
        internal override Bounds LocalBounds => new Bounds(offset, size);
    }
    public class CircleCollider2D : Collider2D
    {
        public float radius = 0.5f;
        internal override Bounds LocalBounds => new Bounds(offset, new Vector3(radius * 2, radius * 2, 0));
    }
    public class PolygonCollider2D : Collider2D
    {
        public Vector2[] points = new Vector2[0];
        internal override Bounds LocalBounds
        {
            get
            {
                if (points.Length == 0) return new Bounds(offset, Vector3.zero);
                Bounds b = new Bounds(points[0] + offset, Vector3.zero);
                foreach (Vector2 p in points) b.Encapsulate(p + offset);
                return b;
            }
        }
    }

    public struct RaycastHit2D
    {
        public Collider2D collider;
        public Vector2 point;
        public Transform transform => collider != null ? collider.transform : null;
        public static implicit operator bool(RaycastHit2D h) => h.collider != null;
    }

    /// <summary>2D hit tests on the enabled colliders of active objects; the nearest to the camera (lowest z) first.</summary>
    public static class Physics2D
    {
        /// <summary>
        /// queriesHitTriggers is not read here: trigger colliders are always hit.
        /// </summary>
        public static bool queriesHitTriggers = true;
        public static Collider2D[] OverlapPointAll(Vector2 p) =>
            Object.FindObjectsOfType<Collider2D>().Where(c => c.enabled && c.OverlapPoint(p)).OrderBy(c => c.transform.position.z).ToArray();
        public static Collider2D OverlapPoint(Vector2 p) => OverlapPointAll(p).FirstOrDefault();
        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance = float.PositiveInfinity)
        {
            // Direction and distance are ignored. This finds only a collider under the origin
            // point, so a ray that starts outside every collider hits nothing.
            Collider2D c = OverlapPoint(origin);
            return new RaycastHit2D { collider = c, point = origin };
        }
        public static RaycastHit2D[] RaycastAll(Vector2 origin, Vector2 direction, float distance = float.PositiveInfinity) =>
            OverlapPointAll(origin).Select(c => new RaycastHit2D { collider = c, point = origin }).ToArray();
        public static RaycastHit2D GetRayIntersection(Ray r, float distance = float.PositiveInfinity) => Raycast(r.origin, Vector2.zero);
        public static RaycastHit2D[] GetRayIntersectionAll(Ray r, float distance = float.PositiveInfinity) => RaycastAll(r.origin, Vector2.zero);
    }
}
