/*
 * Trigger step that reacts to four coloured buttons, each switched on by a flag. Each flag's
 * property shows or hides that button's object and turns an arrow on or off at a fixed connection
 * point of the checkConection component: blue 5, green 4, red 7, yellow 6. Clicking the node, or
 * TriggerDropStart, opens the Meccabrain editor pop-up bound to this node. JSON export stores the
 * flags and the grid index of whatever node each arrow links to, and import restores only the
 * flags.
 */
using UnityEngine;
using UnityEngine.UI;
using LitJson;

public class TriggerMeccaBrain : BehaviorNode, IMeccaBrain
{
    private Button btn_meccabrainEditor;
    public GameObject MeccaBrainEditor;

    /// <summary>
    /// Cached in InitializeNode; the button properties use it, so they must not be set before that
    /// runs.
    /// </summary>
    private checkConection m_cc;
    [SerializeField]
    private bool b;
    [SerializeField]
    private bool g;
    [SerializeField]
    private bool r;
    [SerializeField]
    private bool y;

    [SerializeField]
    private GameObject bButton;
    [SerializeField]
    private GameObject gButton;
    [SerializeField]
    private GameObject rButton;
    [SerializeField]
    private GameObject yButton;

    // json tags
	public const string kBuildBehaviorNodeButtonBlue = "ButtonBlue";
	public const string kBuildBehaviorNodeButtonGreen = "ButtonGreen";
	public const string kBuildBehaviorNodeButtonRed = "ButtonRed";
	public const string kBuildBehaviorNodeButtonYellow = "ButtonYellow";
    /// <summary>
    /// Keys for the grid index of the node linked from each button's arrow, written by
    /// JsonExportWork.
    /// </summary>
    public const string kBlueConnect = "BlueC";
    public const string kGreenConnect = "Greend";
    public const string kRedConnect = "Red";
    public const string kYellowConnect = "Yellow";

    public bool BlueBtn {
        get { return b; }
        set { 
            b = value;
            bButton.SetActive(value);
            m_cc.EnableArrow(5, value);
        }
    }
    public bool GreenBtn
    {
        get { return g; }
        set
        {
            g = value;
            gButton.SetActive(value);
            m_cc.EnableArrow(4, value);
        }
    }
    public bool RedBtn
    {
        get { return r; }
        set
        {
            r = value;
            rButton.SetActive(value);
            m_cc.EnableArrow(7, value);
        }
    }
    public bool YellowBtn
    {
        get { return y; }
        set
        {
            y = value;
            yButton.SetActive(value);
            m_cc.EnableArrow(6, value);
        }
    }

    protected override void InitializeNode()
    {
        base.InitializeNode();
        NodeType = BehaviorNodeTypes.BehaviorNodeType.MeccabrainTrigger;
        m_cc = this.GetComponent<checkConection>();

        MeccaBrainEditor = Resources.Load("BB_PopUps/MeccabrainEditor", typeof(GameObject)) as GameObject;
        btn_meccabrainEditor = this.GetComponent<Button>();
        btn_meccabrainEditor.onClick.AddListener(OnClick);
    }
    
    public override void TriggerDropStart() {
        CreatePanel();
    }

    private void OnClick()
    {
        // The click path opens a panel only when buildBehavior allows it; TriggerDropStart opens
        // one without this check.
        if (buildBehavior.canCreateEditorPanel) {
            CreatePanel();
        }
    }

    private void CreatePanel()
    {
        GameObject Inst = Instantiate(MeccaBrainEditor) as GameObject;
        // The editor is bound to this node and initialized before it is placed under the object
        // named Root and recorded as the active panel.
        MecaBrainSaveVariables Script = Inst.GetComponent<MecaBrainSaveVariables>();
        Script.meccabrainComponent = this;
        Script.InitMeccaBrainEditor();
        Inst.transform.SetParent(GameObject.Find("Root").transform, false);
        buildBehavior.activeEditorPanel = Inst;
    }

    
    public static GameObject Factory() {
        GameObject prefab = Resources.Load("BB_Nodes/TriggerMeccaBrain", typeof(GameObject)) as GameObject;
        GameObject node = Instantiate(prefab);
        return node;
    }

    public static GameObject FactoryFromJson(JsonData aJsonData) {
        GameObject prefab = Factory();
        TriggerMeccaBrain calc = prefab.GetComponent<TriggerMeccaBrain>();
        calc.JsonImport(aJsonData);
        return prefab;
    }

    public override void JsonExportWork(JsonData aJsonData) {
        base.JsonExportWork(aJsonData);
        aJsonData[kBuildBehaviorNodeButtonBlue] = b;
        aJsonData[kBuildBehaviorNodeButtonGreen] = g;
        aJsonData[kBuildBehaviorNodeButtonRed] = r;
        aJsonData[kBuildBehaviorNodeButtonYellow] = y;

        // -1 marks a button whose arrow has no connected node; otherwise the connected node's
        // GridIndex is stored, using the same point numbers as the properties (blue 5, green 4,
        // red 7, yellow 6).
        int blueIndex = -1, greenIndex = -1, redIndex = -1, yellowIndex = -1;
        checkConection ccRef = this.GetComponent<checkConection>();
        if (ccRef.conPoints[5].outArrow.connectedNode != null)
            blueIndex = ccRef.conPoints[5].outArrow.connectedNode.GridIndex();
        if (ccRef.conPoints[4].outArrow.connectedNode != null)
            greenIndex = ccRef.conPoints[4].outArrow.connectedNode.GridIndex();
        if (ccRef.conPoints[7].outArrow.connectedNode != null)
            redIndex = ccRef.conPoints[7].outArrow.connectedNode.GridIndex();
        if (ccRef.conPoints[6].outArrow.connectedNode != null)
            yellowIndex = ccRef.conPoints[6].outArrow.connectedNode.GridIndex();
     
        aJsonData[kBlueConnect] = blueIndex;
        aJsonData[kGreenConnect] = greenIndex;
        aJsonData[kRedConnect] = redIndex;
        aJsonData[kYellowConnect] = yellowIndex;

    }

    public override void JsonImport(JsonData aJsonData) {
        base.JsonImport(aJsonData);
        // Writes the fields directly instead of going through the properties, so the button
        // objects and arrows stay as they are, and the connection keys are not read here. Each key
        // must be present and hold a JSON boolean for the cast.
        b = (bool)aJsonData[kBuildBehaviorNodeButtonBlue];
        g = (bool)aJsonData[kBuildBehaviorNodeButtonGreen];
        r = (bool)aJsonData[kBuildBehaviorNodeButtonRed];
        y = (bool)aJsonData[kBuildBehaviorNodeButtonYellow];
    }
}
