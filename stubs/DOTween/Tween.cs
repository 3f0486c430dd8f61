// Stand-in for the DOTween tween library (not served by any registry): Tween, Tweener, Sequence and
// TweenerCore. A tween advances on the host's frames (see DOTween.cs), honouring ease, loops
// (Restart, Yoyo; -1 = infinite), relative end values and its callbacks.
using System;
using System.Collections.Generic;
using DG.Tweening.Core;

namespace DG.Tweening
{
    public abstract class Tween
    {
        internal const float Eps = 1e-4f;

        public object target;
        public bool isRelative;
        public TweenCallback onUpdate, onComplete;

        internal float duration;
        internal int loops = 1;
        internal LoopType loopType = LoopType.Restart;
        internal Ease easeType = Ease.OutQuad;
        internal bool active = true, playing = true, started, complete;
        internal Sequence parent;
        internal float position;            // time played, over all loops
        internal int completedLoops;
        internal float lastInLoop = -1f;    // place inside the current loop last shown; -1: loop not entered yet
        internal bool quiet;                // showing without callbacks

        internal float FullDuration { get { return loops < 0 ? float.PositiveInfinity : duration * loops; } }

        internal bool TargetAlive()
        {
            var o = target as UnityEngine.Object;
            return ReferenceEquals(o, null) || o != null;
        }

        /// <summary>Captures start values (once).</summary>
        internal virtual void Startup() { }
        /// <summary>Shows the state at <paramref name="to"/> inside loop <paramref name="loop"/>; from is
        /// where the previous showing in this loop was (-1 at its start), so sequences can fire callbacks.</summary>
        internal abstract void Render(int loop, float from, float to);
        /// <summary>Puts values back as at the start (sequences: their nested tweens, last first).</summary>
        internal virtual void RewindValues() { }

        internal static void Fire(TweenCallback cb)
        {
            if (cb == null) return;
            // DOTween's safe mode: an error inside a callback is reported, the tweens carry on.
            try { cb(); } catch (Exception ex) { UnityEngine.Host.Report(ex); }
        }

        internal void Tick(float dt)
        {
            if (!active || !playing || complete) return;
            GotoPos(position + dt);
        }

        internal void EnsureStarted()
        {
            if (started) return;
            started = true;
            Startup();
        }

        internal void GotoPos(float newPos)
        {
            if (!active) return;
            EnsureStarted();
            if (!active) return;
            bool infinite = loops < 0;
            float full = FullDuration;
            if (newPos < 0f) newPos = 0f;
            if (!infinite && newPos >= full - Eps) newPos = full;
            int prev = completedLoops, now;
            if (duration <= 0f) now = infinite ? prev + 1 : loops;
            else
            {
                now = (int)Math.Floor((newPos + Eps) / duration);
                if (!infinite && now > loops) now = loops;
                if (now < prev) now = prev;
            }
            bool done = !infinite && now >= loops;
            for (int l = prev; l < now && active; l++)
            {
                BeginLoop(l);
                Render(l, lastInLoop, duration);
                lastInLoop = -1f;
            }
            completedLoops = now;
            position = newPos;
            if (!done && active)
            {
                BeginLoop(now);
                float inLoop = Math.Max(0f, Math.Min(duration, newPos - now * duration));
                Render(now, lastInLoop, inLoop);
                lastInLoop = inLoop;
            }
            if (!active) return;
            Fire(onUpdate);
            if (done && active && !complete)
            {
                complete = true;
                Fire(onComplete);
                if (parent == null && active) DoKill();
            }
        }

        void BeginLoop(int loop)
        {
            if (lastInLoop < 0f && loop > 0 && loopType != LoopType.Yoyo) RewindValues();
        }

        /// <summary>Shows the place <paramref name="pos"/> without callbacks (rewinds, yoyo sequences).</summary>
        internal void ShowQuiet(float pos)
        {
            if (!active) return;
            Startup();
            int loop = duration > 0f ? (int)Math.Floor((pos + Eps) / duration) : 0;
            if (loops >= 0 && loop >= loops) loop = Math.Max(0, loops - 1);
            float inLoop = duration > 0f ? Math.Max(0f, Math.Min(duration, pos - loop * duration)) : 0f;
            quiet = true;
            try { Render(loop, -1f, inLoop); } finally { quiet = false; }
        }

        internal void ResetState()
        {
            position = 0f; completedLoops = 0; lastInLoop = -1f; complete = false;
        }

        internal void DoComplete()
        {
            if (!active || loops < 0 || complete) return;
            GotoPos(FullDuration);
        }

        internal virtual void DoKill()
        {
            if (!active) return;
            active = false;
            playing = false;
        }
    }

    public abstract class Tweener : Tween
    {
        internal override void Render(int loop, float from, float to)
        {
            // A target that is a destroyed Unity object only makes this render nothing. The tween
            // keeps running and still fires onUpdate and onComplete, whereas DOTween's safe mode
            // kills tweens whose target has been destroyed.
            if (!TargetAlive()) return;
            float p = duration > 0f ? to / duration : 1f;
            if (loopType == LoopType.Yoyo && (loop & 1) == 1) p = 1f - p;
            Apply(EaseCurves.Evaluate(easeType, p));
        }
        /// <summary>Sets the target to the eased fraction e.</summary>
        internal abstract void Apply(float e);
    }

    /// <summary>A tween along a curve built from the start value at startup (shakes, paths).</summary>
    internal sealed class CurveTweener : Tweener
    {
        internal DOGetter<UnityEngine.Vector3> getter;
        internal DOSetter<UnityEngine.Vector3> setter;
        internal Func<UnityEngine.Vector3, Func<float, UnityEngine.Vector3>> build;
        Func<float, UnityEngine.Vector3> curve;

