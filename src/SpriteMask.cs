using UnityEngine;

/// <summary>
/// Shows only the part of a sprite inside maskSize (in the sprite's local units). The rect is
/// written to the mask materials as "_Rect" = (xMin, yMin, xMax, yMax) whenever the rect or the
/// materials change, so a value a script sets on the material directly stays until then.
/// </summary>
public class SpriteMask : MonoBehaviour {

    public const string RECT_PROPERTY = "_Rect";

    public Rect maskSize = new Rect(-1f, -1f, 2f, 2f);

    /// <summary>
    /// The first slot defaults to the renderer's own material.
    /// </summary>
    public Material[] maskMaterials = new Material[1];

    private Rect m_appliedRect;
    private Material[] m_appliedMaterials = new Material[0];

    protected virtual void Awake() {
        if (maskMaterials == null || maskMaterials.Length == 0) {
            maskMaterials = new Material[1];
        }
        if (maskMaterials[0] == null) {
            Renderer r = GetComponent<Renderer>();
            if (r != null) {
                maskMaterials[0] = r.material;
            }
        }
    }

    void Start() {
        Apply();
    }

    void LateUpdate() {
        if (maskSize != m_appliedRect || MaterialsChanged()) {
            Apply();
        }
    }

    protected virtual Vector4 RectVector(Rect r) {
        return new Vector4(r.x, r.y, r.x + r.width, r.y + r.height);
    }

    bool MaterialsChanged() {
        if (m_appliedMaterials.Length != maskMaterials.Length) {
            return true;
        }
        for (int i = 0; i < maskMaterials.Length; i++) {
            if (m_appliedMaterials[i] != maskMaterials[i]) {
                return true;
            }
        }
        return false;
    }

    void Apply() {
        Vector4 v = RectVector(maskSize);
        foreach (Material mat in maskMaterials) {
            if (mat != null) {
                mat.SetVector(RECT_PROPERTY, v);
            }
        }
        m_appliedRect = maskSize;
        m_appliedMaterials = (Material[])maskMaterials.Clone();
    }
}
