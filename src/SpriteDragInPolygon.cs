using System;
using UnityEngine;

/// <summary>
/// Drags a sprite along a CurveLine: each drag frame the pointer's world point is handed to
/// curveLine.GetCoord and the sprite is put on the point it returns. With a polygon set, pointer
/// positions outside it are ignored.
/// </summary>
public class SpriteDragInPolygon : MonoBehaviour {

    public event Action<SpriteDragInPolygon> OnBeginDragAction;
    public event Action<SpriteDragInPolygon> OnDragAction;
    public event Action<SpriteDragInPolygon> OnEndDragAction;

    [Tooltip("The path the sprite follows; defaults to a CurveLine on this object or its parents, or next to it.")]
    public CurveLine curveLine;

    [Tooltip("Optional area the pointer must stay in while dragging.")]
    public Collider2D polygon;

    [Tooltip("The dragged object, this one by default.")]
    public Transform dragTarget;

    [Tooltip("If null, the main camera is used.")]
    public Camera rayCastCamera;

    public LayerMask dragRayCastMask = -1;

    /// <summary>
    /// A press counts only when this object's collider is the first one under the pointer.
    /// </summary>
    public bool dragIgnoreTop = true;

    public bool dragCheckUGUI = true;

    private bool m_isDown;
    private bool m_isDragging;

    void OnEnable() {
        m_isDown = false;
        m_isDragging = false;
    }

    void OnDisable() {
        m_isDown = false;
        m_isDragging = false;
    }

    void Start() {
        if (!dragTarget) {
            dragTarget = transform;
        }
        if (!rayCastCamera) {
            rayCastCamera = Camera.main;
        }
        if (!curveLine) {
            curveLine = GetComponentInParent<CurveLine>();
        }
        if (!curveLine && transform.parent != null) {
            curveLine = transform.parent.GetComponentInChildren<CurveLine>();
        }
    }

    void Update() {
        if (!isActiveAndEnabled || Input.touchCount >= 2) {
            return;
        }
        if (!rayCastCamera) {
            rayCastCamera = Camera.main;
            if (!rayCastCamera) {
                return;
            }
        }
        if (Input.GetMouseButtonDown(0)) {
            if (!m_isDown && !InputUtil.isOnUI && !(dragCheckUGUI && InputUtil.CheckMouseOnUI()) && IsPressOnSelf()) {
                m_isDown = true;
            }
        }
        else if (m_isDown && Input.GetMouseButton(0)) {
            OnPointerDrag();
        }
        else if (m_isDown && Input.GetMouseButtonUp(0)) {
            OnPointerUp();
        }
    }

    bool IsPressOnSelf() {
        Vector3 world = rayCastCamera.ScreenToWorldPoint(Input.mousePosition);
        RaycastHit2D[] hits = Physics2D.RaycastAll(world, Vector2.zero, 0f, dragRayCastMask);
        foreach (RaycastHit2D hit in hits) {
            if (hit.collider.gameObject == gameObject) {
                return true;
            }
            if (dragIgnoreTop) {
                break;
            }
        }
        return false;
    }

    void OnPointerDrag() {
        if (!m_isDragging) {
            m_isDragging = true;
            if (OnBeginDragAction != null) { OnBeginDragAction(this); }
            // A begin handler may turn the drag off.
            if (!enabled || !m_isDown) {
                return;
            }
        }
        Vector3 screen = rayCastCamera.WorldToScreenPoint(dragTarget.position);
        Vector3 world = rayCastCamera.ScreenToWorldPoint(new Vector3(Input.mousePosition.x, Input.mousePosition.y, screen.z));
        if (polygon != null && !polygon.OverlapPoint(world)) {
            return;
        }
        if (curveLine != null) {
            Vector3 pos = curveLine.GetCoord(world);
            pos.z = dragTarget.position.z;
            dragTarget.position = pos;
        }
        if (OnDragAction != null) { OnDragAction(this); }
    }

    void OnPointerUp() {
        m_isDown = false;
        if (!m_isDragging) {
            return;
        }
        m_isDragging = false;
        if (OnEndDragAction != null) { OnEndDragAction(this); }
    }
}
