// Stand-in for UnityEngine.EventSystems' event data (Unity's UI is not available here): BaseEventData, PointerEventData and RaycastResult as plain state.

namespace UnityEngine.EventSystems
{
    public class BaseEventData
    {
    }

    public struct RaycastResult
    {
        private GameObject m_GameObject;
        public GameObject gameObject { get { return m_GameObject; } set { m_GameObject = value; } }
        public int sortingOrder;
    }

    public class PointerEventData : BaseEventData
    {
        public enum InputButton { Left = 0 }

        public GameObject pointerDrag;
        public bool eligibleForClick;
        public Vector2 position;
        public Vector2 delta;
        public Vector2 pressPosition;
        public bool useDragThreshold = true;
        public bool dragging;
        public InputButton button = InputButton.Left;
        public GameObject pointerPress;

        // The camera the UI at the press was measured with; the host sets it from the canvas (null
        // for Screen Space - Overlay).
        public Camera pressEventCamera { get; internal set; }
    }
}
