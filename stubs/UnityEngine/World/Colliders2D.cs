// Stand-in for UnityEngine's 2D colliders (Collider2D, BoxCollider2D, CircleCollider2D, PolygonCollider2D;
// Unity is not available here): world shapes from the transform, point tests and world bounds for Physics2D.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public abstract class Collider2D : Behaviour
    {
        public bool isTrigger;
        /// <summary>
        /// The offset is only internal in this stub, while Unity's Collider2D exposes it as a
        /// public offset property.
        /// </summary>
        internal Vector2 offsetValue;
        internal bool shapeSet;   // size given; else fitted to the sprite on first use

        protected Collider2D() { World.Hook(); }
        // called by the frame loop when the collider stops being enabled on an active object (or is destroyed)
        void OnDisable() { Physics2D.EndContacts(this); }

        public Rigidbody2D attachedRigidbody { get { return go != null ? GetComponentInParent<Rigidbody2D>() : null; } }
        // A collider scaled to zero on an axis has no shape in the physics world and is never hit.
        public bool OverlapPoint(Vector2 point) { FitToSprite(); Vector3 s = transform.lossyScale; return s.x != 0 && s.y != 0 && Contains(point); }

        // Like Unity adding a collider to a sprite: an unset shape takes the sprite's size the first time it's needed.
        internal void FitToSprite()
        {
            if (shapeSet || go == null) return;
            shapeSet = true;
            var sr = GetComponent<SpriteRenderer>();
            if (sr == null || sr.sprite == null) return;
            Bounds b = sr.sprite.bounds;
            offsetValue = new Vector2(b.center.x, b.center.y);
            FitTo(new Vector2(b.size.x, b.size.y));
        }
        internal virtual void FitTo(Vector2 size) { }

        internal Vector2 ToWorld(Vector2 local) { Vector3 p = transform.TransformPoint(new Vector3(local.x, local.y, 0f)); return new Vector2(p.x, p.y); }
        internal Vector2 ToLocal(Vector2 world)
        {
            Vector3 p = transform.InverseTransformPoint(new Vector3(world.x, world.y, transform.position.z));
            return new Vector2(p.x, p.y);
        }

        /// <summary>Is the world point inside the shape.</summary>
        internal abstract bool Contains(Vector2 world);
        /// <summary>Axis-aligned world box around the shape.</summary>
        internal abstract void WorldBox(out float x0, out float y0, out float x1, out float y1);

        internal static void BoxOf(IEnumerable<Vector2> pts, out float x0, out float y0, out float x1, out float y1)
        {
            x0 = y0 = float.PositiveInfinity; x1 = y1 = float.NegativeInfinity;
            foreach (var p in pts) { x0 = Math.Min(x0, p.x); y0 = Math.Min(y0, p.y); x1 = Math.Max(x1, p.x); y1 = Math.Max(y1, p.y); }
            if (x0 > x1) x0 = y0 = x1 = y1 = 0f;
        }
    }

    public class BoxCollider2D : Collider2D
    {
        Vector2 sizeValue = new Vector2(1f, 1f);

        public Vector2 size { get { FitToSprite(); return sizeValue; } set { FitToSprite(); sizeValue = value; } }
        internal override void FitTo(Vector2 s) { sizeValue = s; }

        Vector2[] Corners()
        {
            FitToSprite();
            Vector2 h = sizeValue * 0.5f, o = offsetValue;
            return new[] { ToWorld(o + new Vector2(-h.x, -h.y)), ToWorld(o + new Vector2(h.x, -h.y)), ToWorld(o + new Vector2(h.x, h.y)), ToWorld(o + new Vector2(-h.x, h.y)) };
        }
        internal override bool Contains(Vector2 world)
        {
            Vector2 p = ToLocal(world) - offsetValue, h = sizeValue * 0.5f;
            return Math.Abs(p.x) <= Math.Abs(h.x) && Math.Abs(p.y) <= Math.Abs(h.y);
        }
        internal override void WorldBox(out float x0, out float y0, out float x1, out float y1) { BoxOf(Corners(), out x0, out y0, out x1, out y1); }
    }

    public class CircleCollider2D : Collider2D
    {
        float radiusValue = 0.5f;
        internal override void FitTo(Vector2 s) { radiusValue = Math.Max(s.x, s.y) / 2f; }

        internal Vector2 WorldCenter { get { FitToSprite(); return ToWorld(offsetValue); } }
        internal float WorldRadius
        {
            get
            {
                FitToSprite();
                Vector2 c = ToWorld(offsetValue);
                float rx = (ToWorld(offsetValue + new Vector2(radiusValue, 0)) - c).magnitude;
                float ry = (ToWorld(offsetValue + new Vector2(0, radiusValue)) - c).magnitude;
                return Math.Max(rx, ry);
            }
        }
        internal override bool Contains(Vector2 world) { float r = WorldRadius; return (world - WorldCenter).sqrMagnitude <= r * r; }
        internal override void WorldBox(out float x0, out float y0, out float x1, out float y1)
        {
            Vector2 c = WorldCenter; float r = WorldRadius;
            x0 = c.x - r; y0 = c.y - r; x1 = c.x + r; y1 = c.y + r;
        }
    }

    public class PolygonCollider2D : Collider2D
    {
        List<Vector2[]> paths = new List<Vector2[]> { Square(1f, 1f) };

        static Vector2[] Square(float w, float h)
        {
            return new[] { new Vector2(-w / 2, -h / 2), new Vector2(w / 2, -h / 2), new Vector2(w / 2, h / 2), new Vector2(-w / 2, h / 2) };
        }
        /// <summary>
        /// This stub fits a rectangle the size of the sprite's bounds, while Unity's
        /// PolygonCollider2D takes its outline from the sprite's own shape.
        /// </summary>
        internal override void FitTo(Vector2 s)
        {
            var sq = Square(s.x, s.y);
            for (int i = 0; i < sq.Length; i++) sq[i] += offsetValue;   // the outline sits on the sprite
            offsetValue = Vector2.zero;
            paths = new List<Vector2[]> { sq };
        }

        internal override bool Contains(Vector2 world)
        {
            Vector2 p = ToLocal(world) - offsetValue;
            bool inside = false;
            foreach (var poly in paths)
                for (int i = 0, j = poly.Length - 1; i < poly.Length; j = i++)
                {
                    Vector2 a = poly[i], b = poly[j];
                    if ((a.y > p.y) != (b.y > p.y) && p.x < (b.x - a.x) * (p.y - a.y) / (b.y - a.y) + a.x) inside = !inside;
                }
            return inside;
        }
        internal override void WorldBox(out float x0, out float y0, out float x1, out float y1)
        {
            FitToSprite();
            var pts = new List<Vector2>();
            foreach (var poly in paths) foreach (var v in poly) pts.Add(ToWorld(v + offsetValue));
            if (pts.Count == 0) pts.Add(ToWorld(offsetValue));
            BoxOf(pts, out x0, out y0, out x1, out y1);
        }
    }
}
