using UnityEngine;

/// <summary>
/// A SpriteMask whose rect may have a negative width or height, growing left or down from its
/// x, y corner (a bandage unrolling downwards uses height 0 to -2). The material always gets the
/// ordered (xMin, yMin, xMax, yMax).
/// </summary>
public class SpriteMask2 : SpriteMask {

    protected override Vector4 RectVector(Rect r) {
        float x0 = Mathf.Min(r.x, r.x + r.width);
        float x1 = Mathf.Max(r.x, r.x + r.width);
        float y0 = Mathf.Min(r.y, r.y + r.height);
        float y1 = Mathf.Max(r.y, r.y + r.height);
        return new Vector4(x0, y0, x1, y1);
    }
}
