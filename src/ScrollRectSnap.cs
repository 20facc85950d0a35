/*
 * Snaps a vertical scroll list to one child item by animating the content's anchored y toward a
 * computed target. Items are the content's children, cached in Awake. A selection comes from
 * SetToItem, from a matching Text value, from a click on an added button, or from EndDrag picking
 * the item nearest the center marker. Update eases the content in about 0.2 seconds, then fires a
 * one-shot callback that raises onSelectedValue for click selections.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class ScrollRectSnap : MonoBehaviour {

	private delegate void OnFinishedAnimating();
	public delegate void OnSelectedValue();

	[SerializeField] private RectTransform panel; //To hold the ScrollPanel
	[SerializeField] private RectTransform center; //Center to compare the distance for each button
	[SerializeField] private ScrollRect scrollRect;
	private GameObject[] items;
	private float[] distances;
	private bool animateToItem = false;
	private int selectedItemIndex;
	private float speed = 5f;
	private float elapsedTime;
	private float distanceToCenter;
	private float targetPosition;

	private RectTransform contentItemRectTransform;

	[SerializeField]
	private float offset = -347.7f;

	public OnSelectedValue onSelectedValue;
	private OnFinishedAnimating onFinishedAnimating;

	public GameObject[] GetItemList()
	{
		return items;
	}

	public GameObject GetSelectedItem()
	{
		return items[selectedItemIndex];
	}

	void Awake(){
		PopulateItemsList ();
		distances = new float[items.Length];
		// Only the first child's height is used later, so every item is spaced by that height.
		contentItemRectTransform = scrollRect.content.GetChild (0).GetComponent<RectTransform> ();
	}

	void PopulateItemsList(){
		items = new GameObject[scrollRect.content.transform.childCount];

		for (int i = 0; i < scrollRect.content.transform.childCount; i++) {
			items [i] = scrollRect.content.transform.GetChild (i).gameObject;
		}
	}

	public void AddButtonsForSelecting(){
		for (int i = 0; i < items.Length; i++) {
			Button itemButton = items [i].AddComponent<Button> ();
			// itemButton is declared inside the loop, so each listener captures its own button.
			itemButton.onClick.AddListener (delegate {this.SelectedItem(itemButton.gameObject); });
		}	
	}

	public void SelectedItem(GameObject item){
		// SelectedValue removes itself when it runs, so the callback fires once per click.
		this.onFinishedAnimating += new OnFinishedAnimating (this.SelectedValue);
		SetToItemWithValue (item.GetComponent<Text>().text);
	}

	void SelectedValue(){
		onFinishedAnimating -= new OnFinishedAnimating (this.SelectedValue);
		if (onSelectedValue != null) {
			onSelectedValue ();
		}
	}

	public void SetToItemWithValue(string itemValue){
		for (int i = 0; i < items.Length; i++) {
			if (items [i].GetComponent<Text> ().text == itemValue) {
				SetToItem (i);
				return;
			}
		}
		// When no text matches, the selection falls back to the first item.
		SetToItem (0);
	}

	public void SetToItem(int index){
		selectedItemIndex = index;
		AnimateToItem ();
	}

	void AnimateToItem (){
		elapsedTime = 0;
		// For example, offset -347.7 and an item height of 50 put index 3 at y -197.7.
		targetPosition = offset + (selectedItemIndex * contentItemRectTransform.GetHeight());
		animateToItem = true;
	}

	void Update(){
		if (animateToItem) {
			// With speed 5, elapsedTime reaches 1 after about 0.2 seconds.
			elapsedTime += Time.deltaTime * speed ;
			LerpToItem ();
		}
	}
		
	void LerpToItem (){
		if (elapsedTime >= 1f) {
			elapsedTime = 1f;
			animateToItem = false;

			// The callback runs before this frame's position is written below, so it sees the
			// content one step short of the target.
			if(onFinishedAnimating != null){
				onFinishedAnimating ();
			}


		}

		// Each frame lerps from the current y with a growing fraction, so the content eases in,
		// and a fraction of 1 lands exactly on the target.
		float newY = Mathf.Lerp (scrollRect.content.anchoredPosition.y, targetPosition , elapsedTime );
		Vector2 newPos = new Vector2 (scrollRect.content.anchoredPosition.x, newY);
		scrollRect.content.anchoredPosition = newPos;

	}

	void DetermineClosestDistanceToCenter(){
		float distanceToCenter = float.PositiveInfinity;

		for (int i = 0; i < items.Length; i++) {

			if( !items[i].activeSelf )
				continue;
			

			float distanceToCenterForItem = DistanceToCenterForItem (i);
			float distanceWithoutSign = Mathf.Abs (distanceToCenterForItem);
			distances [i] = distanceToCenterForItem;

			if (distanceWithoutSign < distanceToCenter) {
				distanceToCenter = distanceWithoutSign;
				this.distanceToCenter = distanceToCenterForItem;
				selectedItemIndex = i;
			}
			else if (distanceWithoutSign > distanceToCenter) {
				// Stops at the first active item that is farther than the best so far, which
				// relies on the children being ordered by vertical position.
				break;
			}
		}
	}

	float DistanceToCenterForItem(int itemNum){
		return center.transform.position.y - items [itemNum].transform.position.y;
	}

	public void EndDrag(){
		DetermineClosestDistanceToCenter ();
		AnimateToItem ();
	}

}
