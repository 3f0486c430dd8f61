// Stand-in for the Unity player's frame loop and scene/asset bookkeeping (Unity is not available here):
// the host part a test or the example drives (Step, scenes, prefabs, assets, Reset).
using System;
using System.Collections.Generic;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static partial class Host
    {
        /// <summary>
        /// Every frame advances time by this fixed step, while Unity measures each frame's real
        /// duration for deltaTime.
        /// </summary>
        public static float deltaTime = 1f / 30;
        public static event Action OnReset;
        public static event Action OnFrameStart;
        public static event Action<float> OnUpdate;
        public static event Action<float> OnAnimate;
        public static event Action OnPhysics;
        // Exceptions thrown by game code inside lifecycle calls, coroutines, Invoke and SendMessage
        // (Unity logs them and carries on; so does the host, keeping them here).
        public static readonly List<Exception> exceptions = new List<Exception>();

        internal static int assetMode;
        internal static bool inEndOfFrame;
        internal static string activeScene = "";
        internal static string pendingScene;
        internal static readonly List<GameObject> sceneObjects = new List<GameObject>();
        internal static readonly List<GameObject> assetObjects = new List<GameObject>();
        internal static readonly List<GameObject> roots = new List<GameObject>();
        internal static readonly List<Component> pendingStarts = new List<Component>();
        internal static readonly List<KeyValuePair<string, Action>> sceneBuilders = new List<KeyValuePair<string, Action>>();
        class PendingDestroy { public Object obj; public float due; }
        static readonly List<PendingDestroy> pendingDestroys = new List<PendingDestroy>();

        internal static void Report(Exception ex)
        {
            exceptions.Add(ex);
            Debug.LogException(ex);
        }

        internal static void Register(GameObject go)
        {
            if (go.isAsset) assetObjects.Add(go);
            else { sceneObjects.Add(go); roots.Add(go); }
        }
        internal static void Unregister(GameObject go)
        {
            if (go.isAsset) assetObjects.Remove(go);
            else { sceneObjects.Remove(go); roots.Remove(go); }
        }
        internal static IEnumerable<GameObject> AllSceneObjects()
        {
            foreach (var g in sceneObjects.ToArray()) if (!g.destroyed && !g.isAsset) yield return g;
        }
        internal static GameObject[] SceneSnapshot() { return sceneObjects.ToArray(); }

        // --- destroy ---
        internal static void QueueDestroy(Object obj, float delay)
        {
            pendingDestroys.Add(new PendingDestroy { obj = obj, due = Time.time + Math.Max(0f, delay) });
        }
        internal static void DestroyNow(Object obj)
        {
            if (!Object.IsAlive(obj)) return;
            if (obj is GameObject go) Lifecycle.KillTree(go);
            else if (obj is Transform t) Debug.LogError("Destroying the transform component is not permitted; destroy the GameObject instead.");
            else if (obj is Component c) Lifecycle.Kill(c);
            else obj.destroyed = true;
        }
        static void RunDestroys()
        {
            for (int guard = 0; guard < 100; guard++)
            {
                var due = pendingDestroys.FindAll(p => Time.time >= p.due - 1e-5f);
                if (due.Count == 0) return;
                foreach (var p in due) pendingDestroys.Remove(p);
                foreach (var p in due) DestroyNow(p.obj);
            }
        }

        // --- frames ---
        public static void Step(int frames = 1)
        {
            for (int i = 0; i < frames; i++) Frame();
        }
        public static void StepSeconds(float seconds)
        {
            Step((int)Math.Ceiling(seconds / deltaTime - 1e-4));
        }
        static void Frame()
        {
            Time.Advance(deltaTime);
            OnFrameStart?.Invoke();
            Lifecycle.RunStarts();
            Lifecycle.Broadcast("Update");
            Coroutines.Tick(false);
            Invokes.Tick();
            OnUpdate?.Invoke(Time.deltaTime);
            OnAnimate?.Invoke(Time.deltaTime);
            // Physics runs once per frame here, after Update and the first coroutine pass, while
            // Unity steps physics on its fixed timestep, zero or more times per frame, before
            // Update.
            OnPhysics?.Invoke();
            Lifecycle.Broadcast("LateUpdate");
            inEndOfFrame = true;
            try { Coroutines.Tick(true); } finally { inEndOfFrame = false; }
            RunDestroys();
            if (pendingScene != null) { var s = pendingScene; pendingScene = null; LoadScene(s); }
        }

        // --- scenes ---
        public static void RegisterScene(string name, Action build)
        {
            int i = sceneBuilders.FindIndex(p => p.Key == name);
            var entry = new KeyValuePair<string, Action>(name, build);
            if (i >= 0) sceneBuilders[i] = entry; else sceneBuilders.Add(entry);
        }
        internal static int SceneIndex(string name) { return sceneBuilders.FindIndex(p => p.Key == name); }

        public static void LoadScene(string name)
        {
            pendingScene = null;
            foreach (var g in roots.ToArray()) if (!g.dontDestroy) DestroyNow(g);
            pendingDestroys.RemoveAll(p => !Object.IsAlive(p.obj));
            activeScene = name;
            int i = SceneIndex(name);
            if (i >= 0) sceneBuilders[i].Value?.Invoke();
            else Debug.LogError("Scene '" + name + "' couldn't be loaded: no builder registered");
            SceneManager.RaiseLoaded(name);
        }

        // --- assets ---
        public static void RegisterAsset(string path, Object asset) { Resources.assets[Resources.Norm(path)] = asset; }
        public static GameObject Prefab(string path, Func<GameObject> build)
        {
            GameObject root;
            assetMode++;
            try { root = build(); } finally { assetMode--; }
            MarkAsset(root);
            RegisterAsset(path, root);
            return root;
        }
        static void MarkAsset(GameObject g)
        {
            if (!g.isAsset) { sceneObjects.Remove(g); roots.Remove(g); g.isAsset = true; assetObjects.Add(g); }
            foreach (var ch in g.transform.children) MarkAsset(ch.go);
        }

        // --- reset ---
        public static void Reset()
        {
            pendingScene = null;
            pendingDestroys.Clear();
            for (int pass = 0; pass < 3 && sceneObjects.Count > 0; pass++)
                foreach (var g in roots.ToArray())
                {
                    if (pass < 2) DestroyNow(g);
                    else { g.destroyed = true; foreach (var c in g.components) c.destroyed = true; }
                }
            foreach (var g in sceneObjects.ToArray()) { g.destroyed = true; foreach (var c in g.components) c.destroyed = true; }
            foreach (var g in assetObjects) { g.destroyed = true; foreach (var c in g.components) c.destroyed = true; }
            sceneObjects.Clear(); assetObjects.Clear(); roots.Clear(); pendingStarts.Clear(); pendingDestroys.Clear();
            Coroutines.all.Clear(); Invokes.Clear();
            sceneBuilders.Clear();
            foreach (var o in Resources.placeholders.Values) o.destroyed = true;
            Resources.assets.Clear(); Resources.placeholders.Clear();
            PlayerPrefs.DeleteAll();
            Time.Reset();
            Application.Reset();
            activeScene = ""; pendingScene = null; assetMode = 0; inEndOfFrame = false; deltaTime = 1f / 30;
            SceneManager.ClearListeners();
            exceptions.Clear();
            Debug.logs.Clear();
            OnReset?.Invoke();
        }
    }
}
