using System;
using UnityEngine;
using DG.Tweening;

/// <summary>
/// Sprite拖动脚本.用于拖动精灵: the sprite follows the pointer freely (SpriteDragLine is the copy
/// bound to a line). Press on the sprite's collider, drag, release; OnPrevBeginDragAction,
/// OnBeginDragAction, OnDragAction and OnEndDragAction report it, and with releaseAutoBack the
/// sprite goes back by backEffect, raising OnTweenBackAction when the tween ends.
/// </summary>
public class SpriteDrag : MonoBehaviour {

    public event Action<SpriteDrag> OnPrevBeginDragAction;
    public event Action<SpriteDrag> OnBeginDragAction;
    public event Action<SpriteDrag> OnDragAction;
    public event Action<SpriteDrag> OnEndDragAction;
    public event Action<SpriteDrag> OnTweenBackAction;
    /// <summary>
    /// 拖动时的阻尼
    /// </summary>
    private float m_dragMoveDamp;

    /// <summary>
    /// 缓存的位置大小,旋转
    /// </summary>
    private Vector3 m_cachePosition, m_cacheScale, m_cacheRotation;

    /// <summary>
    /// 偏移值
    /// </summary>
    private Vector3 m_dragOffset;

    /// <summary>
    /// 射线检测相机: the main camera.
    /// </summary>
    private Camera m_rayCastCamera;

    /// <summary>
    /// 是否按下
    /// </summary>
    private bool m_isDown;

    /// <summary>
    /// 是否拖动中
    /// </summary>
    private bool m_isDragging;

    /// <summary>
    /// 释放时，是否自动返回
    /// </summary>
    [Header("Back Effect")]
    [Tooltip("释放时，是否自动返回")]
    public bool releaseAutoBack;

    /// <summary>
    /// 返回时的效果
    /// </summary>
    [Tooltip("返回时的效果")]
    public DragBackEffect backEffect = DragBackEffect.None;
    public enum DragBackEffect {
        None,
        TweenPosition
    }
    /// <summary>
    /// 效果时间
    /// </summary>
    private const float BACK_DURING = 0.5f;

    void OnEnable() {
        m_isDown = false;
        m_isDragging = false;
    }

    void OnDisable() {
        m_isDown = false;
        m_isDragging = false;
    }

    void Start() {
        m_rayCastCamera = Camera.main;
    }

    private void Update() {
        if (!isActiveAndEnabled) {
            return;
        }
        if (!m_rayCastCamera) {
            m_rayCastCamera = Camera.main;
            if (!m_rayCastCamera) {
                return;
            }
        }

        // Two or more touches are ignored, so a pinch neither starts nor moves a drag.
        if (Input.touchCount < 2) {
            if (Input.GetMouseButtonDown(0)) {
                if (!m_isDown && !InputUtil.isOnUI) {
                    // A sprite under a uGUI element is not pressed through it.
                    if (InputUtil.CheckMouseOnUI()) {
                        return;
                    }
                    // A zero-length ray at the pointer's world point acts as a point query on every
                    // layer; only the top collider counts.
                    RaycastHit2D[] aRaycastHits = Physics2D.RaycastAll(m_rayCastCamera.ScreenToWorldPoint(Input.mousePosition), Vector2.zero, 0f, -1);

                    if (aRaycastHits != null && aRaycastHits.Length > 0 && aRaycastHits[0].collider.gameObject == gameObject) {
                        m_isDown = true;
                    }
                }
            }
            else if (m_isDown && (Input.GetMouseButton(0))) {
                // The first held frame after the press calls OnPointerBeginDrag, so a drag starts
                // on movement frames, not on the press frame.
                OnPointerDragHandler();
            }
            else if (m_isDown && (Input.GetMouseButtonUp(0))) {
                OnPointerUpHandler();
            }
        }
    }

