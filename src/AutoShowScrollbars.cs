using UnityEngine;
using UnityEngine.UI;


/// <summary>
/// Handles variable length scrolling content and automatically enables/disables
/// the ScrollBars based on the length of the scrolling content.
/// 
/// It is a partial hack until/if the ScrollRect component is fixed to handle
/// programmatically added content to the Content (scrolling) area.
/// </summary>
public class AutoShowScrollbars : MonoBehaviour
{
	/// <summary>
	/// Whether to show or hide the vertical scrollbar, and the scrollbar itself.
	/// </summary>
	public bool vertical;
	/// <summary>
	/// The vertical scrollbar, shown only when vertical is set.
	/// </summary>
	public Scrollbar verticalScroll;
	/// <summary>
	/// Whether horizontal overflow is checked.
	/// </summary>
	public bool horizontal;
	/// <summary>
	/// The horizontal scrollbar, shown only when horizontal is set.
	/// </summary>
	public Scrollbar horizontalScroll;

	/// <summary>
	/// Local cached TransformRect.  Since we're going to be peeking into
	/// the Rect, the transform and RectTransform has to be the same.
	/// </summary>
	private RectTransform rectTrans;

	/// <summary>
	/// Cached copy of the child count for determining when to
	/// check max length of the content.
	/// </summary>
	private int childCount = -1;

	/// <summary>
	/// Callback used to cache the TransformRect object that is used
	/// to control the visibility of the passed scrolling elements.
	/// </summary>
	void Awake () 
	{
		rectTrans = transform as RectTransform;
	}
	
	/// <summary>
	/// Handles showing or hiding the scrollbars based on whether the content
	/// is larger than its parent.
	/// </summary>
	void CheckScrollBars()
	{
		// This assumes the parent is a RectTransform; otherwise parentTrans is null and the
		// comparisons throw.
		RectTransform parentTrans = rectTrans.parent as RectTransform;

		if ( vertical )
		{
			float viewHeight = rectTrans.rect.height;
			verticalScroll.gameObject.SetActive( viewHeight > parentTrans.rect.height );
		}

		if ( horizontal )
		{
			float viewWidth = rectTrans.rect.width;
			horizontalScroll.gameObject.SetActive( viewWidth > parentTrans.rect.width );
		}
	}

	/// <summary>
	/// Checks for updates once per frame for changes to the number of children parented to the
	/// scrolling content area.
	/// </summary>
	void Update()
	{
		// The check runs only when the child count changes, so resizing a child without adding or
		// removing one does not update the scrollbars.
		if ( rectTrans.childCount != childCount )
		{
			// Starting from -1 ensures the first Update always runs the check, even with no
			// children.
			childCount = rectTrans.childCount;
			CheckScrollBars();
		}
	}
}
