/*
 * Makes an Image ignore raycasts inside its child "mask" rectangle, so clicks there pass through
 * it.
 */
using UnityEngine;
using UnityEngine.UI;

//穿透UI
public class ImagePlus : Image
{
	public override bool IsRaycastLocationValid(Vector2 screenPoint, Camera eventCamera)
	{
		RectTransform mask = transform.Find("mask").GetComponent<RectTransform>();
        return !RectTransformUtility.RectangleContainsScreenPoint(mask, screenPoint, eventCamera);
	}
}
