/*
 * Counter behavior node that keeps a current count and a maximum, each wrapped below 1000. It
 * shows them as three digit Text children of a ShowCounter prefab, which is instantiated under the
 * node. Both setters split their value into hundreds, tens and ones strings and refresh the same
 * display, so the display shows whichever was set last. Clicking the node, or dropping it, opens a
 * CounterEditor panel that writes CounterMax back. Name, maximum and target index are saved to and
 * loaded from JSON.
 */
using UnityEngine;
using UnityEngine.UI;
using User;
using LitJson;

public class CreateCounter : BehaviorNode {

    private const int kCounterMaxDefault = 1;

    public GameObject           ShowCounter;
    public GameObject           counterEditorOBJ;
    public GameObject           newShowCounter;
    private Button              btn_createCounterEditor;

    public string counterName;

    private string n_01;
    private string n_02;
    private string n_03;
    public Text input01, input02, input03;

    public int currentIndex;

    public bool isCounting;
    private int curCounter;
    private int counterMax;

    public const string kBuildBehaviorNodeCounterName = "CounterName";
    public const string kBuildBehaviorNodeCounterMax = "CounterMax";
    public const string kBuildBehaviorNodeTargetIndex = "TargetIndex";

    public bool IsCounting
    {
        get { return isCounting; }
        set { isCounting = value ; }
    }

    public int CurrentCounter
    {
        get { return curCounter; }
        set {
            // Wrapping keeps at most three digits. For example 1234 becomes 234.
            curCounter = value % 1000;

            setCounter(curCounter);
        }
    }

    public int CounterMax
    {
        get { return counterMax; }
        set {
            // This writes the same shared digit strings as CurrentCounter, so the display changes
            // to the maximum.
            counterMax = value % 1000;

            setCounter(counterMax);
        }
    }

    /// <summary>
    /// Splits a value into digit strings. Tracing 234: num1 = 2 leaves v = 34, num2 = 3 leaves v =
    /// 4, and num3 = 4.
    /// </summary>
    private void setCounter(int value)
    {
        int v = value;
        int num1, num2, num3;

        num1 = v/100;
        v %= 100;

        num2 = v/10;
        v %= 10;

        num3 = v;

        n_01 = num1.ToString();
        n_02 = num2.ToString();
        n_03 = num3.ToString();

        setValuesShowCounter();
    }

    protected override void InitializeNode()
    {
        base.InitializeNode();
        NodeType = BehaviorNodeTypes.BehaviorNodeType.Counter;

        // The display children must exist before CounterMax is set below, because its setter
        // writes into input01 through input03.
        initShowCounter();

        counterEditorOBJ    = Resources.Load("BB_PopUps/CounterEditor", typeof (GameObject)) as GameObject;
        btn_createCounterEditor  = GetComponent<Button>();
        btn_createCounterEditor.onClick.AddListener(OnClick);

        counterName         = "Counter 01";

        CounterMax = kCounterMaxDefault;
        setValuesShowCounter();

        currentIndex = 1;
    }

    public void setValuesShowCounter()
    {
        input01.text    = n_01;
        input02.text    = n_02;
        input03.text    = n_03;
    }

    public override void TriggerDropStart()
    {
        CreatePanel();
    }

    private void initShowCounter()
    {
        ShowCounter =  Resources.Load("BB_PopUps/ShowCounter", typeof (GameObject)) as GameObject;
        newShowCounter = Instantiate(ShowCounter);

        newShowCounter.transform.SetParent(transform, false);
        newShowCounter.transform.localPosition = new Vector3(0f, -24.0f, 0f);


        // Relies on the ShowCounter prefab's child order: the first child is hundreds, the second
        // tens and the third ones.
        input01     = newShowCounter.transform.GetChild(0).GetComponent<Text>();
        input02     = newShowCounter.transform.GetChild(1).GetComponent<Text>();
        input03     = newShowCounter.transform.GetChild(2).GetComponent<Text>();
    }

    // The Counter Should reset at the beginning of every behavior run. 
    public void CounterReset()
    {
        isCounting = false;
        CurrentCounter = CounterMax;
    }

    private void OnClick()
    {
        if(buildBehavior.canCreateEditorPanel)
        {
            CreatePanel();
        }
    }

    /// <summary>
    /// fatherOBJ is assigned before setValues, because CounterEditor.setValues ignores its input
    /// without an owner. The panel is parented under the scene object named Root and registered as
    /// the builder's active editor panel.
    /// </summary>
    private void CreatePanel()
    {
        GameObject back = Instantiate (counterEditorOBJ);
        back.transform.SetParent(GameObject.Find("Root").transform, false);
        CounterEditor _counterEditor = back.GetComponent<CounterEditor>();

        _counterEditor.fatherOBJ = this;
        _counterEditor.setValues(n_01,
                                 n_02,
                                 n_03,
                                 counterName,
                                 currentIndex);                                                     
        buildBehavior.activeEditorPanel = back;
    }

    public static GameObject Factory()
    {
        GameObject prefab = Resources.Load("BB_Nodes/DecisionCounter", typeof(GameObject)) as GameObject;
        GameObject newNodeGO = Instantiate(prefab);
        return newNodeGO;
    }

    /// <summary>
    /// The prefab is instantiated first and then filled from JSON through JsonImport.
    /// </summary>
    public static GameObject FactoryFromJson(JsonData aJsonData)
    {
        GameObject newNodeGO = Factory();
        CreateCounter bn = newNodeGO.GetComponent<CreateCounter>();
        bn.JsonImport(aJsonData);
        return newNodeGO;
    }

    public override void JsonExportWork(JsonData aJsonData)
    {
        base.JsonExportWork(aJsonData);

        aJsonData [kBuildBehaviorNodeCounterName] = counterName;
        aJsonData [kBuildBehaviorNodeCounterMax] = CounterMax;
        aJsonData [kBuildBehaviorNodeTargetIndex] = currentIndex;
    }

    public override void JsonImport(JsonData aJsonData)
    {
        // read super class properties
        base.JsonImport(aJsonData);
        
        // read sub class properties
        counterName = (string)aJsonData [kBuildBehaviorNodeCounterName];
        // The value goes through the CounterMax setter, so a loaded maximum is wrapped below 1000
        // and shown at once.
        CounterMax = (int)aJsonData [kBuildBehaviorNodeCounterMax];
        currentIndex = (int)aJsonData [kBuildBehaviorNodeTargetIndex];
    }

}
