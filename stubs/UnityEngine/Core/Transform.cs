// Stand-in for UnityEngine.Transform and RectTransform (Unity is not available here): a parent/children tree
// with local position/rotation/scale; world values are computed through the parents (no matrices kept).
// RectTransform keeps anchoredPosition, sizeDelta, anchors and pivot, and derives its local position from them.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Only Self is declared; Unity's enum also has World = 0, which Rotate below treats as world
    /// space but callers can reach only by casting.
    /// </summary>
    public enum Space { Self = 1 }

    public class Transform : Component, IEnumerable
    {
        internal Transform parentT;
        internal readonly List<Transform> children = new List<Transform>();
        internal Vector3 localPos;
        internal Quaternion localRot = Quaternion.identity;
        internal Vector3 localScl = Vector3.one;

        internal virtual Vector3 LocalPosition { get { return localPos; } set { localPos = value; } }

        public Vector3 localPosition { get { return LocalPosition; } set { LocalPosition = value; } }
        public Quaternion localRotation { get { return localRot; } set { localRot = value; } }
        public Vector3 localScale { get { return localScl; } set { localScl = value; } }
        public Vector3 localEulerAngles { get { return localRot.eulerAngles; } set { localRot = Quaternion.Euler(value); } }

        public Vector3 position
        {
            get { return parentT != null ? parentT.TransformPoint(LocalPosition) : LocalPosition; }
            set { LocalPosition = parentT != null ? parentT.InverseTransformPoint(value) : value; }
        }
        public Quaternion rotation
        {
            get { return parentT != null ? parentT.rotation * localRot : localRot; }
            set { localRot = parentT != null ? Quaternion.Inverse(parentT.rotation) * value : value; }
        }
        public Vector3 eulerAngles { get { return rotation.eulerAngles; } set { rotation = Quaternion.Euler(value); } }
        /// <summary>
        /// Multiplies scales axis by axis and ignores rotation, whereas Unity reads lossyScale from
        /// the world matrix: a child turned 90° about z under a parent scaled (2,1,1) gives (2,1,1)
        /// here but about (1,2,1) in Unity.
        /// </summary>
        public Vector3 lossyScale { get { return parentT != null ? Vector3.Scale(parentT.lossyScale, localScl) : localScl; } }

        public Vector3 forward { get { return rotation * Vector3.forward; } }

        public Vector3 TransformPoint(Vector3 p)
        {
            var v = LocalPosition + localRot * Vector3.Scale(localScl, p);
            return parentT != null ? parentT.TransformPoint(v) : v;
        }
        public Vector3 InverseTransformPoint(Vector3 p)
        {
            var v = parentT != null ? parentT.InverseTransformPoint(p) : p;
            return Div(Quaternion.Inverse(localRot) * (v - LocalPosition), localScl);
        }
        static Vector3 Div(Vector3 v, Vector3 s)
        {
            return new Vector3(s.x != 0 ? v.x / s.x : 0, s.y != 0 ? v.y / s.y : 0, s.z != 0 ? v.z / s.z : 0);
        }

        public void Rotate(Vector3 eulers) { Rotate(eulers, Space.Self); }
        public void Rotate(Vector3 eulers, Space relativeTo)
        {
            var q = Quaternion.Euler(eulers);
            if (relativeTo == Space.Self) localRot = localRot * q; else rotation = q * rotation;
        }

        // --- hierarchy ---
        public Transform parent { get { return parentT; } set { SetParent(value, true); } }
        public void SetParent(Transform p) { SetParent(p, true); }
        public void SetParent(Transform p, bool worldPositionStays)
        {
            if (p == parentT || destroyed) return;
            if (p != null && p.IsChildOf(this)) { Debug.LogError("SetParent: cannot parent an object to its own child"); return; }
            Vector3 wp = position, ws = lossyScale; Quaternion wr = rotation;
            bool wasLive = go.IsLive;
            if (parentT != null) parentT.children.Remove(this); else Host.roots.Remove(go);
            parentT = p;
            if (p != null) p.children.Add(this); else if (!go.isAsset) Host.roots.Add(go);
            if (worldPositionStays)
            {
                rotation = wr;
                localScl = p != null ? Div(ws, p.lossyScale) : ws;
                position = wp;
            }
            if (wasLive != go.IsLive) Lifecycle.RefreshTree(go);
        }

        public Transform root { get { var t = this; while (t.parentT != null) t = t.parentT; return t; } }
        public int childCount { get { return children.Count; } }
        public Transform GetChild(int index)
        {
            if (index < 0 || index >= children.Count) throw new UnityException("Transform child out of bounds");
            return children[index];
        }
        public Transform Find(string n)
        {
            var t = this;
            foreach (var part in n.Split('/'))
            {
                if (part == "") continue;
                if (part == "..") { t = t.parentT; if (t == null) return null; continue; }
                Transform next = null;
                foreach (var ch in t.children) if (!ch.destroyed && ch.go.objName == part) { next = ch; break; }
                if (next == null) return null;
                t = next;
            }
            return t;
        }
        /// <summary>
        /// Iterates a copy of the child list, so children added or removed inside a foreach do not
        /// change the loop, unlike Unity's enumerator, which reads the live child list by index.
        /// </summary>
        public IEnumerator GetEnumerator() { return children.ToArray().GetEnumerator(); }
        public bool IsChildOf(Transform p) { for (var t = this; t != null; t = t.parentT) if (t == p) return true; return false; }

        public int GetSiblingIndex()
        {
            if (parentT != null) return parentT.children.IndexOf(this);
            int i = 0; foreach (var r in Host.roots) { if (r == go) return i; i++; }
            return 0;
        }
    }

    public class UnityException : Exception { public UnityException(string message) : base(message) { } }

    public sealed class RectTransform : Transform
    {
        Vector2 anchored;
        float z;
        Vector2 aMin = new Vector2(0.5f, 0.5f), aMax = new Vector2(0.5f, 0.5f), piv = new Vector2(0.5f, 0.5f);
        Vector2 size = new Vector2(100f, 100f);

        Rect ParentRect { get { var p = parentT as RectTransform; return p != null ? p.rect : new Rect(0, 0, 0, 0); } }
        Vector2 AnchorReference
        {
            get
            {
                var pr = ParentRect;
                var lo = pr.min + Vector2.Scale(aMin, pr.size);
                var hi = pr.min + Vector2.Scale(aMax, pr.size);
                return new Vector2(Mathf.LerpUnclamped(lo.x, hi.x, piv.x), Mathf.LerpUnclamped(lo.y, hi.y, piv.y));
            }
        }
        internal override Vector3 LocalPosition
        {
            get { var a = AnchorReference + anchored; return new Vector3(a.x, a.y, z); }
            set { anchored = new Vector2(value.x, value.y) - AnchorReference; z = value.z; }
        }

        public Vector2 anchoredPosition { get { return anchored; } set { anchored = value; } }
        public Vector3 anchoredPosition3D { get { return new Vector3(anchored.x, anchored.y, z); } set { anchored = new Vector2(value.x, value.y); z = value.z; } }
        public Vector2 sizeDelta { get { return size; } set { size = value; } }
        public Vector2 anchorMin { get { return aMin; } set { aMin = value; } }
        public Vector2 anchorMax { get { return aMax; } set { aMax = value; } }
        public Vector2 pivot { get { return piv; } set { piv = value; } }
        public Rect rect
        {
            get
            {
                var s = Vector2.Scale(ParentRect.size, aMax - aMin) + size;
                return new Rect(-piv.x * s.x, -piv.y * s.y, s.x, s.y);
            }
        }
        public Vector2 offsetMin
        {
            get { return anchored - Vector2.Scale(size, piv); }
            set { var d = value - offsetMin; size -= d; anchored += Vector2.Scale(d, Vector2.one - piv); }
        }
        public Vector2 offsetMax
        {
            get { return anchored + Vector2.Scale(size, Vector2.one - piv); }
            set { var d = value - offsetMax; size += d; anchored += Vector2.Scale(d, piv); }
        }

        /// <summary>
        /// An array shorter than four throws IndexOutOfRangeException here, whereas Unity logs an
        /// error and returns.
        /// </summary>
        public void GetLocalCorners(Vector3[] corners)
        {
            var r = rect;
            corners[0] = new Vector3(r.xMin, r.yMin, 0); corners[1] = new Vector3(r.xMin, r.yMax, 0);
            corners[2] = new Vector3(r.xMax, r.yMax, 0); corners[3] = new Vector3(r.xMax, r.yMin, 0);
        }
        public void GetWorldCorners(Vector3[] corners)
        {
            GetLocalCorners(corners);
            for (int i = 0; i < 4; i++) corners[i] = TransformPoint(corners[i]);
        }
        internal void CopyRectFrom(RectTransform o) { anchored = o.anchored; z = o.z; aMin = o.aMin; aMax = o.aMax; piv = o.piv; size = o.size; }
    }
}
