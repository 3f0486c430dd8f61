using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// Tap handling for a sprite with a 2D collider: onDown when a press starts over the collider,
/// onUp when that press ends anywhere, and onClick when it ends over the collider. Only while
/// enabled and active, and not through UI that takes raycasts.
/// </summary>
public class SpriteTouch : MonoBehaviour {

    public UnityEvent onDown = new UnityEvent();
    public UnityEvent onUp = new UnityEvent();
    public UnityEvent onClick = new UnityEvent();

    private bool m_isDown;

    void OnDisable() {
        m_isDown = false;
    }

    void Update() {
        if (!isActiveAndEnabled || Input.touchCount >= 2) {
            return;
        }
        if (Input.GetMouseButtonDown(0)) {
            if (!m_isDown && !InputUtil.isOnUI && IsOver(Input.mousePosition)) {
                m_isDown = true;
                onDown.Invoke();
            }
        }
        else if (m_isDown && Input.GetMouseButtonUp(0)) {
            m_isDown = false;
            bool over = IsOver(Input.mousePosition);
            onUp.Invoke();
            // An onUp handler may have turned the touch off.
            if (over && isActiveAndEnabled) {
                onClick.Invoke();
            }
        }
        else if (m_isDown && !Input.GetMouseButton(0)) {
            m_isDown = false;
            onUp.Invoke();
        }
    }

    /// <summary>
    /// Whether an enabled collider of this object holds the world point (main camera) under the
    /// screen point.
    /// </summary>
    bool IsOver(Vector3 screenPos) {
        Camera cam = Camera.main;
        if (cam == null) {
            return false;
        }
        Vector2 world = cam.ScreenToWorldPoint(screenPos);
        foreach (Collider2D col in GetComponents<Collider2D>()) {
            if (col.enabled && col.OverlapPoint(world)) {
                return true;
            }
        }
        return false;
    }
}
