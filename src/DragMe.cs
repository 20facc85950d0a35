/*
 * Lets a UI image be dragged from a palette or from the build area into a behavior-building
 * workspace. OnBeginDrag claims a shared drag slot (a static icon and a rising drag ID), spawns or
 * reuses a floating icon on the canvas and disables pinch zoom. OnDrag moves that icon under the
 * pointer. OnEndDrag hands a MASTER drop to buildBehavior to create a node, or moves or re-links
 * the original of a CLONE, and finally calls cleanUp, which destroys the icon, re-enables zoom and
 * clears buildBehavior's dragging flag. Only the drag whose ID matches currentDragID may move or
 * clean up the icon.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

[RequireComponent(typeof(Image))]
public class DragMe : MonoBehaviour, IDragHandler, IBeginDragHandler, IEndDragHandler
{
    public enum OBJ_TYPE {
        MASTER,
        CLONE
    }

    public enum OBJ_FUNCTION {
        NORMAL,
        TIMER,
        COUNTER
    }

    /// <summary>
    /// Incremented once per accepted drag start; an instance whose myDragID differs is not the
    /// current drag, and its OnDrag and cleanUp return early.
    /// </summary>
    public static int currentDragID = 0;

    public string m_Tag = string.Empty;
	public bool dragOnSurfaces = true;
	/// <summary>
	/// Stays -1 until this instance starts a drag; it is copied onto the spawned icon so that
	/// DropMe can run cleanUp through the icon's own DragMe.
	/// </summary>
	private int myDragID = -1;

    /// <summary>
    /// The single floating copy shared by all DragMe instances; DropMe reads it to learn what is
    /// being dropped.
    /// </summary>
    public static GameObject m_DraggingIcon = null;
    private RectTransform m_DraggingPlane;

    private Transform bArea;
    public PinchZoom pZoom;

	/// <summary>
	/// Set on an icon once it is built into the build area; dragging such an object makes its copy
	/// a CLONE that points back to it through myFatherObj.
	/// </summary>
	public bool isOnSurface = false;
	/// <summary>
	/// Cleared at each drag start; a MASTER drop creates a node only while it is true.
	/// </summary>
	public static bool canAddToBehaviour = true;

    public GameObject myFatherObj = null;
    public GameObject myCurrentPanel = null;
	
	public OBJ_TYPE currentType;
	public OBJ_FUNCTION currentFunction;

    public AudioSource dragStartSFX;
    public AudioSource dragEndSFX;

    
	public void OnBeginDrag(PointerEventData eventData)
    {
        // Refuses to start while another drag, a combo split, deletion or swipe mode is active.
        if (buildBehavior.instance.draggingSomething || ComboNode.isSplitting || buildBehavior.DELETING || buildBehavior.instance.swipeModeActive) 
        {
            return;
        }
		// Pre-increment gives each drag a fresh ID, e.g. 4 becomes 5, so only this instance now
		// matches currentDragID.
		myDragID = (++currentDragID);
        buildBehavior.instance.draggingSomething = true;
		canAddToBehaviour = false;

        // Both tagged objects must exist; a null result from FindWithTag would throw here.
        bArea = GameObject.FindWithTag("BuildArea").transform;
        pZoom = GameObject.FindWithTag("BuildWindow").GetComponent<PinchZoom>();

        Canvas theCanvas = FindInParents<Canvas>(gameObject);
        if (!theCanvas) return;
        
        pZoom.enabled = false;
        
        if (!m_DraggingIcon)
        {
            // The icon is a copy of the dragged object, including its DragMe, so the copy's DragMe
            // describes the drop to DropMe and OnEndDrag.
            m_DraggingIcon = Instantiate(eventData.pointerDrag);
            
            if(m_DraggingIcon.GetComponent<Button>() != null) 
            {
                m_DraggingIcon.GetComponent<Button>().interactable = false;
            }
            
            DragMe grabber = m_DraggingIcon.GetComponent<DragMe>();
            // Dragging an object already placed in the build area makes the copy a CLONE that
            // remembers the placed original as myFatherObj.
            if (isOnSurface)
            {
                grabber.currentType = OBJ_TYPE.CLONE;
                grabber.myFatherObj = gameObject;
            }
            // A CLONE copy has its connections destroyed and its connection points hidden while it
            // floats.
            if (m_DraggingIcon.GetComponent<DragMe>().currentType == OBJ_TYPE.CLONE)
            {
                checkConection conSc = m_DraggingIcon.GetComponent<checkConection>();
                conSc.DestroyConnections();

                for (int i = 0; i < conSc.conPoints.Length; i++)
                {
                    conSc.conPoints[i].gameObject.SetActive(false);
                }
            }

            grabber.myDragID = myDragID;
        }
        else 
        { 
            // If an icon is still present, the dragged object itself becomes the icon instead of a
            // new copy.
            m_DraggingIcon = eventData.pointerDrag;
        }

        // The icon is shrunk by 0.5 on each axis, e.g. 1 to 0.5, and OnEndDrag adds the 0.5 back
        // when it builds a placed object.
        m_DraggingIcon.transform.SetParent(theCanvas.transform, false);
        m_DraggingIcon.transform.localScale = new Vector2(m_DraggingIcon.transform.localScale.x - 0.5f, m_DraggingIcon.transform.localScale.y - 0.5f);

        if (myCurrentPanel)
        {
            // The panel this object sits in grows by 1 on each axis during the drag, e.g. 1 to 2.
            myCurrentPanel.transform.localScale = new Vector2(myCurrentPanel.transform.localScale.x + 1f, myCurrentPanel.transform.localScale.y + 1f);
        }
		
		// As last sibling the icon is drawn above the rest of the canvas.
		m_DraggingIcon.transform.SetAsLastSibling();

		Image iParent = m_DraggingIcon.GetComponent<Image>();
		
		// IgnoreRaycast hides the icon from UI raycasts, so pointer enter and drop events reach
		// the target beneath it rather than the icon.
		m_DraggingIcon.AddComponent<IgnoreRaycast>();

		// Only NORMAL objects copy this object's sprite; TIMER and COUNTER icons keep the sprite
		// they were cloned with.
		if (currentFunction==OBJ_FUNCTION.NORMAL)
		{
        	iParent.sprite = GetComponent<Image>().sprite;
        }
        iParent.SetNativeSize();
        iParent.preserveAspect = true;

        // With dragOnSurfaces the pointer is projected onto the surface under it, otherwise onto
        // the canvas plane.
        if (dragOnSurfaces)
            m_DraggingPlane = transform as RectTransform;
        else
            m_DraggingPlane = theCanvas.transform as RectTransform;

        SetDraggedPosition(eventData);

        if (dragStartSFX)
        {
            dragStartSFX.Play();
        }
    }

    public void OnDrag(PointerEventData data)
    {
        if (ComboNode.isSplitting || buildBehavior.DELETING || buildBehavior.instance.swipeModeActive)
        {
            return;
        }

		// An open editor or a lockdown aborts the drag: cleanUp destroys the icon and re-enables
		// zoom.
		if (buildBehavior.hasActiveEditor || buildBehavior.tempLockDown)
		{
			cleanUp(this);
			return;
		}

        // A drag whose ID has been superseded by a newer one leaves the shared icon alone.
        if (myDragID != currentDragID)
        {
            return;
        }

        if (pZoom)
        {
            pZoom.enabled = false;
        }

		if (m_DraggingIcon)
		{
			SetDraggedPosition(data);
		}
    }

    private void SetDraggedPosition(PointerEventData data)
    {
        // The plane follows whatever RectTransform the pointer is over, so the icon takes on that
        // surface's rotation.
        if (dragOnSurfaces && data.pointerEnter && data.pointerEnter.transform as RectTransform != null)
            m_DraggingPlane = data.pointerEnter.transform as RectTransform;

        Vector3 pos = data.position;
		// Outside the editor, with more than one touch the first touch's position replaces the
		// event's own, keeping the icon under finger 0 during a pinch.
		if (!Application.isEditor && Input.touchCount > 1)
		{
			pos = Input.GetTouch(0).position;
		}

        RectTransform rt = m_DraggingIcon.GetComponent<RectTransform>();
        Vector3 globalMousePos;

        // If the point cannot be projected onto the plane, the icon stays where it was.
        if (RectTransformUtility.ScreenPointToWorldPointInRectangle(m_DraggingPlane, pos, data.pressEventCamera, out globalMousePos))
        {
            rt.position = globalMousePos;
            rt.rotation = m_DraggingPlane.rotation;
        }
    }

    public void OnEndDrag(PointerEventData eventData)
    {
		if (ComboNode.isSplitting || buildBehavior.DELETING)
		{
			return;
		}

		// The end sound plays only when no editor or lockdown ended the drag early.
		if (!buildBehavior.hasActiveEditor && !buildBehavior.tempLockDown)
            if (dragEndSFX != null)
            dragEndSFX.Play();
        
        if (m_DraggingIcon)
        {
            if (myDragID != currentDragID)
            {
                Debug.Log("Another object is being dragged");
                return;
            }

            if (m_DraggingIcon.GetComponent<Button>() != null)
            {
                m_DraggingIcon.GetComponent<Button>().interactable = true;
            }

            DragMe currentObj = m_DraggingIcon.GetComponent<DragMe>(); 

			string currentTag = currentObj.m_Tag;
			// A new node is made only from a MASTER palette item, while adding is allowed and
			// buildBehavior's canInsertOnArrow is set.
			if (canAddToBehaviour==true && currentObj.currentType==OBJ_TYPE.MASTER && buildBehavior.instance.canInsertOnArrow)
			{			
				// Adds back the 0.5 removed at drag start, e.g. 0.5 becomes 1, so the node is
				// sized like the original.
				Vector3 size = new Vector2(m_DraggingIcon.transform.localScale.x + 0.5f, m_DraggingIcon.transform.localScale.y + 0.5f);
				bool created = buildBehavior.instance.NodeCreateFromDrop(currentTag,size,currentObj.transform.position);
				// The return value is true once the node is created, so this branch runs when none was.
				if(!created)
				{
					// The icon itself is built into a build-area object: it takes raycasts again,
					// gets connection handling and a DropMe, and is registered in
					// BuildAreaObjects.
					Destroy(m_DraggingIcon.GetComponent<IgnoreRaycast>());	
					
					m_DraggingIcon.AddComponent<checkConection>();
					
					m_DraggingIcon.transform.localScale = new Vector2(m_DraggingIcon.transform.localScale.x + 0.5f, m_DraggingIcon.transform.localScale.y + 0.5f);
					
					m_DraggingIcon.transform.SetParent(bArea, false);
					
					buildBehavior.BuildAreaObjects.Add(m_DraggingIcon.GetComponent<RectTransform>());
					
					m_DraggingIcon.GetComponent<Image>().SetNativeSize();
					
					m_DraggingIcon.AddComponent<DropMe>();
					
					// isOnSurface on the icon's DragMe makes a later drag of it produce a CLONE.
					currentObj.isOnSurface = true;
				}
			}
			else if (currentObj.currentType==OBJ_TYPE.CLONE)
			{
				// A CLONE is the moving copy of a placed node; its original, myFatherObj, is what
				// gets moved or linked.
				BehaviorNode tempBehavior = currentObj.myFatherObj.GetComponent<BehaviorNode>();
				// The original is moved only when the copy carries a DropMe, no drop target is
				// under the pointer (hasDrop false), and the original is neither inside a combo
				// nor an else branch.
				if ((currentObj.GetComponent<DropMe>() != null) && (DropMe.hasDrop == false) && (tempBehavior.comboParent == null) && (tempBehavior.isElse == false))
				{
					// While an arrow is being dragged, ConnectOldInMiddle gets the original and
					// that arrow; otherwise MoveComponent moves the original to where the copy was
					// released.
					if (buildBehavior.instance.dragArrow != null)
					{ 
						buildBehavior.instance.ConnectOldInMiddle(currentObj.myFatherObj.GetComponent<BehaviorNode>(),buildBehavior.instance.dragArrow);
					}
					else
					{
						buildBehavior.instance.MoveComponent (currentObj.myFatherObj,currentObj.transform.position);
					}
				}
				else if (tempBehavior.isElse == true)
				{
					// An else-branch original is only released with UnholdNode.
					tempBehavior.UnholdNode();
				}
			}
        }
		// Runs on every path past the early returns, so each finished drag ends with the icon
		// destroyed and zoom back on.
		cleanUp(this);
    }

    /// <summary>
    /// Tints this image red when a drop would conflict and white otherwise; DropMe calls it on both
    /// the icon and the target node.
    /// </summary>
    public void SetConflicted(bool conflicted)
    {
        Color col = Color.white;
        if (conflicted)
        { 
            col = Color.red; 
        }
        GetComponent<UnityEngine.UI.Image>().color = col;
    }

    /// <summary>
    /// Does nothing when the object has no DragMe.
    /// </summary>
    public static void cleanUp(GameObject go)
    {
        DragMe dragMe = go.GetComponent<DragMe>();
        if (dragMe != null)
        {
            cleanUp(dragMe);
        }
    }

	public static void cleanUp(DragMe dragMe)
	{
        // Only the current drag may clean up; a stale DragMe leaves the shared icon, zoom and the
        // dragging flag untouched.
        if (dragMe.myDragID != currentDragID)
        {
            Debug.Log("Cannot cleanup, another object is being dragged");
            return;
        }

        // pZoom must be set; OnBeginDrag assigns it before copying the icon, so the icon's DragMe
        // carries the same reference.
        dragMe.pZoom.enabled = true;
        buildBehavior.instance.draggingSomething = false;
        Destroy(m_DraggingIcon);
        m_DraggingIcon = null;
	}
		
    #region Legacy
    /// <summary>
    /// Returns the first T on the object or on its nearest ancestor, or null when there is none;
    /// used to find the canvas that hosts the icon.
    /// </summary>
    public static T FindInParents<T>(GameObject go) where T : Component
    {
        if (go == null) return null;

        var comp = go.GetComponent<T>();

        if (comp != null)
            return comp;

        Transform t = go.transform.parent;
        while (t != null && comp == null)
        {
            comp = t.gameObject.GetComponent<T>();
            t = t.parent;
        }
        return comp;
    }
    #endregion
}
