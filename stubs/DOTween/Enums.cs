// Stand-in for the DOTween tween library (not served by any registry): its enums, callback delegates,
// plug-in option structs and the ease curves.
using System;

namespace DG.Tweening
{
    public delegate void TweenCallback();
    public delegate void TweenCallback<in T>(T value);

    public enum Ease
    {
        Unset, Linear, InSine, OutSine, InOutSine, InQuad, OutQuad, InOutQuad, InCubic, OutCubic, InOutCubic,
        InQuart, OutQuart, InOutQuart, InQuint, OutQuint, InOutQuint, InExpo, OutExpo, InOutExpo,
        InCirc, OutCirc, InOutCirc, InElastic, OutElastic, InOutElastic, InBack, OutBack, InOutBack,
        InBounce, OutBounce, InOutBounce, Flash, InFlash, OutFlash, InOutFlash, INTERNAL_Zero, INTERNAL_Custom
    }

    public enum LoopType { Restart, Yoyo, Incremental }
    public enum RotateMode { Fast, FastBeyond360, WorldAxisAdd, LocalAxisAdd }
    public enum PathType { Linear, CatmullRom }
    public enum PathMode { Ignore, Full3D, TopDown2D, Sidescroller2D }
    public enum UpdateType { Normal, Late, Fixed, Manual }
    public enum AxisConstraint { None = 0, X = 2, Y = 4, Z = 8, W = 16 }

    /// <summary>The ease curves: maps the time fraction 0..1 to the value fraction.</summary>
    internal static class EaseCurves
    {
        const float S = 1.70158f, S2 = S * 1.525f;
        const float PI = (float)Math.PI;

        static float Sin(float v) { return (float)Math.Sin(v); }
        static float Cos(float v) { return (float)Math.Cos(v); }
        static float Pow(float a, float b) { return (float)Math.Pow(a, b); }
        static float Sqrt(float v) { return (float)Math.Sqrt(Math.Max(0f, v)); }

        static float OutBounce(float t)
        {
            if (t < 1 / 2.75f) return 7.5625f * t * t;
            if (t < 2 / 2.75f) { t -= 1.5f / 2.75f; return 7.5625f * t * t + 0.75f; }
            if (t < 2.5f / 2.75f) { t -= 2.25f / 2.75f; return 7.5625f * t * t + 0.9375f; }
            t -= 2.625f / 2.75f; return 7.5625f * t * t + 0.984375f;
        }

        public static float Evaluate(Ease ease, float t)
        {
            if (t <= 0f) return ease == Ease.INTERNAL_Zero ? 1f : 0f;
            if (t >= 1f) return 1f;
            float u;
            switch (ease)
            {
                case Ease.Linear: case Ease.Flash: case Ease.InFlash: case Ease.OutFlash: case Ease.InOutFlash: return t;
                case Ease.InSine: return 1f - Cos(t * PI / 2f);
                case Ease.OutSine: return Sin(t * PI / 2f);
                case Ease.InOutSine: return -0.5f * (Cos(PI * t) - 1f);
                case Ease.InQuad: return t * t;
                case Ease.InOutQuad: return t < 0.5f ? 2f * t * t : -1f + (4f - 2f * t) * t;
                case Ease.InCubic: return t * t * t;
                case Ease.OutCubic: u = t - 1f; return u * u * u + 1f;
                case Ease.InOutCubic: return t < 0.5f ? 4f * t * t * t : 1f + 4f * Pow(t - 1f, 3f);
                case Ease.InQuart: return t * t * t * t;
                case Ease.OutQuart: return 1f - Pow(t - 1f, 4f);
                case Ease.InOutQuart: return t < 0.5f ? 8f * Pow(t, 4f) : 1f - 8f * Pow(t - 1f, 4f);
                case Ease.InQuint: return Pow(t, 5f);
                case Ease.OutQuint: return 1f + Pow(t - 1f, 5f);
                case Ease.InOutQuint: return t < 0.5f ? 16f * Pow(t, 5f) : 1f + 16f * Pow(t - 1f, 5f);
                case Ease.InExpo: return Pow(2f, 10f * (t - 1f));
                case Ease.OutExpo: return 1f - Pow(2f, -10f * t);
                case Ease.InOutExpo: return t < 0.5f ? 0.5f * Pow(2f, 20f * t - 10f) : 1f - 0.5f * Pow(2f, -20f * t + 10f);
                case Ease.InCirc: return 1f - Sqrt(1f - t * t);
                case Ease.OutCirc: u = t - 1f; return Sqrt(1f - u * u);
                case Ease.InOutCirc: return t < 0.5f ? 0.5f * (1f - Sqrt(1f - 4f * t * t)) : 0.5f * (Sqrt(1f - Pow(2f * t - 2f, 2f)) + 1f);
                case Ease.InElastic: return -Pow(2f, 10f * (t - 1f)) * Sin((t - 1.075f) * 2f * PI / 0.3f);
                case Ease.OutElastic: return Pow(2f, -10f * t) * Sin((t - 0.075f) * 2f * PI / 0.3f) + 1f;
                case Ease.InOutElastic:
                    u = 2f * t - 1f;
                    return u < 0 ? -0.5f * Pow(2f, 10f * u) * Sin((u - 0.1125f) * 2f * PI / 0.45f)
                                 : 0.5f * Pow(2f, -10f * u) * Sin((u - 0.1125f) * 2f * PI / 0.45f) + 1f;
                case Ease.InBack: return t * t * ((S + 1f) * t - S);
                case Ease.OutBack: u = t - 1f; return u * u * ((S + 1f) * u + S) + 1f;
                case Ease.InOutBack:
                    u = 2f * t;
                    if (u < 1f) return 0.5f * (u * u * ((S2 + 1f) * u - S2));
                    u -= 2f; return 0.5f * (u * u * ((S2 + 1f) * u + S2) + 2f);
                case Ease.InBounce: return 1f - OutBounce(1f - t);
                case Ease.OutBounce: return OutBounce(t);
                case Ease.InOutBounce: return t < 0.5f ? 0.5f * (1f - OutBounce(1f - 2f * t)) : 0.5f * OutBounce(2f * t - 1f) + 0.5f;
                case Ease.INTERNAL_Zero: return 1f;
                default: return -t * (t - 2f);   // OutQuad, DOTween's default ease
            }
        }
    }
}

namespace DG.Tweening.Core
{
    public delegate T DOGetter<out T>();
    public delegate void DOSetter<in T>(T pNewValue);
}

namespace DG.Tweening.Plugins.Options
{
    public struct NoOptions { }
    public struct FloatOptions { public bool snapping; }
    public struct VectorOptions { public AxisConstraint axisConstraint; public bool snapping; }
    public struct ColorOptions { public bool alphaOnly; }
    public struct QuaternionOptions { public RotateMode rotateMode; public AxisConstraint axisConstraint; public UnityEngine.Vector3 up; }
    public struct PathOptions { public PathMode mode; public bool isClosedPath; }
    public struct Vector3ArrayOptions { public AxisConstraint axisConstraint; public bool snapping; }
}
