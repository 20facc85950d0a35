/*
 * Samples the pixel of a RawImage's texture under the mouse and raises ColorRead with it. The
 * mouse position is mapped into local space, ignored outside 0..width and 0..height, then scaled
 * to texture pixels.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(RawImage))]
public class ReadTexture : MonoBehaviour
{
    public delegate void ReadTextureEvent(Color color);

    public event ReadTextureEvent ColorRead;

    private Texture2D _texture;
    private RawImage _rawImage;

    private bool _held;

    void Start()
    {
        _rawImage = GetComponent<RawImage>();
        // The texture must be a Texture2D; with any other type this cast yields null.
        _texture = _rawImage.texture as Texture2D;
    }

    void Update()
    {
        _held = false;
        
		_held = true;
        
		if (!_held) return;

        Vector3 pos = Input.mousePosition;
        Vector3 localPos = transform.InverseTransformPoint(pos);

        RectTransform trans = transform as RectTransform;

        if (localPos.x < 0 || localPos.x > trans.rect.width || localPos.y < 0 || localPos.y > trans.rect.height) return;

        // Example: a 256-pixel-wide texture in a 128-unit rect gives a scale of 2, so local x 10
        // samples pixel 20.
        float widthScale = _texture.width / trans.rect.width;
        float heightScale = _texture.height / trans.rect.height;

        Vector2 texPos = new Vector2(localPos.x * widthScale, localPos.y * heightScale);
        Color col = _texture.GetPixel((int) texPos.x, (int) texPos.y);
        
        if (ColorRead != null)
        {
			ColorRead(col);
		}
    }
}
