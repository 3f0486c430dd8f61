using UnityEngine;

/// <summary>
/// Scales a layer of 2D sprites laid out for designWidth x designHeight so it fits the camera's
/// view: on a screen narrower than the design the layer shrinks to fit the width, otherwise it
/// keeps scale 1. Runs while enabled.
/// </summary>
public class Native2DLayerScaler : MonoBehaviour {

    public float designWidth = 1334f;
    public float designHeight = 750f;

    void Start() {
        Fit();
    }

    void Update() {
        Fit();
    }

    void Fit() {
        if (designWidth <= 0f || designHeight <= 0f) {
            return;
        }
        Camera cam = Camera.main;
        float aspect = cam != null ? cam.aspect : (float)Screen.width / Mathf.Max(1, Screen.height);
        float scale = Mathf.Min(1f, aspect / (designWidth / designHeight));
        transform.localScale = new Vector3(scale, scale, 1f);
    }
}
