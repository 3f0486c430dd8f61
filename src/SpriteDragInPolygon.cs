using System;
using UnityEngine;

/// <summary>
/// Drags a sprite along a CurveLine: each drag frame the pointer's world point is handed to
/// curveLine.GetCoord and the sprite is put on the point it returns.
/// </summary>
public class SpriteDragInPolygon : MonoBehaviour {

    public event Action<SpriteDragInPolygon> OnDragAction;
    public event Action<SpriteDragInPolygon> OnEndDragAction;

    [Tooltip("The path the sprite follows.")]
    public CurveLine curveLine;

    /// <summary>
    /// The main camera.
    /// </summary>
    private Camera m_rayCastCamera;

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
        m_rayCastCamera = Camera.main;
    }

    void Update() {
        if (!isActiveAndEnabled || Input.touchCount >= 2) {
            return;
        }
        if (!m_rayCastCamera) {
            m_rayCastCamera = Camera.main;
            if (!m_rayCastCamera) {
                return;
            }
        }
        if (Input.GetMouseButtonDown(0)) {
            if (!m_isDown && !InputUtil.isOnUI && !InputUtil.CheckMouseOnUI() && IsPressOnSelf()) {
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

    /// <summary>
    /// A press counts only when this object's collider is the first one under the pointer.
    /// </summary>
    bool IsPressOnSelf() {
        Vector3 world = m_rayCastCamera.ScreenToWorldPoint(Input.mousePosition);
        RaycastHit2D[] hits = Physics2D.RaycastAll(world, Vector2.zero, 0f, -1);
        return hits.Length > 0 && hits[0].collider.gameObject == gameObject;
    }

    void OnPointerDrag() {
        m_isDragging = true;
        Vector3 screen = m_rayCastCamera.WorldToScreenPoint(transform.position);
        Vector3 world = m_rayCastCamera.ScreenToWorldPoint(new Vector3(Input.mousePosition.x, Input.mousePosition.y, screen.z));
        if (curveLine != null) {
            Vector3 pos = curveLine.GetCoord(world);
            pos.z = transform.position.z;
            transform.position = pos;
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
