// Stand-in for UnityEngine.EventSystems' UIBehaviour and EventSystem (Unity's UI is not available here): the host plays the input module's part (HostUI.cs).
using System;
using System.Collections.Generic;
using UnityEngine.UI;

namespace UnityEngine.EventSystems
{
    public abstract class UIBehaviour : MonoBehaviour
    {
        public virtual bool IsActive() { return isActiveAndEnabled; }
    }

    public class EventSystem : UIBehaviour
    {
        private static EventSystem s_Current;
        public int pixelDragThreshold = 10;

        // The first enabled EventSystem on an active object (null when there is none: Unity
        // drops a disabled EventSystem from current).
        public static EventSystem current
        {
            get
            {
                if (s_Current != null && s_Current.isActiveAndEnabled) return s_Current;
                s_Current = null;
                foreach (EventSystem es in All()) if (es.isActiveAndEnabled) { s_Current = es; break; }
                return s_Current;
            }
        }

        internal static List<EventSystem> All()
        {
            var list = new List<EventSystem>();
            foreach (GameObject go in Host.AllSceneObjects())
                foreach (EventSystem es in go.GetComponents<EventSystem>()) list.Add(es);
            return list;
        }

        // True while the host's UI helpers are dispatching, or when a raycast-target UI graphic
        // lies under the mouse (pointerId -1 or less) or under the touch with that finger id.
        public bool IsPointerOverGameObject() { return IsPointerOverGameObject(-1); }
        public bool IsPointerOverGameObject(int pointerId)
        {
            if (UIRaycaster.dispatching > 0) return true;
            Vector2 p = Input.mousePosition;
            if (pointerId >= 0)
                for (int i = 0; i < Input.touchCount; i++)
                    if (Input.GetTouch(i).fingerId == pointerId) { p = Input.GetTouch(i).position; break; }
            return UIRaycaster.RaycastAll(p).Count > 0;
        }
    }

    // The graphic raycast the EventSystem would make: active, enabled Graphics with raycastTarget
    // whose rectangle (seen through their canvas camera) holds the point, topmost first.
    internal static class UIRaycaster
    {
        internal static int dispatching;

        internal static Camera CameraFor(GameObject go)
        {
            Canvas c = go != null ? go.GetComponentInParent<Canvas>() : null;
            return c != null ? c.EventCamera : null;
        }

        private sealed class Hit
        {
            public RaycastResult result;
            public int overlay, order;
            public List<int> path;
        }

        internal static List<RaycastResult> RaycastAll(Vector2 screen)
        {
            var hits = new List<Hit>();
            foreach (GameObject go in Host.AllSceneObjects())
            {
                if (!go.activeInHierarchy) continue;
                foreach (Graphic g in go.GetComponents<Graphic>())
                {
                    if (!g.enabled || !g.raycastTarget) continue;
                    Canvas canvas = go.GetComponentInParent<Canvas>();
                    Camera cam = canvas != null ? canvas.EventCamera : null;
                    if (!g.Raycast(screen, cam)) continue;
                    var path = new List<int>();
                    for (Transform t = go.transform; t != null; t = t.parent) path.Insert(0, t.GetSiblingIndex());
                    Canvas sorting = canvas;
                    while (sorting != null && !sorting.overrideSorting && !sorting.isRootCanvas)
                        sorting = sorting.transform.parent.GetComponentInParent<Canvas>();
                    var r = new RaycastResult { gameObject = go };
                    r.sortingOrder = sorting != null ? sorting.sortingOrder : 0;
                    hits.Add(new Hit
                    {
                        result = r,
                        overlay = canvas == null || canvas.rootCanvas.renderMode == RenderMode.ScreenSpaceOverlay ? 1 : 0,
                        order = r.sortingOrder,
                        path = path
                    });
                    break;
                }
            }
            hits.Sort((a, b) =>
            {
                if (a.overlay != b.overlay) return b.overlay.CompareTo(a.overlay);
                if (a.order != b.order) return b.order.CompareTo(a.order);
                for (int i = 0; i < Math.Min(a.path.Count, b.path.Count); i++)
                    if (a.path[i] != b.path[i]) return b.path[i].CompareTo(a.path[i]);
                return b.path.Count.CompareTo(a.path.Count);
            });
            var results = new List<RaycastResult>();
            for (int i = 0; i < hits.Count; i++) results.Add(hits[i].result);
            return results;
        }

        internal static GameObject ObjectAt(Vector2 screen)
        {
            List<RaycastResult> all = RaycastAll(screen);
            return all.Count > 0 ? all[0].gameObject : null;
        }
    }
}
