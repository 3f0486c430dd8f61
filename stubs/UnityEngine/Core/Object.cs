// Stand-in for UnityEngine.Object (Unity is not available here): names, instance ids, "destroyed equals null",
// Destroy / DestroyImmediate / DontDestroyOnLoad / Instantiate / FindObjectOfType(s).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Object
    {
        static int nextId;
        internal int instanceId = ++nextId;
        internal bool destroyed;
        internal string objName = "";

        public string name
        {
            // Reads and writes still work after Destroy, whereas Unity throws
            // MissingReferenceException when the name of a destroyed object is accessed.
            get { var c = this as Component; return c != null ? (c.go != null ? c.go.objName : "") : objName; }
            set { var c = this as Component; if (c != null) { if (c.go != null) c.go.objName = value; } else objName = value; }
        }
        public override string ToString() { return name + " (" + GetType().FullName + ")"; }
        public override bool Equals(object other) { return ReferenceEquals(this, other) || (other == null && destroyed); }
        public override int GetHashCode() { return instanceId; }

        // Like Unity, a component made with `new` (never attached to a GameObject) also counts as null.
        internal static bool IsAlive(Object o) { return !ReferenceEquals(o, null) && !o.destroyed && !(o is Component c && ReferenceEquals(c.go, null)); }
        public static implicit operator bool(Object o) { return IsAlive(o); }
        public static bool operator ==(Object a, Object b)
        {
            bool an = !IsAlive(a), bn = !IsAlive(b);
            if (an || bn) return an && bn;
            return ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) { return !(a == b); }

        public static void Destroy(Object obj) { Destroy(obj, 0f); }
        public static void Destroy(Object obj, float t) { if (IsAlive(obj)) Host.QueueDestroy(obj, t); }
        public static void DestroyImmediate(Object obj) { Host.DestroyNow(obj); }
        public static void DontDestroyOnLoad(Object target)
        {
            if (!IsAlive(target)) return;
            GameObject go = target as GameObject ?? (target as Component)?.go;
            if (go != null) go.transform.root.gameObject.dontDestroy = true;
        }

        public static T Instantiate<T>(T original) where T : Object { return (T)Cloner.Clone(original); }
        public static Object Instantiate(Object original) { return Cloner.Clone(original); }

        public static T FindObjectOfType<T>() where T : Object { return (T)FindObjectOfType(typeof(T)); }
        public static Object FindObjectOfType(Type type) { foreach (var o in FindAll(type)) return o; return null; }
        public static T[] FindObjectsOfType<T>() where T : Object { var l = new List<T>(); foreach (var o in FindAll(typeof(T))) l.Add((T)o); return l.ToArray(); }

        static IEnumerable<Object> FindAll(Type type)
        {
            foreach (var go in Host.AllSceneObjects())
            {
                if (!go.activeInHierarchy) continue;
                // A matching GameObject skips its components, so a search for Object itself lists
                // GameObjects only, whereas Unity's FindObjectsOfType(typeof(Object)) also returns
                // components.
                if (type.IsInstanceOfType(go)) { yield return go; continue; }
                foreach (var c in go.components.ToArray())
                    if (!c.destroyed && type.IsInstanceOfType(c)) yield return c;
            }
        }
    }
}
