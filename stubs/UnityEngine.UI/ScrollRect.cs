// Stand-in for UnityEngine.UI's ScrollRect (Unity's UI is not available here): drags move the content inside the viewport, no inertia or elastic spring.
using System;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class ScrollRect : UIBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler
    {
        /// <summary>
        /// Unity also offers Clamped, which holds the content inside the view without overshoot.
        /// </summary>
        public enum MovementType { Unrestricted = 0, Elastic = 1 }
        [Serializable] public class ScrollRectEvent : UnityEvent<Vector2> { }

        public RectTransform content;
        public RectTransform viewport;
        public bool horizontal = true;
        public bool vertical = true;
        public MovementType movementType = MovementType.Elastic;
        [SerializeField] private ScrollRectEvent m_OnValueChanged = new ScrollRectEvent();
        public ScrollRectEvent onValueChanged { get { return m_OnValueChanged; } }

        private bool dragging;
        private Vector2 pointerStartLocal;
        private Vector2 contentStartPosition;
        private bool prevKnown;
        private Vector2 prevPosition;

        public RectTransform viewRect { get { return viewport != null ? viewport : GetComponent<RectTransform>(); } }

        // Content and view rectangles in the view's local space.
        private void Bounds(out Rect view, out Rect contentBounds)
        {
            RectTransform vr = viewRect;
            view = vr != null ? vr.rect : new Rect();
            contentBounds = view;
            if (content == null || vr == null) return;
            Vector3[] c = new Vector3[4];
            content.GetWorldCorners(c);
            Vector2 min = new Vector2(float.MaxValue, float.MaxValue), max = new Vector2(float.MinValue, float.MinValue);
            for (int i = 0; i < 4; i++)
            {
                Vector3 p = vr.InverseTransformPoint(c[i]);
                min = Vector2.Min(min, p); max = Vector2.Max(max, p);
            }
            contentBounds = Rect.MinMaxRect(min.x, min.y, max.x, max.y);
        }

        // How far the content must move to stay inside the view; a content smaller than the view
        // stays where its pivot puts it.
        private Vector2 CalculateOffset(Vector2 delta)
        {
            if (movementType == MovementType.Unrestricted || content == null) return Vector2.zero;
            Rect view, cb;
            Bounds(out view, out cb);
            Vector2 min = cb.min + delta, max = cb.max + delta;
            Vector2 excess = view.size - cb.size;
            if (excess.x > 0) { min.x -= excess.x * content.pivot.x; max.x += excess.x * (1 - content.pivot.x); }
            if (excess.y > 0) { min.y -= excess.y * content.pivot.y; max.y += excess.y * (1 - content.pivot.y); }
            Vector2 offset = Vector2.zero;
            if (horizontal)
            {
                if (min.x > view.xMin) offset.x = view.xMin - min.x;
                else if (max.x < view.xMax) offset.x = view.xMax - max.x;
            }
            if (vertical)
            {
                if (max.y < view.yMax) offset.y = view.yMax - max.y;
                else if (min.y > view.yMin) offset.y = view.yMin - min.y;
            }
            return offset;
        }

        protected virtual void SetContentAnchoredPosition(Vector2 position)
        {
            if (!horizontal) position.x = content.anchoredPosition.x;
            if (!vertical) position.y = content.anchoredPosition.y;
            content.anchoredPosition = position;
        }

        public virtual void OnBeginDrag(PointerEventData eventData)
        {
            if (eventData.button != PointerEventData.InputButton.Left || !IsActive() || content == null) return;
            pointerStartLocal = Vector2.zero;
            RectTransformUtility.ScreenPointToLocalPointInRectangle(viewRect, eventData.position, eventData.pressEventCamera, out pointerStartLocal);
            contentStartPosition = content.anchoredPosition;
            dragging = true;
        }

        public virtual void OnDrag(PointerEventData eventData)
        {
            if (!dragging || eventData.button != PointerEventData.InputButton.Left || !IsActive() || content == null) return;
            Vector2 local;
            if (!RectTransformUtility.ScreenPointToLocalPointInRectangle(viewRect, eventData.position, eventData.pressEventCamera, out local)) return;
            Vector2 before = content.anchoredPosition;
            Vector2 position = contentStartPosition + (local - pointerStartLocal);
            // For Elastic, Unity lets a drag pull the content past the edge with damped resistance
            // and springs it back after release; here the full offset is added at once, so the
            // content stops at the edge as under Unity's Clamped.
            position += CalculateOffset(position - before);
            SetContentAnchoredPosition(position);
        }

        public virtual void OnEndDrag(PointerEventData eventData)
        {
            if (eventData.button != PointerEventData.InputButton.Left) return;
            dragging = false;
        }

        /// <summary>
        /// Unity's normalized positions can also be assigned to scroll the content; these are
        /// read-only.
        /// </summary>
        public Vector2 normalizedPosition
        {
            get { return new Vector2(horizontalNormalizedPosition, verticalNormalizedPosition); }
        }
        public float horizontalNormalizedPosition { get { return GetNormalizedPosition(0); } }
        public float verticalNormalizedPosition { get { return GetNormalizedPosition(1); } }

        // 0 = content's left/bottom edge at the view's left/bottom, 1 = right/top edges aligned.
        private float GetNormalizedPosition(int axis)
        {
            Rect view, cb;
            Bounds(out view, out cb);
            float hidden = cb.size[axis] - view.size[axis];
            if (hidden <= 0) return view.min[axis] > cb.min[axis] ? 1 : 0;
            return (view.min[axis] - cb.min[axis]) / hidden;
        }

        // Like Unity, onValueChanged is raised once a frame when the content has moved.
        private void LateUpdate()
        {
            if (content == null) return;
            Vector2 now = content.anchoredPosition;
            // Unity also raises it when the content's or view's bounds change while
            // anchoredPosition stays the same; here only a change of anchoredPosition counts.
            if (prevKnown && now != prevPosition) { prevPosition = now; m_OnValueChanged.Invoke(normalizedPosition); }
            prevPosition = now; prevKnown = true;
        }
    }
}