    void OnPointerBeginDrag() {
        if (!enabled) {
            return;
        }
        if (!m_isDown) {
            return;
        }
        if (OnPrevBeginDragAction != null) { OnPrevBeginDragAction(this); }
        // The lerp factor starts at 0.3 and grows by 0.01 per drag frame, reaching 1 after about
        // 70 frames, so the sprite eases in behind the pointer.
        m_dragMoveDamp = 0.3f;
        m_isDragging = true;
        //如果还有正在做动画的，立刻结束
        transform.DOKill();

        //缓存起来
        m_cachePosition = transform.position;
        m_cacheScale = transform.localScale;
        m_cacheRotation = transform.localEulerAngles;

        //计算2D坐标转为屏幕坐标
        Vector3 screenPosition = m_rayCastCamera.WorldToScreenPoint(transform.position);

        // Keeps the grab point under the pointer instead of snapping the origin to it.
        // Example: target at (2,0), pointer at (1.5,0) gives offset (0.5,0).
        m_dragOffset = transform.position - m_rayCastCamera.ScreenToWorldPoint(
            new Vector3(Input.mousePosition.x, Input.mousePosition.y, screenPosition.z));
        if (OnBeginDragAction != null) { OnBeginDragAction(this); }
    }

    void OnPointerDragHandler() {
        //拖动第一次执行
        if (enabled && !m_isDragging) {
            OnPointerBeginDrag();
        }

        if (!enabled) {
            return;
        }
        if (!m_isDragging) {
            return;
        }

        if (m_dragMoveDamp < 1) {
            m_dragMoveDamp += 0.01f;
        }
        //实时获取2D坐标转为屏幕坐标 
        Vector3 screenPosition = m_rayCastCamera.WorldToScreenPoint(transform.position);

        //转为世界坐标
        Vector3 mousePos = new Vector3(Input.mousePosition.x, Input.mousePosition.y, screenPosition.z);

        Vector3 currentPosition = m_rayCastCamera.ScreenToWorldPoint(mousePos) + m_dragOffset;

        transform.position = Vector3.Lerp(transform.position, currentPosition, m_dragMoveDamp);

        if (OnDragAction != null) { OnDragAction(this); }
    }

    void OnApplicationFocus(bool hasFocus) {
        //如果当前是按下的，而且拖动状态，则强制结束
        if (!hasFocus && m_isDragging) {
            OnPointerUpHandler();
        }
    }

    void OnPointerUpHandler() {
        m_isDown = false;
        if (!enabled) {
            return;
        }
        if (!m_isDragging) {
            return;
        }
        m_isDragging = false;

        DOTween.Kill(transform);
        // The scale always tweens back to where the drag began.
        transform.DOScale(m_cacheScale, 0.25f);

        if (releaseAutoBack) {
            BackPosition();
        }

        //结束事件
        if (OnEndDragAction != null) { OnEndDragAction(this); }
    }

    /// <summary>
    /// 释放后的返回效果
    /// </summary>
    public void BackPosition() {
        if (backEffect == DragBackEffect.TweenPosition) {
            // Disabling the component stops Update, so no new press can start while the tween
            // runs; OnComplete re-enables it.
            enabled = false;
            transform.DOLocalRotate(m_cacheRotation, BACK_DURING).SetEase(Ease.Linear);
            transform.DOScale(m_cacheScale, BACK_DURING).SetEase(Ease.Linear);
            // Tweens only x and y; z is set exactly to the cached value on completion.
            transform.DOMove(new Vector3(m_cachePosition.x, m_cachePosition.y, transform.position.z), BACK_DURING).SetEase(Ease.Linear).OnComplete(delegate () {
                enabled = true;
                transform.position = m_cachePosition;
                if (OnTweenBackAction != null) { OnTweenBackAction(this); }
            });
        }
        else {
            // None snaps back to the cached transform at once.
            transform.position = m_cachePosition;
            transform.localEulerAngles = m_cacheRotation;
            transform.localScale = m_cacheScale;
        }
    }
}
