// Stand-in for Unity's coroutine scheduler and yield instructions (Unity is not available here):
// yield null, WaitForSeconds(Realtime), WaitForEndOfFrame, nested IEnumerator, Coroutine, CustomYieldInstruction.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class YieldInstruction { }
    public sealed class WaitForSeconds : YieldInstruction { internal float seconds; public WaitForSeconds(float seconds) { this.seconds = seconds; } }
    public class WaitForSecondsRealtime : CustomYieldInstruction
    {
        float until; public float waitTime { get; set; }
        public WaitForSecondsRealtime(float time) { waitTime = time; until = Time.realtimeSinceStartup + time; }
        public override bool keepWaiting { get { return Time.realtimeSinceStartup < until; } }
    }
    public sealed class WaitForEndOfFrame : YieldInstruction { }
    public sealed class WaitForFixedUpdate : YieldInstruction { }
    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }
        public object Current { get { return null; } }
        public bool MoveNext() { return keepWaiting; }
        public virtual void Reset() { }
    }
    public sealed class WaitUntil : CustomYieldInstruction
    {
        readonly Func<bool> predicate; public WaitUntil(Func<bool> predicate) { this.predicate = predicate; }
        public override bool keepWaiting { get { return !predicate(); } }
    }
    public sealed class WaitWhile : CustomYieldInstruction
    {
        readonly Func<bool> predicate; public WaitWhile(Func<bool> predicate) { this.predicate = predicate; }
        public override bool keepWaiting { get { return predicate(); } }
    }
    public class AsyncOperation : YieldInstruction
    {
        public bool isDone { get { return true; } }
        public float progress { get { return 1f; } }
        public bool allowSceneActivation { get; set; } = true;
        public int priority { get; set; }
        public event Action<AsyncOperation> completed { add { value?.Invoke(this); } remove { } }
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal IEnumerator root;
        internal string methodName;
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
            var co = new Coroutine { owner = owner, root = routine };
            co.stack.Push(routine);
            all.Add(co);
            Advance(co);
            return co;
        }

        internal static void Stop(MonoBehaviour owner, Predicate<Coroutine> which)
        {
            foreach (var c in all.ToArray()) if (c.owner == (object)owner && !c.done && which(c)) Finish(c);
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
                if (y is IEnumerator nested && !(y is CustomYieldInstruction)) { co.stack.Push(nested); continue; }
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
            if (y is CustomYieldInstruction cy) { try { return !cy.keepWaiting; } catch (Exception ex) { Host.Report(ex); Finish(co); return false; } }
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
        internal static bool Has(MonoBehaviour owner, string method) { return all.Exists(e => e.owner == (object)owner && (method == null || e.method == method)); }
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
