// Stand-in for UnityEngine's Physics2D, RaycastHit2D, LayerMask, Rigidbody2D and ForceMode2D (Unity is not
// available here): point, circle, box and ray queries against enabled colliders on active objects; simple body
// motion and the 2D trigger messages (Enter/Stay/Exit) each frame.
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    public static class Physics2D
    {
        public const int DefaultRaycastLayers = -5;
        public static Vector2 gravity = new Vector2(0f, -9.81f);
        public static bool queriesHitTriggers = true;

        // ---- queries ----
        static List<Collider2D> Candidates(int layerMask, float minDepth, float maxDepth)
        {
            var list = new List<Collider2D>();
            foreach (var c in World.SceneComponents<Collider2D>(true))
            {
                if (!c.enabled || (!queriesHitTriggers && c.isTrigger)) continue;
                if ((layerMask & (1 << c.gameObject.layer)) == 0) continue;
                float z = c.transform.position.z;
                if (z < minDepth || z > maxDepth) continue;
                list.Add(c);
            }
            return list;
        }
        // front (lowest z) first; scene order among equals
        static Collider2D[] ByDepth(List<Collider2D> l)
        {
            var keyed = new List<KeyValuePair<int, Collider2D>>();
            for (int i = 0; i < l.Count; i++) keyed.Add(new KeyValuePair<int, Collider2D>(i, l[i]));
            keyed.Sort((a, b) => { int d = a.Value.transform.position.z.CompareTo(b.Value.transform.position.z); return d != 0 ? d : a.Key.CompareTo(b.Key); });
            var r = new Collider2D[l.Count];
            for (int i = 0; i < r.Length; i++) r[i] = keyed[i].Value;
            return r;
        }

        public static Collider2D[] OverlapPointAll(Vector2 point, int layerMask = DefaultRaycastLayers, float minDepth = float.NegativeInfinity, float maxDepth = float.PositiveInfinity)
        {
            var hits = new List<Collider2D>();
            foreach (var c in Candidates(layerMask, minDepth, maxDepth)) if (c.OverlapPoint(point)) hits.Add(c);
            return ByDepth(hits);
        }

        public static Collider2D[] OverlapCircleAll(Vector2 point, float radius, int layerMask = DefaultRaycastLayers, float minDepth = float.NegativeInfinity, float maxDepth = float.PositiveInfinity)
        {
            var hits = new List<Collider2D>();
            foreach (var c in Candidates(layerMask, minDepth, maxDepth))
            {
                var circle = c as CircleCollider2D;
                if (circle != null)
                {
                    float r = circle.WorldRadius + radius;
                    if ((circle.WorldCenter - point).sqrMagnitude <= r * r) hits.Add(c);
                }
                else
                {
                    float x0, y0, x1, y1;
                    c.WorldBox(out x0, out y0, out x1, out y1);
                    // A collider that is not a CircleCollider2D is tested by its WorldBox
                    // rectangle, measuring from the nearest point of that rectangle to the
                    // circle's centre. Unity instead tests the collider's real shape.
                    float dx = Math.Max(x0 - point.x, Math.Max(0, point.x - x1)), dy = Math.Max(y0 - point.y, Math.Max(0, point.y - y1));
                    if (dx * dx + dy * dy <= radius * radius) hits.Add(c);
                }
            }
            return ByDepth(hits);
        }

        public static Collider2D[] OverlapBoxAll(Vector2 point, Vector2 size, float angle, int layerMask = DefaultRaycastLayers, float minDepth = float.NegativeInfinity, float maxDepth = float.PositiveInfinity)
        {
            // the box turned by angle, as an axis-aligned world box
            double a = angle * Math.PI / 180.0;
            // The turned query box is widened to its axis-aligned bounds, and every collider,
            // circles included, is tested by its WorldBox. Unity instead tests the rotated box
            // against each real shape. For example, size (2, 2) at 45 degrees grows the half
            // extents from 1 to about 1.41.
            float cos = (float)Math.Abs(Math.Cos(a)), sin = (float)Math.Abs(Math.Sin(a));
            float hx = (Math.Abs(size.x) * cos + Math.Abs(size.y) * sin) / 2, hy = (Math.Abs(size.x) * sin + Math.Abs(size.y) * cos) / 2;
            var hits = new List<Collider2D>();
            foreach (var c in Candidates(layerMask, minDepth, maxDepth))
            {
                float x0, y0, x1, y1;
                c.WorldBox(out x0, out y0, out x1, out y1);
                if (x0 <= point.x + hx && point.x - hx <= x1 && y0 <= point.y + hy && point.y - hy <= y1) hits.Add(c);
            }
            return ByDepth(hits);
        }


        /// <summary>All colliders along the ray, nearest first; a zero direction or distance is a point test at origin.</summary>
        public static RaycastHit2D[] RaycastAll(Vector2 origin, Vector2 direction, float distance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers, float minDepth = float.NegativeInfinity, float maxDepth = float.PositiveInfinity)
        {
            var hits = new List<RaycastHit2D>();
            if (direction.sqrMagnitude < 1e-12f || distance <= 0f)
            {
                foreach (var c in OverlapPointAll(origin, layerMask, minDepth, maxDepth))
                    hits.Add(new RaycastHit2D { collider = c, point = origin, normal = -direction, distance = 0f, fraction = 0f, centroid = origin });
                return hits.ToArray();
            }
            Vector2 dir = direction.normalized;
            var found = new List<Collider2D>();
            foreach (var c in Candidates(layerMask, minDepth, maxDepth))
            {
                float t; Vector2 n;
                if (!RayHit(c, origin, dir, out t, out n) || t > distance) continue;
                Vector2 p = origin + dir * t;
                hits.Add(new RaycastHit2D { collider = c, point = p, centroid = p, normal = n, distance = t, fraction = float.IsInfinity(distance) ? 0f : t / distance });
            }
            var order = new List<int>();
            for (int i = 0; i < hits.Count; i++) order.Add(i);
            order.Sort((a, b) => { int d = hits[a].distance.CompareTo(hits[b].distance); return d != 0 ? d : a.CompareTo(b); });
            var r = new RaycastHit2D[hits.Count];
            for (int i = 0; i < r.Length; i++) r[i] = hits[order[i]];
            return r;
        }

        // distance along a unit ray to the collider (its circle, or its world box), 0 when starting inside
        static bool RayHit(Collider2D c, Vector2 o, Vector2 d, out float t, out Vector2 normal)
        {
            t = 0f; normal = -d;
            if (c.OverlapPoint(o)) return true;
            var circle = c as CircleCollider2D;
            if (circle != null)
            {
                Vector2 m = o - circle.WorldCenter;
                float r = circle.WorldRadius, b = Vector2.Dot(m, d), cc = m.sqrMagnitude - r * r;
                float disc = b * b - cc;
                if (disc < 0 || (cc > 0 && b > 0)) return false;
                t = Math.Max(0f, -b - (float)Math.Sqrt(disc));
                normal = (m + d * t).normalized;
                return true;
            }
            float x0, y0, x1, y1;
            c.WorldBox(out x0, out y0, out x1, out y1);
            float tmin = float.NegativeInfinity, tmax = float.PositiveInfinity; int axis = 0;
            if (!Slab(o.x, d.x, x0, x1, ref tmin, ref tmax, ref axis, 0) || !Slab(o.y, d.y, y0, y1, ref tmin, ref tmax, ref axis, 1)) return false;
            if (tmax < 0 || tmin > tmax) return false;
            t = Math.Max(0f, tmin);
            normal = axis == 0 ? new Vector2(-Math.Sign(d.x), 0) : new Vector2(0, -Math.Sign(d.y));
            return true;
        }
        static bool Slab(float o, float d, float lo, float hi, ref float tmin, ref float tmax, ref int axis, int thisAxis)
        {
            if (Math.Abs(d) < 1e-9f) return o >= lo && o <= hi;
            float t1 = (lo - o) / d, t2 = (hi - o) / d;
            if (t1 > t2) { float s = t1; t1 = t2; t2 = s; }
            if (t1 > tmin) { tmin = t1; axis = thisAxis; }
            tmax = Math.Min(tmax, t2);
            return true;
        }

        // ---- the frame's physics: bodies move, then trigger messages ----
        sealed class PairComparer : IEqualityComparer<KeyValuePair<Collider2D, Collider2D>>
        {
            public bool Equals(KeyValuePair<Collider2D, Collider2D> p, KeyValuePair<Collider2D, Collider2D> q)
            {
                return (ReferenceEquals(p.Key, q.Key) && ReferenceEquals(p.Value, q.Value)) || (ReferenceEquals(p.Key, q.Value) && ReferenceEquals(p.Value, q.Key));
            }
            public int GetHashCode(KeyValuePair<Collider2D, Collider2D> p) { return RuntimeHelpers.GetHashCode(p.Key) ^ RuntimeHelpers.GetHashCode(p.Value); }
        }
        static List<KeyValuePair<Collider2D, Collider2D>> touching = new List<KeyValuePair<Collider2D, Collider2D>>();

        internal static void ResetState() { touching.Clear(); }

        internal static void Simulate()
        {
            // Bodies move once per call by Time.deltaTime, whereas Unity steps physics in fixed
            // steps of Time.fixedDeltaTime.
            float dt = Time.deltaTime;
            foreach (var rb in World.SceneComponents<Rigidbody2D>(true)) rb.Step(dt);

            var cols = new List<Collider2D>();
            foreach (var c in World.SceneComponents<Collider2D>(true)) if (c.enabled) cols.Add(c);
            int n = cols.Count;
            var box = new float[n, 4];
            var body = new Rigidbody2D[n];
            for (int i = 0; i < n; i++)
            {
                cols[i].WorldBox(out box[i, 0], out box[i, 1], out box[i, 2], out box[i, 3]);
                body[i] = cols[i].attachedRigidbody;
            }
            var now = new List<KeyValuePair<Collider2D, Collider2D>>();
            for (int i = 0; i < n; i++)
                for (int j = i + 1; j < n; j++)
                {
                    Collider2D a = cols[i], b = cols[j];
                    // Pairs with no trigger are skipped, so solid colliders never collide and no
                    // OnCollision2D messages are sent, unlike in Unity.
                    if (!a.isTrigger && !b.isTrigger) continue;
                    // No Rigidbody2D is needed here, so two colliders without bodies still get
                    // trigger messages; Unity needs a body on at least one of them.
                    if (a.gameObject == b.gameObject || (body[i] != null && ReferenceEquals(body[i], body[j]))) continue;
                    if (box[i, 0] < box[j, 2] && box[j, 0] < box[i, 2] && box[i, 1] < box[j, 3] && box[j, 1] < box[i, 3])
                        now.Add(new KeyValuePair<Collider2D, Collider2D>(a, b));
                }
            var before = new HashSet<KeyValuePair<Collider2D, Collider2D>>(touching, new PairComparer());
            var nowSet = new HashSet<KeyValuePair<Collider2D, Collider2D>>(now, new PairComparer());
            var old = touching;
            touching = new List<KeyValuePair<Collider2D, Collider2D>>(now);
            foreach (var p in old) if (!nowSet.Contains(p)) Send("OnTriggerExit2D", p);
            // a handler may disable a collider meanwhile: its pairs have had their exit and are skipped
            foreach (var p in now) if (touching.Contains(p)) Send(before.Contains(p) ? "OnTriggerStay2D" : "OnTriggerEnter2D", p);
        }

        // Like Unity's callbacksOnDisable: a collider that is disabled, deactivated or destroyed ends its contacts at once.
        internal static void EndContacts(Collider2D c)
        {
            var gone = touching.FindAll(p => ReferenceEquals(p.Key, c) || ReferenceEquals(p.Value, c));
            if (gone.Count == 0) return;
            touching.RemoveAll(p => ReferenceEquals(p.Key, c) || ReferenceEquals(p.Value, c));
            foreach (var p in gone) Send("OnTriggerExit2D", p);
        }

        static void Send(string message, KeyValuePair<Collider2D, Collider2D> p)
        {
            if (Object.IsAlive(p.Key) && Object.IsAlive(p.Key.gameObject)) p.Key.gameObject.SendMessage(message, p.Value, SendMessageOptions.DontRequireReceiver);
            if (Object.IsAlive(p.Value) && Object.IsAlive(p.Value.gameObject)) p.Value.gameObject.SendMessage(message, p.Key, SendMessageOptions.DontRequireReceiver);
        }
    }

    public struct RaycastHit2D
    {
        public Collider2D collider { get; set; }
        public Vector2 point { get; set; }
        public Vector2 normal { get; set; }
        public Vector2 centroid { get; set; }
        public float distance { get; set; }
        public float fraction { get; set; }
    }

    public struct LayerMask
    {
        internal static string[] layerNames = DefaultLayers();
        internal static string[] DefaultLayers()
        {
            var n = new string[32];
            for (int i = 0; i < 32; i++) n[i] = "";
            n[0] = "Default"; n[1] = "TransparentFX"; n[2] = "Ignore Raycast"; n[4] = "Water"; n[5] = "UI";
            return n;
        }

        int mask;
        public static implicit operator int(LayerMask m) { return m.mask; }
        public static implicit operator LayerMask(int v) { return new LayerMask { mask = v }; }

        public static int NameToLayer(string layerName)
        {
            if (string.IsNullOrEmpty(layerName)) return -1;
            for (int i = 0; i < layerNames.Length; i++) if (layerNames[i] == layerName) return i;
            return -1;
        }
    }

    public enum ForceMode2D { Force = 0, Impulse = 1 }
    public enum RigidbodyType2D { Dynamic = 0, Kinematic = 1, Static = 2 }
    public enum RigidbodyConstraints2D { FreezePositionX = 1, FreezePositionY = 2, FreezeRotation = 4 }

    /// <summary>Moves its object each frame: position += velocity*dt (dynamic bodies also take gravity and forces).</summary>
    public class Rigidbody2D : Component
    {
        [NonSerialized] public Vector2 velocity;
        [NonSerialized] public float angularVelocity;
        public float gravityScale = 1f;
        public float mass = 1f;
        public float drag;
        public float angularDrag = 0.05f;
        public bool simulated = true;
        public bool freezeRotation;
        public RigidbodyType2D bodyType = RigidbodyType2D.Dynamic;
        public RigidbodyConstraints2D constraints;
        [NonSerialized] Vector2 force;
        [NonSerialized] float torque;
        [NonSerialized] bool sleeping;

        public Rigidbody2D() { World.Hook(); }

        public float rotation
        {
            get { return transform.eulerAngles.z; }
            set { Vector3 e = transform.eulerAngles; transform.eulerAngles = new Vector3(e.x, e.y, value); }
        }

        public void AddForce(Vector2 f, ForceMode2D mode = ForceMode2D.Force)
        {
            if (bodyType != RigidbodyType2D.Dynamic) return;
            sleeping = false;
            if (mode == ForceMode2D.Impulse) velocity += f / Mass; else force += f;
        }
        float Mass { get { return mass > 0 ? mass : 1f; } }

        internal void Step(float dt)
        {
            if (!simulated || sleeping || bodyType == RigidbodyType2D.Static || !gameObject.activeInHierarchy) return;
            if (bodyType == RigidbodyType2D.Dynamic)
            {
                velocity += (Physics2D.gravity * gravityScale + force / Mass) * dt;
                angularVelocity += torque / Mass * dt;
                if (drag > 0) velocity *= 1f / (1f + drag * dt);
                if (angularDrag > 0) angularVelocity *= 1f / (1f + angularDrag * dt);
            }
            force = Vector2.zero; torque = 0f;
            if ((constraints & RigidbodyConstraints2D.FreezePositionX) != 0) velocity.x = 0;
            if ((constraints & RigidbodyConstraints2D.FreezePositionY) != 0) velocity.y = 0;
            Vector3 p = transform.position;
            // The transform is moved directly, with no collision response, so a body passes
            // through other colliders; in Unity a dynamic body is stopped by solid colliders.
            if (velocity.x != 0 || velocity.y != 0) transform.position = new Vector3(p.x + velocity.x * dt, p.y + velocity.y * dt, p.z);
            if (angularVelocity != 0 && !freezeRotation && (constraints & RigidbodyConstraints2D.FreezeRotation) == 0)
                rotation = rotation + angularVelocity * dt;
        }
    }
}
