/*
 * A number picker built on a ScrollRectSnap. It fills the snapper's fixed item list with a numeric
 * sequence. When the snapper reports a selection, it parses the chosen item's text, passes the
 * number to onFinishedSelection and hides itself. The subscription added in OnEnable is removed in
 * DisableNumberScroller and in OnDestroy.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

public class NumberScroller : MonoBehaviour
{
    public delegate void OnFinishedSelection(int numberSelected);

    [SerializeField]
    ScrollRectSnap rectSnapper;

    int selectedValue;
    public OnFinishedSelection onFinishedSelection = null;

    void Start()
    {
        rectSnapper.AddButtonsForSelecting();
    }

	void OnEnable()
	{
		rectSnapper.onSelectedValue += DisableNumberScroller;
	}
	void OnDestroy()
	{
		rectSnapper.onSelectedValue -= DisableNumberScroller;
	}

    public void PopulateListByIncrement(int max, int increment, int startNum)
    {
        List<int> numbers = new List<int>();
        // For example, startNum 0, increment 15 and max 59 give 0, 15, 30 and 45; the increment
        // must be positive for the loop to end.
        for(int i = startNum; i <= max; i += increment)
        {
            numbers.Add(i);
        }

        PopulateListWithNumbers(numbers);

    }
    void PopulateListWithNumbers(List<int> numbers)
    {
        GameObject[] itemList = rectSnapper.GetItemList();
        for(int i = 0; i < itemList.Length; i++)
        {
            // Items past the end of the sequence are hidden, and numbers beyond the item count are
            // dropped.
            if(i >= numbers.Count)
            {
                itemList[i].gameObject.SetActive(false);
            }
            else
            {
                // The "00" format pads to two digits, so 5 shows as "05" and parses back to 5.
                itemList[i].GetComponent<Text>().text = numbers[i].ToString("00");
                itemList[i].gameObject.SetActive(true);
            }
        }
    }

    public void DisableNumberScroller()
    {
        selectedValue = int.Parse(rectSnapper.GetSelectedItem().GetComponent<Text>().text);
        if (onFinishedSelection != null)
        {
            onFinishedSelection.Invoke(selectedValue);
        }
        rectSnapper.onSelectedValue -= DisableNumberScroller;
        this.gameObject.SetActive(false);
    }

    public void SetToItemWithValue(int itemContents)
    {
        rectSnapper.SetToItemWithValue(itemContents.ToString());
    }
	public void SelectedItem(Text itemText)
	{
		SetToItemWithValue (int.Parse (itemText.text));
	}
}
