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

        // Clicks whatever UI object is topmost at the screen point (nothing when there is none).
        public static void ClickAt(Vector2 screen)
        {
            GameObject go = UIObjectAt(screen);
            if (go == null) return;
            PointerDown(go, screen);
            PointerUp(go, screen);
        }

        private static RaycastResult UIResult(GameObject go, Vector2 screen)
        {
            var r = new RaycastResult { gameObject = go, screenPosition = screen };
            RectTransform rt = go != null ? go.transform as RectTransform : null;
            Vector3 world;
            if (rt != null && RectTransformUtility.ScreenPointToWorldPointInRectangle(rt, screen, UIRaycaster.CameraFor(go), out world)) r.worldPosition = world;
            else if (go != null) r.worldPosition = go.transform.position;
            return r;
        }

        // Pointer enter/exit along the hierarchies of the old and new objects under the pointer.
        private static void UIEnterExit(PointerEventData ed, GameObject over)
        {
            if (ed.pointerEnter == over && over != null) return;
            GameObject common = null;
            if (ed.pointerEnter != null && over != null)
                for (Transform a = ed.pointerEnter.transform; a != null && common == null; a = a.parent)
                    if (over.transform.IsChildOf(a)) common = a.gameObject;
            if (ed.pointerEnter != null)
                for (Transform t = ed.pointerEnter.transform; t != null && t.gameObject != common; t = t.parent)
                { ExecuteEvents.Execute(t.gameObject, ed, ExecuteEvents.pointerExitHandler); ed.hovered.Remove(t.gameObject); }
            ed.pointerEnter = over;
            if (over != null)
                for (Transform t = over.transform; t != null && t.gameObject != common; t = t.parent)
                { ExecuteEvents.Execute(t.gameObject, ed, ExecuteEvents.pointerEnterHandler); ed.hovered.Add(t.gameObject); }
        }

        // Press on go at a screen point: pointer down up the hierarchy, then the potential drag.
        public static void PointerDown(GameObject go, Vector2 screen)
        {
            HookUI();
            uiPointer = null;
            if (go == null || !UIInputEnabled) return;
            var ed = new PointerEventData(EventSystem.current) { pointerId = -1, button = PointerEventData.InputButton.Left };
            ed.position = screen; ed.pressPosition = screen; ed.delta = Vector2.zero;
            ed.pointerCurrentRaycast = UIResult(go, screen);
            ed.pointerPressRaycast = ed.pointerCurrentRaycast;
            ed.enterEventCamera = ed.pressEventCamera = UIRaycaster.CameraFor(go);
            ed.eligibleForClick = true;
            ed.useDragThreshold = true;
            ed.clickCount = 1;
            ed.clickTime = Time.time;
            UIRaycaster.dispatching++;
            try
            {
                UIEnterExit(ed, go);
                GameObject pressed = ExecuteEvents.ExecuteHierarchy(go, ed, ExecuteEvents.pointerDownHandler);
                if (pressed == null) pressed = ExecuteEvents.GetEventHandler<IPointerClickHandler>(go);
                ed.pointerPress = pressed;
                ed.rawPointerPress = go;
                ed.pointerDrag = ExecuteEvents.GetEventHandler<IDragHandler>(go);
                if (ed.pointerDrag != null) ExecuteEvents.Execute(ed.pointerDrag, ed, ExecuteEvents.initializePotentialDrag);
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
            GameObject over = UIObjectAt(screen);
            ed.pointerCurrentRaycast = UIResult(over, screen);
            ed.enterEventCamera = UIRaycaster.CameraFor(over);
            UIRaycaster.dispatching++;
            try
            {
                UIEnterExit(ed, over);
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
                        ExecuteEvents.Execute(ed.pointerPress, ed, ExecuteEvents.pointerUpHandler);
                        ed.eligibleForClick = false;
                        ed.pointerPress = null;
                        ed.rawPointerPress = null;
                    }
                    ExecuteEvents.Execute(ed.pointerDrag, ed, ExecuteEvents.dragHandler);
                }
            }
            finally { UIRaycaster.dispatching--; }
        }

        // Release over go: pointer up to the pressed object, then a click when go leads to the same
        // click handler, else a drop on go's hierarchy after a drag; then end drag and pointer exit.
        public static void PointerUp(GameObject go, Vector2 screen)
        {
            HookUI();
            PointerEventData ed = uiPointer;
            uiPointer = null;
            if (!UIInputEnabled) return;
            if (ed == null)
            {
                if (go == null) return;
                ed = new PointerEventData(EventSystem.current) { pointerId = -1, position = screen, pressPosition = screen };
                ed.pointerCurrentRaycast = UIResult(go, screen);
                ed.enterEventCamera = ed.pressEventCamera = UIRaycaster.CameraFor(go);
                UIRaycaster.dispatching++;
                try { ExecuteEvents.ExecuteHierarchy(go, ed, ExecuteEvents.pointerUpHandler); }
                finally { UIRaycaster.dispatching--; }
                return;
            }
            ed.delta = screen - ed.position;
            ed.position = screen;
            ed.pointerCurrentRaycast = UIResult(go, screen);
            ed.enterEventCamera = UIRaycaster.CameraFor(go);
            UIRaycaster.dispatching++;
            try
            {
                ExecuteEvents.Execute(ed.pointerPress, ed, ExecuteEvents.pointerUpHandler);
                GameObject clickHandler = ExecuteEvents.GetEventHandler<IPointerClickHandler>(go);
                if (ed.pointerPress != null && ed.pointerPress == clickHandler && ed.eligibleForClick)
                    ExecuteEvents.Execute(ed.pointerPress, ed, ExecuteEvents.pointerClickHandler);
                else if (ed.pointerDrag != null && ed.dragging && go != null)
                    ExecuteEvents.ExecuteHierarchy(go, ed, ExecuteEvents.dropHandler);
                ed.eligibleForClick = false;
                ed.pointerPress = null;
                ed.rawPointerPress = null;
                if (ed.pointerDrag != null && ed.dragging)
                    ExecuteEvents.Execute(ed.pointerDrag, ed, ExecuteEvents.endDragHandler);
                ed.dragging = false;
                ed.pointerDrag = null;
                UIEnterExit(ed, null);
            }
            finally { UIRaycaster.dispatching--; }
        }

        // Press on go at fromScreen, then over `steps` frames (Host.Step(1) before each) move in
        // equal steps to toScreen, and release over the topmost UI object there (drop target).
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
