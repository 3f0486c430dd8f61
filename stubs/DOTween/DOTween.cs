// Stand-in for the DOTween tween library (not served by any registry): the DOTween manager and the
// chained settings/control methods. Every running tween advances on Host.OnUpdate(dt); Host.Reset
// drops them all. A tween whose target (a UnityEngine Object) was destroyed is killed silently.
using System;
using System.Collections.Generic;
using DG.Tweening.Core;
using DG.Tweening.Plugins.Options;
using UnityEngine;

namespace DG.Tweening
{
    public static class DOTween
    {
        public static Ease defaultEaseType = Ease.OutQuad;
        public static LoopType defaultLoopType = LoopType.Restart;
        public static bool defaultAutoKill = true;
        public static bool useSafeMode = true;
        public static float timeScale = 1f;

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
                t.Tick(dt * timeScale);
            }
            tweens.RemoveAll(t => !t.active || t.parent != null);
        }

        internal static T Register<T>(T t) where T : Tween
        {
            Hook();
            t.easeType = t is Sequence ? Ease.Linear : defaultEaseType;
            t.loopType = defaultLoopType;
            t.autoKill = defaultAutoKill;
            tweens.Add(t);
            return t;
        }

        /// <summary>A tween of a zero duration shows its end value at once (it still completes on the next frame).</summary>
        internal static T Make<T>(T t) where T : Tweener
        {
            Register(t);
            if (t.duration <= 0f) { t.Startup(); t.Apply(1f, 0); }
            return t;
        }

        internal static TweenerCore<T1, T2, TO> Core<T1, T2, TO>(object target, DOGetter<T1> g, DOSetter<T1> s, T2 end, float duration) where TO : struct
        {
            var t = new TweenerCore<T1, T2, TO>(g, s, end, duration);
            t.target = target;
            return t;
        }

        public static Sequence Sequence() { return Register(new Sequence()); }

        public static TweenerCore<float, float, FloatOptions> To(DOGetter<float> getter, DOSetter<float> setter, float endValue, float duration)
        { return Make(Core<float, float, FloatOptions>(null, getter, setter, endValue, duration)); }
        public static TweenerCore<int, int, NoOptions> To(DOGetter<int> getter, DOSetter<int> setter, int endValue, float duration)
        { return Make(Core<int, int, NoOptions>(null, getter, setter, endValue, duration)); }
        public static TweenerCore<Vector2, Vector2, VectorOptions> To(DOGetter<Vector2> getter, DOSetter<Vector2> setter, Vector2 endValue, float duration)
        { return Make(Core<Vector2, Vector2, VectorOptions>(null, getter, setter, endValue, duration)); }
        public static TweenerCore<Vector3, Vector3, VectorOptions> To(DOGetter<Vector3> getter, DOSetter<Vector3> setter, Vector3 endValue, float duration)
        { return Make(Core<Vector3, Vector3, VectorOptions>(null, getter, setter, endValue, duration)); }
        public static TweenerCore<Color, Color, ColorOptions> To(DOGetter<Color> getter, DOSetter<Color> setter, Color endValue, float duration)
        { return Make(Core<Color, Color, ColorOptions>(null, getter, setter, endValue, duration)); }

        static bool Matches(Tween t, object targetOrId)
        {
            return t.active && t.parent == null && (Equals(t.target, targetOrId) || Equals(t.id, targetOrId)) && targetOrId != null;
        }
        static int ForEach(object targetOrId, Action<Tween> act)
        {
            int n = 0;
            foreach (var t in tweens.ToArray()) if (targetOrId == null ? t.active && t.parent == null : Matches(t, targetOrId)) { act(t); n++; }
            return n;
        }

        public static int Kill(object targetOrId, bool complete = false) { return ForEach(targetOrId ?? new object(), t => t.Kill(complete)); }
        public static int KillAll(bool complete = false) { return ForEach(null, t => t.Kill(complete)); }
        public static int Complete(object targetOrId) { return ForEach(targetOrId ?? new object(), t => t.Complete()); }
        public static int Pause(object targetOrId) { return ForEach(targetOrId ?? new object(), t => t.Pause()); }
        public static int Play(object targetOrId) { return ForEach(targetOrId ?? new object(), t => t.Play()); }
        public static int Restart(object targetOrId) { return ForEach(targetOrId ?? new object(), t => t.Restart()); }
        public static int PauseAll() { return ForEach(null, t => t.Pause()); }
        public static int PlayAll() { return ForEach(null, t => t.Play()); }
        public static int CompleteAll() { return ForEach(null, t => t.Complete()); }
        public static bool IsTweening(object targetOrId) { foreach (var t in tweens) if (Matches(t, targetOrId) && t.IsPlaying()) return true; return false; }
        public static int TotalPlayingTweens() { int n = 0; foreach (var t in tweens) if (t.parent == null && t.IsPlaying()) n++; return n; }
        public static void Clear(bool destroy = false) { foreach (var t in tweens) t.active = false; tweens.Clear(); }
    }

    /// <summary>DOTween's chained settings (SetEase, SetLoops, OnComplete ...), each returning the tween.</summary>
    public static class TweenSettingsExtensions
    {
        public static T SetAutoKill<T>(this T t) where T : Tween { return t.SetAutoKill(true); }
        public static T SetAutoKill<T>(this T t, bool autoKillOnCompletion) where T : Tween { if (t != null) t.autoKill = autoKillOnCompletion; return t; }
        public static T SetId<T>(this T t, object id) where T : Tween { if (t != null) t.id = id; return t; }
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
        public static T SetDelay<T>(this T t, float delay) where T : Tween
        {
            if (t == null || t.started) return t;
            t.delay = t.delayLeft = Math.Max(0f, delay);
            return t;
        }
        public static T SetRelative<T>(this T t) where T : Tween { return t.SetRelative(true); }
        public static T SetRelative<T>(this T t, bool isRelative) where T : Tween { if (t != null && !t.started) t.isRelative = isRelative; return t; }
        public static T SetSpeedBased<T>(this T t, bool isSpeedBased = true) where T : Tween { return t; }
        public static T SetUpdate<T>(this T t, bool isIndependentUpdate) where T : Tween { return t; }
        public static T SetUpdate<T>(this T t, UpdateType updateType, bool isIndependentUpdate = false) where T : Tween { return t; }
        public static T OnStart<T>(this T t, TweenCallback action) where T : Tween { if (t != null) t.onStart = action; return t; }
        public static T OnPlay<T>(this T t, TweenCallback action) where T : Tween { if (t != null) t.onPlay = action; return t; }
        public static T OnPause<T>(this T t, TweenCallback action) where T : Tween { if (t != null) t.onPause = action; return t; }
        public static T OnRewind<T>(this T t, TweenCallback action) where T : Tween { if (t != null) t.onRewind = action; return t; }
        public static T OnUpdate<T>(this T t, TweenCallback action) where T : Tween { if (t != null) t.onUpdate = action; return t; }
        public static T OnStepComplete<T>(this T t, TweenCallback action) where T : Tween { if (t != null) t.onStepComplete = action; return t; }
        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween { if (t != null) t.onComplete = action; return t; }
        public static T OnKill<T>(this T t, TweenCallback action) where T : Tween { if (t != null) t.onKill = action; return t; }
    }

    /// <summary>DOTween's control methods on a tween (Play, Pause, Kill, Complete ...).</summary>
    public static class TweenExtensions
    {
        public static T Play<T>(this T t) where T : Tween
        {
            if (t == null || !t.active || t.playing) return t;
            t.playing = true;
            if (t.started) Tween.Fire(t.onPlay);
            return t;
        }
        public static T Pause<T>(this T t) where T : Tween
        {
            if (t == null || !t.active || !t.playing) return t;
            t.playing = false;
            Tween.Fire(t.onPause);
            return t;
        }
        public static void TogglePause(this Tween t) { if (t == null) return; if (t.playing) t.Pause(); else t.Play(); }
        public static void Kill(this Tween t, bool complete = false)
        {
            if (t == null || !t.active) return;
            if (complete) t.DoComplete();
            t.DoKill();
        }
        public static void Complete(this Tween t) { if (t != null) t.DoComplete(); }
        public static void Complete(this Tween t, bool withCallbacks) { if (t != null) t.DoComplete(); }
        public static void Restart(this Tween t, bool includeDelay = true, float changeDelayTo = -1f)
        {
            if (t == null) return;
            if (changeDelayTo >= 0f) t.delay = changeDelayTo;
            t.DoRestart(includeDelay, true);
        }
        public static void Rewind(this Tween t, bool includeDelay = true)
        {
            if (t == null || !t.active) return;
            t.DoRestart(includeDelay, false);
            Tween.Fire(t.onRewind);
        }
        public static void Goto(this Tween t, float to, bool andPlay = false)
        {
            if (t == null || !t.active) return;
            t.delayLeft = 0f;
            if (to < t.position) { t.DoRestart(false, t.playing); }
            t.GotoPos(to);
            if (andPlay) t.Play(); else if (t.active) t.playing = false;
        }
        public static bool IsActive(this Tween t) { return t != null && t.active; }
        public static bool IsPlaying(this Tween t) { return t != null && t.active && t.playing && !t.complete; }
        public static bool IsComplete(this Tween t) { return t != null && t.active && t.complete; }
        public static float Duration(this Tween t, bool includeLoops = true) { return t == null ? 0f : includeLoops ? t.FullDuration : t.duration; }
        public static float Elapsed(this Tween t, bool includeLoops = true)
        {
            if (t == null) return 0f;
            return includeLoops ? t.position : (t.complete ? t.duration : Math.Max(0f, t.lastInLoop));
        }
        public static float ElapsedPercentage(this Tween t, bool includeLoops = true)
        {
            float d = t.Duration(includeLoops);
            return d > 0f && !float.IsInfinity(d) ? t.Elapsed(includeLoops) / d : (t != null && t.complete ? 1f : 0f);
        }
        public static int CompletedLoops(this Tween t) { return t == null ? 0 : t.completedLoops; }
        public static float Delay(this Tween t) { return t == null ? 0f : t.delay; }
    }
}
