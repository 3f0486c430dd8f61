// Stand-in for UnityEngine's renderers and art assets (Renderer, SpriteRenderer, MeshRenderer, Sprite, Material,
// Shader, Font, TextAsset, Gizmos; Unity is not available here): plain state the scripts set and read back,
// nothing is drawn.
using System;
using System.Collections.Generic;
using System.Text;

namespace UnityEngine
{
    public class Renderer : Component
    {
        Material mat;
        bool matOwned;
        public bool enabled { get; set; } = true;
        public int sortingOrder { get; set; }
        public string sortingLayerName { get; set; } = "Default";
        public int sortingLayerID { get; set; }
        public bool receiveShadows { get; set; }
        public bool isVisible { get { return enabled && gameObject != null && gameObject.activeInHierarchy; } }

        /// <summary>Like Unity: reading material makes (once) this renderer's own copy of the shared material.</summary>
        public Material material
        {
            get
            {
                if (!matOwned) { mat = mat != null ? new Material(mat) : new Material(Shader.Find("Sprites/Default")); matOwned = true; }
                return mat;
            }
            set { mat = value; matOwned = true; }
        }
        public Material sharedMaterial { get { return mat; } set { mat = value; matOwned = false; } }
        public Material[] materials { get { return new[] { material }; } set { material = value != null && value.Length > 0 ? value[0] : null; } }
        public Material[] sharedMaterials { get { return mat != null ? new[] { mat } : new Material[0]; } set { sharedMaterial = value != null && value.Length > 0 ? value[0] : null; } }

        public virtual Bounds bounds { get { return new Bounds(transform.position, Vector3.zero); } }
    }

    public class MeshRenderer : Renderer { }

    public enum SpriteDrawMode { Simple = 0, Sliced = 1, Tiled = 2 }

    public class SpriteRenderer : Renderer
    {
        Vector2 sizeValue;
        bool sizeSet;
        public Sprite sprite { get; set; }
        public Color color { get; set; } = Color.white;
        public bool flipX { get; set; }
        public bool flipY { get; set; }
        public SpriteDrawMode drawMode { get; set; }

        /// <summary>The sprite's size in units unless set.</summary>
        public Vector2 size
        {
            get { if (sizeSet) return sizeValue; if (sprite == null) return Vector2.zero; Bounds b = sprite.bounds; return new Vector2(b.size.x, b.size.y); }
            set { sizeValue = value; sizeSet = true; }
        }

        /// <summary>The sprite's rectangle through the transform, as a world box.</summary>
        public override Bounds bounds
        {
            get
            {
                if (sprite == null) return base.bounds;
                Bounds b = sprite.bounds;
                Vector3 mn = b.min, mx = b.max;
                var pts = new[] { new Vector3(mn.x, mn.y, 0), new Vector3(mx.x, mn.y, 0), new Vector3(mx.x, mx.y, 0), new Vector3(mn.x, mx.y, 0) };
                Vector3 lo = transform.TransformPoint(pts[0]), hi = lo;
                foreach (var p in pts) { Vector3 w = transform.TransformPoint(p); lo = Vector3.Min(lo, w); hi = Vector3.Max(hi, w); }
                var r = new Bounds();
                r.SetMinMax(lo, hi);
                return r;
            }
        }
    }

    /// <summary>A picture cut from a texture. A blank one (new Sprite()) is 100x100 pixels at 100 pixels per unit.</summary>
    public class Sprite : Object
    {
        Texture2D tex;
        Rect rectValue = new Rect(0, 0, 100, 100);
        Vector2 pivotPixels = new Vector2(50, 50);
        float ppu = 100f;

