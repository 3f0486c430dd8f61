// Stand-in for UnityEngine's Rect maths type (Unity is not available here): a 2D rectangle from x, y, width, height.
using System;

namespace UnityEngine
{
    public struct Rect : IEquatable<Rect>
    {
        float m_x, m_y, m_w, m_h;

        public Rect(float x, float y, float width, float height) { m_x = x; m_y = y; m_w = width; m_h = height; }

        public static Rect MinMaxRect(float xmin, float ymin, float xmax, float ymax) => new Rect(xmin, ymin, xmax - xmin, ymax - ymin);

        public float x { get => m_x; }
        public float y { get => m_y; }
        public float width { get => m_w; }
        public float height { get => m_h; set => m_h = value; }
        public Vector2 size { get => new Vector2(m_w, m_h); }
        public Vector2 center { get => new Vector2(m_x + m_w / 2f, m_y + m_h / 2f); }

        public float xMin { get => Math.Min(m_x, m_x + m_w); }
        public float yMin { get => Math.Min(m_y, m_y + m_h); }
        public float xMax { get => Math.Max(m_x, m_x + m_w); }
        public float yMax { get => Math.Max(m_y, m_y + m_h); }
        public Vector2 min { get => new Vector2(xMin, yMin); }
        public Vector2 max { get => new Vector2(xMax, yMax); }

        public bool Contains(Vector2 point) => point.x >= xMin && point.x < xMax && point.y >= yMin && point.y < yMax;

        public static bool operator ==(Rect a, Rect b) => a.m_x == b.m_x && a.m_y == b.m_y && a.m_w == b.m_w && a.m_h == b.m_h;
        public static bool operator !=(Rect a, Rect b) => !(a == b);

        /// <summary>
        /// Compares with ==, so a Rect holding NaN is not Equal to itself, whereas Unity's Equals
        /// compares each field with float.Equals and treats NaN as equal.
        /// </summary>
        public bool Equals(Rect other) => this == other;
        public override bool Equals(object other) => other is Rect r && this == r;
        public override int GetHashCode() => m_x.GetHashCode() ^ (m_w.GetHashCode() << 2) ^ (m_y.GetHashCode() >> 2) ^ (m_h.GetHashCode() >> 1);
    }
}
