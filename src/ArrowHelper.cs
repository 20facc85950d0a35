using UnityEngine;
using System.Collections.Generic;
using System.Collections;
using UnityEngine.UI;
using UnityEngine.EventSystems;

/// <summary>
/// Draws one connection arrow from a start node's connection point, either as fixed path segments
/// to a connected node, a short stub at the default point, or a free drag line while in drag mode.
/// </summary>
public class ArrowHelper : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler {
	
    public GameObject headPrefab;
    public GameObject linePrefab;

    private Color m_color;
	private checkConection m_startNode;
	private BehaviorNode m_connectedNode;

    private Transform m_arrowHead;
    private ConnectionPoint m_defaultPoint;
	private ConnectionPoint m_outputPoint;
	private ConnectionPoint m_connectPoint;
    private ConnectionPoint m_elseDefaultPoint;
    
	private int m_outputIndex;
	private int m_connectIndex;
    private List<Vector3> m_connectionPath;

	private List<RectTransform> m_connectionLines;
	private List<Vector3> m_supplimentalPath;

    [SerializeField]
    private RectTransform m_dragLine;
	private bool m_dragMode;

    public bool isElse;

    public bool elseActive;
    
	//For when we're attempting to Connect the Behaviors
	public void OnPointerEnter( PointerEventData pEnter ) {
		if( buildBehavior.canCreateEditorPanel ) {
			//If we're are NOT dragging a BBIcon
			if( DragMe.m_DraggingIcon == null ) {
				buildBehavior.instance.swipedArrow = this;
			}
		} else {
			buildBehavior.instance.dragArrow = this;
		}
	}
	
	//Clear the drag target when the pointer leaves the arrow
	public void OnPointerExit( PointerEventData pExit ) {
		if( buildBehavior.canCreateEditorPanel ) {
			if( DragMe.m_DraggingIcon == null ) {
				// Exit also stores this arrow as swipedArrow rather than clearing it, so in this
				// mode leaving behaves the same as entering.
				buildBehavior.instance.swipedArrow = this;
			}
		} else {
			buildBehavior.instance.dragArrow = null;
		}
    }

    void Awake()
    {
		m_connectionLines = new List<RectTransform>();
    }

    void OnEnable()
    {
        RefreshLine();
    }
	
	public void RefreshLine()
    {
        // StartCoroutine would fail on an inactive object, so an inactive arrow is redrawn later
        // through OnEnable instead.
        if( gameObject.activeSelf == false )
        {
            return;
        }

        StartCoroutine(SetPositionByEndPoints());
    }