        public Sprite() { }

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) { return Create(texture, rect, pivot, 100f); }
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit)
        {
            var s = new Sprite { tex = texture, rectValue = rect, ppu = pixelsPerUnit > 0 ? pixelsPerUnit : 100f };
            s.pivotPixels = new Vector2(pivot.x * rect.width, pivot.y * rect.height);
            if (texture != null) s.name = texture.name;
            return s;
        }
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit, uint extrude) { return Create(texture, rect, pivot, pixelsPerUnit); }

        public Texture2D texture
        {
            get { if (tex == null) tex = new Texture2D((int)(rectValue.x + rectValue.width), (int)(rectValue.y + rectValue.height)) { name = name }; return tex; }
        }
        public Rect rect { get { return rectValue; } }
        public Rect textureRect { get { return rectValue; } }
        public Vector2 textureRectOffset { get { return Vector2.zero; } }
        public Vector2 pivot { get { return pivotPixels; } }
        public float pixelsPerUnit { get { return ppu; } }
        public bool packed { get { return false; } }
        public Vector4 border { get { return new Vector4(0, 0, 0, 0); } }
        /// <summary>Local bounds in units, around the pivot.</summary>
        public Bounds bounds
        {
            get
            {
                float w = rectValue.width / ppu, h = rectValue.height / ppu;
                var c = new Vector3((rectValue.width / 2 - pivotPixels.x) / ppu, (rectValue.height / 2 - pivotPixels.y) / ppu, 0f);
                return new Bounds(c, new Vector3(w, h, 0.2f));
            }
        }
    }

    public class Shader : Object
    {
        static readonly Dictionary<string, Shader> known = new Dictionary<string, Shader>();
        public Shader() { }
        /// <summary>The shader of that name (one object per name).</summary>
        public static Shader Find(string name)
        {
            Shader s;
            if (!known.TryGetValue(name ?? "", out s)) { s = new Shader { name = name }; known[name ?? ""] = s; }
            return s;
        }
        public static int PropertyToID(string name) { return Animator.StringToHash(name); }
        public bool isSupported { get { return true; } }
    }

    /// <summary>Shader properties kept by name; each change makes a new table so copies never share one.</summary>
    public class Material : Object
    {
        Dictionary<string, object> props = new Dictionary<string, object>();
        public Shader shader { get; set; }
        public int renderQueue { get; set; } = 3000;

        public Material() { shader = Shader.Find("Sprites/Default"); }
        public Material(Shader shader) { this.shader = shader; }
        public Material(Material source)
        {
            if (source == null) return;
            shader = source.shader; renderQueue = source.renderQueue; props = source.props; name = source.name;
        }

        void Set(string n, object v) { var d = new Dictionary<string, object>(props); d[n] = v; props = d; }
        T Get<T>(string n, T dflt) { object v; return props.TryGetValue(n, out v) && v is T ? (T)v : dflt; }

        public Texture mainTexture { get { return GetTexture("_MainTex"); } set { SetTexture("_MainTex", value); } }
        public Color color { get { return GetColor("_Color"); } set { SetColor("_Color", value); } }
        public Vector2 mainTextureOffset { get { return Get("_MainTex_ST_offset", Vector2.zero); } set { Set("_MainTex_ST_offset", value); } }
        public Vector2 mainTextureScale { get { return Get("_MainTex_ST_scale", new Vector2(1, 1)); } set { Set("_MainTex_ST_scale", value); } }

        public bool HasProperty(string n) { return props.ContainsKey(n) || n == "_MainTex" || n == "_Color"; }
        public void SetTexture(string n, Texture value) { Set(n, value); }
        public Texture GetTexture(string n) { return Get<Texture>(n, null); }
        public void SetFloat(string n, float value) { Set(n, value); }
        public float GetFloat(string n) { return Get(n, 0f); }
        public void SetInt(string n, int value) { Set(n, value); }
        public int GetInt(string n) { return Get(n, 0); }
        public void SetColor(string n, Color value) { Set(n, value); }
        public Color GetColor(string n) { return Get(n, n == "_Color" ? Color.white : new Color(0, 0, 0, 0)); }
        public void SetVector(string n, Vector4 value) { Set(n, value); }
        public Vector4 GetVector(string n) { return Get(n, new Vector4(0, 0, 0, 0)); }
        public void EnableKeyword(string keyword) { Set("keyword:" + keyword, true); }
        public void DisableKeyword(string keyword) { Set("keyword:" + keyword, false); }
        public bool IsKeywordEnabled(string keyword) { return Get("keyword:" + keyword, false); }
        public void CopyPropertiesFromMaterial(Material m) { if (m != null) props = m.props; }
    }

    public class Font : Object
    {
        public Font() { }
        public Font(string name) { this.name = name; }
        public bool dynamic { get { return true; } }
        public int fontSize { get { return 0; } }
        public Material material { get; set; }
    }

    public class TextAsset : Object
    {
        byte[] data;
        public TextAsset() : this("") { }
        public TextAsset(string text) { data = Encoding.UTF8.GetBytes(text ?? ""); }
        /// <summary>Host helper: a text asset holding these bytes.</summary>
        public TextAsset(byte[] bytes) { data = bytes ?? new byte[0]; }
        public string text { get { return Encoding.UTF8.GetString(data); } }
        public byte[] bytes { get { return (byte[])data.Clone(); } }
        public override string ToString() { return text; }
    }

    public static class Gizmos
    {
        public static Color color { get; set; } = Color.white;
        public static void DrawLine(Vector3 from, Vector3 to) { }
        public static void DrawRay(Vector3 from, Vector3 direction) { }
        public static void DrawWireCube(Vector3 center, Vector3 size) { }
        public static void DrawCube(Vector3 center, Vector3 size) { }
        public static void DrawWireSphere(Vector3 center, float radius) { }
        public static void DrawSphere(Vector3 center, float radius) { }
        public static void DrawIcon(Vector3 center, string name) { }
    }

    /// <summary>No particles: Play/Stop/Pause/Clear state only. Plays from the start unless playOnAwake is false.</summary>
    public class ParticleSystem : Component
    {
        bool playOnAwakeValue = true;
        [NonSerialized] bool touched, playing, paused;   // until Play/Stop/Pause: playing if playOnAwake
        public bool playOnAwake { get { return playOnAwakeValue; } set { playOnAwakeValue = value; } }
        bool Playing { get { return touched ? playing : playOnAwakeValue; } }
        public bool isPlaying { get { return Playing && !paused; } }
        public bool isPaused { get { return paused; } }
        public bool isStopped { get { return !Playing; } }
        public bool isEmitting { get { return isPlaying; } }
        public int particleCount { get { return 0; } }
        public float time { get; set; }
        public void Play() { Play(true); }
        public void Play(bool withChildren) { touched = true; playing = true; paused = false; if (withChildren) ForChildren(p => p.Play(false)); }
        public void Stop() { Stop(true); }
        public void Stop(bool withChildren) { touched = true; playing = false; paused = false; if (withChildren) ForChildren(p => p.Stop(false)); }
        public void Pause() { Pause(true); }
        public void Pause(bool withChildren) { paused = Playing; playing = Playing; touched = true; if (withChildren) ForChildren(p => p.Pause(false)); }
        public void Clear() { Clear(true); }
        public void Clear(bool withChildren) { }
        public void Emit(int count) { }
        public void Simulate(float t) { time = t; }

        void ForChildren(Action<ParticleSystem> act)
        {
            if (gameObject == null) return;
            foreach (var p in GetComponentsInChildren<ParticleSystem>(true)) if (!ReferenceEquals(p, this)) act(p);
        }
    }
}
