// Stand-in for UnityEngine.UI's Graphic, Image and Text (Unity's UI is not available here): plain drawing state, no pixels.
using System;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public abstract class Graphic : UIBehaviour
    {
        [SerializeField] private Color m_Color = Color.white;
        public bool raycastTarget = true;

        public virtual Color color { get { return m_Color; } set { m_Color = value; } }
        public RectTransform rectTransform { get { return GetComponent<RectTransform>(); } }

        // True when the screen point is inside this graphic's rectangle and no filter on it or its
        // parents (up to and including the first Canvas) refuses it.
        public virtual bool Raycast(Vector2 sp, Camera eventCamera)
        {
            RectTransform rt = rectTransform;
            if (rt == null || !RectTransformUtility.RectangleContainsScreenPoint(rt, sp, eventCamera)) return false;
            bool ignoreGroups = false;
            for (Transform t = transform; t != null; t = t.parent)
            {
                foreach (Component c in t.GetComponents<Component>())
                {
                    Behaviour b = c as Behaviour;
                    if (b != null && !b.enabled) continue;
                    CanvasGroup group = c as CanvasGroup;
                    if (group != null)
                    {
                        if (ignoreGroups) continue;
                        if (!group.blocksRaycasts) return false;
                        if (group.ignoreParentGroups) ignoreGroups = true;
                        continue;
                    }
                    ICanvasRaycastFilter filter = c as ICanvasRaycastFilter;
                    if (filter != null && !filter.IsRaycastLocationValid(sp, eventCamera)) return false;
                }
                Canvas cv = t.GetComponent<Canvas>();
                if (cv != null && cv.overrideSorting) break;
            }
            return true;
        }
    }

    public class Image : Graphic, ICanvasRaycastFilter
    {
        public Sprite sprite;
        public Sprite overrideSprite;

        // Sizes the rectangle to the sprite's pixel size (a sprite without size leaves it as it is).
        public virtual void SetNativeSize()
        {
            Sprite s = overrideSprite != null ? overrideSprite : sprite;
            RectTransform rt = rectTransform;
            if (s == null || rt == null) return;
            Rect r = s.rect;
            if (r.width <= 0f || r.height <= 0f) return;
            rt.anchorMax = rt.anchorMin;
            rt.sizeDelta = new Vector2(r.width, r.height);
        }

        public virtual bool IsRaycastLocationValid(Vector2 screenPoint, Camera eventCamera) { return true; }
    }

    public class Text : Graphic
    {
        [SerializeField] private string m_Text = "";
        public Font font;

        public virtual string text { get { return m_Text; } set { m_Text = value ?? ""; } }
    }
}
