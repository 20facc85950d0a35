/*
 * Sizes square grid cells at Start so constraintCount cells plus spacing fill the parent's width:
 * width 330, 3 cells, spacing 15 gives 100.
 */
using UnityEngine;
using UnityEngine.UI;

public class ScrollingGridSizer : MonoBehaviour {
	public GridLayoutGroup layoutGroup;

	void Start () {
		int portraitRows = layoutGroup.constraintCount;
		RectTransform content = transform.parent as RectTransform;
		float contentWidth = content.rect.width;
		float cellSize = (contentWidth - layoutGroup.spacing.x * (portraitRows - 1)) / portraitRows;
		Vector2 tileSize = new Vector2(cellSize, cellSize);
		layoutGroup.cellSize = tileSize;
	}
}
