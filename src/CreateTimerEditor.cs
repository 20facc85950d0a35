/*
 * A timer node that stores a duration in seconds, clamped to 0–3599, and shows it as mm:ss digits
 * on a child display. While IsCounting is true, assignments to CurrentSeconds drive the display
 * instead. Turning counting off, or calling TimerReset, shows the configured duration again.
 * Clicking the node, when the builder allows it, or dropping it opens a TimerEditor popup linked
 * back to this node. The name and duration round-trip through JSON.
 */
using UnityEngine;
using UnityEngine.UI;
using LitJson;

public class CreateTimerEditor : BehaviorNode
{
    public const string kBuildBehaviorNodeTimerName = "TimerName";
    public const string kBuildBehaviorNodeTimerSeconds = "TimerSeconds";

    public GameObject ShowTimer;
    public GameObject timerEditorOBJ;
    public GameObject newShowTimer;
    Button btn_createTimerEditor;
    int timerSeconds;

    [HideInInspector]
    public string TimerName;

    [HideInInspector]
    public string mm_01, mm_02, ss_01, ss_02;

    public Text input01, input02, input03, input04;

    public int TimerSeconds
    {
        get
        {
            return timerSeconds;
        }
        set
        {
            // The clamp keeps the minutes to two digits: 3599 shows as 59:59, and negative input
            // becomes 0.
            timerSeconds = Mathf.Clamp(value, 0, 3599);
            setValusShowTimer(timerSeconds);
        }
    }

    /// <summary>
    /// Writing this public field directly skips the redraw that the IsCounting setter performs.
    /// </summary>
    public bool isCounting = false;


    public bool IsCounting
    {
        get
        {
            return isCounting;
        }
        set
        {
            isCounting = value;
            if (isCounting == false)
            {
                setValusShowTimer(timerSeconds);
            }
        }
    }

    int curSeconds = 1;

    public int CurrentSeconds
    {
        get
        {
            return curSeconds;
        }
        set
        {
            // The value is always clamped and stored, but it reaches the display only while
            // counting.
            curSeconds = Mathf.Clamp(value, 0, 3599);
 
            if (IsCounting == true)
            {
                setValusShowTimer(curSeconds);
            }
        }
    }

    protected override void InitializeNode()
    {
        base.InitializeNode();

        // This must run before TimerSeconds is assigned below, because that setter writes to the
        // texts it creates.
        initShowTimer();

        this.NodeType = BehaviorNodeTypes.BehaviorNodeType.Timer;

        timerEditorOBJ = Resources.Load("BB_PopUps/TimerEditor", typeof(GameObject)) as GameObject;
        
        btn_createTimerEditor = GetComponent<Button>();
        btn_createTimerEditor.onClick.AddListener(OnClick);

        TimerName = "Timer 01";
        TimerSeconds = 0;
    }

    public override void TriggerDropStart()
    {
        CreatePanel();
    }

    private void setValusShowTimer(int seconds)
    {
        // For example, 125 seconds gives mm = 2, so the minute texts are "0" and "2 :". The
        // remaining 5 seconds give "0" and "5", and the display reads 02 :05.
        int mm = seconds / 60;
        int mm_01 = mm / 10;
        int mm_02 = mm % 10;
        this.mm_01 = mm_01.ToString();
        this.mm_02 = mm_02.ToString();

        seconds = seconds % 60;
        int ss_01 = seconds / 10;
        int ss_02 = seconds % 10;
        this.ss_01 = ss_01.ToString();
        this.ss_02 = ss_02.ToString();

        input01.text = this.mm_01;
        input02.text = this.mm_02 + " :";
        input03.text = this.ss_01;
        input04.text = this.ss_02;
    }

    /// <summary>
    /// isCounting is cleared through the field, so the CurrentSeconds setter does not redraw; the
    /// explicit call below then shows the reset value.
    /// </summary>
    public void TimerReset()
    {
        isCounting = false;
        CurrentSeconds = TimerSeconds;
        setValusShowTimer(curSeconds);
    }


    private void initShowTimer()
    {
        ShowTimer = Resources.Load("BB_PopUps/ShowTimer", typeof(GameObject)) as GameObject;
        newShowTimer = Instantiate(ShowTimer);
        newShowTimer.transform.SetParent(transform, false);
        newShowTimer.transform.localPosition = new Vector3(0, -42, 0);

        // The children map in reverse: child 3 is the minute tens digit, 2 the minute units, 1 the
        // seconds tens, and 0 the seconds units.
        input01 = newShowTimer.transform.GetChild(3).GetComponent<Text>();
        input02 = newShowTimer.transform.GetChild(2).GetComponent<Text>();
        input03 = newShowTimer.transform.GetChild(1).GetComponent<Text>();
        input04 = newShowTimer.transform.GetChild(0).GetComponent<Text>();

    }

    void OnClick()
    {
        if (buildBehavior.canCreateEditorPanel)
        {
            CreatePanel();
        }

    }

    void CreatePanel()
    {
        GameObject x = (GameObject)Instantiate(timerEditorOBJ);
        x.transform.SetParent(GameObject.Find("Root").transform, false);
        // The editor gets this node as its FatherOBJ so it can read and write the timer.
        TimerEditor editor = x.GetComponent<TimerEditor>();
        editor.FatherOBJ = this;

        buildBehavior.activeEditorPanel = x;
    }

    public static GameObject Factory()
    {
        GameObject prefab = Resources.Load("BB_Nodes/DecisionTimer", typeof(GameObject)) as GameObject;
        GameObject node = Instantiate(prefab);
        return node;
    }

    public static GameObject FactoryFromJson(JsonData aJsonData)
    {
        GameObject obj = CreateTimerEditor.Factory();
        CreateTimerEditor node = obj.GetComponent<CreateTimerEditor>();
		node.JsonImport(aJsonData );
		return obj;
    }


    /// <summary>
    /// Gets the values
    /// </summary>
    /// <param name="aJsonData">A json data.</param>
    public override void JsonExportWork(JsonData aJsonData)
    {
        base.JsonExportWork(aJsonData);
        aJsonData[kBuildBehaviorNodeTimerName] = TimerName;
        aJsonData[kBuildBehaviorNodeTimerSeconds] = TimerSeconds;
    }

    /// <summary>
    /// Sets the values.
    /// </summary>
    /// <param name="aJsonData">A json data.</param>
    public override void JsonImport(JsonData aJsonData)
    {
        base.JsonImport(aJsonData);
        TimerName = (string)aJsonData[kBuildBehaviorNodeTimerName];
        // The value goes through the property, so an imported duration is clamped and displayed.
        TimerSeconds  = (int)aJsonData[kBuildBehaviorNodeTimerSeconds];

    }

}
