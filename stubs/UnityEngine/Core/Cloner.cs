// Stand-in for Unity's Instantiate (Unity is not available here): clones a whole hierarchy; component fields
// are copied by reflection, references into the cloned hierarchy are remapped to the clones (also inside
// arrays, List<T> and [Serializable] classes), UnityEvents get their own listener lists; what Unity would
// not serialize (delegates, dictionaries, plain non-[Serializable] objects) keeps the new
// component's own value. Awake/OnEnable of the clone run once the whole hierarchy is built.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;
using UnityEngine.Events;

namespace UnityEngine
{
    internal static class Cloner
    {
        const BindingFlags Fields = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
        static readonly HashSet<Type> engineBases = new HashSet<Type> { typeof(Object), typeof(Component), typeof(Behaviour), typeof(MonoBehaviour), typeof(Transform), typeof(RectTransform), typeof(GameObject) };

        class RefEq : IEqualityComparer<object>
        {
            public new bool Equals(object a, object b) { return ReferenceEquals(a, b); }
            public int GetHashCode(object o) { return RuntimeHelpers.GetHashCode(o); }
        }

        internal static Object Clone(Object original)
        {
            if (!Object.IsAlive(original)) throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject srcGo = original as GameObject ?? (original as Component)?.go;
            if (srcGo == null)
            {
                // Unity copies an asset through serialization, so its arrays, lists and
                // serializable objects become the clone's own; here every field value is taken as
                // it stands, so such objects are shared with the original.
                var copy = (Object)CopyPlain(original, new Dictionary<object, object>(new RefEq()), true);
                copy.instanceId = NewId(); copy.destroyed = false; copy.objName = original.objName + "(Clone)";
                return copy;
            }
            var map = new Dictionary<object, object>(new RefEq());
            var root = Build(srcGo, map);
            root.objName = srcGo.objName + "(Clone)";
            root.suspended = true;
            foreach (var pair in new List<KeyValuePair<object, object>>(map))
                if (pair.Key is Component sc && !(sc is Transform)) CopyFields(sc, (Component)pair.Value, map);

            root.suspended = false;
            Lifecycle.RefreshTree(root);
            return original is GameObject ? root : (Object)map[original];
        }
        static int NewId() { return new Object().instanceId; }

        static GameObject Build(GameObject src, Dictionary<object, object> map)
        {
            var st = src.transform;
            var g = new GameObject(src.objName, st is RectTransform ? new[] { typeof(RectTransform) } : new Type[0]);
            g.tag = src.tag; g.layer = src.layer; g.activeFlag = src.activeFlag;
            var t = g.transform;
            map[src] = g; map[st] = t;
            if (st is RectTransform srt) ((RectTransform)t).CopyRectFrom(srt);
            else t.localPos = st.localPos;
            t.localRot = st.localRot; t.localScl = st.localScl;
            foreach (var c in src.components)
            {
                if (c is Transform || c.destroyed) continue;
                var nc = (Component)Activator.CreateInstance(c.GetType(), true);
                if (c is Behaviour b) ((Behaviour)nc).enabledFlag = b.enabledFlag;
                g.Attach(nc);
                map[c] = nc;
            }
            foreach (var ch in st.children)
            {
                if (ch.destroyed) continue;
                var cg = Build(ch.go, map);
                Host.roots.Remove(cg);
                cg.transform.parentT = t;
                t.children.Add(cg.transform);
            }
            return g;
        }

        static void CopyFields(object src, object dst, Dictionary<object, object> map)
        {
            for (var type = src.GetType(); type != null && !engineBases.Contains(type) && type != typeof(object); type = type.BaseType)
                foreach (var f in type.GetFields(Fields))
                {
                    // Unity copies only the fields it serializes, public or marked SerializeField
                    // and not readonly; here private, protected and readonly fields are copied as
                    // well.
                    if (f.IsLiteral || f.IsDefined(typeof(NonSerializedAttribute), false)) continue;
                    object v = f.GetValue(src);
                    if (Keep(v)) continue;   // leave the fresh object's own value
                    f.SetValue(dst, Map(v, map));
                }
        }

        // Like Unity, leave the fresh object's own value for what Unity does not serialize: delegates,
        // collections other than arrays and List<T>, and instances of non-[Serializable] classes.
        static bool Keep(object v)
        {
            if (v == null) return false;
            if (v is Delegate) return true;
            if (v is Array || v is string || v is UnityEventBase || v is Object) return false;
            var t = v.GetType();
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return false;
            if (v is ICollection || v is IEnumerable && t.Namespace != null && t.Namespace.StartsWith("System.Collections")) return true;
            return t.IsClass && !IsSer(t) && (t.Namespace == null || !t.Namespace.StartsWith("UnityEngine"));
        }

        static bool IsSer(Type t) { return t.IsDefined(typeof(SerializableAttribute), false); }

        static object Map(object v, Dictionary<object, object> map)
        {
            if (v == null) return null;
            if (v is Delegate) return null;
            var t = v.GetType();
            if (t.IsPrimitive || t.IsEnum || v is string) return v;
            if (t.IsValueType && t.Namespace == "UnityEngine") return v;
            if (v is Object o) return map.TryGetValue(o, out var m) ? m : o;
            if (v is UnityEventBase ev) return ev.CloneListeners();
            // Unity serializes plain objects by value, so two fields sharing one object, or a
            // cycle, come out as separate copies, and a null one as a fresh instance; here shared
            // objects stay shared and null stays null.
            if (map.TryGetValue(v, out var seen) && !t.IsValueType) return seen;
            if (v is Array arr)
            {
                var na = Array.CreateInstance(t.GetElementType(), arr.Length);
                map[v] = na;
                for (int i = 0; i < arr.Length; i++) { var e = arr.GetValue(i); na.SetValue(Keep(e) ? null : Map(e, map), i); }
                return na;
            }
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                var nl = (IList)Activator.CreateInstance(t);
                map[v] = nl;
                foreach (var e in (IList)v) nl.Add(Keep(e) ? null : Map(e, map));
                return nl;
            }
            if (IsSer(t) && !(v is Delegate) && (t.Namespace == null || !t.Namespace.StartsWith("System"))) return CopyPlain(v, map, false);
            return v;
        }

        // Field-by-field copy of a [Serializable] class/struct (or a non-GameObject asset).
        static object CopyPlain(object v, Dictionary<object, object> map, bool shallowAsset)
        {
            var t = v.GetType();
            object copy = RuntimeHelpers.GetUninitializedObject(t);
            if (!t.IsValueType) map[v] = copy;
            for (var ty = t; ty != null && ty != typeof(object); ty = ty.BaseType)
                foreach (var f in ty.GetFields(Fields))
                {
                    if (f.IsLiteral) continue;
                    var fv = f.GetValue(v);
                    f.SetValue(copy, shallowAsset ? fv : Map(fv, map));
                }
            return copy;
        }
    }
}
