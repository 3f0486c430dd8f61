// Stand-in for the DOTween tween library (not served by any registry): the DOTween manager and the
// chained settings/control methods. Every running tween advances on Host.OnUpdate(dt); Host.Reset
// drops them all. A tween whose target (a UnityEngine Object) was destroyed is killed silently.
using System;
using System.Collections.Generic;
using DG.Tweening.Core;
using UnityEngine;

namespace DG.Tweening
{
    public static class DOTween
    {
        internal static readonly List<Tween> tweens = new List<Tween>();
        static bool hooked;

        static void Hook()
        {
            if (hooked) return;
            hooked = true;
            Host.OnUpdate += Tick;
            Host.OnReset += () => { foreach (var t in tweens) t.active = false; tweens.Clear(); };
        }

        static void Tick(float dt)
        {
            foreach (var t in tweens.ToArray())
            {
                if (!t.active || t.parent != null) continue;
                if (!t.TargetAlive()) { t.active = false; continue; }
                t.Tick(dt);
            }
            tweens.RemoveAll(t => !t.active || t.parent != null);
        }

        internal static T Register<T>(T t) where T : Tween
        {
            Hook();
            tweens.Add(t);
            return t;
        }

        /// <summary>A tween of a zero duration shows its end value at once (it still completes on the next frame).</summary>
        internal static T Make<T>(T t) where T : Tweener
        {
            Register(t);
            if (t.duration <= 0f) { t.Startup(); t.Apply(1f); }
            return t;
        }

        internal static TweenerCore<T1, T2, TO> Core<T1, T2, TO>(object target, DOGetter<T1> g, DOSetter<T1> s, T2 end, float duration) where TO : struct
        {
            var t = new TweenerCore<T1, T2, TO>(g, s, end, duration);
            t.target = target;
            return t;
        }

        public static Sequence Sequence() { return Register(new Sequence()); }

        static bool Matches(Tween t, object targetOrId)
        {
            return t.active && t.parent == null && Equals(t.target, targetOrId) && targetOrId != null;
        }
        static int ForEach(object targetOrId, Action<Tween> act)
        {
            int n = 0;
            foreach (var t in tweens.ToArray()) if (targetOrId == null ? t.active && t.parent == null : Matches(t, targetOrId)) { act(t); n++; }
            return n;
        }

        public static int Kill(object targetOrId, bool complete = false) { return ForEach(targetOrId ?? new object(), t => t.Kill(complete)); }
        /// <summary>Puts the tweens back to their start values and pauses them.</summary>
        public static int Rewind(object targetOrId)
        {
            return ForEach(targetOrId ?? new object(), t =>
            {
                if (t.started) { if (t is Sequence) t.RewindValues(); else t.ShowQuiet(0f); }
                t.ResetState(); t.playing = false;
            });
        }
    }

    /// <summary>DOTween's chained settings (SetEase, SetLoops, OnComplete ...), each returning the tween.</summary>
    public static class TweenSettingsExtensions
    {
        public static T SetTarget<T>(this T t, object target) where T : Tween { if (t != null) t.target = target; return t; }
        public static T SetLoops<T>(this T t, int loops) where T : Tween { if (t != null) t.loops = loops == 0 ? 1 : loops; return t; }
        public static T SetLoops<T>(this T t, int loops, LoopType loopType) where T : Tween
        {
            if (t == null) return t;
            t.loops = loops == 0 ? 1 : loops;
            t.loopType = loopType;
            return t;
        }
        public static T SetEase<T>(this T t, Ease ease) where T : Tween { if (t != null) t.easeType = ease == Ease.Unset ? Ease.OutQuad : ease; return t; }
        public static T SetRelative<T>(this T t) where T : Tween { return t.SetRelative(true); }
        public static T SetRelative<T>(this T t, bool isRelative) where T : Tween { if (t != null && !t.started) t.isRelative = isRelative; return t; }
        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween { if (t != null) t.onComplete = action; return t; }
    }

    /// <summary>DOTween's control methods on a tween (Play, Pause, Kill).</summary>
    public static class TweenExtensions
    {
        public static T Play<T>(this T t) where T : Tween
        {
            if (t == null || !t.active || t.playing) return t;
            t.playing = true;
            return t;
        }
        public static T Pause<T>(this T t) where T : Tween
        {
            if (t == null || !t.active || !t.playing) return t;
            t.playing = false;
            return t;
        }
        public static void Kill(this Tween t, bool complete = false)
        {
            if (t == null || !t.active) return;
            if (complete) t.DoComplete();
            t.DoKill();
        }
    }
}
