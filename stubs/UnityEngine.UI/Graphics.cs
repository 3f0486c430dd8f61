// Stand-in for UnityEngine.UI's Graphic, MaskableGraphic, Image, RawImage and Text (Unity's UI is not available here): plain drawing state, no pixels.
using System;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public abstract class Graphic : UIBehaviour
    {
        [SerializeField] private Color m_Color = Color.white;
        public bool raycastTarget = true;
        public Material material;

        public virtual Color color { get { return m_Color; } set { m_Color = value; } }
        public RectTransform rectTransform { get { return GetComponent<RectTransform>(); } }
        public Canvas canvas { get { return GetComponentInParent<Canvas>(); } }

        public void SetAllDirty() { }
        public void SetVerticesDirty() { }
        public void SetMaterialDirty() { }

        // The fade is applied at once (no renderer here).
        public void CrossFadeAlpha(float alpha, float duration, bool ignoreTimeScale)
        {
            Color c = color; c.a = alpha; color = c;
        }
        public void CrossFadeColor(Color targetColor, float duration, bool ignoreTimeScale, bool useAlpha)
        {
            color = useAlpha ? targetColor : new Color(targetColor.r, targetColor.g, targetColor.b, color.a);
        }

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

    public abstract class MaskableGraphic : Graphic
    {
        public bool maskable = true;
    }

    public class Image : MaskableGraphic, ICanvasRaycastFilter
    {
        public enum Type { Simple = 0, Sliced = 1, Tiled = 2, Filled = 3 }
        public enum FillMethod { Horizontal = 0, Vertical = 1, Radial90 = 2, Radial180 = 3, Radial360 = 4 }

        public Sprite sprite;
        public Sprite overrideSprite;
        public Type type = Type.Simple;
        public FillMethod fillMethod = FillMethod.Radial360;
        public bool fillClockwise = true;
        public int fillOrigin;
        public bool preserveAspect;
        public bool fillCenter = true;
        public float alphaHitTestMinimumThreshold;
        [SerializeField] private float m_FillAmount = 1f;

        public float fillAmount { get { return m_FillAmount; } set { m_FillAmount = Mathf.Clamp01(value); } }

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

    public class RawImage : MaskableGraphic
    {
        public Texture texture;
        public Rect uvRect = new Rect(0f, 0f, 1f, 1f);

        public void SetNativeSize()
        {
            RectTransform rt = rectTransform;
            if (texture == null || rt == null) return;
            rt.anchorMax = rt.anchorMin;
            rt.sizeDelta = new Vector2(texture.width, texture.height);
        }
    }

    public class Text : MaskableGraphic
    {
        [SerializeField] private string m_Text = "";
        public Font font;
        public int fontSize = 14;
        public float lineSpacing = 1f;
        public bool supportRichText = true;
        public bool resizeTextForBestFit;

        public virtual string text { get { return m_Text; } set { m_Text = value ?? ""; } }
    }
}
