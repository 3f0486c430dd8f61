/*
 * Lets the player drag a sprite with the mouse or a single touch while holding its position on the
 * segment between startT and endT. Update raycasts at the press point. On the first held frame,
 * OnPointerDragHandler calls OnPointerBeginDrag, which caches the transform and applies the scale,
 * rotation, depth and sorting changes. After that, every frame maps the pointer through GetCoord
 * and KeepDirection and eases the target toward it. Release runs OnPointerUpHandler, which undoes
 * those changes directly or through BackPosition and then sends drop messages to colliders under
 * triggerPos. Start must run before any drag, because it fills the fallbacks, the default
 * transform values, the original sorting layer and the first point for single-direction mode.
 */
using System;
using UnityEngine;
using DG.Tweening;

/// <summary>
/// Sprite拖动脚本.用于拖动精灵
/// </summary>
public class SpriteDragLine : MonoBehaviour {

    /// <summary>
    /// Raised over a drag in this order: PrevBeginDrag before any state changes, BeginDrag after
    /// offsets are set, Drag on every moved frame, and EndDrag on release. TweenStart fires at the
    /// top of every BackPosition call, while TweenBack fires only when a back tween or destroy
    /// finishes.
    /// </summary>
    public event Action<SpriteDragLine> OnPrevBeginDragAction;
    public event Action<SpriteDragLine> OnBeginDragAction;
    public event Action<SpriteDragLine> OnDragAction;
    public event Action<SpriteDragLine> OnEndDragAction;
    public event Action<SpriteDragLine> OnTweenStartAction;
    public event Action<SpriteDragLine> OnTweenBackAction;
    /// <summary>
    /// Ends of the segment the dragged point is held on. When the line is not vertical, GetCoord
    /// clamps x with startT as the lower bound and endT as the upper bound, so startT is expected
    /// to lie on the left.
    /// </summary>
    public Transform startT;
    public Transform endT;
    /// <summary>
    /// Distance to endT within which LineEnd reports true; with the default 0.5, a target 0.4 away
    /// counts as at the end.
    /// </summary>
    public float lineEndDistance = 0.5f;
    /// <summary>
    /// When set, KeepDirection only accepts points nearer to endT than the last accepted one, so
    /// the sprite can only advance.
    /// </summary>
    public bool singleDirection;
    /// <summary>
    /// 拖动时的阻尼
    /// </summary>
    private float m_dragMoveDamp;

    /// <summary>
    /// 缓存的位置大小,旋转
    /// </summary>
    private Vector3 m_cachePosition, m_cacheScale, m_cacheRotation;
    /// <summary>
    /// 缓存的默认位置大小,旋转
    /// </summary>
    private Vector3 m_defaultPosition, m_defaultScale, m_defaultRotation;

    [Tooltip("拖动的对象，默认为自己.")]
    public Transform dragTarget;

    /// <summary>
    /// 偏移值
    /// </summary>
    private Vector3 m_dragOffset;
    /// <summary>
    /// 位置的Z坐标值
    /// </summary>
    private Vector3 m_screenPosition;
    /// <summary>
    /// Target world position for the current frame, before easing toward it is applied.
    /// </summary>
    private Vector3 m_currentPosition;

    /// <summary>
    /// 射线检测相机.对于2d游戏来说，可以使用main camera
    /// </summary>
    [Tooltip("如果为null，则使用mainCamera.")]
    public Camera rayCastCamera;

    /// <summary>
    /// When false, the grab offset measured at drag start keeps the grabbed spot under the pointer;
    /// when true, dragOffset is added to the constrained point instead.
    /// </summary>
    [Header("Drag Setting")]
    [Tooltip("在拖动时是否固定在拖动物的原点.")]
    public bool isDragOriginPoint;

    /// <summary>
    /// 拖动的坐标偏移
    /// </summary>
    [Tooltip("当isDragOriginPoint为true时，拖动时的偏移值.")]
    public Vector2 dragOffset;

