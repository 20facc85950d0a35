using UnityEngine;
using UnityEngine.EventSystems;
using System.Collections.Generic;
using LitJson;
using UnityEngine.UI;
using System.Collections;

/// <summary>
/// Base for every grid block. Holds its type, grid cell, hold-to-delete state, optional else branch
/// and combo parent, and saves itself to JSON and loads itself back.
/// </summary>
public class BehaviorNode : MonoBehaviour
{
    #region Build String Parsing Constants

    /// <summary>
    /// The string used to parse the BehaviorNodeType from a JSON string.
    /// </summary>
    public const string kBuildBehaviorNodeType = "NodeType";
    /// <summary>
    /// The string used to parse the IndexNext from a JSON string.
    /// </summary>
    public const string kBuildBehaviorNodeIndexNext = "IndexNext";
    /// <summary>
    /// The string used to parse the grid x position of the node.
    /// </summary>
    public const string kNodeX = "NodeX";
    /// <summary>
    /// The string used to parse the grid y position of the node.
    /// </summary>
    public const string kNodeY = "NodeY";
    /// <summary>
    /// The string used to parse the if statement's index to loop to.
    /// </summary>
    public const string kNormalConnect = "NodeNormalC";
    /// <summary>
    /// The string used to parse the else statement's loop index.
    /// </summary>
    public const string kElseConnect = "NodeElseC";
    /// <summary>
    /// The string used to parse the creation of an else statement.
    /// </summary>
    public const string kElseNode = "NodeElse";
    #endregion

    #region Private Member Variables
    /// <summary>
    /// Defines the type of this node.
    /// </summary>
    private BehaviorNodeTypes.BehaviorNodeType mNodeType;
    /// <summary>
    /// The next index to start from in the list after this node is executed. 
    /// Default is -1, which signifies to execute the next index in the list. (normal behavior)
    /// </summary>
    private int mIndexNext;
    #endregion
    
    #region Protected Member variables
    /// <summary>
    /// Becomes true on pointer down and false on pointer up, on exit, or once the delete timer
    /// fires. Update only counts time while this is set.
    /// </summary>
    protected bool m_held;
    protected bool m_triggeredDelete;
    protected EventTrigger m_trigger;
    /// <summary>
    /// A value of -1 means the timer is stopped. Update only adds time while the value is 0 or
    /// more.
    /// </summary>
    protected float m_timer;
    protected bool m_deleteMode;
    protected GameObject m_deleteButton;
    protected ComboNode m_comboParent;
    protected ElseNode m_else;
    protected bool m_isElse;
    protected Image m_icon;
    protected bool m_positiveWiggle = true;
    #endregion

    public bool isOrphan;
    public bool isConflicted;
    private bool m_isInput;
    public int gridX;
    public int gridY;
    /// <summary>
    /// Holds a node loaded from JSON until elseNode is assigned. The elseNode setter then links it
    /// and clears this.
    /// </summary>
    private BehaviorNode m_heldNode;

    public bool waitingForElse;

    // Transforms
    private Transform m_t;
    /// <summary>
    /// This is the "ConnectionPoints" child. It is turned against the wiggle so the delete button
    /// and outside children stay still.
    /// </summary>
    private Transform m_innerContent;

    #region Properties

    public BehaviorNodeTypes.BehaviorNodeType NodeType
    {
        get { return mNodeType; }
        set { mNodeType = value; }
    }

    /// <summary>
    /// Gets if this node is an output node.
    /// </summary>
    public bool IsOutput
    {
        get
        {
            if (NodeType == BehaviorNodeTypes.BehaviorNodeType.Anim ||
                NodeType == BehaviorNodeTypes.BehaviorNodeType.FileAudio ||
                NodeType == BehaviorNodeTypes.BehaviorNodeType.EyeLight ||
                NodeType == BehaviorNodeTypes.BehaviorNodeType.ServoLED ||
                NodeType == BehaviorNodeTypes.BehaviorNodeType.Meccabrain ||
                NodeType == BehaviorNodeTypes.BehaviorNodeType.OutputMotor ||
                NodeType == BehaviorNodeTypes.BehaviorNodeType.OutputServo ||
                NodeType == BehaviorNodeTypes.BehaviorNodeType.OutputText)
                return true;
            return false;
        }
    }

