using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// A tool in a scroll strip: a tap on it (a press released without dragging) raises onToolClick.
/// </summary>
public class ScrollRectDragItem : MonoBehaviour, IPointerClickHandler {

    /// <summary>
    /// The image the tool shows in the strip.
    /// </summary>
    public Image tool_default_Image;

    public UnityEvent onToolClick = new UnityEvent();

    public void OnPointerClick(PointerEventData eventData) {
        if (eventData.dragging) {
            return;
        }
        onToolClick.Invoke();
    }
}
