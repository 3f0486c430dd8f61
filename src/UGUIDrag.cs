using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using DG.Tweening;

/// <summary>
/// Drags a uGUI element with the pointer. A drag the validity check rejects is handed to the
/// ScrollRect above, so the strip scrolls instead. On release the dragged object gets "OnHover"
/// with the 2D colliders under it (or under the pointer), or "OnHoverOut" when there are none,
/// which UGUIDragerCheck turns into its match callbacks.
/// </summary>
public class UGUIDrag : MonoBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler {

    public delegate bool DragValidCheck(PointerEventData eventData);
    public event DragValidCheck DragValidCheckEvent;

    public event Action<UGUIDrag, PointerEventData> OnPrevBeginDragAction;
    public event Action<UGUIDrag, PointerEventData> OnBeginDragAction;
    public event Action<UGUIDrag, PointerEventData> OnDragAction;
    public event Action<UGUIDrag, PointerEventData> OnEndDragAction;
    /// <summary>
    /// Raised when BackPosition has brought the object back.
    /// </summary>
    public event Action<UGUIDrag> OnTweenOverAction;

    [Tooltip("Keep the object's origin at the pointer (plus dragOffset, in screen pixels) instead of the grab point.")]
    public bool isDragOriginPoint;
    public Vector2 dragOffset;

    [Tooltip("Scale factor applied while dragging.")]
    public float dragChangeScale = 1f;

    [Tooltip("Tween back to where the drag began on release.")]
    public bool releaseAutoBack;
    private const float BACK_DURING = 0.5f;

    private bool m_isDragging;
    private bool m_isBacking;
    private ScrollRect m_passScroll;
    private Vector3 m_cacheLocalPosition;
    private Vector3 m_cacheScale;
    private Vector3 m_grabOffset;
    private Image m_image;
    private bool m_imageRaycast;

    void Awake() {
        m_cacheLocalPosition = transform.localPosition;
        m_cacheScale = transform.localScale;
    }

    void OnDisable() {
        if (m_isDragging) {
            RestoreRaycast();
        }
        m_isDragging = false;
        m_passScroll = null;
    }

    public void OnBeginDrag(PointerEventData eventData) {
        if (!isActiveAndEnabled || m_isDragging) {
            return;
        }
        if (DragValidCheckEvent != null && !DragValidCheckEvent(eventData)) {
            m_passScroll = transform.parent != null ? transform.parent.GetComponentInParent<ScrollRect>() : null;
            if (m_passScroll != null) {
                m_passScroll.OnBeginDrag(eventData);
            }
            return;
        }
        if (OnPrevBeginDragAction != null) { OnPrevBeginDragAction(this, eventData); }

        m_isDragging = true;
        m_isBacking = false;
        transform.DOKill();
        m_cacheLocalPosition = transform.localPosition;
        m_cacheScale = transform.localScale;
        if (dragChangeScale != 1f) {
            transform.localScale = m_cacheScale * dragChangeScale;
        }

        // The element stops taking raycasts while dragged, so what lies under it can be seen.
        m_image = GetComponent<Image>();
        if (m_image != null) {
            m_imageRaycast = m_image.raycastTarget;
            m_image.raycastTarget = false;
        }

        // The grab point is where the press was, so the element keeps its place under the finger.
        m_grabOffset = Vector3.zero;
        if (!isDragOriginPoint) {
            m_grabOffset = transform.position - PointerWorld(eventData, eventData.pressPosition);
        }
        MoveTo(eventData);
        if (OnBeginDragAction != null) { OnBeginDragAction(this, eventData); }
    }

    public void OnDrag(PointerEventData eventData) {
        if (m_passScroll != null) {
            m_passScroll.OnDrag(eventData);
            return;
        }
        if (!m_isDragging || !isActiveAndEnabled) {
            return;
        }
        MoveTo(eventData);
        if (OnDragAction != null) { OnDragAction(this, eventData); }
    }

    public void OnEndDrag(PointerEventData eventData) {
        if (m_passScroll != null) {
            m_passScroll.OnEndDrag(eventData);
            m_passScroll = null;
            return;
        }
        if (!m_isDragging) {
            return;
        }
        m_isDragging = false;
        RestoreRaycast();
        transform.localScale = m_cacheScale;

        SendHover(eventData);
        if (releaseAutoBack && !m_isBacking) {
            BackPosition();
        }
        if (OnEndDragAction != null) { OnEndDragAction(this, eventData); }
    }

    /// <summary>
    /// Tweens the object back to where its last drag began, then raises OnTweenOverAction.
    /// </summary>
    public void BackPosition() {
        m_isBacking = true;
        transform.DOKill();
        transform.DOLocalMove(m_cacheLocalPosition, BACK_DURING).OnComplete(delegate () {
            m_isBacking = false;
            if (OnTweenOverAction != null) { OnTweenOverAction(this); }
        });
    }

    void RestoreRaycast() {
        if (m_image != null) {
            m_image.raycastTarget = m_imageRaycast;
            m_image = null;
        }
    }

    void MoveTo(PointerEventData eventData) {
        Vector2 screen = eventData.position;
        if (isDragOriginPoint) {
            screen += dragOffset;
        }
        transform.position = PointerWorld(eventData, screen) + m_grabOffset;
    }

    /// <summary>
    /// The world point under a screen point, on the plane of the dragged element.
    /// </summary>
    Vector3 PointerWorld(PointerEventData eventData, Vector2 screen) {
        RectTransform rt = transform as RectTransform;
        Vector3 world;
        if (rt != null && RectTransformUtility.ScreenPointToWorldPointInRectangle(rt, screen, eventData.pressEventCamera, out world)) {
            return world;
        }
        Camera cam = Camera.main;
        if (cam == null) {
            return new Vector3(screen.x, screen.y, transform.position.z);
        }
        Vector3 elementScreen = cam.WorldToScreenPoint(transform.position);
        return cam.ScreenToWorldPoint(new Vector3(screen.x, screen.y, elementScreen.z));
    }

    void SendHover(PointerEventData eventData) {
        Collider2D[] colliders = CollidersAt(transform.position);
        if (colliders.Length == 0) {
            colliders = CollidersAt(PointerWorld(eventData, eventData.position));
        }
        if (colliders.Length > 0) {
            gameObject.SendMessage("OnHover", colliders, SendMessageOptions.DontRequireReceiver);
        }
        else {
            gameObject.SendMessage("OnHoverOut", SendMessageOptions.DontRequireReceiver);
        }
    }

    /// <summary>
    /// Colliders at a world point, leaving out the dragged object's own.
    /// </summary>
    Collider2D[] CollidersAt(Vector3 world) {
        List<Collider2D> colliders = new List<Collider2D>();
        foreach (Collider2D col in Physics2D.OverlapPointAll(world, -1)) {
            if (col.transform.IsChildOf(transform)) {
                continue;
            }
            colliders.Add(col);
        }
        return colliders.ToArray();
    }
}