    /// <summary>
    /// Gets the JSON string of this node's node type.
    /// </summary>
    public string NodeTypeString()
    {
        return BehaviorNodeTypes.EnumToJsonString(NodeType);
    }

    /// <summary>
    /// Tells if this node is part of a combo node.
    /// </summary>
    public bool isPartOfCombo
    {
        get
        {
            return (m_comboParent != null);
        }
    }

    /// <summary>
    /// Gets or sets the combo node this node is a part of.
    /// </summary>
    public ComboNode comboParent
    {
        get
        {
            return m_comboParent;
        }
        set
        {
            m_comboParent = value;
        }
    }

    /// <summary>
    /// The setter needs m_innerContent, so it must run after Awake. Setting null throws, because
    /// the setter reads m_else's RectTransform.
    /// </summary>
    public ElseNode elseNode
    {
        get
        {
            return m_else;
        }
        set
        {
            m_else = value;
            RectTransform t = m_else.GetComponent<RectTransform>();
            // The else node is placed relative to this node first and only then moved under
            // m_innerContent. This keeps the spawn offset measured from this node.
            t.SetParent(this.gameObject);
            
            // Spawn it off to the right a little bit.
            if (mNodeType == BehaviorNodeTypes.BehaviorNodeType.ComboNode)
                t.localPosition = new Vector3(t.GetWidth() + 125, 0, 0);
            else
                t.localPosition = new Vector3(t.GetWidth() + BuilderGridLayout.ELSE_PLACEMENT, 0, 0);

            // Combo nodes use a fixed gap of 125, while other nodes use
            // BuilderGridLayout.ELSE_PLACEMENT. Combo nodes also turn off the centred link icon.
            m_else.parentNode = this;
            t.SetParent(m_innerContent);

            // If we had a node waiting for us, link it.
            if (m_heldNode != null)
            {
                m_else.SetLinkedNode(m_heldNode);
                m_heldNode = null;
            }
            // Set Linked Icon Center Location?
            m_else.UseCenterLocation = (NodeType != BehaviorNodeTypes.BehaviorNodeType.ComboNode);
        }
    }

    /// <summary>
    /// Gets if this node is an else node.
    /// </summary>
    public bool isElse
    {
        set
        {
            m_isElse = value;
            // Else nodes lose their connection checker and their drop target, so nothing can be
            // linked to or dropped onto them.
            this.GetComponent<checkConection>().enabled = !m_isElse;
            this.GetComponent<DropMe>().enabled = !m_isElse;

        }
        get
        {
            return m_isElse;
        }
    }

    /// <summary>
    /// Gets if this node is one that can be an else node, such as a trigger.
    /// </summary>
    public bool canBeElse
    {
        get
        {
            if (NodeType == BehaviorNodeTypes.BehaviorNodeType.Servo ||
                NodeType == BehaviorNodeTypes.BehaviorNodeType.VoiceTrigger ||
                NodeType == BehaviorNodeTypes.BehaviorNodeType.ButtonTrigger ||
                NodeType == BehaviorNodeTypes.BehaviorNodeType.Timer ||
                NodeType == BehaviorNodeTypes.BehaviorNodeType.TimeOfDay)
                return true;

            return false;
        }
    }

    /// <summary>
    /// Gets if this node is an input node.
    /// </summary>
    public bool isInput
    {
        get
        {
            return m_isInput;
        }
    }

    #endregion

    #region Public Methods

    /// <summary>
    /// Gets the next index to skip to in the list.
    /// </summary>
    /// <returns>-1 if the next node is just the next index in the list, a index otherwise.</returns>
    public virtual int IndexNext()
    {
        return mIndexNext;
    }
    #endregion

