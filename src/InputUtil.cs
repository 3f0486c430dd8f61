using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// Pointer checks shared by the sprite input components.
/// </summary>
public static class InputUtil {

    /// <summary>
    /// True when the mouse is over a UI element that takes raycasts.
    /// </summary>
    public static bool isOnUI {
        get {
            EventSystem es = EventSystem.current;
            return es != null && es.IsPointerOverGameObject();
        }
    }

    /// <summary>
    /// Like isOnUI, and also true when any touch is over such a UI element.
    /// </summary>
    public static bool CheckMouseOnUI() {
        EventSystem es = EventSystem.current;
        if (es == null) {
            return false;
        }
        if (es.IsPointerOverGameObject()) {
            return true;
        }
        for (int i = 0; i < Input.touchCount; i++) {
            if (es.IsPointerOverGameObject(Input.GetTouch(i).fingerId)) {
                return true;
            }
        }
        return false;
    }
}
