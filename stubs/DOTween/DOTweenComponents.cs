// Stand-in for DOTween Pro's inspector components (not served by any registry): DOTweenAnimation and
// DOTweenPath. The host sets their fields as the inspector would; the tween is made from those fields
// at Start (or at the first DOPlay), on the component's own transform or target.
using System;
using System.Collections.Generic;
using DG.Tweening.Core;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace DG.Tweening.Core
{
    public enum DOTweenAnimationType
    {
        None, Move, LocalMove, Rotate, LocalRotate, Scale, Color, Fade, Text, PunchPosition, PunchRotation,
        PunchScale, ShakePosition, ShakeRotation, ShakeScale, CameraAspect, CameraBackgroundColor,
        CameraFieldOfView, CameraOrthoSize, CameraPixelRect, CameraRect, UIWidthHeight
    }

    /// <summary>What DOTweenAnimation and DOTweenPath share: the settings, events and controls.</summary>
    public abstract class ABSAnimationComponent : MonoBehaviour
    {
        public float delay;
        public float duration = 1f;
        public Ease easeType = Ease.OutQuad;
        public int loops = 1;
        public LoopType loopType = LoopType.Restart;
        public string id = "";
        public bool isRelative;
        public bool autoPlay = true;
        public bool autoKill = true;
        public bool hasOnStart, hasOnPlay, hasOnUpdate, hasOnStepComplete, hasOnComplete, hasOnRewind;
        public UnityEvent onStart = new UnityEvent(), onPlay = new UnityEvent(), onUpdate = new UnityEvent(),
            onStepComplete = new UnityEvent(), onComplete = new UnityEvent(), onRewind = new UnityEvent();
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
            t.SetTarget(TweenTarget).SetDelay(delay).SetLoops(loops, loopType).SetAutoKill(autoKill).SetEase(easeType);
            if (!t.started) t.isRelative = isRelative;
            if (!string.IsNullOrEmpty(id)) t.SetId(id);
            // Each event is raised when it has listeners (the has* flags are the inspector's own switches).
            t.onStart = () => onStart?.Invoke();
            t.onPlay = () => onPlay?.Invoke();
            t.onUpdate = () => onUpdate?.Invoke();
            t.onStepComplete = () => onStepComplete?.Invoke();
            t.onComplete = () => onComplete?.Invoke();
            t.onRewind = () => onRewind?.Invoke();
            if (!autoPlay) t.Pause();
            tween = t;
        }

        protected virtual void Start() { CreateTween(); }
        protected virtual void OnDestroy() { if (tween != null && tween.active) tween.Kill(); }

        public Tween GetTween() { CreateTween(); return tween; }
        public virtual void DOPlay() { CreateTween(); if (tween != null) tween.Play(); }
        public virtual void DOPlayForward() { DOPlay(); }
        public virtual void DOPause() { if (tween != null) tween.Pause(); }
        public virtual void DOTogglePause() { CreateTween(); if (tween != null) tween.TogglePause(); }
        public virtual void DORestart() { DORestart(false); }
        public virtual void DORestart(bool fromHere) { CreateTween(); if (tween != null) tween.Restart(); }
        public virtual void DORewind() { if (tween != null) tween.Rewind(); }
        public virtual void DOComplete() { CreateTween(); if (tween != null) tween.Complete(); }
        public virtual void DOKill() { if (tween != null) tween.Kill(); tween = null; }
    }
}

namespace DG.Tweening
{
    /// <summary>DOTween Pro's animation component: one tween of its transform, colour or alpha.</summary>
    public class DOTweenAnimation : ABSAnimationComponent
    {
        public DOTweenAnimationType animationType = DOTweenAnimationType.None;
        public Component target;
        public bool isFrom;
        public bool isValid = true;
        public bool isIndependentUpdate;
        public float endValueFloat;
        public Vector3 endValueV3;
        public Vector2 endValueV2;
        public Color endValueColor = new Color(1f, 1f, 1f, 1f);
        public string endValueString = "";
        public Transform endValueTransform;
        public bool useTargetAsV3;
        public bool optionalBool0;
        public float optionalFloat0;
        public int optionalInt0;
        public RotateMode optionalRotationMode = RotateMode.Fast;

