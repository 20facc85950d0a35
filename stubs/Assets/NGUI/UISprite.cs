// Stand-in for the NGUI kit's UISprite and UIAtlas: a sprite holds its atlas, sprite name and fill; drawing
// is a renderer's.
using UnityEngine;

public class UISprite : UIWidget
{
	public UIAtlas atlas;
	public string spriteName = string.Empty;
	public float fillAmount = 1f;
	public bool invert;
}

public class UIAtlas : MonoBehaviour
{
	public Material spriteMaterial;
}
