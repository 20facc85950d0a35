/*
 * Steps a vertically laid out list of items inside a mask one row at a time, using up and down
 * buttons. Each scroll moves the content's anchored y by one item height plus the grid's vertical
 * spacing, then recomputes which buttons show. It also hides the image of the item that sits under
 * the down button. The index of that item is kept so the next update can restore it first.
 */
using UnityEngine;


using UnityEngine.UI;



public class BBNodeScroll : MonoBehaviour {


	[SerializeField]

	RectTransform contentToScroll;

	[SerializeField]

	RectTransform mask;



	[SerializeField]

	RectTransform itemSize;



	[SerializeField]

	Button scrollUpButton;

	[SerializeField]

	Button scrollDownButton;



	Vector3 contentStartPos;

	/// <summary>
	/// Read from the GridLayoutGroup in Awake, so the content must carry that component.
	/// </summary>
	float iconYSpacing;



	/// <summary>
	/// Index of the child whose Image was last hidden under the down button, or -1 before any was
	/// hidden.
	/// </summary>
	int lastToggledItemIndex = -1;



	void Awake()

	{

		iconYSpacing = contentToScroll.GetComponent<GridLayoutGroup>().spacing.y;

		contentStartPos = contentToScroll.position;

		Init();

	}



	void Init()

	{

		scrollUpButton.onClick.AddListener (ScrollUp);

		scrollDownButton.onClick.AddListener (ScrollDown);

		ResetToTop ();

	}



	void ResetToTop()

	{

		contentToScroll.position = contentStartPos;

		UpdateButtonsByItemPosition ();

	}



	public void ScrollUp()

	{


		if (lastToggledItemIndex >= 0) {

			contentToScroll.GetChild (lastToggledItemIndex).GetComponent<Image> ().enabled = true;

			Debug.Log ("Enabling last disabled item: " + contentToScroll.GetChild (lastToggledItemIndex).name);

		}


		// One row step: with an item height of 100 and a spacing of 10, each press moves the
		// content by 110.
		float itemHeight = itemSize.GetHeight () + iconYSpacing;



		// Lowering anchored y moves the content down and brings earlier items back into view.
		contentToScroll.anchoredPosition = new Vector3(contentToScroll.anchoredPosition.x, contentToScroll.anchoredPosition.y-itemHeight);



		scrollDownButton.gameObject.SetActive(true);



		UpdateButtonsByItemPosition ();

	}



	public void ScrollDown()

	{

		if (lastToggledItemIndex >= 0) {

			contentToScroll.GetChild (lastToggledItemIndex).GetComponent<Image> ().enabled = true;

		}


		float itemHeight = itemSize.GetHeight () + iconYSpacing;



		// Raising anchored y pushes the content up and reveals later items.
		contentToScroll.anchoredPosition = new Vector3 (contentToScroll.anchoredPosition.x, contentToScroll.anchoredPosition.y + itemHeight);

		scrollUpButton.gameObject.SetActive(true);



		UpdateButtonsByItemPosition ();

	}



	void UpdateButtonsByItemPosition()

	{

		if (TopItemIsOnScreen ()) {

			scrollUpButton.gameObject.SetActive (false);

		} else {

			scrollUpButton.gameObject.SetActive (true);

		}

		if (BottomItemIsOnScreen ()) {

			scrollDownButton.gameObject.SetActive (false);

		} else {

			scrollDownButton.gameObject.SetActive (true);

		}



		HideOverlappingBottomItem ();

	}



	bool BottomItemIsOnScreen()

	{

		// Mask bottom (centre y minus half its height) raised by one row step.
		float topOfNewBottomItem = mask.position.y + (itemSize.GetHeight () + iconYSpacing) - (mask.GetHeight () / 2);

		RectTransform bottomItem = contentToScroll.transform.GetChild(contentToScroll.transform.childCount-1).GetComponent<RectTransform>();

		float bottomOfBottomItem = bottomItem.position.y - (bottomItem.GetHeight () / 2);
		// The last child counts as on screen once its bottom reaches that line, which hides the
		// down button.
		if(bottomOfBottomItem >= topOfNewBottomItem) {
			return true;
		}
		return false;
	
	}



	bool TopItemIsOnScreen ()
	{
		// Anchored y above 0 means the content has been pushed up. For example, 110 after one step
		// down shows the up button, and a step back up to 0 hides it.
		if (contentToScroll.anchoredPosition.y > 0) {
			return false;
		}
		return true;
	}



	void ShowItems(bool state)

	{

		for (int i = 0; i < contentToScroll.childCount; i++) {

			contentToScroll.GetChild (i).gameObject.SetActive (state);

		}

	}



	void HideOverlappingBottomItem ()
	{

		// Restores the previously hidden item before a new overlap is looked for.
		if (lastToggledItemIndex >= 0) {

			contentToScroll.GetChild (lastToggledItemIndex).GetComponent<Image> ().enabled = true;

		}


		if (scrollDownButton.gameObject.activeSelf) {

			RectTransform scrollDownButtonTransform = scrollDownButton.GetComponent<RectTransform> ();

			for (int i = 0; i < contentToScroll.childCount; i++) {

				RectTransform contentChildRect = contentToScroll.GetChild (i).GetComponent<RectTransform> ();
				// Only the first child in order that overlaps is hidden. It is remembered for the
				// next restore.
				if (BottomOfItemIsOverlappedByScrollDown (contentChildRect, scrollDownButtonTransform) == true) {

					contentToScroll.GetChild (i).GetComponent<Image> ().enabled = false;

					lastToggledItemIndex = i;

					break;

				}

			}

		}

	}



	bool BottomOfItemIsOverlappedByScrollDown (RectTransform itemRect, RectTransform buttonRect)

	{

		float itemBottomPos = ( (itemRect.transform.position.y + ( itemRect.GetHeight ()/2))); 

		float buttonTopPos = (buttonRect.transform.position.y + ( buttonRect.GetHeight ()/2));

		float buttonBottomPos = (buttonRect.transform.position.y - ( buttonRect.GetHeight ()/2));



		// True when the item's computed y (centre plus half height) falls within the button's
		// vertical span, edges included.
		if (itemBottomPos <= buttonTopPos) {
			if (itemBottomPos >= buttonBottomPos) {
				return true;
			}
		}
		return false;
	}

}
