// Stand-in for UnityEngine.GameObject (Unity is not available here): components, activation with the
// Awake/OnEnable/OnDisable lifecycle, tags and layers, Find, GetComponent* and SendMessage.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum SendMessageOptions { RequireReceiver = 0, DontRequireReceiver = 1 }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool activeFlag = true;
        internal bool isAsset;      // built by Host.Prefab: no lifecycle, not found by Find
        internal bool suspended;    // being cloned: no lifecycle until the clone is complete
        internal bool dontDestroy;
        /// <summary>
        /// Any string can be assigned here, while Unity throws when the tag is not defined in the
        /// tag manager.
        /// </summary>
        public string tag = "Untagged";
        /// <summary>
        /// Any int is kept here, while Unity accepts only layers 0 to 31 and logs an error for any
        /// other value.
        /// </summary>
        public int layer;

        public GameObject() : this("New Game Object") { }
        public GameObject(string name) : this(name, new Type[0]) { }
        public GameObject(string name, params Type[] components)
        {
            objName = name;
            isAsset = Host.assetMode > 0;
            bool rect = Array.Exists(components, t => t == typeof(RectTransform));
            Attach(rect ? new RectTransform() : new Transform());
            Host.Register(this);
            foreach (var t in components) if (t != typeof(Transform) && t != typeof(RectTransform)) AddComponent(t);
        }

        internal void Attach(Component c) { c.go = this; components.Add(c); }

        public Transform transform { get { return components.Count > 0 ? components[0] as Transform : null; } }
        public GameObject gameObject { get { return this; } }
        public bool activeSelf { get { return activeFlag; } }
        public bool activeInHierarchy
        {
            get { for (var t = transform; t != null; t = t.parentT) if (!t.go.activeFlag) return false; return !destroyed; }
        }
        // Live = takes part in the frame loop (active in hierarchy, in the scene, not being built).
        internal bool IsLive
        {
            get
            {
                if (destroyed || isAsset) return false;
                for (var t = transform; t != null; t = t.parentT) if (!t.go.activeFlag || t.go.suspended || t.go.isAsset) return false;
                return true;
            }
        }

        public void SetActive(bool value)
        {
            // A destroyed object is quietly ignored here, while in Unity calling SetActive on a
            // destroyed object throws a MissingReferenceException.
            if (activeFlag == value || destroyed) return;
            activeFlag = value;
            Lifecycle.RefreshTree(this);
        }

        // --- components ---
        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
        public Component AddComponent(Type type)
        {
            // A destroyed object gives null here, while Unity throws a MissingReferenceException
            // when AddComponent is called on a destroyed object.
            if (destroyed) return null;
            if (type == typeof(Transform)) return transform;
            if (type == typeof(RectTransform)) return MakeRectTransform();
            if (type.IsAbstract || !typeof(Component).IsAssignableFrom(type)) { Debug.LogError("AddComponent: cannot add " + type); return null; }
            if (type.IsDefined(typeof(DisallowMultipleComponent), true) && GetComponent(type) != null) return null;
            // Only the first type named by each RequireComponent attribute is added here, while
            // Unity also adds the second and third types the attribute can name.
            foreach (RequireComponent rc in type.GetCustomAttributes(typeof(RequireComponent), true))
            {
                var req = rc.m_Type0;
                if (req != null && !req.IsAbstract && !req.IsInterface && GetComponent(req) == null) AddComponent(req);
            }
            var c = (Component)Activator.CreateInstance(type, true);
            Attach(c);
            Lifecycle.Refresh(c);
            return c;
        }

        RectTransform MakeRectTransform()
        {
            var old = transform;
            if (old is RectTransform r0) return r0;
            var rt = new RectTransform();
            rt.go = this;
            rt.parentT = old.parentT;
            rt.LocalPosition = old.LocalPosition; rt.localRot = old.localRot; rt.localScl = old.localScl;
            if (old.parentT != null) old.parentT.children[old.parentT.children.IndexOf(old)] = rt;
            rt.children.AddRange(old.children);
            foreach (var ch in rt.children) ch.parentT = rt;
            old.children.Clear(); old.parentT = null; old.destroyed = true;
            components[0] = rt;
            return rt;
        }

        public T GetComponent<T>() { foreach (var c in components) if (c is T t && !c.destroyed) return t; return default(T); }
        public Component GetComponent(Type type) { foreach (var c in components) if (type.IsInstanceOfType(c) && !c.destroyed) return c; return null; }
        public T[] GetComponents<T>() { var l = new List<T>(); GetComponents(l); return l.ToArray(); }
        public void GetComponents<T>(List<T> results) { results.Clear(); foreach (var c in components) if (c is T t && !c.destroyed) results.Add(t); }

        public T GetComponentInChildren<T>() { return GetComponentInChildren<T>(false); }
        public T GetComponentInChildren<T>(bool includeInactive) { var l = new List<T>(); Collect(this, includeInactive, l, true); return l.Count > 0 ? l[0] : default(T); }
        public T[] GetComponentsInChildren<T>() { return GetComponentsInChildren<T>(false); }
        public T[] GetComponentsInChildren<T>(bool includeInactive) { var l = new List<T>(); Collect(this, includeInactive, l, false); return l.ToArray(); }

        static bool Collect<T>(GameObject g, bool inactive, List<T> into, bool first)
        {
            if (!inactive && !g.activeInHierarchy) return false;
            foreach (var c in g.components) if (c is T t && !c.destroyed) { into.Add(t); if (first) return true; }
            foreach (var ch in g.transform.children.ToArray()) if (Collect(ch.go, inactive, into, first) && first) return true;
            return false;
        }

        public T GetComponentInParent<T>() { return GetComponentInParent<T>(false); }
        public T GetComponentInParent<T>(bool includeInactive)
        {
            for (var t = transform; t != null; t = t.parentT)
                if (includeInactive || t.go.activeInHierarchy) { var c = t.go.GetComponent<T>(); if (c != null) return c; }
            return default(T);
        }

        // --- finding ---
        public static GameObject Find(string name)
        {
            if (string.IsNullOrEmpty(name)) return null;
            bool rooted = name.StartsWith("/");
            var parts = name.Trim('/').Split('/');
            foreach (var go in Host.AllSceneObjects())
            {
                if (go.objName != parts[0] || !go.activeInHierarchy) continue;
                if (rooted && go.transform.parentT != null) continue;
                var t = go.transform;
                for (int i = 1; i < parts.Length && t != null; i++)
                {
                    Transform next = null;
                    // Below the first name Unity walks the path as Transform.Find does: inactive children are found.
                    foreach (var ch in t.children) if (ch.go.objName == parts[i] && !ch.destroyed) { next = ch; break; }
                    t = next;
                }
                if (t != null) return t.go;
            }
            return null;
        }

        // --- messages ---
        public void SendMessage(string methodName) { Messages.Send(this, methodName, null, false, SendMessageOptions.RequireReceiver, 0); }
        public void SendMessage(string methodName, SendMessageOptions options) { Messages.Send(this, methodName, null, false, options, 0); }
        public void SendMessage(string methodName, object value, SendMessageOptions options) { Messages.Send(this, methodName, value, true, options, 0); }
        public void SendMessageUpwards(string methodName, object value, SendMessageOptions options) { Messages.Send(this, methodName, value, true, options, -1); }
    }

    // SendMessage machinery: methods of any visibility found on the component's type or its bases.
    internal static class Messages
    {
        // direction: 0 = this object, 1 = this and children, -1 = this and parents
        internal static void Send(GameObject go, string method, object arg, bool hasArg, SendMessageOptions options, int direction)
        {
            if (!Object.IsAlive(go)) return;
            var targets = new List<GameObject>();
            if (direction >= 0) Gather(go, targets, direction == 1);
            else for (var t = go.transform; t != null; t = t.parentT) targets.Add(t.go);
            bool received = false;
            foreach (var g in targets)
            {
                if (!g.activeInHierarchy) continue;
                foreach (var c in g.components.ToArray())
                {
                    if (c.destroyed || c is Transform) continue;
                    var m = Lifecycle.FindMessage(c.GetType(), method, arg, hasArg);
                    if (m == null) continue;
                    received = true;
                    var ps = m.GetParameters();
                    object[] args = ps.Length == 0 ? null : new[] { hasArg ? arg : (ps[0].ParameterType.IsValueType ? Activator.CreateInstance(ps[0].ParameterType) : null) };
                    Lifecycle.Invoke(c, m, args);
                }
            }
            if (!received && options == SendMessageOptions.RequireReceiver)
                Debug.LogError("SendMessage " + method + " has no receiver!");
        }
        static void Gather(GameObject g, List<GameObject> into, bool deep)
        {
            into.Add(g);
            if (deep) foreach (var ch in g.transform.children.ToArray()) Gather(ch.go, into, true);
        }
    }
}
