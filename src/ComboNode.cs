/*
 * Holds two child behavior nodes in two slots joined by an AND/OR operator. SetNode and RemoveNode
 * move children in and out of the slots, show or hide each slot's empty placeholder, and turn on a
 * warning highlight whenever a slot is empty. The pointer handlers count presses on this node, and
 * Update combines that count with a two-finger spread to ask buildBehavior to split the combo.
 * JSON export nests both children with the operator, and import rebuilds them through
 * BehaviorNodeBuilder and SetNode.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using LitJson;

public class ComboNode : BehaviorNode, IPointerDownHandler, IPointerUpHandler, IPointerExitHandler
{
    public const string kBBNodeOne = "NodeOne";
    public const string kBBNodeTwo = "NodeTwo";
    public const string kBBLogic = "Logic";

    private BehaviorNode m_nodeOne;
    private BehaviorNode m_nodeTwo;

    private LogicOperator m_logic;
    [SerializeField]
    private Text m_logicLabel;

    /// <summary>
    /// Finger distance recorded when a two-touch gesture starts; 0 means no baseline has been taken
    /// yet.
    /// </summary>
    private float m_touchDist = 0.0f;
    /// <summary>
    /// Number of pointers currently pressed on this node; it never drops below zero.
    /// </summary>
    private float m_thisTouchCount = 0f;

    /// <summary>
    /// Slot anchors: index 0 serves position 1 and index 1 serves position 2.
    /// </summary>
    [SerializeField]
    private Transform[] m_transformPoints = new Transform[2];

    [SerializeField]
    private GameObject m_badHighlight;

    [SerializeField]
    private GameObject m_emptyOne;
    [SerializeField]
    private GameObject m_emptyTwo;

    [SerializeField]
    private Text m_ifPlay;

    /// <summary>
    /// True when the current pair was judged a PLAY pair, which locks the operator to AND.
    /// </summary>
    private bool m_setIsPlay;

    protected override void InitializeNode()
    {
        base.InitializeNode();
        NodeType = BehaviorNodeTypes.BehaviorNodeType.ComboNode;
    }
    public BehaviorNode firstNode
    {
        get
        {
            return m_nodeOne;
        }
    }
    public BehaviorNode secondNode
    {
        get
        {
            return m_nodeTwo;
        }
    }

    public LogicOperator logic
    {
        get
        {
            return m_logic;
        }
    }

    public bool isInvalid
    {
        get
        {
            return m_badHighlight.activeSelf;
        }
    }

    public Vector3 invalidLocation
    {
        get
        {
            // Stays zero when both slots are filled. Example: with only the second slot filled, it
            // returns the first anchor's position.
            var location = Vector3.zero;
            if (m_nodeOne == null && m_nodeTwo == null)
            {
                location = transform.position;
            }
            else if (m_nodeOne == null)
            {
                location = m_transformPoints[0].position;
            }
            else if (m_nodeTwo == null)
            {
                location = m_transformPoints[1].position;
            }
            return location;
        }
    }

    public void OnPointerDown (PointerEventData eventData)
    {
        m_thisTouchCount++;
    }

    public void OnPointerUp (PointerEventData eventData)
    {
        m_thisTouchCount--;
        if (m_thisTouchCount < 0)
            m_thisTouchCount = 0;
        isSplitting = false;
    }

    public void OnPointerExit (PointerEventData eventData)
    {
        // Leaving the node counts as a release, and the clamp absorbs a second decrement when both
        // up and exit fire.
        m_thisTouchCount--;
        if (m_thisTouchCount < 0)
            m_thisTouchCount = 0;
        isSplitting = false;
    }

    /// <summary>
    /// Shared by every ComboNode: set during any combo's two-finger gesture and cleared on pointer
    /// up, pointer exit or destroy.
    /// </summary>
    public static bool isSplitting = false;

    void Update ()
    {
        if (Input.touchCount == 2 && m_thisTouchCount > 0)
        {
            isSplitting = true;
            // The first frame stores a baseline, and later frames split once the spread passes
            // 120% of it. Example: a baseline of 100 px splits when the fingers pass 120 px apart.
            if (m_touchDist == 0f)
            {
                m_touchDist = Vector2.Distance(Input.GetTouch(0).position, Input.GetTouch(1).position);
            }
            else if (Vector2.Distance(Input.GetTouch(0).position, Input.GetTouch(1).position) > m_touchDist * 1.2f)
            {
                buildBehavior.instance.ComboBehaviorSplit(this);
            }
        }
        else
        {
            // Resetting here makes the next gesture take a fresh baseline.
            m_touchDist = 0f;
        }
    }

    void OnDestroy ()
    {
        isSplitting = false;
    }

    public void SetNode (BehaviorNode bh, int position)
    {
        // Detaching from any previous combo first keeps a node from sitting in two slots at once.
        if (bh.comboParent != null)
        {
            bh.comboParent.RemoveNode(bh);
        }
        // Any position other than 1 fills slot two, but position must be 1 or 2 because it also
        // indexes m_transformPoints.
        if (position == 1)
        {
            m_nodeOne = bh;
            m_emptyOne.SetActive(false);
        }
        else
        {
            m_nodeTwo = bh;
            m_emptyTwo.SetActive(false);
        }
        RectTransform rt = bh.GetComponent<RectTransform>();
        rt.SetParent(m_transformPoints[position - 1], false); //m_transformPoints is of size 2
        rt.localPosition = Vector3.zero; //position the child node at the component transform of the node
        checkConection cc = bh.GetComponent<checkConection>();
        // A child inside a combo shows none of its own connection arrows.
        for (int i = 0; i < cc.conPoints.Length; i++)
        {
            cc.EnableArrow (i, false);
        }
        bh.comboParent = this;
        // Pushes this combo's orphan state down to the new child through the override below.
        SetOrphan(isOrphan);
        SetInvalidStatus();

        // Only a full pair is classified; a PLAY pair forces AND and shows the PLAY label, and any
        // other pair shows IF.
        if (m_nodeOne != null && m_nodeTwo != null)
        {
            m_setIsPlay = isPlay(m_nodeOne.NodeType, m_nodeTwo.NodeType);
            if (m_setIsPlay)
            {
                m_ifPlay.text = "PLAY";
                SetLogic(LogicOperator.AND);
            }
            else
            {
                m_ifPlay.text = "IF";
            }
        }
    }

    public void RemoveNode (BehaviorNode bn)
    {
        // A node that is in neither slot changes nothing except a refresh of the highlight.
        if (firstNode == bn)
        {
            m_nodeOne = null;
            m_emptyOne.SetActive(true);
        }
        else if (secondNode == bn)
        {
            m_nodeTwo = null;
            m_emptyTwo.SetActive(true);
        }
        SetInvalidStatus();
    }

    void SetInvalidStatus ()
    {
        m_badHighlight.SetActive(m_nodeOne == null || m_nodeTwo == null);
    }

    public void SetLogic (LogicOperator newLogic)
    {
        m_logic = newLogic;
        m_logicLabel.text = m_logic.ToString();
    }

    public void ToggleLogic ()
    {
        // PLAY pairs cannot be switched away from AND.
        if (m_setIsPlay)
            return;
        if (m_logic == LogicOperator.AND)
            SetLogic(LogicOperator.OR);
        else
            SetLogic(LogicOperator.AND);
    }

    public override void SetOrphan (bool orphan)
    {
        base.SetOrphan(orphan);
        if (firstNode != null)
            firstNode.SetOrphan(orphan);
        if (secondNode != null)
            secondNode.SetOrphan(orphan);
    }

    public BehaviorNode OtherNode (BehaviorNode bn)
    {
        // Returns the partner of the given child, or null if it is in neither slot.
        if (bn == m_nodeOne)
            return m_nodeTwo;
        if (bn == m_nodeTwo)
            return m_nodeOne;
        return null;
    }

    public BehaviorNode OtherNode (int nodeNum)
    {
        // Slot number 1 or 2 returns the partner's node; any other number returns null.
        if (nodeNum == 1)
            return m_nodeTwo;
        if (nodeNum == 2)
            return m_nodeOne;
        return null;
    }

    public enum LogicOperator
    {
        AND,
        OR
    };

    public static GameObject Factory ()
    {
        GameObject bn = Resources.Load("BB_Nodes/ComboNode", typeof(GameObject)) as GameObject;
        GameObject prefab = GameObject.Instantiate (bn);
        return prefab;
    }

    public static GameObject FactoryFromJson (JsonData aJsonData)
    {
        GameObject prefab = Factory ();
        prefab.GetComponent<ComboNode> ().JsonImport (aJsonData);
        return prefab;
    }

    public override void JsonExportWork (JsonData aJsonData)
    {
        base.JsonExportWork (aJsonData);
        // Empty slots are left out of the export, so import finds nothing under that key.
        if (m_nodeOne != null)
            aJsonData [kBBNodeOne] = m_nodeOne.JsonExport ();
        if (m_nodeTwo != null)
            aJsonData [kBBNodeTwo] = m_nodeTwo.JsonExport ();
        aJsonData [kBBLogic] = (int)logic;
    }

    public override void JsonImport(JsonData aJsonData)
    {
        base.JsonImport(aJsonData);
        // The operator is stored as its integer enum value.
        SetLogic((LogicOperator)(int)aJsonData [kBBLogic]);
        {
            // Any exception while reading or building a child leaves that slot empty with its
            // placeholder shown.
            try
            {
                JsonData nodeOneData = aJsonData [kBBNodeOne];
                GameObject nodeOnePrefab = BehaviorNodeBuilder.FactoryFromJson(nodeOneData);
                BehaviorNode nodeOne = nodeOnePrefab.GetComponent<BehaviorNode>();
                SetNode(nodeOne, 1);
            }
            catch
            {
                m_emptyOne.SetActive(true);
            }
        }
        {
            try
            {
                JsonData nodeTwoData = aJsonData [kBBNodeTwo];
                GameObject nodeTwoPrefab = BehaviorNodeBuilder.FactoryFromJson (nodeTwoData);
                BehaviorNode nodeTwo = nodeTwoPrefab.GetComponent <BehaviorNode> ();
                SetNode (nodeTwo, 2);
            }
            catch
            {
                m_emptyTwo.SetActive (true);
            }
        }
        SetInvalidStatus ();
    }

    public void AddPostJsonArrows()
    {
        // Unity's object-to-bool conversion also skips destroyed children here.
        if (m_nodeOne)
        {
            buildBehavior.instance.PostCreationArrowBuild (m_nodeOne);
        }
        if (m_nodeTwo)
        {
            buildBehavior.instance.PostCreationArrowBuild (m_nodeTwo);
        }
    }
}
