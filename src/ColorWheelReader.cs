/*
 * Samples colors from the wheel image's texture under the pointer. Press and drag are accepted
 * only inside the circle that IsLocationValid checks, while release samples regardless. Every
 * sample goes through the color setter, which forces full alpha, shows the color in the swatch and
 * calls onSelectedColor. fingerDown reports true on an accepted press and false on each release.
 * In AnimatorMode a release also matches the color against eight preset fields and sends an
 * analytics event with the preset's name.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using System.Collections.Generic;

public class ColorWheelReader : MonoBehaviour, IPointerDownHandler, IPointerUpHandler, IDragHandler {
    public delegate void SelectedNewColor (Color color);

    public bool AnimatorMode = false;
	RectTransform rectTransform;
	public Image colorWheel;
	public Image selectedColor;

	public SelectedNewColor onSelectedColor;

	Texture2D texture;
	public Color cyellow, cgreen, cteal, cblue, cpurple, cred, cblack, cwhite;
	public Color color {
		get {
			return selectedColor.color;
		}
		set {
			// Forcing alpha to 1 means a preset below can match only if its own alpha is 1.
			value.a = 1.0f;
			selectedColor.color = value;
			if (onSelectedColor != null) {
				onSelectedColor (selectedColor.color);
			}
		}
	}

	readonly Vector2 centerPivot = new Vector2 (0.5f, 0.5f);

	public EventDispatcher<bool> fingerDown = new EventDispatcher<bool>();

	// Use this for initialization
	void Awake () {
		rectTransform = GetComponent<RectTransform> ();
		texture = colorWheel.mainTexture as Texture2D;
	}
		
	public void OnPointerDown (PointerEventData data) {
		if (!IsLocationValid (data.position, data.pressEventCamera)) return;

		fingerDown.FireEvent (true);
		color = GetPixel (data.position, data.pressEventCamera);
	}

	public void OnPointerUp (PointerEventData data) {
		color = GetPixel (data.position, data.pressEventCamera);
		fingerDown.FireEvent (false);
		if (!AnimatorMode) return;

		// A color matching no preset is sent with an empty name.
		string cname = string.Empty;
		if (color == cyellow)
			cname = "Yellow";
		else if (color == cgreen)
			cname = "Green";
		else if (color == cteal)
			cname = "Teal";
		else if (color == cblue)
			cname = "Blue";
		else if (color == cpurple)
			cname = "Purple";
		else if (color == cred)
			cname = "Red";
		else if (color == cblack)
			cname = "Black";
		else if (color == cwhite)
			cname = "White";

		SwrveManager.Instance.SendEvent ("Colors|Color Select|Select", new Dictionary<string, string> () { { "Colors", cname } });
	}

	public void OnDrag (PointerEventData data) {
		if (!IsLocationValid (data.position, data.pressEventCamera)) return;

		color = GetPixel (data.position, data.pressEventCamera);
	}

	Color GetPixel (Vector2 screenPoint, Camera eventCamera) {
		Vector2 localPoint;
        float cHeight = rectTransform.rect.height;
        float cWidth = rectTransform.rect.width;
        RectTransformUtility.ScreenPointToLocalPointInRectangle (
			rectTransform, screenPoint, eventCamera, out localPoint
		);
        // Local points are measured from the pivot, so this range covers the rect only when the
        // pivot is at its lower left; any point outside it yields white.
        if ((localPoint.x < 0) || (localPoint.x > cWidth) || (localPoint.y < 0) || (localPoint.y > cHeight)) {
            return Color.white;
        }

		// Scales rect units to texels: a 512-texel texture on a 256-unit rect gives a factor of 2,
		// so local x 100 reads column 200.
		float xScale = texture.width / cWidth;
		float yScale = texture.height / cHeight;
		Vector2 pixelPoint = new Vector2 (localPoint.x * xScale, localPoint.y * yScale);

        Color ret = texture.GetPixel (Mathf.FloorToInt (pixelPoint.x), Mathf.FloorToInt (pixelPoint.y));
        return ret;
	}

	bool IsLocationValid (Vector2 screenPoint, Camera eventCamera) {
		Vector2 localPoint;
		RectTransformUtility.ScreenPointToLocalPointInRectangle (
			rectTransform, screenPoint, eventCamera, out localPoint
		);

		Vector2 normalized = rectTransform.pivot - centerPivot;
		Vector2 scaled = Vector2.Scale (rectTransform.rect.size, normalized);

		Vector2 recentered = localPoint + scaled;
		// This is the same circle test as CircularButton: the point is moved to the rect centre
		// and compared against half the height.
		float rectRadius = rectTransform.rect.height / 2;
		return recentered.sqrMagnitude < rectRadius * rectRadius;
	}
}