    #region Unity Callbacks

    /// <summary>
    /// InitializeNode runs before the canBeElse test. The test reads NodeType, which subclasses set
    /// inside InitializeNode.
    /// </summary>
    private void Awake()
    {
        m_icon = GetComponent<Image>();
        m_t = transform;
        InitializeNode();
        SetUpHoldListener();

        if (canBeElse)
            m_isInput = true;

        // m_innerContent is found last. The elseNode setter and DeleteMode both read it, so
        // neither may be used before Awake finishes.
        m_innerContent = m_t.Find("ConnectionPoints");
    }



    /// <summary>
    /// Initializes the mIndexNext and mNodeType variables to the invalid default values.  -1, BehaviorNodeType.Unknown
    /// </summary>
    protected virtual void InitializeNode()
    {
        mIndexNext = -1;
        mNodeType = BehaviorNodeTypes.BehaviorNodeType.Unknown;
    }

    public virtual void TriggerDropStart()
    {

    }

    /// <summary>
    /// Sets up the listeners for when the user is holding their finger on this object.
    /// </summary>
    protected virtual void SetUpHoldListener()
    {
        // Set up the button to close and auto add it to the list of buttons to activate.
        m_deleteButton = this.transform.FindChild("ButtonXClose").gameObject;
        m_deleteButton.SetActive(false);
        m_deleteButton.GetComponent<Button>().onClick.AddListener(this.DeleteNode);

        // Get or make the event trigger so that we can add listeners.
        m_trigger = GetComponent<EventTrigger>();
        // An EventTrigger is added only when the prefab has none. Any entries already there are
        // kept, and the three below are added after them.
        if (m_trigger == null)
        {
            gameObject.AddComponent<EventTrigger>();
            m_trigger = GetComponent<EventTrigger>();
        }

        //-------------------------------------------------

        // Make the pointer down action.
        // On pointer down, we want to start keeping track of the hold time.
        EventTrigger.Entry entryPointerDown = new EventTrigger.Entry();
        entryPointerDown.eventID = EventTriggerType.PointerDown;
        entryPointerDown.callback.AddListener(e => this.OnPointerDown(e));
        m_trigger.triggers.Add(entryPointerDown);

        // Make the pointer up action.
        // On pointer up, we want to make sure we reset the timer.
        EventTrigger.Entry entryPointerUp = new EventTrigger.Entry();
        entryPointerUp.eventID = EventTriggerType.PointerUp;
        entryPointerUp.callback.AddListener(e => this.OnPointerUp(e));
        m_trigger.triggers.Add(entryPointerUp);

        // Make the pointer exit action.
        // On pointer exit, we want to stop the timer and make sure that held is false.
        EventTrigger.Entry entryPointerExit = new EventTrigger.Entry();
        entryPointerExit.eventID = EventTriggerType.PointerExit;
        entryPointerExit.callback.AddListener(e => this.OnPointerExit(e));
        m_trigger.triggers.Add(entryPointerExit);
    }

    //--------------

    public virtual void ConnectionSet(GameObject aConnectionObject)
    {
        // retrieves the object next to the box
    }

    /// <summary>
    /// If the block is held for buildBehavior.DM_TIME seconds, the whole scene goes into delete
    /// mode.
    /// </summary>
    void Update()
    {
        // If we are currently waiting for the hold period to be over,
        // keep track of the time.
        if (m_held)
        {
            // Add to the timer while we are holding this object.
            // Done to not accidentally get blink.
            if (m_timer >= 0f)
                m_timer += Time.deltaTime;

            // Check if we have waited for the delete time period to finish.
            if (m_timer >= buildBehavior.DM_TIME)
            {
                buildBehavior.instance.DeleteMode(true); // On time up, we need to make the scene go into delete mode.
                // Clearing m_held stops the timer from firing again. Setting m_triggeredDelete
                // lets the next TurnOffDeleteMode skip one exit from delete mode.
                m_held = false; // Don't want to accidentally trigger the pointer exit call.
                m_triggeredDelete = true; // Mark that we have the user in the delete state.
                m_timer = -1;
            }
        }
    }

