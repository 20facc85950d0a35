/*
 * A picker over a ScrollRectSnap whose items are filled with either a counted sequence or given
 * strings. When the snapper reports a selection, the chosen item's text goes to
 * onFinishedSelection and the object is hidden. SetToItemWithValue snaps to the first item whose
 * text matches.
 */
using UnityEngine;
using UnityEngine.UI;

public class TextScroller : MonoBehaviour
{
	public delegate void OnFinishedSelection(string textSelected);

	[SerializeField]
	ScrollRectSnap rectSnapper;

	/// <summary>
	/// "=" is the value held before any selection.
	/// </summary>
	string selectedValue = "=";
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

	public void PopulateMinutesItems(int maxMinutes, int increment)
	{
		PopulateListWithNumbers(maxMinutes,increment);
	}

	void PopulateListWithNumbers(int max, int increment)
	{
		int currentNum = 0;
		GameObject[] itemList = rectSnapper.GetItemList();
		for(int i = 0; i < itemList.Length; i++)
		{
			// Counting starts at zero, so a max of 59 with increment 15 shows 00, 15, 30 and 45
			// and hides the rest.
			if(currentNum>max)
			{
				itemList[i].gameObject.SetActive(false);
			}
			else
			{
				itemList[i].GetComponent<Text>().text = currentNum.ToString("00");
				itemList[i].gameObject.SetActive(true);
			}
			// The counter advances once per item, so an increment of zero fills every item with
			// 00.
			currentNum += increment;
		}
	}

	void PopulateListWithText(string[] text)
	{
		GameObject[] itemList = rectSnapper.GetItemList();
		for(int i = 0; i < itemList.Length; i++)
		{
			// Strings beyond the item count are dropped, and items with no string are hidden.
			if(i >= text.Length)
			{
				itemList[i].gameObject.SetActive(false);
			}
			else
			{
				itemList[i].GetComponent<Text>().text = text[i];
				itemList[i].gameObject.SetActive(true);
			}
		}
	}

	public void PopulateSecondsItems(int maxSeconds, int increment)
	{
		PopulateListWithNumbers(maxSeconds,increment);
	}

	public void PopulateText(string[] list)
	{
		PopulateListWithText(list);
	}

	public void DisableNumberScroller()
	{
		selectedValue = rectSnapper.GetSelectedItem().GetComponent<Text>().text;
		if (onFinishedSelection != null)
		{
			onFinishedSelection.Invoke(selectedValue);
		}
		// The snapper subscription is removed only in OnDestroy.
		this.gameObject.SetActive(false);
	}

	public void SetToItemWithValue(string itemContents)
	{
		GameObject[] itemList = rectSnapper.GetItemList ();
		for(int i = 0; i < itemList.Length; i++)
		{
			if(itemList[i].GetComponent<Text>().text == itemContents)
			{
				rectSnapper.SetToItem(i);
				return;
			}
		}
		// If no item's text matches, it snaps to the first item.
		rectSnapper.SetToItem (0);
	}
}
