// Host surface for UI input (Unity's EventSystem and input module are not available here): the host plays the input module, sending pointer events through ExecuteEvents.
using System;
using System.Collections.Generic;
using UnityEngine.EventSystems;

namespace UnityEngine
{
    public static partial class Host
    {
        private static PointerEventData uiPointer;   // the press in progress, if any
        private static bool uiHooked;

        private static void HookUI()
        {
            if (uiHooked) return;
            uiHooked = true;
            OnReset += () => { uiPointer = null; UIRaycaster.dispatching = 0; };
        }

        // UI input goes through when there is no EventSystem at all or one of them is enabled on an
        // active object (UIManager.LockScreen disables it to block input).
        public static bool UIInputEnabled
        {
            get
            {
                List<EventSystem> all = EventSystem.All();
                if (all.Count == 0) return true;
                foreach (EventSystem es in all) if (es.isActiveAndEnabled) return true;
                return false;
            }
        }

        // Centre of a UI object on screen (non-UI objects: their position through Camera.main).
        public static Vector2 UIScreenPoint(GameObject go)
        {
            if (go == null) return Vector2.zero;
            RectTransform rt = go.transform as RectTransform;
            if (rt == null) return RectTransformUtility.WorldToScreenPoint(Camera.main, go.transform.position);
            return RectTransformUtility.WorldToScreenPoint(UIRaycaster.CameraFor(go), rt.TransformPoint(rt.rect.center));
        }

        // The topmost raycast-target UI object at a screen point, or null.
        public static GameObject UIObjectAt(Vector2 screen) { return UIRaycaster.ObjectAt(screen); }

        public static void Click(GameObject go)
        {
            if (go == null) return;
            Vector2 p = UIScreenPoint(go);
            PointerDown(go, p);
            PointerUp(go, p);
        }

        // Press on go at a screen point: pointer down up the hierarchy.
        public static void PointerDown(GameObject go, Vector2 screen)
        {
            HookUI();
            uiPointer = null;
            if (go == null || !UIInputEnabled) return;
            var ed = new PointerEventData { button = PointerEventData.InputButton.Left };
            ed.position = screen; ed.pressPosition = screen; ed.delta = Vector2.zero;
            ed.pressEventCamera = UIRaycaster.CameraFor(go);
            ed.eligibleForClick = true;
            ed.useDragThreshold = true;
            UIRaycaster.dispatching++;
            try
            {
                GameObject pressed = ExecuteEvents.ExecuteHierarchy(go, ed, ExecuteEvents.pointerDownHandler);
                if (pressed == null) pressed = ExecuteEvents.GetEventHandler<IPointerClickHandler>(go);
                ed.pointerPress = pressed;
                ed.pointerDrag = ExecuteEvents.GetEventHandler<IDragHandler>(go);
            }
            finally { UIRaycaster.dispatching--; }
            uiPointer = ed;
        }

        // Moves the pressed pointer: begin drag once past the EventSystem's drag threshold, then drag
        // (to ed.pointerDrag, which a begin-drag handler may change).
        public static void PointerMove(Vector2 screen)
        {
            PointerEventData ed = uiPointer;
            if (ed == null || !UIInputEnabled) return;
            ed.delta = screen - ed.position;
            ed.position = screen;
            UIRaycaster.dispatching++;
            try
            {
                if (ed.pointerDrag == null) return;
                if (!ed.dragging)
                {
                    EventSystem es = EventSystem.current;
                    float threshold = es != null ? es.pixelDragThreshold : 10;
                    if (!ed.useDragThreshold || (ed.pressPosition - ed.position).sqrMagnitude >= threshold * threshold)
                    {
                        ExecuteEvents.Execute(ed.pointerDrag, ed, ExecuteEvents.beginDragHandler);
                        ed.dragging = true;
                    }
                }
                if (ed.dragging && ed.pointerDrag != null)
                {
                    if (ed.pointerPress != ed.pointerDrag)
                    {
                        ed.eligibleForClick = false;
                        ed.pointerPress = null;
                    }
                    ExecuteEvents.Execute(ed.pointerDrag, ed, ExecuteEvents.dragHandler);
                }
            }
            finally { UIRaycaster.dispatching--; }
        }

        // Release over go: a click when go leads to the pressed object's click handler; then end drag.
        public static void PointerUp(GameObject go, Vector2 screen)
        {
            HookUI();
            PointerEventData ed = uiPointer;
            uiPointer = null;
            if (!UIInputEnabled) return;
            if (ed == null) return;
            ed.delta = screen - ed.position;
            ed.position = screen;
            UIRaycaster.dispatching++;
            try
            {
                GameObject clickHandler = ExecuteEvents.GetEventHandler<IPointerClickHandler>(go);
                if (ed.pointerPress != null && ed.pointerPress == clickHandler && ed.eligibleForClick)
                    ExecuteEvents.Execute(ed.pointerPress, ed, ExecuteEvents.pointerClickHandler);
                ed.eligibleForClick = false;
                ed.pointerPress = null;
                if (ed.pointerDrag != null && ed.dragging)
                    ExecuteEvents.Execute(ed.pointerDrag, ed, ExecuteEvents.endDragHandler);
                ed.dragging = false;
                ed.pointerDrag = null;
            }
            finally { UIRaycaster.dispatching--; }
        }

        // Press on go at fromScreen, then over `steps` frames (Host.Step(1) before each) move in
        // equal steps to toScreen, and release over the topmost UI object there.
        public static void DragUI(GameObject go, Vector2 fromScreen, Vector2 toScreen, int steps = 5)
        {
            if (steps < 1) steps = 1;
            PointerDown(go, fromScreen);
            if (uiPointer == null) return;
            for (int i = 1; i <= steps; i++)
            {
                Step(1);
                if (uiPointer == null) return;
                PointerMove(Vector2.Lerp(fromScreen, toScreen, i / (float)steps));
            }
            PointerUp(UIObjectAt(toScreen), toScreen);
        }
    }
}