        internal override void Startup()
        {
            if (curve != null || !TargetAlive()) return;
            var start = getter();
            curve = build(start);
        }
        internal override void Apply(float e)
        {
            if (curve == null) Startup();
            if (curve != null) setter(curve(e));
        }
    }

    public sealed class Sequence : Tween
    {
        sealed class Item { public float at; public Tween tween; public TweenCallback callback; }
        readonly List<Item> items = new List<Item>();
        float lastStart;

        internal Sequence() { easeType = Ease.Linear; }

        void Add(float at, Tween t, TweenCallback cb)
        {
            var it = new Item { at = Math.Max(0f, at), tween = t, callback = cb };
            if (t != null)
            {
                t.parent = this;
                if (t.loops < 0) t.loops = 1;
                t.playing = true;
                duration = Math.Max(duration, it.at + t.FullDuration);
            }
            else duration = Math.Max(duration, it.at);
            int i = items.Count;
            while (i > 0 && items[i - 1].at > it.at) i--;
            items.Insert(i, it);
        }

        public Sequence Append(Tween t) { if (t == null) return this; lastStart = duration; Add(duration, t, null); return this; }
        public Sequence Join(Tween t) { if (t == null) return this; Add(lastStart, t, null); return this; }
        public Sequence AppendInterval(float interval) { duration += Math.Max(0f, interval); return this; }
        public Sequence AppendCallback(TweenCallback callback) { Add(duration, null, callback); return this; }

        /// <summary>
        /// A sequence's own easeType is never consulted here, so its timeline always runs linearly,
        /// unlike DOTween, which applies a sequence's ease to its whole timeline.
        /// </summary>
        internal override void Render(int loop, float from, float to)
        {
            bool back = loopType == LoopType.Yoyo && (loop & 1) == 1;
            if (back || quiet)
            {
                float p = back ? duration - to : to;
                for (int k = 0; k < items.Count && active; k++)
                {
                    int i = back ? items.Count - 1 - k : k;
                    var t = items[i].tween;
                    if (t != null && t.active && (t.started || p + Eps >= items[i].at))
                        t.ShowQuiet(Math.Max(0f, Math.Min(t.FullDuration, p - items[i].at)));
                }
                return;
            }
            for (int i = 0; i < items.Count && active; i++)
            {
                var it = items[i];
                if (it.callback != null)
                {
                    if (from + Eps < it.at && it.at <= to + Eps) Fire(it.callback);
                    continue;
                }
                var t = it.tween;
                if (!t.active) continue;
                float s = it.at, e = it.at + t.FullDuration;
                if (to + Eps >= s && from + Eps < e) t.GotoPos(Math.Min(to - s, t.FullDuration));
            }
        }

        internal override void RewindValues()
        {
            for (int i = items.Count - 1; i >= 0; i--)
            {
                var t = items[i].tween;
                if (t == null || !t.active || !t.started) continue;
                if (t is Sequence) t.RewindValues(); else t.ShowQuiet(0f);
                t.ResetState();
            }
        }

        internal override void DoKill()
        {
            if (!active) return;
            base.DoKill();
            foreach (var it in items) if (it.tween != null) it.tween.active = false;
        }
    }
}

namespace DG.Tweening.Core
{
    /// <summary>A tween of a value of type T1, interpolated as T2 (float, Vector3).</summary>
    public class TweenerCore<T1, T2, TPlugOptions> : Tweener where TPlugOptions : struct
    {
        public T2 startValue, endValue, changeValue;
        public DOGetter<T1> getter;
        public DOSetter<T1> setter;
        internal Func<T1, T2> toPlug;
        internal Func<T2, T1> fromPlug;
        internal Func<T2, T2, T2> fixChange;   // (start, change) -> change, e.g. shortest rotation
        bool captured;

        internal TweenerCore(DOGetter<T1> getter, DOSetter<T1> setter, T2 endValue, float duration)
        {
            this.getter = getter; this.setter = setter; this.endValue = endValue; this.duration = Math.Max(0f, duration);
            toPlug = v => (T2)(object)v;
            fromPlug = v => (T1)(object)v;
        }

        internal override void Startup()
        {
            if (captured || !TargetAlive()) return;
            captured = true;
            startValue = toPlug(getter());
            if (isRelative) { changeValue = endValue; endValue = PlugMath<T2>.Mad(startValue, endValue, 1f); }
            else changeValue = PlugMath<T2>.Mad(endValue, startValue, -1f);
            if (fixChange != null) changeValue = fixChange(startValue, changeValue);
        }

        internal override void Apply(float e)
        {
            if (!captured) Startup();
            if (!captured) return;
            setter(fromPlug(PlugMath<T2>.Mad(startValue, changeValue, e)));
        }
    }

    /// <summary>a + b * k for the value types tweens interpolate.</summary>
    internal static class PlugMath<T>
    {
        /// <summary>
        /// Only float and Vector3 are handled, so a tween of any other plug type throws
        /// NotSupportedException at startup. DOTween has plug-ins for colours, Vector2, rectangles,
        /// strings and more.
        /// </summary>
        public static T Mad(T a, T b, float k)
        {
            object r;
            if (a is float fa) r = fa + (float)(object)b * k;
            else if (a is UnityEngine.Vector3 va) { var vb = (UnityEngine.Vector3)(object)b; r = new UnityEngine.Vector3(va.x + vb.x * k, va.y + vb.y * k, va.z + vb.z * k); }
            else throw new NotSupportedException("No tween plug-in for " + typeof(T).Name);
            return (T)r;
        }
    }
}
