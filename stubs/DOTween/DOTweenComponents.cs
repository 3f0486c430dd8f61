// Stand-in for DOTween Pro's inspector components (not served by any registry): DOTweenAnimation and
// DOTweenPath. The host sets their fields as the inspector would; the tween is made from those fields
// at Start (or at the first DOPlay), on the component's own transform.
using System;
using System.Collections.Generic;
using DG.Tweening.Core;
using UnityEngine;
using UnityEngine.Events;

namespace DG.Tweening.Core
{
    public enum DOTweenAnimationType { None, LocalMove }

    /// <summary>What DOTweenAnimation and DOTweenPath share: the settings, events and controls.</summary>
    public abstract class ABSAnimationComponent : MonoBehaviour
    {
        public float duration = 1f;
        public bool autoPlay = true;
        public UnityEvent onUpdate = new UnityEvent();
        public Tween tween;
        [NonSerialized] bool created;

        /// <summary>Makes the bare tween from the fields (null when there is nothing to tween).</summary>
        protected abstract Tween MakeTween();
        /// <summary>The tween's target (DOTween.Kill / DOKill find the tween by it).</summary>
        protected virtual object TweenTarget { get { return gameObject; } }

        protected void CreateTween()
        {
            if (created) return;
            created = true;
            Tween t = MakeTween();
            if (t == null) return;
            t.SetTarget(TweenTarget).SetEase(Ease.OutQuad);
            t.onUpdate = () => onUpdate?.Invoke();
            if (!autoPlay) t.Pause();
            tween = t;
        }

        protected virtual void Start() { CreateTween(); }
        protected virtual void OnDestroy() { if (tween != null && tween.active) tween.Kill(); }

        public virtual void DOPlay() { CreateTween(); if (tween != null) tween.Play(); }
    }
}

namespace DG.Tweening
{
    /// <summary>DOTween Pro's animation component: one tween of its transform.</summary>
    public class DOTweenAnimation : ABSAnimationComponent
    {
        public DOTweenAnimationType animationType = DOTweenAnimationType.None;
        public Vector3 endValueV3;

        protected override Tween MakeTween()
        {
            switch (animationType)
            {
                case DOTweenAnimationType.LocalMove: return transform.DOLocalMove(endValueV3, duration);
                default: return null;
            }
        }
    }

    /// <summary>DOTween Pro's path component: moves its transform from where it is through the way points.</summary>
    public class DOTweenPath : ABSAnimationComponent
    {
        public List<Vector3> wps = new List<Vector3>();

        // The path moves the transform, and transform.DOKill() stops it (Insulin relies on that).
        protected override object TweenTarget { get { return transform; } }

        protected override Tween MakeTween()
        {
            if (wps == null || wps.Count == 0) return null;
            return ShortcutExtensions.Path(transform, wps.ToArray(), duration);
        }
    }
}
