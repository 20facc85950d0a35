// Stand-in for the NGUI kit's UITable: Reposition lays its active children out in a column, one cell
// apart, in sibling order.
using UnityEngine;

public class UITable : MonoBehaviour
{
	const float CellHeight = 40f;

	public void Reposition()
	{
		float y = 0f;
		for (int i = 0; i < transform.childCount; i++)
		{
			Transform child = transform.GetChild(i);
			if (child.gameObject.activeSelf)
			{
				child.localPosition = new Vector3(0f, y, 0f);
				y -= CellHeight;
			}
		}
	}
}