    private IEnumerator SetPositionByEndPoints()
    {
		//We need to wait for the end of the frame so that the swipe nodes
		// can be properly moved at runtime. Otherwise, it'll either look
		// glitchy or in the wrong place
		if(m_startNode != null) {
			// Waiting a frame lets the node layout settle before point positions are read; without
			// it the lines land in stale places.
			yield return new WaitForEndOfFrame();

			if(m_connectedNode != null && m_connectionPath != null) {
				// Lines are built only while the list is empty, so a connected arrow is drawn once
				// until CleanUpArrowPath empties the list again.
				if(m_connectionLines.Count == 0) {
					//Create Lines for each section...
                    for (int i = 0; i < m_connectionPath.Count - 1; i++)
					{	
						GameObject aLine = Instantiate(linePrefab);
						aLine.GetComponent<Image>().color = m_color;
						RectTransform lRT = aLine.GetComponent<RectTransform>();
						m_connectionLines.Add(lRT);
						lRT.SetParent(gameObject, false);
						Vector3 lineStart = m_connectionPath[i];
						Vector3 lineEnd = m_connectionPath[i+1];
						// Each segment is centred on the midpoint of its two ends, is 5 units
						// wide, and is as long as their distance times DRAG_FACTOR.
						Vector3 linePos = (lineStart+lineEnd)/2f;
						lRT.position = linePos;
						lRT.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, 5f);
						// Both branches set the same length; only non-vertical segments are turned
						// 90 degrees to lie horizontally.
						if(lineStart.x == lineEnd.x) {
							lRT.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, Vector3.Distance(lineStart, lineEnd) * ScaleReference.DRAG_FACTOR);
						} else {
							lRT.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, Vector3.Distance(lineStart, lineEnd) * ScaleReference.DRAG_FACTOR);
							lRT.eulerAngles = new Vector3(0f, 0f, 90f);
						}						
					}

					//This is for the extra line that is around the wish upon a star script
					// Don't really care if we put this in the swipeNode data file, so we won't...
					if(m_supplimentalPath != null && m_supplimentalPath.Count == 2) {
						GameObject aLine = Instantiate(linePrefab);
						aLine.GetComponent<Image>().color = m_color;
						RectTransform lRT = aLine.GetComponent<RectTransform>();
						m_connectionLines.Add(lRT);
						lRT.SetParent(gameObject, false);
						Vector3 lineStart = m_supplimentalPath[0];
						Vector3 lineEnd = m_supplimentalPath[1];
						Vector3 linePos = (lineStart+lineEnd)/2f;
						lRT.position = linePos;
						lRT.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, 5f);
						lRT.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, Vector3.Distance(lineStart, lineEnd) * ScaleReference.DRAG_FACTOR);
						lRT.eulerAngles = new Vector3(0f, 0f, 90f);
					}
				}
				
				//We set the positions and scale of the arrow head...
				m_arrowHead.position = m_connectPoint.position;
				Vector3 euler = Vector3.zero;
				// The head is pushed 15 units out from the target point, scaled by
				// CORRECTION_FACTOR, and turned to face into the node; an index outside 0 to 3
				// leaves it unrotated on the point.
				switch(m_connectIndex) {
					case 0: //Top
						m_arrowHead.position += new Vector3(0f,15f,0f) * ScaleReference.CORRECTION_FACTOR;
						euler.z = 0f;
						break;
					case 1: //Right
						m_arrowHead.position += new Vector3(15f, 0, 0)* ScaleReference.CORRECTION_FACTOR;
						euler.z = 270f;
						break;
					case 2: //Bottom
						m_arrowHead.position += new Vector3(0f,-15f, 0f)* ScaleReference.CORRECTION_FACTOR;
						euler.z = 180f;
						break;
					case 3: //Left
						m_arrowHead.position += new Vector3(-15f,0, 0)* ScaleReference.CORRECTION_FACTOR;
						euler.z = 90f;
						break;
				}
				m_arrowHead.eulerAngles = euler;
			}  else {
				//We don't have a connected node...
				//Keeps the swipeHelper data for valid connections-only
				m_arrowHead.GetComponent<ArrowPointHelper>().arrowCol.raycastTarget = true;
				
				//Snaps the arrow to an input point...
				//Note: Only transform data that is to be saved in the swipeNode null can change...
				m_arrowHead.position = m_defaultPoint.position;

                int pointIndex = m_defaultPoint.index;

                // With elseActive the stub starts at the else node's point 2, and a horizontal
                // line joins the start node's point 1 to the else node's point 3.
                if (elseActive)
                {
                    checkConection elseCheck = this.startNode.GetComponent<BehaviorNode>().elseNode.GetComponent<checkConection>();
                    m_elseDefaultPoint = elseCheck.conPoints[2];

                    m_arrowHead.position = m_elseDefaultPoint.position;

                    pointIndex = 2;

                    // This line is added on every redraw while unconnected and elseActive; only
                    // CleanUpArrowPath removes it.
                    GameObject aLine = Instantiate(linePrefab);
                    aLine.GetComponent<Image>().color = m_color;
                    RectTransform lRT = aLine.GetComponent<RectTransform>();
                    m_connectionLines.Add(lRT);
                    lRT.SetParent(gameObject, false);
                    Vector3 lineStart = startNode.conPoints[1].position;
                    Vector3 lineEnd = elseCheck.conPoints[3].position;
                    Vector3 linePos = (lineStart + lineEnd) / 2f;
                    lRT.position = linePos;
                    lRT.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, 5f);
                    lRT.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, Vector3.Distance(lineStart, lineEnd) * ScaleReference.DRAG_FACTOR);
                    lRT.eulerAngles = new Vector3(0f, 0f, 90f);

                }

				//We set the positions and scale of the arrow head...
				Vector3 euler = Vector3.zero;
                // Points 1 and 2 push the head out by 8.5 units; points 4 to 7 only turn it
                // diagonally; any other index leaves it unrotated with no offset.
                switch (pointIndex)
				{
					case 1: //Right
                        m_arrowHead.position += new Vector3(8.5f, 0f, 0) * ScaleReference.CORRECTION_FACTOR;
						euler.z = 90f;
						break;
					case 2: //Bottom
                        m_arrowHead.position += new Vector3(0f, -8.5f, 0f) * ScaleReference.CORRECTION_FACTOR;
						break;
                    case 4: //wis
                        euler.z = 135f;
                        break;
                    case 5: //wis
                        euler.z = 45f;
                        break;
                    case 6: //wis
                        euler.z = 315f;
                        break;
                    case 7: //wis
                        euler.z = 225f;
                        break;
                }
				m_arrowHead.eulerAngles = euler;
            }
        }
    }

	//These are used when DELETING a Behavior...
	public void DragModeToggle( bool on ) {
		m_dragMode = on;
        // The head stops catching raycasts while dragged so pointer events reach the arrows and
        // nodes beneath it.
        m_arrowHead.GetComponent<ArrowPointHelper>().arrowCol.raycastTarget = !m_dragMode;
        // With elseActive the joining line to the else node stays visible during a drag.
        if (!elseActive)
        {
            for (int a = 0; a < m_connectionLines.Count; a++)
            {
                m_connectionLines[a].gameObject.SetActive(!m_dragMode);
            }
        }
		m_dragLine.gameObject.SetActive(m_dragMode);
    }

    void Update()
    {
        if (m_dragMode)
        {
            // The drag line is stretched from the start point to the current head position each
            // frame, starting from the else point once one has been set.
            Vector3 startPoint = m_defaultPoint.position;
            if (elseActive && m_elseDefaultPoint != null)
            {
                startPoint = m_elseDefaultPoint.position;
            }
            Vector3 endPoint = m_arrowHead.position;
            
            Vector3 midPoint = new Vector3();
            midPoint.x = (startPoint.x + endPoint.x) / 2f;
            midPoint.y = (startPoint.y + endPoint.y) / 2f;
            midPoint.z = (startPoint.z + endPoint.z) / 2f;
            
            m_dragLine.position = midPoint;

            //The width never changes...
            //Always X axis because we always MADE it into a line...
            m_dragLine.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, 5f);
            
            // The line's long axis is its local up, so up is turned toward the head; the head's
            // down is turned the same way so it points along the drag.
            m_dragLine.rotation = Quaternion.FromToRotation(Vector3.up, endPoint - startPoint);

            m_arrowHead.rotation = Quaternion.FromToRotation(Vector3.down, endPoint - startPoint);
            
            //MUST remeber to multiply this value when there are corrections...
            m_dragLine.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, Vector3.Distance(startPoint, endPoint) * ScaleReference.DRAG_FACTOR);
        }
    }
    
	public checkConection startNode {
		get {
			return m_startNode;
		}
	}
	
	public ConnectionPoint defaultPoint {
		get{
			return m_defaultPoint;
		}
	}
	
	//This is used before the swipe is connected to something...
	public void SetStartNode(checkConection newConnection, int startIndex, Color arrowColor) {
		m_startNode = newConnection;

        m_color = arrowColor;

		//Sets the color of the drag line
		m_dragLine.GetComponent<Image>().color = m_color;
		
		//All these are used to set the Draglines Start point from "points in Space"... 
		// to whatever "handle" on the check mark that exists...
		GameObject newArrowHead = Instantiate( headPrefab );
		newArrowHead.GetComponent<ArrowPointHelper>().arrowLine = this;
		m_arrowHead = newArrowHead.transform;
		m_arrowHead.GetComponent<Image>().color = m_color;
		
		ConnectionPoint point = m_startNode.conPoints[startIndex];
		m_defaultPoint = point;
		point.outArrow = this;
		point.isOutput = true;
		
		Transform conPoint = point.transform;
		
		// The arrow and its head become children of the connection point so they move with the
		// node.
		transform.parent = conPoint;
		m_arrowHead.parent = conPoint;
		
		Vector3 arrowHeadScale = newArrowHead.transform.localScale;
		// The head is scaled by CORRECTION_FACTOR to match the offsets used when positioning it.
		arrowHeadScale *= ScaleReference.CORRECTION_FACTOR;
		newArrowHead.transform.localScale = arrowHeadScale;
		StartCoroutine(SetPositionByEndPoints());
	}
	
	public BehaviorNode connectedNode {
		get{
			return m_connectedNode;
		}
	}
	
	/// <summary>
	/// Returns the index of the start point, not the m_connectIndex given to SetConnectedNode.
	/// </summary>
	public int connectionIndex {
		get {
			return m_defaultPoint.index;
		}
	}

    //This is the code that is supposed to handle single behaviors...
	public void SetConnectedNode(int outputIndex, BehaviorNode connectedNode, int connectionIndex ) {
		//This info is saved for deletion purposes...
		m_outputIndex = outputIndex;
		// outputIndex is an index into the start node's conPoints and connectionIndex into the
		// connected node's conPoints.
		m_outputPoint = m_startNode.conPoints[m_outputIndex];
		m_connectedNode = connectedNode;
		m_connectIndex = connectionIndex;
		m_connectPoint = m_connectedNode.GetComponent<checkConection>().conPoints[m_connectIndex];

		StartCoroutine(SetPositionByEndPoints());
	}

    //This is the code that handles collectable behaviors...
	public void SetConnectedNode(int outputIndex, BehaviorNode connectedNode, int connectionIndex, List<Vector3> path )
    {
        //Save the path first...
        m_connectionPath = path;
		//This info is saved for deletion purposes...
		m_outputIndex = outputIndex;
		m_outputPoint = m_startNode.conPoints[m_outputIndex];
		m_outputPoint.isOutput = true;
		m_connectedNode = connectedNode;
		m_connectIndex = connectionIndex;
		m_connectPoint = m_connectedNode.GetComponent<checkConection>().conPoints[m_connectIndex];
		m_connectPoint.isInput = true;

		StartCoroutine(SetPositionByEndPoints());
	}

	public void SetExtraPath(List<Vector3> extraPath) {
		m_supplimentalPath = extraPath;
	}
	
	/// <summary>
	/// Clears the point flags and drawn lines, then redraws the arrow as an unconnected stub at its
	/// default point.
	/// </summary>
	public void RemoveConnectedNode() {
		//Reset the connection point data
		if(m_outputPoint != null) {
			m_outputPoint.isOutput = false;
		}
		if(m_connectPoint != null) {
			m_connectPoint.isInput = false;
		}
		
		//Reset the connected node data
		m_connectedNode = null;
		
		//Reset the indexes
        m_connectIndex = 0;
        m_connectPoint = null;
        
        //Delete each line that was drawn
        
        //Reset the arrows to default positions
        CleanUpArrowPath();
        
        StartCoroutine(SetPositionByEndPoints());
    }

    public void SetEnabled(bool enable)
    {
        if(m_arrowHead != null) {
            m_arrowHead.gameObject.SetActive(enable);
        }
    }

	public void CleanUpArrowPath() {
		m_connectionPath = null;

		m_supplimentalPath = null;

        // Lines are removed from the list before their objects are destroyed, so the list never
        // holds destroyed entries.
        while (m_connectionLines.Count > 0)
        {
			RectTransform aLine = m_connectionLines[0];
			m_connectionLines.RemoveAt(0);
			Destroy(aLine.gameObject);
		}
        
        m_elseDefaultPoint = null;
	}
    
	public void DestroyArrow() {
        CleanUpArrowPath();
		Destroy( m_arrowHead.gameObject );
		Destroy( m_dragLine.gameObject );
		// Coroutines are stopped so a pending redraw cannot touch the destroyed head.
		StopAllCoroutines();
    }
}