        protected override Tween MakeTween()
        {
            Transform tf = target is Transform t0 ? t0 : transform;
            Vector3 v3 = useTargetAsV3 && endValueTransform != null ? endValueTransform.position : endValueV3;
            switch (animationType)
            {
                case DOTweenAnimationType.Move:
                    if (tf is RectTransform rt && !useTargetAsV3) return rt.DOAnchorPos(new Vector2(v3.x, v3.y), duration);
                    return tf.DOMove(v3, duration);
                case DOTweenAnimationType.LocalMove: return tf.DOLocalMove(v3, duration);
                case DOTweenAnimationType.Rotate: return tf.DORotate(endValueV3, duration, optionalRotationMode);
                case DOTweenAnimationType.LocalRotate: return tf.DOLocalRotate(endValueV3, duration, optionalRotationMode);
                case DOTweenAnimationType.Scale:
                    return optionalBool0 ? tf.DOScale(endValueFloat, duration) : tf.DOScale(endValueV3, duration);
                case DOTweenAnimationType.Color:
                    {
                        var sr = Find<SpriteRenderer>(); if (sr != null) return sr.DOColor(endValueColor, duration);
                        var g = Find<Graphic>(); if (g != null) return g.DOColor(endValueColor, duration);
                        return null;
                    }
                case DOTweenAnimationType.Fade:
                    {
                        var sr = Find<SpriteRenderer>(); if (sr != null) return sr.DOFade(endValueFloat, duration);
                        var g = Find<Graphic>(); if (g != null) return g.DOFade(endValueFloat, duration);
                        var cg = Find<CanvasGroup>(); if (cg != null) return cg.DOFade(endValueFloat, duration);
                        return null;
                    }
                case DOTweenAnimationType.PunchPosition: return tf.DOPunchPosition(endValueV3, duration, optionalInt0, optionalFloat0);
                case DOTweenAnimationType.PunchRotation: return tf.DOPunchRotation(endValueV3, duration, optionalInt0, optionalFloat0);
                case DOTweenAnimationType.PunchScale: return tf.DOPunchScale(endValueV3, duration, optionalInt0, optionalFloat0);
                case DOTweenAnimationType.ShakePosition: return tf.DOShakePosition(duration, endValueV3, optionalInt0, optionalFloat0);
                case DOTweenAnimationType.ShakeRotation: return tf.DOShakeRotation(duration, endValueV3, optionalInt0, optionalFloat0);
                case DOTweenAnimationType.ShakeScale: return tf.DOShakeScale(duration, endValueV3.x, optionalInt0, optionalFloat0);
                case DOTweenAnimationType.UIWidthHeight:
                    return tf is RectTransform r2 ? r2.DOSizeDelta(optionalBool0 ? new Vector2(endValueFloat, endValueFloat) : endValueV2, duration) : null;
                default: return null;
            }
        }

        T Find<T>() where T : Component
        {
            if (target is T t) return t;
            return target != null ? target.GetComponent<T>() : GetComponent<T>();
        }
    }

    /// <summary>DOTween Pro's path component: moves its transform from where it is through the way points.</summary>
    public class DOTweenPath : ABSAnimationComponent
    {
        public List<Vector3> wps = new List<Vector3>();
        public PathType pathType = PathType.Linear;
        public PathMode pathMode = PathMode.Full3D;
        public int pathResolution = 10;
        public bool isLocal;
        public bool isClosedPath;

        // The path moves the transform, and transform.DOKill() stops it (Insulin relies on that).
        protected override object TweenTarget { get { return transform; } }

        protected override Tween MakeTween()
        {
            if (wps == null || wps.Count == 0) return null;
            return ShortcutExtensions.Path(transform, isLocal, wps.ToArray(), duration, pathType, pathResolution, isRelative, isClosedPath);
        }
    }
}