    //--------------

    public void OnPointerDown(BaseEventData eventData)
    {
        // A block inside a combo hands its pointer events to the combo, so the combo is what gets
        // held and deleted.
        if (isPartOfCombo)
            m_comboParent.OnPointerDown(eventData as PointerEventData);
        else
        {
            m_held = true;
            m_timer = 0f;
        }
    }

    public void OnPointerUp(BaseEventData eventData)
    {
        if (isPartOfCombo)
            m_comboParent.OnPointerUp(eventData as PointerEventData);
        else
        {
            m_held = false;
            m_timer = -1;
        }
    }

    public void OnPointerExit(BaseEventData eventData)
    {
        if (isPartOfCombo)
            m_comboParent.OnPointerExit(eventData as PointerEventData);
        else
        {
            m_timer = -1;
            if (m_held)
            {
                m_held = false;
            }
            // Leaving the block clears the flag that marks this node as the one that started
            // delete mode.
            if (m_triggeredDelete)
                m_triggeredDelete = false;
        }
    }

    public void UnholdNode()
    {
        m_held = false;
        m_timer = -1;
    }

    //--------------

    public void DeleteMode(bool on)
    {
        // Check if we are already in this mode.
        if (m_deleteMode == on) return;

        m_deleteMode = on;
        m_deleteButton.SetActive(m_deleteMode);
        transform.eulerAngles = new Vector3(0f, 0f, 0f);
        m_innerContent.eulerAngles = new Vector3(0, 0, 0);

        // A combo does not wiggle itself. It passes the mode on to its two child nodes, which
        // wiggle on their own.
        if (NodeType == BehaviorNodeTypes.BehaviorNodeType.ComboNode)
        {
            ComboNode cNode = GetComponent<ComboNode>();
            if (cNode.firstNode != null)
                cNode.firstNode.DeleteMode(on);

            if (cNode.secondNode != null)
                cNode.secondNode.DeleteMode(on);
        }
        else
        {
            if (m_deleteMode)
                StartCoroutine(Wiggle()); // Tell the item to start wiggling.
            else
                StopCoroutine(Wiggle()); // Tell the item to stop wiggling.
        }

        // The node linked through the else branch follows this node into and out of delete mode.
        if (elseNode != null && elseNode.linkedNode != null)
        {
            elseNode.linkedNode.DeleteMode(on);
        }
    }

    /// <summary>
    /// The node turns 1 degree every 0.01 s. Unity reports angles in [0, 360), so a tilt of -3.5
    /// degrees shows up as 356.5, and the check uses 180 + 180 - 3.5 for that reason. The swing is
    /// about ±3.5 degrees. The loop ends when m_deleteMode becomes false.
    /// </summary>
    public IEnumerator Wiggle()
    {
        m_positiveWiggle = true;

        while (m_deleteMode)
        {
            // Rotate clockwise.
            if (m_positiveWiggle)
            {
                m_t.eulerAngles += new Vector3(0f, 0f, 1f);

                // Angles under 180 count as a clockwise tilt. Once the tilt reaches 3.5, the
                // direction flips.
                if (m_t.eulerAngles.z < 180 && m_t.eulerAngles.z >= 3.5f)
                {
                    m_positiveWiggle = false;
                }

                // Keep the delete button and child outside the node stationary.
                m_innerContent.eulerAngles -= new Vector3(0, 0, 1f);
            }
            else // rotate counter clockwise
            {
                m_t.eulerAngles -= new Vector3(0f, 0f, 1f);

                // The z angle is never negative here, so only the 180 to 356.5 range flips the
                // direction back.
                if (m_t.eulerAngles.z <= -15 || (m_t.eulerAngles.z > 180 && m_t.eulerAngles.z <= 180 + 180 - 3.5f))
                {
                    m_positiveWiggle = true;
                }

                // Keep the delete button and child outside the node stationary.
                m_innerContent.eulerAngles += new Vector3(0, 0, 1f);
            }

            yield return new UnityEngine.WaitForSeconds(0.01f);
        }
    }

