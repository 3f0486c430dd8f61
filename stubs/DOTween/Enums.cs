// Stand-in for the DOTween tween library (not served by any registry): its enums, callback delegates,
// plug-in option structs and the ease curves.
using System;

namespace DG.Tweening
{
    public delegate void TweenCallback();

    public enum Ease
    {
        Unset, Linear, InSine, OutSine, OutQuad
    }

    public enum LoopType { Restart, Yoyo }
    public enum RotateMode { Fast, FastBeyond360, LocalAxisAdd }

    /// <summary>The ease curves: maps the time fraction 0..1 to the value fraction.</summary>
    internal static class EaseCurves
    {
        const float PI = (float)Math.PI;

        static float Sin(float v) { return (float)Math.Sin(v); }
        static float Cos(float v) { return (float)Math.Cos(v); }

        public static float Evaluate(Ease ease, float t)
        {
            if (t <= 0f) return 0f;
            if (t >= 1f) return 1f;
            switch (ease)
            {
                case Ease.Linear: return t;
                case Ease.InSine: return 1f - Cos(t * PI / 2f);
                case Ease.OutSine: return Sin(t * PI / 2f);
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
    public struct FloatOptions { }
    public struct VectorOptions { }
    public struct QuaternionOptions { }
}
