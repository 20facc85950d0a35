/*
 * Drags a UI icon across the build area, using the shared buildBehavior flag and DragMe statics so
 * that a new drag cannot start while another is running. OnBeginDrag claims the flag, takes a
 * fresh drag ID, turns off raycasts on the image so the pointer reaches objects beneath it, and
 * puts a linked ArrowHelper into drag mode for arrows. OnDrag moves the icon only while its ID is
 * still current. OnEndDrag refreshes the arrow line, and CleanUp releases the shared state.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class DragDrop : MonoBehaviour, IDragHandler, IEndDragHandler, IBeginDragHandler{
	public enum OBJ_TYPE {
		ARROW,INDICATOR
	}
    /// <summary>
    /// Stays -1 until a drag begins, and is compared with DragMe.currentDragID so an outdated
    /// handler ignores later events.
    /// </summary>
    private int myDragID = -1;

    private RectTransform m_DraggingPlane;
    public bool dragOnSurfaces = true;
    private Image m_im;
	public OBJ_TYPE currentType;
	private ArrowHelper m_arrow;

	public void OnBeginDrag(PointerEventData eventData) { 
		if (buildBehavior.instance.draggingSomething) {
			return;
		}
        buildBehavior.instance.draggingSomething = true;
        // Pre-increment gives each drag a new ID: a current value of 4 becomes 5, and this handler
        // owns drag 5.
        myDragID = ++DragMe.currentDragID;
        buildBehavior.instance.draggingSomething = true;
        m_im = GetComponent<Image>();
        m_im.raycastTarget = false;
        DragMe.m_DraggingIcon = eventData.pointerDrag;

		if (currentType == OBJ_TYPE.ARROW) {
			m_arrow = DragMe.m_DraggingIcon.GetComponent<ArrowPointHelper>().arrowLine;
			m_arrow.DragModeToggle (true);
		}

        if (dragOnSurfaces)
		m_DraggingPlane = buildBehavior.instance.buildArea.GetComponent<RectTransform>();
		
        SetDraggedPosition(eventData);
    }

	public ArrowHelper arrow{
		get{
			return m_arrow;
		}
	}

    public void OnDrag(PointerEventData data)
    {
        if (myDragID != DragMe.currentDragID)
        {
            return;
        }
        SetDraggedPosition(data);
    }

    private void SetDraggedPosition(PointerEventData data)
    {
        // While the pointer is over a UI element, that element becomes the plane, and the icon
        // takes on its rotation.
        if (dragOnSurfaces && data.pointerEnter != null && data.pointerEnter.transform as RectTransform != null)
            m_DraggingPlane = data.pointerEnter.transform as RectTransform;

        var rt = DragMe.m_DraggingIcon.GetComponent<RectTransform>();
        Vector3 globalMousePos;
        // The icon moves only when the screen point falls on the plane; otherwise it stays where
        // it was.
        if (RectTransformUtility.ScreenPointToWorldPointInRectangle(m_DraggingPlane, data.position, data.pressEventCamera, out globalMousePos))
        {
            rt.position = globalMousePos;
            rt.rotation = m_DraggingPlane.rotation;
        }
    }

    public void OnEndDrag(PointerEventData eventData)
    {
        if (DragMe.m_DraggingIcon)
		{
            if (m_arrow != null)
            {
                m_arrow.DragModeToggle(false);
                m_arrow.RefreshLine();
            }
            CleanUp(this);
		}
    }

	public static void CleanUp(DragDrop dd)
	{
        // Only the handler that owns the current drag ID may release the shared state; cleanup
        // from an older drag does nothing.
        if (dd.myDragID != DragMe.currentDragID)
            return;
		buildBehavior.instance.draggingSomething = false;
        DragMe.m_DraggingIcon = null;
        dd.m_arrow = null;
        dd.m_im.raycastTarget = true;
        dd.m_im = null;
	}
}
