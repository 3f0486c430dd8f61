// Stand-in for UnityEngine.UI's layout groups (Unity's UI is not available here): GridLayoutGroup places its active children in cells each LateUpdate.
using System;
using System.Collections.Generic;

namespace UnityEngine.UI
{
    public abstract class LayoutGroup : EventSystems.UIBehaviour
    {
        [SerializeField] protected RectOffset m_Padding = new RectOffset();
        public RectOffset padding { get { return m_Padding; } set { m_Padding = value; } }

        protected RectTransform rectTransform { get { return GetComponent<RectTransform>(); } }

        protected List<RectTransform> ActiveChildren()
        {
            var list = new List<RectTransform>();
            for (int i = 0; i < transform.childCount; i++)
            {
                RectTransform rt = transform.GetChild(i) as RectTransform;
                // Unity also leaves out children whose LayoutElement sets ignoreLayout; here every
                // active RectTransform child is placed.
                if (rt != null && rt.gameObject.activeInHierarchy) list.Add(rt);
            }
            return list;
        }

        public abstract void Rebuild();

        /// <summary>
        /// Unity rebuilds layout only when it is marked dirty, in its layout pass; here every
        /// layout group repositions its children each LateUpdate.
        /// </summary>
        private void LateUpdate() { Rebuild(); }
    }

    public class GridLayoutGroup : LayoutGroup
    {
        public enum Corner { UpperLeft = 0, UpperRight = 1, LowerLeft = 2, LowerRight = 3 }
        public enum Axis { Horizontal = 0, Vertical = 1 }
        public enum Constraint { Flexible = 0, FixedColumnCount = 1, FixedRowCount = 2 }

        public Vector2 cellSize = new Vector2(100, 100);
        public Vector2 spacing = Vector2.zero;
        public Corner startCorner = Corner.UpperLeft;
        public Axis startAxis = Axis.Horizontal;
        public Constraint constraint = Constraint.Flexible;
        public int constraintCount = 2;

        // Cells run from the start corner along startAxis; each child gets the cell size and is
        // anchored to the upper-left (or its start corner) of this rectangle.
        public override void Rebuild()
        {
            RectTransform self = rectTransform;
            if (self == null) return;
            List<RectTransform> children = ActiveChildren();
            int n = children.Count;
            if (n == 0) return;
            int cols, rows;
            if (constraint == Constraint.FixedColumnCount) { cols = Math.Max(1, constraintCount); rows = (n + cols - 1) / cols; }
            else if (constraint == Constraint.FixedRowCount) { rows = Math.Max(1, constraintCount); cols = (n + rows - 1) / rows; }
            else
            {
                Rect r = self.rect;
                if (startAxis == Axis.Horizontal)
                {
                    cols = Math.Max(1, (int)Mathf.Floor((r.width - padding.horizontal + spacing.x + 0.001f) / (cellSize.x + spacing.x)));
                    rows = (n + cols - 1) / cols;
                }
                else
                {
                    rows = Math.Max(1, (int)Mathf.Floor((r.height - padding.vertical + spacing.y + 0.001f) / (cellSize.y + spacing.y)));
                    cols = (n + rows - 1) / rows;
                }
            }
            bool right = startCorner == Corner.UpperRight || startCorner == Corner.LowerRight;
            bool lower = startCorner == Corner.LowerLeft || startCorner == Corner.LowerRight;
            for (int i = 0; i < n; i++)
            {
                int col, row;
                if (startAxis == Axis.Horizontal) { col = i % cols; row = i / cols; }
                else { row = i % rows; col = i / rows; }
                RectTransform c = children[i];
                // Unity shifts the whole grid by childAlignment when it is smaller than the
                // rectangle; there is no such setting here, so cells always start at the padding
                // of the start corner.
                float x = col * (cellSize.x + spacing.x);
                float y = row * (cellSize.y + spacing.y);
                Vector2 anchor = new Vector2(right ? 1 : 0, lower ? 0 : 1);
                c.anchorMin = anchor;
                c.anchorMax = anchor;
                c.sizeDelta = cellSize;
                float ax = right ? -(padding.right + x + cellSize.x * (1 - c.pivot.x)) : padding.left + x + cellSize.x * c.pivot.x;
                float ay = lower ? padding.bottom + y + cellSize.y * c.pivot.y : -(padding.top + y + cellSize.y * (1 - c.pivot.y));
                c.anchoredPosition = new Vector2(ax, ay);
            }
        }
    }
}

namespace UnityEngine
{
    // Padding of a layout group (Unity keeps it in UnityEngine).
    [Serializable]
    public class RectOffset
    {
        public int left, right, top, bottom;
        public RectOffset() { }
        public RectOffset(int left, int right, int top, int bottom) { this.left = left; this.right = right; this.top = top; this.bottom = bottom; }
        public int horizontal { get { return left + right; } }
        public int vertical { get { return top + bottom; } }
    }
}