    /// <summary>
    /// 主要影响层级显示
    /// </summary>
    [Tooltip("主要用于影响层级显示.")]
    public float dragOffsetZ;

    /// <summary>
    /// Drag时的变化的大小
    /// </summary>
    [Tooltip("Drag时的变化的大小.")]
    public float dragChangeScale = 1f;

    /// <summary>
    /// Drag时角度的变化值
    /// </summary>
    [Tooltip("Drag时角度的变化值")]
    public float dragChangeRotate;

    /// <summary>
    /// 射线检测的Layer
    /// </summary>
    [Tooltip("射线检测的Layer")]
    public LayerMask dragRayCastMask = -1;

    /// <summary>
    /// Layers checked by the hover and drop overlap tests at triggerPos, kept separate from
    /// dragRayCastMask, which only filters the press test.
    /// </summary>
    public LayerMask dropRayCastMask = -1;

    /// <summary>
    /// 射线检测的深度(-raycastDepth,raycastDepth)
    /// </summary>
    [Tooltip("射线检测的深度(-raycastDepth,raycastDepth)")]
    public float raycastDepth = 100;

    /// <summary>
    /// Start copies the sprite's own sorting layer here when this is left empty, so the layer swap
    /// during a drag changes nothing.
    /// </summary>
    [Tooltip("拖动的时候在哪个层.没有设置的话为当前Sort Layer")]
    public string dragSortLayerName;

    /// <summary>
    /// 设置是否check uGUI元素。对于在uGUI上的放置的sprite来说，开启此项，可避免穿透
    /// </summary>
    public bool dragCheckUGUI = true;

    /// <summary>
    /// Added to every child SpriteRenderer's sortingOrder at drag start and subtracted again on
    /// release, so changing it mid-drag would leave the orders shifted.
    /// </summary>
    [Tooltip("拖动时变化的层级数")]
    public int dragChangeOrder;

    /// <summary>
    /// 判断drag时是否忽略上面
    /// </summary>
    [Tooltip("判断drag时是否忽略上面")]
    public bool dragIgnoreTop = true;

    /// <summary>
    /// 判断drop时是否忽略下面
    /// </summary>
    [Tooltip("判断drop时是否忽略下面")]
    public bool dropIgnoreBottom = true;

    /// <summary>
    /// Hover and drop overlap tests are centred here; Start sets it to dragTarget when empty.
    /// </summary>
    [Tooltip("触发的原点，默认为当前对象")]
    public Transform triggerPos;

    [Tooltip("触发的类型")]
    public TriggerType triggerType = TriggerType.Point;

    /// <summary>
    /// Read only when triggerType is Circle.
    /// </summary>
    [Tooltip("当触发类型为圆时,设置半径")]
    public float triggerRadius = 0.5f;
    /// <summary>
    /// 当触发范围时,设置触发范围为宽高
    /// </summary>
    [Tooltip("当触发类型为范围时,设置宽高")]
    public Vector2 triggerRange = new Vector2(0.5f, 0.5f);

    /// <summary>
    /// 发送hover事件
    /// </summary>
    [Header("Event")]
    public bool sendHoverEvent;
    /// <summary>
    /// Method names used with SendMessage and DontRequireReceiver, so receivers are optional. Other
    /// colliders get the dragged GameObject, while this object gets the whole collider array.
    /// </summary>
    public string onHoverMethodName = "OnHover";
    public string onHoverOutMethodName = "OnHoverOut";
    public string onDropMethodName = "OnDrop";

    /// <summary>
    /// Cleared when DragValidCheckEvent rejects a drag and while a back tween runs; losing
    /// application focus only ends a drag while this is true.
    /// </summary>
    private bool m_canDrag = true;

    /// <summary>
    /// Realtime of the last accepted press, exposed through mouseDownTime.
    /// </summary>
    private float m_downTime;
    /// <summary>
    /// 是否按下
    /// </summary>
    private bool m_isDown;

