using UnityEngine;

/// <summary>
/// Scales a layer of 2D sprites laid out for 1334 x 750 so it fits the camera's
/// view: on a screen narrower than the design the layer shrinks to fit the width, otherwise it
/// keeps scale 1. Runs while enabled.
/// </summary>
public class Native2DLayerScaler : MonoBehaviour {

    private const float DESIGN_WIDTH = 1334f;
    private const float DESIGN_HEIGHT = 750f;

    void Start() {
        Fit();
    }

    void Update() {
        Fit();
    }

    void Fit() {
        Camera cam = Camera.main;
        float aspect = cam != null ? cam.aspect : (float)Screen.width / Mathf.Max(1, Screen.height);
        float scale = Mathf.Min(1f, aspect / (DESIGN_WIDTH / DESIGN_HEIGHT));
        transform.localScale = new Vector3(scale, scale, 1f);
    }
}