    public void DeleteNode()
    {
        buildBehavior.instance.deleteObject(this.gameObject);
    }

    /// <summary>
    /// The first call after a hold has started delete mode only clears the flag. This keeps the
    /// same touch from turning delete mode straight back off.
    /// </summary>
    public void TurnOffDeleteMode()
    {
        // Unless we are already in delete mode, we can skip.
        if (!m_deleteMode) return;

        if (m_triggeredDelete)
            m_triggeredDelete = false;
        else
            buildBehavior.instance.DeleteMode(false);
    }

    public virtual void SetOrphan(bool orphan)
    {
        isOrphan = orphan;

        Color newColor = Color.white;
        if (isOrphan)
            newColor = Color.gray;

        m_icon.color = newColor;
    }

    /// <summary>
    /// The conflict colour outranks the orphan colour. Clearing a conflict brings back gray if the
    /// block is still an orphan.
    /// </summary>
    public virtual void SetConflicted(bool conflicted)
    {
        isConflicted = conflicted;

        Color newColor = Color.white;
        if (isConflicted)
            newColor = Color.red;
        else
            if (isOrphan)
            newColor = Color.gray;

        m_icon.color = newColor;
    }

    /// <summary>
    /// Gets the grid coordinate when on the grid board.
    /// </summary>
    /// <returns></returns>
    public int GridIndex()
    {
        RectTransform t = GetComponent<RectTransform>();
        if (t != null)
            return t.GetSiblingIndex();
        return -1;
    }

    #endregion



    /// <summary>
    /// NodeType, IndexNext, NodeX and NodeY must be present, or the casts throw. NodeElse may be
    /// missing.
    /// </summary>
    public virtual void JsonImport(JsonData aJsonData)
    {
        mNodeType = BehaviorNodeTypes.JsonStringToEnum((string)aJsonData[kBuildBehaviorNodeType]);
        mIndexNext = (int)aJsonData[kBuildBehaviorNodeIndexNext];
        
        gridX = (int)aJsonData[kNodeX];
        gridY = (int)aJsonData[kNodeY];

        // The indexer throws when NodeElse is missing, and the empty catch treats that as "no else
        // node". Any other failure inside is swallowed as well.
        try
        {
            // Parse Else Info
            var elseJsonData = aJsonData[kElseNode];

            // Create Else Node
            var nodeObject = BehaviorNodeBuilder.FactoryFromJson(elseJsonData);

            if (elseNode != null)
            {
                elseNode.SetLinkedNode(nodeObject.GetComponent<BehaviorNode>());
            }
            else
            {
                // The elseNode property is not set yet, so the built node is held. The elseNode
                // setter links it later.
                m_heldNode = nodeObject.GetComponent<BehaviorNode>();
                waitingForElse = true;
            }
        }
        catch { /* No Else Node */ }
    }

    public virtual JsonData JsonExport()
    {
        JsonData objData = new JsonData();
        JsonExportWork(objData);
        return objData;
    }

    public virtual void JsonExportWork(JsonData aJsonData)
    {
        aJsonData[kBuildBehaviorNodeType] = NodeTypeString();
        aJsonData[kBuildBehaviorNodeIndexNext] = mIndexNext;

        aJsonData[kNodeX] = gridX;
        aJsonData[kNodeY] = gridY;

        // A value of -1 in NodeNormalC or NodeElseC means no connection. Otherwise the value is
        // the grid index of the connected block.
        int normalIndex = -1;
        int elseIndex = -1;
        checkConection cc = GetComponent<checkConection>();
        if (cc.objectConnected != null)
            normalIndex = cc.objectConnected.GridIndex();
        if (cc.elseConnected != null)
            elseIndex = cc.elseConnected.GridIndex();
        aJsonData[kNormalConnect] = normalIndex;
        aJsonData[kElseConnect] = elseIndex;

        if (elseNode != null && elseNode.linkedNode != null)
        {
            // The linked else node is saved inside this node's JSON, so the branch is rebuilt
            // along with it.
            aJsonData[kElseNode] = elseNode.linkedNode.JsonExport();
        }
    }

