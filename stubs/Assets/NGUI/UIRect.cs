// Stand-in for the NGUI kit's UIRect and UIWidget: the base of its widgets, holding colour and alpha;
// drawing is a renderer's.
using UnityEngine;

public abstract class UIRect : MonoBehaviour
{
	public abstract float alpha { get; set; }
}

public class UIWidget : UIRect
{
	public Color color = Color.white;

	public override float alpha
	{
		get { return color.a; }
		set { color.a = value; }
	}
}
