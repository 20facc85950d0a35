/*
 * Arranges child RectTransforms in columns, stacking each child down from the top until the next
 * one would pass the parent's height, then starting a new column to the right. The object's width
 * grows to fit the columns. Update redoes the layout whenever the child count changes or
 * layoutDirty is set.
 */
using UnityEngine;

public class IrregularGridLayoutGroup : MonoBehaviour
{
    public float horizontalSpacing = 4;
    public float verticalSpacing = 4;

    public float topPadding = 2;
    public float leftPadding = 2;

    public bool layoutDirty = true;

    int lastChildCount;

    void OnEnable()
    {
        lastChildCount = transform.childCount;
        layoutDirty = true;

        if (lastChildCount > 0)
            UpdateGridLayout();
    }

    /// <summary>
    /// With parent height 100, topPadding 2, verticalSpacing 4 and children 40 high, the first
    /// child sits at y -2. The second sits at -46, since 40+40+4 fits. The third opens a new column
    /// at the running width plus horizontalSpacing, since 84+40+4 exceeds 100. The height count
    /// leaves out topPadding, and sizeDelta's height is set to 0.
    /// </summary>
    public void UpdateGridLayout()
    {
        RectTransform rectTransform = GetComponent<RectTransform>();

        Vector2 position = new Vector2 (leftPadding, -topPadding);
        float height = 0;
        float parentHeight = rectTransform.rect.height;

        float width = 0;

        for(int i = 0, count = rectTransform.childCount; i < count; i++)
        {
            RectTransform child = (RectTransform)rectTransform.GetChild(i);

            if(i == 0)
            {
                width = child.rect.width + leftPadding;
            }
            else if (height + child.rect.height + verticalSpacing > parentHeight)
            {
                width += horizontalSpacing;
                position.Set(width, -topPadding);
                width += child.rect.width;
                height = 0;
            }
            else
            {
                position.y -= verticalSpacing;
                height += verticalSpacing;
            }

            child.anchoredPosition = position;

            float childHeight = child.rect.height;
            height += childHeight;
            position.y -= childHeight;
        }

        rectTransform.sizeDelta = new Vector2(width, 0);
    }

    void Update()
    {
        int childCount = transform.childCount;
        if (lastChildCount != childCount)
        {
            lastChildCount = childCount;
            layoutDirty = true;
        }

        if (layoutDirty)
        {
            UpdateGridLayout();
            layoutDirty = false;
        }
    }
}
