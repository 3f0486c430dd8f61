// Stand-in for the DOTween tween library (not served by any registry): the shortcut extension methods
// (DOMove, DOScale, DORotate, DOFade, DOAnchorPosX, DOShakeRotation, DOKill ...) on Transform,
// RectTransform, SpriteRenderer, UI Graphic and CanvasGroup. Each tween's target is the object it
// was called on, so DOKill / DOTween.Kill(target) find it.
using System;
using System.Collections.Generic;
using DG.Tweening.Core;
using DG.Tweening.Plugins.Options;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    public static class ShortcutExtensions
    {
        // Shakes draw from their own generator so they leave UnityEngine.Random's sequence alone.
        static readonly System.Random shakeRandom = new System.Random(12345);

        static TweenerCore<Vector3, Vector3, VectorOptions> V3(object target, DOGetter<Vector3> g, DOSetter<Vector3> s, Vector3 end, float d)
        { return DOTween.Make(DOTween.Core<Vector3, Vector3, VectorOptions>(target, g, s, end, d)); }
        static TweenerCore<float, float, FloatOptions> F(object target, DOGetter<float> g, DOSetter<float> s, float end, float d)
        { return DOTween.Make(DOTween.Core<float, float, FloatOptions>(target, g, s, end, d)); }

        static Vector3 WithX(Vector3 v, float x) { v.x = x; return v; }
        static Vector3 WithY(Vector3 v, float y) { v.y = y; return v; }

        // ---- Transform: position ----
        public static Tweener DOMove(this Transform target, Vector3 endValue, float duration)
        { return V3(target, () => target.position, v => target.position = v, endValue, duration); }
        public static Tweener DOMoveY(this Transform target, float endValue, float duration)
        { return F(target, () => target.position.y, v => target.position = WithY(target.position, v), endValue, duration); }
        public static Tweener DOLocalMove(this Transform target, Vector3 endValue, float duration)
        { return V3(target, () => target.localPosition, v => target.localPosition = v, endValue, duration); }
        public static Tweener DOLocalMoveX(this Transform target, float endValue, float duration)
        { return F(target, () => target.localPosition.x, v => target.localPosition = WithX(target.localPosition, v), endValue, duration); }
        public static Tweener DOLocalMoveY(this Transform target, float endValue, float duration)
        { return F(target, () => target.localPosition.y, v => target.localPosition = WithY(target.localPosition, v), endValue, duration); }

        // ---- Transform: rotation ----
        static Tweener Rotate(Transform target, bool local, Vector3 endValue, float duration, RotateMode mode)
        {
            DOGetter<Quaternion> get = () => local ? target.localRotation : target.rotation;
            DOSetter<Quaternion> set = q => { if (local) target.localRotation = q; else target.rotation = q; };
            if (mode == RotateMode.LocalAxisAdd)
            {
                // Turns the start rotation further by endValue (around local axes).
                Quaternion q0 = Quaternion.identity;
                return V3(target, () => { q0 = get(); return Vector3.zero; },
                    v => set(q0 * Quaternion.Euler(v)), endValue, duration);
            }
            var t = DOTween.Core<Quaternion, Vector3, QuaternionOptions>(target, get, set, endValue, duration);
            t.toPlug = q => q.eulerAngles;
            t.fromPlug = v => Quaternion.Euler(v);
            if (mode == RotateMode.Fast)
                t.fixChange = (start, change) =>
                {
                    if (t.isRelative) return change;
                    // Shortest way round on each axis.
                    return new Vector3(Shortest(t.endValue.x, start.x), Shortest(t.endValue.y, start.y), Shortest(t.endValue.z, start.z));
                };
            return DOTween.Make(t);
        }
        static float Shortest(float end, float start)
        {
            float d = (end - start) % 360f;
            if (d > 180f) d -= 360f; else if (d < -180f) d += 360f;
            return d;
        }
        public static Tweener DORotate(this Transform target, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast)
        { return Rotate(target, false, endValue, duration, mode); }
        public static Tweener DOLocalRotate(this Transform target, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast)
        { return Rotate(target, true, endValue, duration, mode); }

        // ---- Transform: scale ----
        public static Tweener DOScale(this Transform target, Vector3 endValue, float duration)
        { return V3(target, () => target.localScale, v => target.localScale = v, endValue, duration); }
        public static Tweener DOScale(this Transform target, float endValue, float duration)
        { return target.DOScale(new Vector3(endValue, endValue, endValue), duration); }

        // ---- Transform: shakes (they end where they started) ----
        static Tweener Curve(object target, DOGetter<Vector3> g, DOSetter<Vector3> s, float duration, Func<Vector3, Func<float, Vector3>> build)
        {
            var t = new CurveTweener { getter = g, setter = s, build = build, target = target, duration = Math.Max(0f, duration) };
            DOTween.Make(t);
            t.easeType = Ease.Linear;
            return t;
        }
        static Func<Vector3, Func<float, Vector3>> ShakeCurve(float duration, Vector3 strength, int vibrato, bool fadeOut)
        {
            int n = Math.Max(2, (int)Math.Round(Math.Max(1, vibrato) * Math.Max(0.1f, duration)));
            var pts = new Vector3[n + 1];
            for (int i = 1; i < n; i++)
            {
                float k = fadeOut ? 1f - (float)i / n : 1f;
                pts[i] = new Vector3(Rnd() * strength.x * k, Rnd() * strength.y * k, Rnd() * strength.z * k);
            }
            return start => p =>
            {
                float f = Mathf.Clamp01(p) * n;
                int i = Math.Min(n - 1, (int)f);
                return start + Vector3.Lerp(pts[i], pts[i + 1], f - i);
            };
        }
        /// <summary>
        /// Seeded with the same number every run, so shakes repeat exactly from one run to the
        /// next, unlike DOTween, whose shake offsets come from UnityEngine.Random and differ
        /// between runs.
        /// </summary>
        static float Rnd() { return (float)(shakeRandom.NextDouble() * 2.0 - 1.0); }
        public static Tweener DOShakeRotation(this Transform target, float duration, float strength = 90f, int vibrato = 10, float randomness = 90f, bool fadeOut = true)
        { return target.DOShakeRotation(duration, new Vector3(strength, strength, strength), vibrato, randomness, fadeOut); }
        /// <summary>
        /// The randomness argument is ignored here: each offset is an independent uniform draw per
        /// axis, scaled by strength. In DOTween, randomness limits how far each shake's direction
        /// may turn from the previous one.
        /// </summary>
        public static Tweener DOShakeRotation(this Transform target, float duration, Vector3 strength, int vibrato = 10, float randomness = 90f, bool fadeOut = true)
        { return Curve(target, () => target.localEulerAngles, v => target.localRotation = Quaternion.Euler(v), duration, ShakeCurve(duration, strength, vibrato, fadeOut)); }

        // ---- Transform: paths (constant speed along the way points, starting from where the target is) ----
        internal static Tweener Path(Transform target, Vector3[] path, float duration)
        {
            var wps = (Vector3[])(path ?? new Vector3[0]).Clone();
            return Curve(target, () => target.position, v => target.position = v, duration, start => PathCurve(start, wps));
        }
        static Func<float, Vector3> PathCurve(Vector3 start, Vector3[] wps)
        {
            var pts = new List<Vector3> { start };
            pts.AddRange(wps);
            var len = new float[pts.Count];
            for (int i = 1; i < pts.Count; i++) len[i] = len[i - 1] + Vector3.Distance(pts[i - 1], pts[i]);
            float total = len[len.Length - 1];
            return p =>
            {
                if (pts.Count == 1 || total <= 0f) return pts[pts.Count - 1];
                float d = Mathf.Clamp01(p) * total;
                int i = 1;
                while (i < pts.Count - 1 && len[i] < d) i++;
                float seg = len[i] - len[i - 1];
                return seg > 0f ? Vector3.Lerp(pts[i - 1], pts[i], (d - len[i - 1]) / seg) : pts[i];
            };
        }

        // ---- RectTransform ----
        public static Tweener DOAnchorPosX(this RectTransform target, float endValue, float duration, bool snapping = false)
        { return F(target, () => target.anchoredPosition.x, v => target.anchoredPosition = new Vector2(v, target.anchoredPosition.y), endValue, duration); }
        /// <summary>
        /// Unlike DOTween, this overload takes no snapping argument. The DOAnchorPosX above accepts
        /// snapping but never rounds to whole values, where DOTween would.
        /// </summary>
        public static Tweener DOAnchorPosY(this RectTransform target, float endValue, float duration)
        { return F(target, () => target.anchoredPosition.y, v => target.anchoredPosition = new Vector2(target.anchoredPosition.x, v), endValue, duration); }

        // ---- colours and alpha ----
        static Color WithA(Color c, float a) { c.a = a; return c; }
        public static Tweener DOFade(this SpriteRenderer target, float endValue, float duration)
        { return F(target, () => target.color.a, a => target.color = WithA(target.color, a), endValue, duration); }
        public static Tweener DOFade(this Graphic target, float endValue, float duration)
        { return F(target, () => target.color.a, a => target.color = WithA(target.color, a), endValue, duration); }
        public static Tweener DOFade(this CanvasGroup target, float endValue, float duration)
        { return F(target, () => target.alpha, a => target.alpha = a, endValue, duration); }

        // ---- control by target ----
        public static int DOKill(this Component target, bool complete = false) { return DOTween.Kill(target, complete); }
        public static int DORewind(this Component target) { return DOTween.Rewind(target); }
    }
}
