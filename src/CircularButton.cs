/*
 * Limits hits on this UI element to a circle centred on the rect, with a radius of half the rect's
 * height.
 */
using UnityEngine;

public class CircularButton : MonoBehaviour, ICanvasRaycastFilter {
	RectTransform rectTransform;
	readonly Vector2 centerPivot = new Vector2 (0.5f, 0.5f);

	void Awake () {
		rectTransform = GetComponent<RectTransform> ();
	}

	public bool IsRaycastLocationValid (Vector2 screenPoint, Camera eventCamera) {
		Vector2 localPoint;
		RectTransformUtility.ScreenPointToLocalPointInRectangle (
			rectTransform, screenPoint, eventCamera, out localPoint
		);

		Vector2 normalized = rectTransform.pivot - centerPivot;
		Vector2 scaled = Vector2.Scale (rectTransform.rect.size, normalized);

		// Adding size times (pivot minus 0.5) moves the origin to the rect's centre: with pivot
		// (0,0) and size 100x100, local (50,50) becomes (0,0).
		Vector2 recentered = localPoint + scaled;
		float rectRadius = rectTransform.rect.height / 2;
		return recentered.sqrMagnitude < rectRadius * rectRadius;
	}
}