    /// <summary>
    /// 是否拖动中
    /// </summary>
    private bool m_isDragging;
    public float mouseDownTime { get { return m_downTime; } }
    public Vector3 mousePressPosition { get { return m_mousePressPosition; } }

    /// <summary>
    /// True only while a press is held and the drag has actually begun; a press that has not yet
    /// reached a held frame reports false.
    /// </summary>
    public bool isDragging { get { return m_isDragging && m_isDown; } }

    /// <summary>
    /// Setting false drops the press and drag state without running release logic, so no restore,
    /// back effect or drop happens.
    /// </summary>
    public bool canDrag {
        get { return m_canDrag; }
        set {
            m_canDrag = value;
            if (!value) {
                m_isDragging = false; m_isDown = false;
            }
        }
    }

    private string m_sortLayerName;
    private Vector3 m_mousePressPosition;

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
        Immediately,
        TweenPosition,
        TweenScale,
        ScaleDestroy,
        FadeOutDestroy,
        Destroy
    }
    /// <summary>
    /// 效果时间
    /// </summary>
    [Tooltip("效果时间")]
    public float backDuring = 0.5f;
    /// <summary>
    /// Tween 的效果
    /// </summary>
    [Tooltip("Tween 的效果")]
    public Ease tweenEase = Ease.Linear;


    /// <summary>
    /// Shape of the overlap test at triggerPos: a point, a circle of triggerRadius, or a box twice
    /// the size of triggerRange rotated with triggerPos.
    /// </summary>
    public enum TriggerType {
        Point,
        Circle,
        Range
    }


    /// <summary>
    /// Vector from triggerPos to dragTarget's origin; it is zero when triggerPos has fallen back to
    /// dragTarget.
    /// </summary>
    public Vector3 orginToTriggerOffset {
        get { return dragTarget.position - triggerPos.position; }
    }

    /// <summary>
    /// Clears the input state so a press interrupted by disabling does not resume as a drag.
    /// </summary>
    void OnEnable() {
        m_isDown = false;
        m_isDragging = false;
    }

    void OnDisable() {
        m_isDown = false;
        m_isDragging = false;
    }

    /// <summary>
    /// Needs a SpriteRenderer on dragTarget or a child, plus an assigned startT; if either is
    /// missing, this method throws.
    /// </summary>
    void Start() {

        if (!dragTarget) {
            dragTarget = transform;
        }

        if (!triggerPos) {
            triggerPos = dragTarget;
        }

        if (!rayCastCamera) {
            rayCastCamera = Camera.main;
        }
        //获取到拖动对象的默认信息,包括 缩放，选择角度和位置
        m_defaultScale = dragTarget.localScale;
        // These defaults are captured once and used only by the SetDefault methods; the per-drag
        // cache is separate and refreshed on every drag.
        m_defaultRotation = dragTarget.localEulerAngles;
        m_defaultPosition = dragTarget.position;

        SpriteRenderer sr = dragTarget.GetComponentInChildren<SpriteRenderer>();
        // The first SpriteRenderer found supplies the layer that is restored on every child at
        // release.
        m_sortLayerName = sr.sortingLayerName;
        if (string.IsNullOrEmpty(dragSortLayerName)) {
            dragSortLayerName = m_sortLayerName;
        }
        // Single-direction mode measures progress starting from startT.
        lastVector = startT.transform.position;
    }

    /// <summary>
    /// 设置为当前对象的默认位置
    /// </summary>
    public void SetDefaultPosition() {
        // Uses the values captured in Start, not the last drag's cache, and does nothing if
        // dragTarget is gone.
        if (dragTarget) {
            dragTarget.position = m_defaultPosition;
            return;
        }
    }

    /// <summary>
    /// 设置为当前对象的默认旋转
    /// </summary>
    public void SetDefaultRotation() {
        if (dragTarget) {
            dragTarget.localEulerAngles = m_defaultRotation;
            return;
        }
    }

    /// <summary>
    /// 设置为当前对象的默认大小
    /// </summary>
    public void SetDefaultScale() {
        if (dragTarget) {
            dragTarget.localScale = m_defaultScale;
            return;
        }
    }

    /// <summary>
    /// 拖动有效校验
    /// </summary>
    public delegate bool DragValidCheck();

    /// <summary>
    /// If several handlers are attached, only the last one's return value decides, as with any
    /// multicast delegate that returns a value.
    /// </summary>
    public event DragValidCheck DragValidCheckEvent;

    /// <summary>
    /// Only single-pointer input is handled: with two or more touches nothing happens. Because the
    /// branches are else-if, the press frame only records the press, and the drag starts on the
    /// next frame the button is still held.
    /// </summary>
    private void Update() {
        if (!isActiveAndEnabled) {
            return;
        }

        if (Input.touchCount < 2) {
            if (Input.GetMouseButtonDown(0)) {
                // InputUtil.isOnUI, plus CheckMouseOnUI when dragCheckUGUI is set, keep a press
                // over UI from starting a drag.
                if (!m_isDown && !InputUtil.isOnUI) {
                    if (dragCheckUGUI) {
                        if (InputUtil.CheckMouseOnUI()) {
                            return;
                        }
                    }
                    // A zero direction and zero distance make this a point test at the pointer's
                    // world position.
                    RaycastHit2D[] aRaycastHits = Physics2D.RaycastAll(rayCastCamera.ScreenToWorldPoint(Input.mousePosition), Vector2.zero, 0f, dragRayCastMask);

                    if (aRaycastHits != null && aRaycastHits.Length > 0) {
                        // The press counts only if this object's collider is among the hits. With
                        // dragIgnoreTop, the loop stops at the first hit, so this object must be
                        // that first result.
                        foreach (var item in aRaycastHits) {
                            if (item.collider.gameObject == gameObject) {
                                m_isDown = true;
                                m_downTime = Time.realtimeSinceStartup;
                                m_mousePressPosition = Input.mousePosition;
                                break;
                            } else if (dragIgnoreTop) {
                                break;
                            }
                        }
                    }
                }
            }
            else if (m_isDown && (Input.GetMouseButton(0))) {
                // Runs on every held frame; the first such frame begins the drag.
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
        //拖动校验
        if (DragValidCheckEvent != null && !DragValidCheckEvent()) {
            // m_isDragging stays false here, so OnPointerDragHandler calls back in and the check
            // repeats on every held frame until it passes or the button is released.
            m_canDrag = false;
            return;
        }
        if (OnPrevBeginDragAction != null) { OnPrevBeginDragAction(this); }
        // Easing restarts at 0.3 on each drag, so the target first trails the pointer and then
        // catches up.
        m_dragMoveDamp = 0.3f;
        m_canDrag = true;
        m_isDragging = true;
        //如果还有正在做动画的，立刻结束
        dragTarget.DOKill();

        //缓存起来
        m_cachePosition = dragTarget.position;
        // The cache is taken after the tweens are killed, so a back tween that was cut short
        // leaves its midway pose as the pose to return to.
        m_cacheScale = dragTarget.localScale;
        m_cacheRotation = dragTarget.localEulerAngles;

        if (dragChangeScale != 1) {
            // The scale tween runs 0.25 s and the rotation below runs 0.4 s; both start from the
            // freshly cached values.
            dragTarget.DOScale(m_cacheScale * dragChangeScale, 0.25f);
        }

        if (dragChangeRotate != 0) {
            Vector3 targetRotate = m_cacheRotation + new Vector3(0, 0, dragChangeRotate);
            dragTarget.DOLocalRotate(targetRotate, 0.4f, RotateMode.Fast);
        }

        // Shifts depth only; release subtracts the same amount unless a back effect resets the
        // position.
        dragTarget.position += new Vector3(0, 0, dragOffsetZ);
        //位置变化
        m_currentPosition = m_cachePosition;
        m_dragOffset = Vector3.zero;

        //是否放置到层最上,方便拖动
        foreach (SpriteRenderer item in dragTarget.GetComponentsInChildren<SpriteRenderer>()) {
            item.sortingLayerName = dragSortLayerName;
            item.sortingOrder += dragChangeOrder;
        }
        //计算2D坐标转为屏幕坐标
        m_screenPosition = rayCastCamera.WorldToScreenPoint(dragTarget.position);

        //计算偏移值
        if (!isDragOriginPoint) {
            // Offset from the pointer to the origin, taken at the target's screen depth, so the
            // grabbed point stays under the pointer instead of the origin jumping to it.
            m_dragOffset = dragTarget.position - rayCastCamera.ScreenToWorldPoint(
                new Vector3(Input.mousePosition.x, Input.mousePosition.y, m_screenPosition.z));
        }
        if (OnBeginDragAction != null) { OnBeginDragAction(this); }
    }

    /// <summary>
    /// Projects a world point onto the segment by clamping one coordinate and computing the other.
    /// For example, with startT at (0,0) and endT at (4,2), k is 0.5 and b is 0; a pointer at (6,1)
    /// maps to (4,2), and (1,5) maps to (1,0.5). Differences within 0.01 are treated as vertical or
    /// horizontal to avoid a near-infinite slope.
    /// </summary>
    Vector3 GetCoord(Vector3 pos) {
        // 直线是垂直于x轴的。即没有斜率的情况
        if (Mathf.Abs(startT.transform.position.x - endT.transform.position.x) <= 0.01f) {
            // In the vertical case, y is clamped between the lower and the higher end, so either
            // end may be on top; ends at y 3 and -1 turn a y of 5 into 3.
            float max = 0, min = 0;
            if (startT.transform.position.y > endT.transform.position.y) {
                max = startT.transform.position.y;
                min = endT.transform.position.y;
            }
            else {
                min = startT.transform.position.y;
                max = endT.transform.position.y;
            }
            float y = pos.y;
            if (y > max) {
                y = max;
            }
            else if (y < min) {
                y = min;
            }

            Vector3 vertical = new Vector3(startT.position.x, y, 0);
            return KeepDirection(vertical, pos.z);
        }
        // 直线是垂直于y轴的。即斜率为0的情况
        if (Mathf.Abs(startT.transform.position.y - endT.transform.position.y) <= 0.01f) {
            // In the horizontal case, x is clamped with startT as the lower bound and endT as the
            // upper bound.
            float clampedX = pos.x;
            if (clampedX > endT.position.x) {
                clampedX = endT.position.x;
            }
            else if (clampedX < startT.position.x) {
                clampedX = startT.position.x;
            }
            Vector3 horizontal = new Vector3(clampedX, startT.position.y, 0);
            return KeepDirection(horizontal, pos.z);
        }
        // 求直线方程
        float k = (endT.transform.position.y - startT.transform.position.y) / (endT.transform.position.x - startT.transform.position.x);
        float b = endT.transform.position.y - k * endT.transform.position.x;
        float x = pos.x;
        if (x > endT.position.x) {
            x = endT.position.x;
        }
        else if (x < startT.position.x) {
            x = startT.position.x;

        }
        // The point is built at z 0; KeepDirection then restores the pointer's depth.
        Vector3 v = new Vector3(x, k * x + b, 0);
        return KeepDirection(v, pos.z);
    }

    /// <summary>
    /// In single-direction mode, a point is accepted only if it is closer to endT than the last one;
    /// otherwise the last point is kept, so the sprite cannot move back. The point then takes depth z.
    /// </summary>
    Vector3 KeepDirection(Vector3 v, float z) {
        if (singleDirection) {
            if (Vector3.Distance(v, endT.position) < Vector3.Distance(lastVector, endT.position)) {
                lastVector = v;
            } else {
                v = lastVector;
            }
        }
        v.z = z;
        return v;
    }

    /// <summary>
    /// Measures dragTarget's actual position, not the constrained point, so any added drag offset
    /// counts toward the distance.
    /// </summary>
    public bool LineEnd() {
        float distance = Vector3.Distance(endT.position, dragTarget.position);
        if (distance <= lineEndDistance) {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Last accepted point for single-direction mode. Only Start and KeepDirection assign it, so
    /// progress carries over from one drag to the next.
    /// </summary>
    Vector3 lastVector = Vector3.zero;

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

        // Damp grows by 0.01 per frame from 0.3, so after about 70 frames the lerp reaches the
        // target in a single step.
        if (m_dragMoveDamp < 1) {
            m_dragMoveDamp += 0.01f;
        }
        //实时获取2D坐标转为屏幕坐标 
        m_screenPosition = rayCastCamera.WorldToScreenPoint(
            dragTarget.position);

        //转为世界坐标
        Vector3 mousePos = new Vector3(Input.mousePosition.x, Input.mousePosition.y, m_screenPosition.z);

        // Using the target's own screen depth makes ScreenToWorldPoint return a point at the
        // target's depth rather than at the camera's.
        m_currentPosition = rayCastCamera.ScreenToWorldPoint(mousePos);
        // The pointer is constrained to the segment first, and the grab offset or dragOffset is
        // added afterwards.
        m_currentPosition = GetCoord(m_currentPosition);
        if (!isDragOriginPoint) {
            m_currentPosition += m_dragOffset;
        }
        else {
            m_currentPosition += (Vector3)(dragOffset);
        }

        dragTarget.position = Vector3.Lerp(dragTarget.position, m_currentPosition, m_dragMoveDamp);

        if (sendHoverEvent) {
            Collider2D[] colliders = null;
            if (triggerType == TriggerType.Point) {
                // The depth limits -raycastDepth and raycastDepth bound the z range of colliders
                // considered. For Range, triggerRange acts as half extents and is doubled into a
                // full box size.
                colliders = Physics2D.OverlapPointAll(triggerPos.position, dropRayCastMask, -raycastDepth, raycastDepth);
            } else if (triggerType == TriggerType.Circle) {
                colliders = Physics2D.OverlapCircleAll(triggerPos.position, triggerRadius, dropRayCastMask, -raycastDepth, raycastDepth);
            } else if (triggerType == TriggerType.Range) {
                colliders = Physics2D.OverlapBoxAll(triggerPos.position, triggerRange * 2,
                    triggerPos.eulerAngles.z, dropRayCastMask, -raycastDepth, raycastDepth);
            }

            if (colliders != null && colliders.Length > 0) {
                // Other colliders receive the dragged GameObject. With dropIgnoreBottom, only the
                // first collider is considered, and if that first one is this object, no other
                // object is told.
                foreach (var col in colliders) {
                    if (col.gameObject != this.gameObject) {
                        col.SendMessage(onHoverMethodName, dragTarget.gameObject, SendMessageOptions.DontRequireReceiver);
                    }
                    if (dropIgnoreBottom) {
                        break;
                    }
                }
                // This object receives the whole array, including its own collider when it
                // overlaps.
                gameObject.SendMessage(onHoverMethodName, colliders, SendMessageOptions.DontRequireReceiver);
            }
            else {
                //hover out的情况下，在某个层上停留时，是否需要发送通知
                gameObject.SendMessage(onHoverOutMethodName, SendMessageOptions.DontRequireReceiver);
            }
        }
        if (OnDragAction != null) { OnDragAction(this); }
    }

    void OnApplicationFocus(bool hasFocus) {
        //如果当前是按下的，而且拖动状态，则强制结束
        if (!hasFocus && m_canDrag && m_isDragging) {
            // Losing focus ends the drag as a normal release, so restore and drop still happen.
            OnPointerUpHandler();
        }
    }

    void OnPointerUpHandler() {
        // The press is cleared before the enabled check, so even a disabled component stops
        // tracking the button.
        m_isDown = false;
        if (!enabled) {
            return;
        }
        if (!m_isDragging) {
            return;
        }
        m_isDragging = false;

        // Kills tweens targeting the transform, including any still-running pick-up scale or
        // rotation, before the reverse tweens start.
        DOTween.Kill(dragTarget);
        if (dragChangeScale != 1) {
            dragTarget.DOScale(m_cacheScale, 0.25f);
        }
        if (dragChangeRotate != 0) {
            dragTarget.DOLocalRotate(m_cacheRotation, 0.25f, RotateMode.Fast);
        }

        // BackPosition restores depth and sorting itself, except for the three destroy effects,
        // which remove the object instead.
        if (releaseAutoBack) {
            BackPosition();
        }
        else {
            // Undoes the pick-up depth shift and sorting change while keeping the dropped x and y.
            dragTarget.position -= new Vector3(0, 0, dragOffsetZ);
            //恢复层级设置
            foreach (SpriteRenderer item in dragTarget.GetComponentsInChildren<SpriteRenderer>()) {
                item.sortingLayerName = m_sortLayerName;
                item.sortingOrder -= dragChangeOrder;
            }
        }

        //这样做的目的是当拖动物体到某个需要drop的物体上（不再需要实时判断，否则分不清），由拖动物体来通知对应的物体，可以实现drop操作
        if (sendHoverEvent) {
            Collider2D[] colliders = null;
            if (triggerType == TriggerType.Point) {
                // The drop test uses triggerPos after the back effect has run, so effects that
                // snap the position back check the overlap at the start position.
                colliders = Physics2D.OverlapPointAll(triggerPos.position, dropRayCastMask, -raycastDepth, raycastDepth);
            } else if (triggerType == TriggerType.Circle) {
                colliders = Physics2D.OverlapCircleAll(triggerPos.position, triggerRadius, dropRayCastMask, -raycastDepth, raycastDepth);
            } else if (triggerType == TriggerType.Range) {
                colliders = Physics2D.OverlapBoxAll(triggerPos.position, triggerRange * 2,
                    triggerPos.eulerAngles.z, dropRayCastMask, -raycastDepth, raycastDepth);
            }

            if (colliders != null && colliders.Length > 0) {
                foreach (var col in colliders) {
                    if (col.gameObject != this.gameObject) {
                        col.SendMessage(onDropMethodName, dragTarget.gameObject, SendMessageOptions.DontRequireReceiver);
                    }

                    if (dropIgnoreBottom) {
                        break;
                    }
                }
                gameObject.SendMessage(onDropMethodName, colliders, SendMessageOptions.DontRequireReceiver);
            }
        }
        //结束事件
        if (OnEndDragAction != null) { OnEndDragAction(this); }
    }

    /// <summary>
    /// Runs one back effect with a temporary choice and then restores the configured one. Tweens it
    /// starts keep running afterwards, since their callbacks never read backEffect.
    /// </summary>
    public void BackPosition(DragBackEffect effect) {
        DragBackEffect configuredEffect = backEffect;
        this.backEffect = effect;

        BackPosition();

        this.backEffect = configuredEffect;
    }

    /// <summary>
    /// 释放后的返回效果
    /// </summary>
    public void BackPosition() {
        // TweenStart fires for every effect, even None.
        if (OnTweenStartAction != null) { OnTweenStartAction(this); }
        switch (backEffect) {
            // Immediately and the default branch, which None also reaches, both snap position,
            // rotation and scale to the values cached at drag start and undo the sorting change.
            case DragBackEffect.Immediately:
                foreach (SpriteRenderer item in dragTarget.GetComponentsInChildren<SpriteRenderer>()) {
                    item.sortingLayerName = m_sortLayerName;
                    item.sortingOrder -= dragChangeOrder;
                }
                dragTarget.position = m_cachePosition;
                dragTarget.localEulerAngles = m_cacheRotation;
                dragTarget.localScale = m_cacheScale;
                break;
            case DragBackEffect.Destroy:
                // Removes the object without restoring sorting and without firing
                // OnTweenBackAction.
                UnityEngine.Object.Destroy(dragTarget.gameObject);
                break;
            case DragBackEffect.TweenPosition:
                // The component stays disabled and undraggable until the tween completes, so
                // presses are ignored in the meantime.
                enabled = false;
                m_canDrag = false;
                dragTarget.DOLocalRotate(m_cacheRotation, backDuring).SetEase(tweenEase);
                dragTarget.DOScale(m_cacheScale, backDuring).SetEase(tweenEase);
                // Moves only x and y and keeps the current depth; on completion the full cached
                // position is set, which drops the drag depth.
                dragTarget.DOMove(new Vector3(m_cachePosition.x, m_cachePosition.y, dragTarget.position.z), backDuring).SetEase(tweenEase).OnComplete(delegate () {
                    enabled = true;
                    m_canDrag = true;
                    dragTarget.position = m_cachePosition;

                    //恢复层级设置
                    foreach (SpriteRenderer item in dragTarget.GetComponentsInChildren<SpriteRenderer>()) {
                        item.sortingLayerName = m_sortLayerName;
                        item.sortingOrder -= dragChangeOrder;
                    }
                    if (OnTweenBackAction != null) { OnTweenBackAction(this); }
                });
                break;
            case DragBackEffect.TweenScale:
                enabled = false;
                m_canDrag = false;
                //恢复层级设置
                foreach (SpriteRenderer item in dragTarget.GetComponentsInChildren<SpriteRenderer>()) {
                    item.sortingLayerName = m_sortLayerName;
                    item.sortingOrder -= dragChangeOrder;
                }
                dragTarget.position = m_cachePosition;
                // Snaps back at zero size and then grows to the cached scale, so the item
                // reappears at its origin.
                dragTarget.localScale = Vector3.zero;
                dragTarget.localEulerAngles = m_cacheRotation;
                dragTarget.DOScale(m_cacheScale, backDuring)
                    .SetEase(tweenEase).OnComplete(delegate () {
                        enabled = true;
                        m_canDrag = true;
                        if (OnTweenBackAction != null) { OnTweenBackAction(this); }
                    });
                break;
            case DragBackEffect.ScaleDestroy:
                enabled = false;
                m_canDrag = false;
                // Shrinks to zero and then destroys. Unity defers Destroy to the end of the frame,
                // so OnTweenBackAction listeners can still reach the object.
                dragTarget.DOScale(Vector3.zero, backDuring)
                    .SetEase(tweenEase).OnComplete(delegate () {
                        Destroy(dragTarget.gameObject);
                        if (OnTweenBackAction != null) { OnTweenBackAction(this); }
                    });
                break;
            case DragBackEffect.FadeOutDestroy:
                enabled = false;
                m_canDrag = false;
                // Fades the sprites (a CanvasGroup reaches only UI) and destroys the object when the
                // CanvasGroup's alpha tween ends, so a second component is never added.
                foreach (SpriteRenderer item in dragTarget.GetComponentsInChildren<SpriteRenderer>()) {
                    item.DOFade(0, backDuring).SetEase(tweenEase);
                }
                CanvasGroup group = dragTarget.gameObject.AddComponent<CanvasGroup>();
                group.DOFade(0, backDuring).SetEase(tweenEase).OnComplete(delegate () {
                    Destroy(dragTarget.gameObject);
                    if (OnTweenBackAction != null) { OnTweenBackAction(this); }
                });
                break;
            default:
                //恢复层级设置
                foreach (SpriteRenderer item in dragTarget.GetComponentsInChildren<SpriteRenderer>()) {
                    item.sortingLayerName = m_sortLayerName;
                    item.sortingOrder -= dragChangeOrder;
                }
                dragTarget.position = m_cachePosition;
                dragTarget.localEulerAngles = m_cacheRotation;
                dragTarget.localScale = m_cacheScale;
                break;
        }
    }
}