    public virtual string JsonStringExport()
    {
        JsonData objData = JsonExport();
        string sData = JsonMapper.ToJson(objData);
        return sData;
    }

    #region Static Gameplay Util Methods

    /// <summary>
    /// A drag with no BehaviorNode is a data drop. In that case its m_Tag string is turned into a
    /// type.
    /// </summary>
    public static bool CanCombine(BehaviorNode existingNode, DragMe newNode)
    {
        BehaviorNodeTypes.BehaviorNodeType existing = existingNode.NodeType;
        BehaviorNodeTypes.BehaviorNodeType incoming;

        BehaviorNode node = newNode.GetComponent<BehaviorNode>();
        if (node)
        {
            incoming = node.NodeType;

            // Make sure these LED's can't be combined if they are of different type.
            if (existing == incoming && existing == BehaviorNodeTypes.BehaviorNodeType.ServoLED)
            {
                CreateLedServo a = existingNode.GetComponent<CreateLedServo>();
                CreateLedServo b = newNode.GetComponent<CreateLedServo>();

                // Two ServoLED nodes may be combined only if their light types differ. This case
                // returns before the general type rules are checked.
                return (a.lightType != b.lightType);
            }
        }
        else // For datadrop
        {
            incoming = BehaviorNodeTypes.StringToEnum(newNode.m_Tag);
        }

        return CanCombine(existing, incoming);
    }

    public static bool CanCombine(BehaviorNode existingNode, BehaviorNode newNode)
    {
        // An empty slot takes anything except a combo or a Meccabrain trigger.
        if (existingNode == null)
        {
            if (newNode != null)
            {
                if (newNode.NodeType == BehaviorNodeTypes.BehaviorNodeType.ComboNode ||
                    newNode.NodeType == BehaviorNodeTypes.BehaviorNodeType.MeccabrainTrigger)
                {
                    return false;
                }
            }

            return true;
        }

        BehaviorNodeTypes.BehaviorNodeType existing = existingNode.NodeType;
        BehaviorNodeTypes.BehaviorNodeType incoming = newNode.NodeType;

        // Make sure these LED's can't be combined if they are of different type.
        if (existing == incoming && existing == BehaviorNodeTypes.BehaviorNodeType.ServoLED)
        {
            CreateLedServo a = existingNode.GetComponent<CreateLedServo>();
            CreateLedServo b = newNode.GetComponent<CreateLedServo>();

            return (a.lightType != b.lightType);
        }

        return CanCombine(existing, incoming);
    }

    public static bool CanCombine(BehaviorNode existingNode, string tag)
    {
        if (existingNode == null)
        {
            if (BehaviorNodeTypes.StringToEnum(tag) == BehaviorNodeTypes.BehaviorNodeType.MeccabrainTrigger)
            {
                return false;
            }

            return true;
        }

        BehaviorNodeTypes.BehaviorNodeType existing = existingNode.NodeType;
        BehaviorNodeTypes.BehaviorNodeType incoming = BehaviorNodeTypes.StringToEnum(tag);

        return CanCombine(existing, incoming);
    }


