// Stand-in for Unity's coroutine scheduler and yield instructions (Unity is not available here):
// yield null, WaitForSeconds, WaitForEndOfFrame, nested IEnumerator, Coroutine.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class WaitForSeconds { internal float seconds; public WaitForSeconds(float seconds) { this.seconds = seconds; } }
    public sealed class WaitForEndOfFrame { }

    public sealed class Coroutine
    {
        internal MonoBehaviour owner;
        internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal object waiting;        // current yield value
        internal float waitUntil;       // for WaitForSeconds
        internal int readyFrame;        // frame from which a plain yield may resume
        internal bool done;
    }

    internal static class Coroutines
    {
        internal static readonly List<Coroutine> all = new List<Coroutine>();

        internal static Coroutine Start(MonoBehaviour owner, IEnumerator routine)
        {
            if (routine == null) return null;
            if (!Object.IsAlive(owner) || !owner.go.IsLive)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
                return null;
            }
            var co = new Coroutine { owner = owner };
            co.stack.Push(routine);
            all.Add(co);
            Advance(co);
            return co;
        }

        internal static void StopOwnedBy(Component owner) { foreach (var c in all.ToArray()) if (c.owner == (object)owner) Finish(c); }
        static void Finish(Coroutine c) { c.done = true; all.Remove(c); }

        // Runs the coroutine until its next wait.
        static void Advance(Coroutine co)
        {
            while (!co.done)
            {
                var e = co.stack.Peek();
                bool more;
                try { more = e.MoveNext(); }
                catch (Exception ex) { Host.Report(ex); Finish(co); return; }
                if (co.done) return;
                if (!more)
                {
                    co.stack.Pop();
                    if (co.stack.Count == 0)
                    {
                        Finish(co);
                        foreach (var wt in all.ToArray()) if (wt.waiting == co && !wt.done && !Host.inEndOfFrame && Time.frameCount >= wt.readyFrame) Advance(wt);
                        return;
                    }
                    continue;
                }
                var y = e.Current;
                if (y is IEnumerator nested) { co.stack.Push(nested); continue; }
                co.waiting = y;
                co.readyFrame = Time.frameCount + 1;
                if (y is WaitForSeconds w) co.waitUntil = Time.time + w.seconds;
                if (y is WaitForEndOfFrame && Host.inEndOfFrame) co.readyFrame = Time.frameCount + 1;
                else if (y is WaitForEndOfFrame) co.readyFrame = Time.frameCount;
                return;
            }
        }

        static bool Ready(Coroutine co, bool endOfFrame)
        {
            var y = co.waiting;
            if (y is WaitForEndOfFrame) return endOfFrame && Time.frameCount >= co.readyFrame;
            if (endOfFrame) return false;
            if (Time.frameCount < co.readyFrame) return false;
            if (y is WaitForSeconds) return Time.time >= co.waitUntil - 1e-5f;
            if (y is Coroutine inner) return inner.done;
            // Any other yielded value resumes on the next frame here, while Unity waits on an
            // AsyncOperation until it is done.
            return true;
        }

        internal static void Tick(bool endOfFrame)
        {
            foreach (var co in all.ToArray())
            {
                if (co.done) continue;
                if (!Object.IsAlive(co.owner) || !co.owner.go.IsLive) { Finish(co); continue; }
                if (Ready(co, endOfFrame)) Advance(co);
            }
        }
    }

    // Invoke / InvokeRepeating timers, run once per frame after the coroutines.
    internal static class Invokes
    {
        class Entry { public MonoBehaviour owner; public string method; public float due, repeat; }
        static readonly List<Entry> all = new List<Entry>();

        internal static void Add(MonoBehaviour owner, string method, float time, float repeat)
        {
            all.Add(new Entry { owner = owner, method = method, due = Time.time + Math.Max(0f, time), repeat = repeat });
        }
        internal static void Cancel(MonoBehaviour owner, string method) { all.RemoveAll(e => e.owner == (object)owner && (method == null || e.method == method)); }
        internal static void Clear() { all.Clear(); }

        internal static void Tick()
        {
            foreach (var e in all.ToArray())
            {
                if (!all.Contains(e)) continue;
                if (!Object.IsAlive(e.owner)) { all.Remove(e); continue; }
                if (Time.time < e.due - 1e-5f) continue;
                if (e.repeat > 0) e.due += e.repeat; else all.Remove(e);
                var m = Lifecycle.FindMessage(e.owner.GetType(), e.method, null, false);
                if (m == null) { Debug.LogError("Trying to Invoke method: " + e.owner.GetType().Name + "." + e.method + " couldn't be called."); continue; }
                Lifecycle.Invoke(e.owner, m, m.GetParameters().Length == 0 ? null : new object[] { null });
            }
        }
    }
}
