// Stand-in for UnityEngine.Resources (Unity is not available here): answers the assets the host registered
// (Host.RegisterAsset / Host.Prefab); missing art (Sprite, Texture2D, AudioClip, Font, Material, animation
// controllers, TextAsset) becomes a blank placeholder named after the path; anything else missing is null.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Resources
    {
        internal static readonly Dictionary<string, Object> assets = new Dictionary<string, Object>(StringComparer.OrdinalIgnoreCase);
        internal static readonly Dictionary<string, Object> placeholders = new Dictionary<string, Object>(StringComparer.OrdinalIgnoreCase);
        static readonly HashSet<string> artTypes = new HashSet<string> {
            "Sprite", "Texture2D", "Texture", "AudioClip", "Font", "Material", "RuntimeAnimatorController", "TextAsset", "AnimationClip" };

        internal static string Norm(string path) { return (path ?? "").Replace('\\', '/').Trim('/'); }

        public static Object Load(string path) { assets.TryGetValue(Norm(path), out var o); return Object.IsAlive(o) ? o : null; }
        public static T Load<T>(string path) where T : Object { return (T)Load(path, typeof(T)); }
        public static Object Load(string path, Type systemTypeInstance)
        {
            var o = Load(path);
            var found = Match(o, systemTypeInstance);
            if (found != null) return found;
            if (o != null || !artTypes.Contains(systemTypeInstance.Name)) return null;
            string key = systemTypeInstance.Name + ":" + Norm(path);
            if (placeholders.TryGetValue(key, out var p) && Object.IsAlive(p)) return p;
            p = (Object)Activator.CreateInstance(systemTypeInstance, true);
            string n = Norm(path); p.name = n.Substring(n.LastIndexOf('/') + 1);
            placeholders[key] = p;
            return p;
        }
        static Object Match(Object o, Type t)
        {
            if (o == null) return null;
            if (t.IsInstanceOfType(o)) return o;
            if (o is GameObject g && typeof(Component).IsAssignableFrom(t)) return g.GetComponent(t);
            if (t.Name == "Texture2D" || t.Name == "Texture") { var tex = o.GetType().GetProperty("texture"); if (tex != null && t.IsAssignableFrom(tex.PropertyType)) return tex.GetValue(o) as Object; }
            return null;
        }

        public static T[] LoadAll<T>(string path) where T : Object { return Array.ConvertAll(LoadAll(path, typeof(T)), o => (T)o); }
        public static Object[] LoadAll(string path, Type systemTypeInstance)
        {
            string dir = Norm(path);
            var keys = new List<string>(assets.Keys);
            keys.Sort(StringComparer.OrdinalIgnoreCase);
            var l = new List<Object>();
            foreach (var k in keys)
                if (dir == "" || k.Equals(dir, StringComparison.OrdinalIgnoreCase) || k.StartsWith(dir + "/", StringComparison.OrdinalIgnoreCase))
                {
                    var m = Match(Object.IsAlive(assets[k]) ? assets[k] : null, systemTypeInstance);
                    if (m != null) l.Add(m);
                }
            return l.ToArray();
        }
        /// <summary>
        /// Frees nothing and returns nothing, whereas Unity unloads unreferenced assets and returns
        /// an AsyncOperation.
        /// </summary>
        public static void UnloadUnusedAssets() { }
    }
}
