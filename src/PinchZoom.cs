using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// This script allows us to pinch and zoom in the iPad.  We can also
/// allow a single finger drag to make us move within the scroll range
/// This manager makes it so we can touch the screen and sets this to be
/// the manager of zooming, which clears touch boolean whenever we raise our finger
/// </summary>

public class PinchZoom : MonoBehaviour, IPointerDownHandler, IPointerUpHandler {

	public RectTransform buildArea; //This is the Scale of the area that will change (Build Area)
	public float orthoZoomSpeed = .5f;  // The rate of change of the orthographic size in orthographic mode.
    public float fingerMoveSpeed = .5f;
	
	private bool zoomEnabled;
	private float zoomSpeed;
	public static float BUILD_ZOOM = 1f;
	private BuilderGridLayout m_bgl;

    private Vector3 m_fingerDownPos;
    private float m_pressTimer;
    public float pressCount = .3f;
    private bool m_scrollTriggered;
    private bool m_swipeTriggered;
    private ScrollRect m_scroll;

	// Use this for initialization
	void Start () {
        m_scroll = GetComponent<ScrollRect>();
        m_scroll.enabled = false;
        m_bgl = buildArea.GetComponent<BuilderGridLayout>();
		// Scales zoom by screen size so the same pinch gives the same zoom on any resolution; for
		// example, 0.5 / 2048 is about 0.00024 scale per pixel.
		zoomSpeed = orthoZoomSpeed / Mathf.Max(Screen.width, Screen.height);
	}

	public void OnPointerDown (PointerEventData eventData)
	{
		zoomEnabled = true;
        m_fingerDownPos = Input.mousePosition;
        m_pressTimer = pressCount;
        // Scrolling stays on only while a pointer is down; OnPointerUp turns it off again.
        m_scroll.enabled = m_scrollTriggered = true;
        m_bgl.allowScroll = true;
        if (Input.touchCount <= 1)
        {
            m_swipeTriggered = false;
            buildBehavior.instance.swipeModeActive = false;
        }
        
	}

    public void OnPointerUp(PointerEventData eventData)
	{
		zoomEnabled = false;
        m_pressTimer = 0;        
        m_bgl.allowScroll = m_scrollTriggered = m_scroll.enabled = false;
        if (Input.touchCount <= 1)
        {
            m_swipeTriggered = false;
            // Swipe mode is kept while an arrow is being swiped, so lifting the finger does not
            // cancel that drag.
            if (buildBehavior.instance.swipedArrow == null)
            {
                buildBehavior.instance.swipeModeActive = false;
            }
        }
	}

    public void ResetZoom()
    {
        buildArea.localScale = Vector3.one;
        PinchZoom.BUILD_ZOOM = 1f;
    }

	// Update is called once per frame
	void Update () {
        // For Note 2
        if( Input.GetKeyDown(KeyCode.RightBracket) || Input.GetKeyDown(KeyCode.LeftBracket))
        {
            // On the first key press the start Y is saved before the scale changes, for
            // AdjustPositionByScale to work from.
            m_bgl.SetStartY();
        }
        if (Input.GetKey(KeyCode.RightBracket)) //Zoom In
        {
            Vector3 VScal = new Vector3(0.01f, 0.01f, 0.01f);
            buildArea.localScale += VScal;
            // BUILD_ZOOM is the inverse of the scale; for example, a scale of 2 gives 0.5.
            BUILD_ZOOM = 1f / buildArea.localScale.x;
            m_bgl.AdjustPositionByScale();
        }
        else if (Input.GetKey(KeyCode.LeftBracket)) //Zoom Out
        {
            Vector3 VScal = new Vector3(-0.01f, -0.01f, -0.01f);
            buildArea.localScale += VScal;
            BUILD_ZOOM = 1f / buildArea.localScale.x;
            m_bgl.AdjustPositionByScale();
        }

        // if the pressCount has been exceeded enable swipe mode and disable scroll.  if the freger moves too much
        // disable
        if( Input.touchCount == 1 || Application.isEditor)
        {
            // A long press counts down from pressCount; moving more than 5 pixels cancels it, and
            // reaching zero turns on swipe mode instead of scrolling.
            if (m_pressTimer > 0)
            {
                if (Vector3.Distance(m_fingerDownPos, Input.mousePosition) > 5) //moving too much
                {
                    m_pressTimer = 0;                    
                }
                else {
                    m_pressTimer -= Time.deltaTime;
                    if (m_pressTimer <= 0)
                    {
                        m_swipeTriggered = true;                        
                        buildBehavior.instance.swipeModeActive = true;
                        m_scroll.enabled = m_scrollTriggered = false;
                        m_bgl.allowScroll = false;
                    }
                }
            }
            else
            {
                // After a short tap or a drag, this turns scrolling back on if something else
                // turned it off.
                if (m_scrollTriggered && (!m_bgl.allowScroll))
                {
                    m_scroll.enabled = m_bgl.allowScroll = true;
                }
                if (m_swipeTriggered && (!buildBehavior.instance.swipeModeActive))
                {
                    buildBehavior.instance.swipeModeActive = true;
                }
            }
        }       
        // if a user zooms in, we need to disable the build boxes
        else if (Input.touchCount > 1 && m_bgl.allowScroll)
        {   
          // A second finger stops scrolling so the pinch cannot move the grid.
          m_scroll.enabled = m_bgl.allowScroll = false;
          m_bgl.SetStartY();
        }

	    if (!zoomEnabled) {
			return;
		}
				
		if (Input.touchCount == 2) {
            // don't allow if in swipe mode
            if (buildBehavior.instance.swipeModeActive)
                return;

            // disable scrolling
            if (m_bgl.allowScroll)
            {
                m_scroll.enabled = m_bgl.allowScroll = false;
                buildBehavior.instance.swipeModeActive = false;
                m_bgl.SetStartY();
            }
		    Touch zero = Input.GetTouch(0);
		    Touch one = Input.GetTouch(1);

		    // Finger positions from the last frame, used to measure the change in pinch distance.
		    Vector2 lastPlace1 = zero.position - zero.deltaPosition;
		    Vector2 lastPlace2 = one.position - one.deltaPosition;

		    //How far appart these objects align from their last positions to their current positions.

		    float LastDist = (lastPlace1 - lastPlace2).magnitude;
		    float CurDist = (zero.position- one.position).magnitude;
		    // Positive when the fingers move together, so subtracting it shrinks the scale.
		    float dist = LastDist - CurDist;
		    Vector3 temp = new Vector3(dist * zoomSpeed, dist * zoomSpeed, dist * zoomSpeed);		
            // The check uses the vector length of the scale, which is about 1.73 at uniform scale
            // 1, so the range limits apply to that length.
            float newScale = (buildArea.localScale - temp).magnitude;
            if(newScale > .85f && newScale < 4.5f)
            { 
                buildArea.localScale -= temp;
                BUILD_ZOOM = 1f / buildArea.localScale.x;
                m_bgl.AdjustPositionByScale();
            }
		}
	}
}
