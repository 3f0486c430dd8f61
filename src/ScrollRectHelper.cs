using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

/// <summary>
/// Tweens the content of a scroll strip: back to its start, or to a page of grid cells.
/// </summary>
public class ScrollRectHelper {

    public const float SCROLL_TIME = 0.5f;
    public const float PAGE_TIME = 0.3f;

    private static ScrollRectHelper m_instance;

    public static ScrollRectHelper instance {
        get {
            if (m_instance == null) {
                m_instance = new ScrollRectHelper();
            }
            return m_instance;
        }
    }

    /// <summary>
    /// Scrolls the content so its start lines up with the start of the view: its left edge for a
    /// horizontal strip, its top edge for a vertical one.
    /// </summary>
    public void ScrollToView(RectTransform view, RectTransform content) {
        if (view == null || content == null) {
            return;
        }
        ScrollRect scroll = view.GetComponent<ScrollRect>();
        Vector2 start = StartPosition(view, content);
        content.DOKill();
        if (scroll == null || scroll.horizontal) {
            content.DOAnchorPosX(start.x, SCROLL_TIME);
        }
        else {
            content.DOAnchorPosY(start.y, SCROLL_TIME);
        }
    }

    /// <summary>
    /// Scrolls so the page-th cell of the grid comes first in the view, without scrolling past
    /// the content's end.
    /// </summary>
    public void ScrollToPage(ScrollRect scroll, GridLayoutGroup grid, int page) {
        if (scroll == null || grid == null) {
            return;
        }
        RectTransform view = scroll.viewport != null ? scroll.viewport : scroll.GetComponent<RectTransform>();
        RectTransform content = grid.GetComponent<RectTransform>();
        Vector2 start = StartPosition(view, content);
        content.DOKill();
        if (scroll.horizontal) {
            float step = grid.cellSize.x + grid.spacing.x;
            float overflow = Mathf.Max(0f, content.rect.width - view.rect.width);
            float x = start.x - Mathf.Min(page * step, overflow);
            content.DOAnchorPosX(x, PAGE_TIME);
        }
        else {
            float step = grid.cellSize.y + grid.spacing.y;
            float overflow = Mathf.Max(0f, content.rect.height - view.rect.height);
            float y = start.y + Mathf.Min(page * step, overflow);
            content.DOAnchorPosY(y, PAGE_TIME);
        }
    }

    /// <summary>
    /// The anchored position that puts the content's left and top edges on the view's.
    /// </summary>
    Vector2 StartPosition(RectTransform view, RectTransform content) {
        Vector3[] viewCorners = new Vector3[4];
        Vector3[] contentCorners = new Vector3[4];
        view.GetWorldCorners(viewCorners);
        content.GetWorldCorners(contentCorners);
        Vector3 scale = content.parent != null ? content.parent.lossyScale : Vector3.one;
        float sx = Mathf.Approximately(scale.x, 0f) ? 1f : scale.x;
        float sy = Mathf.Approximately(scale.y, 0f) ? 1f : scale.y;
        Vector2 pos = content.anchoredPosition;
        // Corner 0 is bottom left, corner 1 top left.
        pos.x += (viewCorners[0].x - contentCorners[0].x) / sx;
        pos.y += (viewCorners[1].y - contentCorners[1].y) / sy;
        return pos;
    }
}
