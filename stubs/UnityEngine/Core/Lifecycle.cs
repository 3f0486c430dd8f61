// Stand-in for Unity's message dispatch (Unity is not available here): finds Awake/OnEnable/Start/Update/...
// and SendMessage targets by reflection (any visibility, the most derived declaration wins) and keeps each
// component's Awake/OnEnable/OnDisable/Start state in step with its object's activation.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    internal static class Lifecycle
    {
        const BindingFlags Flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
        static readonly Dictionary<(Type, string), MethodInfo[]> cache = new Dictionary<(Type, string), MethodInfo[]>();

        // All methods named `name` with 0 or 1 parameters, most derived declaring type first.
        static MethodInfo[] Candidates(Type type, string name)
        {
            lock (cache)
            {
                if (cache.TryGetValue((type, name), out var found)) return found;
                var l = new List<MethodInfo>();
                for (var t = type; t != null && t != typeof(Component) && t != typeof(Object); t = t.BaseType)
                    foreach (var m in t.GetMethods(Flags))
                        if (m.Name == name && m.GetParameters().Length <= 1 && !m.IsGenericMethodDefinition) l.Add(m);
                found = l.ToArray();
                cache[(type, name)] = found;
                return found;
            }
        }

        internal static MethodInfo FindMessage(Type type, string name, object arg, bool hasArg)
        {
            MethodInfo zero = null, one = null;
            foreach (var m in Candidates(type, name))
            {
                var ps = m.GetParameters();
                if (ps.Length == 0) { if (zero == null) zero = m; }
                else if (one == null && (!hasArg || arg == null ? !ps[0].ParameterType.IsValueType || !hasArg : ps[0].ParameterType.IsInstanceOfType(arg))) one = m;
            }
            return hasArg ? (one ?? zero) : (zero ?? one);
        }
        internal static MethodInfo FindLifecycle(Type type, string name)
        {
            foreach (var m in Candidates(type, name)) if (m.GetParameters().Length == 0) return m;
            return null;
        }

        internal static object Invoke(Component c, MethodInfo m, object[] args)
        {
            try { return m.Invoke(c, BindingFlags.DoNotWrapExceptions, null, args, null); }
            catch (Exception ex) { Host.Report(ex); return null; }
        }
        // Calls a lifecycle message; an IEnumerator result (e.g. IEnumerator Start) runs as a coroutine.
        internal static void Call(Component c, string name)
        {
            var m = FindLifecycle(c.GetType(), name);
            if (m == null) return;
            var r = Invoke(c, m, null);
            // Any lifecycle message that returns an IEnumerator starts a coroutine here, including
            // Awake and Update, while Unity allows this for Start but not for Awake or Update.
            if (r is IEnumerator e && c is MonoBehaviour mb && Object.IsAlive(mb)) Coroutines.Start(mb, e);
        }

        internal static void RefreshTree(GameObject go)
        {
            if (go.destroyed) return;
            foreach (var c in go.components.ToArray()) Refresh(c);
            foreach (var ch in go.transform.children.ToArray()) RefreshTree(ch.go);
        }

        internal static void Refresh(Component c)
        {
            if (c.destroyed || c.go == null || c is Transform) return;
            bool live = c.go.IsLive;
            if (live && !c.awoken)
            {
                c.awoken = true;
                Call(c, "Awake");
                if (c.destroyed) return;
                live = c.go.IsLive;
            }
            bool should = live && c.LifecycleEnabled;
            if (should && !c.running)
            {
                c.running = true;
                if (!c.started && !c.startQueued) { c.startQueued = true; Host.pendingStarts.Add(c); }
                Call(c, "OnEnable");
            }
            else if (!should && c.running)
            {
                c.running = false;
                Call(c, "OnDisable");
            }
            if (!live) Coroutines.StopOwnedBy(c);
        }

        // Runs Start on every component that became enabled since (repeats for components created meanwhile).
        internal static void RunStarts()
        {
            while (Host.pendingStarts.Count > 0)
            {
                var batch = Host.pendingStarts.ToArray();
                Host.pendingStarts.Clear();
                foreach (var c in batch)
                {
                    c.startQueued = false;
                    if (c.destroyed || !c.running || c.started) continue;
                    c.started = true;
                    Call(c, "Start");
                }
            }
        }

        internal static void Broadcast(string name)
        {
            foreach (var go in Host.SceneSnapshot())
                foreach (var c in go.components.ToArray())
                    if (c.running && c.started && !c.destroyed && !(c is Transform) && FindLifecycle(c.GetType(), name) != null && c.running)
                        Call(c, name);
        }

        // Disable + OnDestroy for one component, then forget it.
        internal static void Kill(Component c)
        {
            if (c.destroyed) return;
            if (c.running) { c.running = false; Call(c, "OnDisable"); }
            if (c.awoken && !c.destroyCalled) { c.destroyCalled = true; Call(c, "OnDestroy"); }
            c.destroyed = true;
            Coroutines.StopOwnedBy(c);
            Invokes.Cancel(c as MonoBehaviour, null);
            c.go?.components.Remove(c);
        }

        // Every component of the tree gets OnDisable, then OnDestroy, while the whole tree is still there.
        internal static void KillTree(GameObject go)
        {
            if (go.destroyed) return;
            var tree = new List<Component>();
            Collect(go, tree);
            foreach (var c in tree) if (!c.destroyed && c.running) { c.running = false; Call(c, "OnDisable"); }
            foreach (var c in tree) if (!c.destroyed && c.awoken && !c.destroyCalled) { c.destroyCalled = true; Call(c, "OnDestroy"); }
            foreach (var c in tree) Kill(c);
            Unlink(go);
        }

        static void Collect(GameObject go, List<Component> tree)
        {
            foreach (var c in go.components) if (!(c is Transform)) tree.Add(c);
            foreach (var ch in go.transform.children) Collect(ch.go, tree);
        }

        static void Unlink(GameObject go)
        {
            foreach (var ch in go.transform.children.ToArray()) Unlink(ch.go);
            go.destroyed = true;
            var t = go.transform;
            if (t != null) t.destroyed = true;
            if (!ReferenceEquals(t, null) && t.parentT != null && !t.parentT.destroyed) { t.parentT.children.Remove(t); t.parentT = null; }
            Host.Unregister(go);
        }
    }
}
