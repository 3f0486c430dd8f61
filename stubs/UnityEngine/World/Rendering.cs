// Stand-in for UnityEngine's renderers and art assets (Renderer, SpriteRenderer, MeshRenderer, Sprite, Material,
// Shader, Font, Gizmos, ParticleSystem; Unity is not available here): plain state the scripts set and read back,
// nothing is drawn.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Renderer : Component
    {
        Material mat;
        bool matOwned;
        public bool enabled { get; set; } = true;
        public int sortingOrder { get; set; }
        public string sortingLayerName { get; set; } = "Default";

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

        /// <summary>
        /// Every renderer except a sprite one gets an empty box at its own position here, whereas
        /// Unity's bounds enclose the drawn geometry in world space.
        /// </summary>
        public virtual Bounds bounds { get { return new Bounds(transform.position, Vector3.zero); } }
    }

    public class MeshRenderer : Renderer { }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite { get; set; }
        public Color color { get; set; } = Color.white;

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

        public Texture2D texture
        {
            get { if (tex == null) tex = new Texture2D((int)(rectValue.x + rectValue.width), (int)(rectValue.y + rectValue.height)) { name = name }; return tex; }
        }
        public Rect rect { get { return rectValue; } }
        /// <summary>
        /// Always the same rectangle as rect here; in Unity, textureRect can differ from rect for
        /// sprites packed into an atlas.
        /// </summary>
        public Rect textureRect { get { return rectValue; } }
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
            // Any name, unknown or null, gets a shader here; Unity's Shader.Find returns null when
            // it cannot find the shader.
            if (!known.TryGetValue(name ?? "", out s)) { s = new Shader { name = name }; known[name ?? ""] = s; }
            return s;
        }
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

        public void SetTexture(string n, Texture value) { Set(n, value); }
        public Texture GetTexture(string n) { return Get<Texture>(n, null); }
        public void SetVector(string n, Vector4 value) { Set(n, value); }
        public Vector4 GetVector(string n) { return Get(n, new Vector4(0, 0, 0, 0)); }
    }

    public class Font : Object
    {
        public Font() { }
    }

    public static class Gizmos
    {
        public static Color color { get; set; } = Color.white;
        /// <summary>
        /// Draws nothing here; Unity draws the line among the Scene view gizmos.
        /// </summary>
        public static void DrawLine(Vector3 from, Vector3 to) { }
    }

    /// <summary>No particles: playOnAwake and Play only.</summary>
    public class ParticleSystem : Component
    {
        bool playOnAwakeValue = true;
        public bool playOnAwake { get { return playOnAwakeValue; } set { playOnAwakeValue = value; } }
        public void Play() { Play(true); }
        /// <summary>
        /// Emits nothing here: with withChildren the call only repeats on each child system, and a
        /// system's own state does not change.
        /// </summary>
        public void Play(bool withChildren) { if (withChildren) ForChildren(p => p.Play(false)); }

        void ForChildren(Action<ParticleSystem> act)
        {
            if (gameObject == null) return;
            foreach (var p in GetComponentsInChildren<ParticleSystem>(true)) if (!ReferenceEquals(p, this)) act(p);
        }
    }
}