    /// <summary>
    /// Determines if the two node types can be combined.
    /// </summary>
    /// <param name="type1"></param>
    /// <param name="type2"></param>
    /// <returns></returns>
    public static bool CanCombine(BehaviorNodeTypes.BehaviorNodeType type1, BehaviorNodeTypes.BehaviorNodeType type2)
    {
        bool canCombine = true;

        // Certain nodes cannot be combined.  Such as Combo nodes and any file sound or animation player nodes.
        bool combo = ((type1 == BehaviorNodeTypes.BehaviorNodeType.ComboNode) || (type2 == BehaviorNodeTypes.BehaviorNodeType.ComboNode));
        bool meccaBrain = ((type1 == BehaviorNodeTypes.BehaviorNodeType.MeccabrainTrigger) || (type2 == BehaviorNodeTypes.BehaviorNodeType.MeccabrainTrigger));
        bool unknown = ((type1 == BehaviorNodeTypes.BehaviorNodeType.Counter) || (type2 == BehaviorNodeTypes.BehaviorNodeType.Counter));
        bool file = ((type1 == BehaviorNodeTypes.BehaviorNodeType.BehaviorFile) || (type2 == BehaviorNodeTypes.BehaviorNodeType.BehaviorFile));
        bool none = ((type1 == BehaviorNodeTypes.BehaviorNodeType.Unknown) || (type2 == BehaviorNodeTypes.BehaviorNodeType.Unknown));

        if (combo || meccaBrain || unknown || file || none)
            canCombine = false;
        else // Write all the rules regarding which nodes can and cannot be combined?
        {
            // Check if both are a play node.
            bool anim = ((type1 == BehaviorNodeTypes.BehaviorNodeType.Anim) || (type2 == BehaviorNodeTypes.BehaviorNodeType.Anim));
            bool motor = ((type1 == BehaviorNodeTypes.BehaviorNodeType.OutputMotor) || (type2 == BehaviorNodeTypes.BehaviorNodeType.OutputMotor));
            bool outServo = ((type1 == BehaviorNodeTypes.BehaviorNodeType.OutputServo) || (type2 == BehaviorNodeTypes.BehaviorNodeType.OutputServo));
            bool servo = ((type1 == BehaviorNodeTypes.BehaviorNodeType.Servo) || (type2 == BehaviorNodeTypes.BehaviorNodeType.Servo));
            bool audio = ((type1 == BehaviorNodeTypes.BehaviorNodeType.FileAudio) || (type2 == BehaviorNodeTypes.BehaviorNodeType.FileAudio));
            bool led = ((type1 == BehaviorNodeTypes.BehaviorNodeType.ServoLED) || (type2 == BehaviorNodeTypes.BehaviorNodeType.ServoLED) || (type1 == BehaviorNodeTypes.BehaviorNodeType.EyeLight) || (type2 == BehaviorNodeTypes.BehaviorNodeType.EyeLight));
            bool voice = ((type1 == BehaviorNodeTypes.BehaviorNodeType.VoiceTrigger) || (type2 == BehaviorNodeTypes.BehaviorNodeType.VoiceTrigger));
            bool timer = ((type1 == BehaviorNodeTypes.BehaviorNodeType.Timer) || (type2 == BehaviorNodeTypes.BehaviorNodeType.Timer));
            bool time = ((type1 == BehaviorNodeTypes.BehaviorNodeType.TimeOfDay) || (type2 == BehaviorNodeTypes.BehaviorNodeType.TimeOfDay));

            // An animation cannot be combined with another animation, motors, servos, audio or lights.
            if (anim && (type1 == type2 || motor || outServo || audio || servo || led))
                canCombine = false;
            else if (voice && audio) // Cannot be dependant on voice trigger
                canCombine = false;
            else if (servo && outServo) // Cannot be a servo trigger and an output servo.
                canCombine = false;
            else if ((voice) && (type1 == type2)) // Cannot combine two voice triggers
                canCombine = false;
            else if (motor && (type1 == type2)) // Cannot combine two driving nodes
                canCombine = false;
            else if (time && (type1 == type2))
                canCombine = false;
        }

        return canCombine;
    }

