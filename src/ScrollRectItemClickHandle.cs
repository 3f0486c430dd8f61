using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// A slot in a scroll strip: a tap on it (not a drag) sends "OnClickItem" with the slot's
/// transform up the hierarchy, to the UI that owns the strip.
/// </summary>
public class ScrollRectItemClickHandle : MonoBehaviour, IPointerClickHandler {

    public void OnPointerClick(PointerEventData eventData) {
        if (eventData.dragging) {
            return;
        }
        SendMessageUpwards("OnClickItem", transform, SendMessageOptions.DontRequireReceiver);
    }
}
