using UnityEngine;

/// <summary>
/// Shortcuts for setting one coordinate of a transform's position.
/// </summary>
public static class TransformExtensions {

    public static void SetLocalPosZ(this Transform t, float z) {
        Vector3 p = t.localPosition;
        p.z = z;
        t.localPosition = p;
    }

    public static void SetPosX(this Transform t, float x) {
        Vector3 p = t.position;
        p.x = x;
        t.position = p;
    }
}