    /// <summary>
    /// Tells if two nodes will play at the same time.
    /// </summary>
    /// <returns></returns>
    public static bool isPlay(BehaviorNodeTypes.BehaviorNodeType type1, BehaviorNodeTypes.BehaviorNodeType type2)
    {
        bool isPlay = false;

        bool motor = ((type1 == BehaviorNodeTypes.BehaviorNodeType.OutputMotor) || (type2 == BehaviorNodeTypes.BehaviorNodeType.OutputMotor));
        bool outServo = ((type1 == BehaviorNodeTypes.BehaviorNodeType.OutputServo) || (type2 == BehaviorNodeTypes.BehaviorNodeType.OutputServo));
        bool audio = ((type1 == BehaviorNodeTypes.BehaviorNodeType.FileAudio) || (type2 == BehaviorNodeTypes.BehaviorNodeType.FileAudio));
        bool led = ((type1 == BehaviorNodeTypes.BehaviorNodeType.ServoLED) || (type2 == BehaviorNodeTypes.BehaviorNodeType.ServoLED) || (type1 == BehaviorNodeTypes.BehaviorNodeType.EyeLight) || (type2 == BehaviorNodeTypes.BehaviorNodeType.EyeLight));

        if (motor && (led || outServo || audio))
            isPlay = true;
        else if (led && (audio || outServo))
            isPlay = true;
        else if (audio && (type1 == type2 || outServo))
            isPlay = true;
        else if (led && (type1 == type2))
            isPlay = true;
        else if (outServo && (type1 == type2))
            isPlay = true;

        return isPlay;
    }

    /// <summary>
    /// Gets if this node is one that should be labeled as an else node if it is combined.
    /// </summary>
    /// <param name="nodeObject"></param>
    /// <returns></returns>
    public static bool IsElseCapable(GameObject nodeObject)
    {
        bool isElse = false;
        if (nodeObject.GetComponent<TriggerVoice>() != null ||
            nodeObject.GetComponent<TriggerServo>() != null ||
            nodeObject.GetComponent<TriggerButton>() != null ||
            nodeObject.GetComponent<CreateTimerEditor>() != null ||
            nodeObject.GetComponent<CreateTimeOfDayEditor>() != null)
        {
            isElse = true;
        }

        return isElse;
    }

    public static bool IsElseCapable(BehaviorNodeTypes.BehaviorNodeType type)
    {
        bool isElse = false;
        if (type == BehaviorNodeTypes.BehaviorNodeType.VoiceTrigger ||
            type == BehaviorNodeTypes.BehaviorNodeType.Servo ||
            type == BehaviorNodeTypes.BehaviorNodeType.ButtonTrigger ||
            type == BehaviorNodeTypes.BehaviorNodeType.Timer ||
            type == BehaviorNodeTypes.BehaviorNodeType.TimeOfDay)
        {
            isElse = true;
        }

        return isElse;
    }

    public static bool IsElseCapable(string type)
    {
        bool isElse = false;
        if (type == "VoiceTrigger" ||
            type == "Servo" ||
            type == "ButtonTrigger" ||
            type == "Timer" ||
            type == "TimeOfDay")
        {
            isElse = true;
        }

        return isElse;
    }

    //Variable para comprobar si un Combo es valido respeto con el Servo al otro lado del Else
    public static bool IsComboElseValid(ComboNode cn, BehaviorNodeTypes.BehaviorNodeType eType)
    {
        bool isElse = true;
        if (cn != null && eType == BehaviorNodeTypes.BehaviorNodeType.Servo)
        {
            BehaviorNode nodeFirst = cn.firstNode;
            BehaviorNode nodeSecond = cn.secondNode;

            if (nodeFirst != null)
            {
                var type = nodeFirst.NodeType;
                if ((type == BehaviorNodeTypes.BehaviorNodeType.OutputServo) || (type == BehaviorNodeTypes.BehaviorNodeType.Anim))
                {
                    isElse = false;
                }
            }

            if (nodeSecond != null)
            {
                var type = nodeSecond.NodeType;
                if ((type == BehaviorNodeTypes.BehaviorNodeType.OutputServo) || (type == BehaviorNodeTypes.BehaviorNodeType.Anim))
                {
                    isElse = false;
                }
            }
        }

        return isElse;
    }

    #endregion
}
