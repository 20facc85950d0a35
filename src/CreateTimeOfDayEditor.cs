/*
 * A behavior-builder node that stores a clock time in 12-hour form (hour, minutes and a PM flag)
 * plus a comparison mode, shows them on a child display, and tests a given time against them in
 * CheckPassState. InitializeNode builds the display before it sets the default values, because the
 * hour, minute and compare setters all redraw the display through SetTimeValues. Clicking the
 * node, when the builder allows it, or dropping it opens a TimeOfDayEditor popup that holds a
 * reference back to this node. Values round-trip through JSON under the kBB constants, and
 * FactoryFromJson instantiates the prefab and then imports into it.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using LitJson;

public class CreateTimeOfDayEditor : BehaviorNode
{
    public const string kBuildBehaviorNodeTimerName = "TimeOfDayName";
    public const string kBBTimeDayHour = "TimeOfDayHour";
    public const string kBBTimeDayMinute = "TimeOfDayMinute";
    public const string kBBTimeDayIsPM = "TimeOfDayPM";
    public const string kBBTimeDayCompare = "TimeOfDayCompare";

    public GameObject ShowTimer;
    public GameObject timerEditorOBJ;
    public GameObject newShowTimer;
    Button btn_createTimerEditor;

    [HideInInspector]
    public string TimerName;

    [HideInInspector]
    public string mm_01, mm_02, hh_01, hh_02, extra;

    public Text input01, input02, input03, input04, input05;
    /// <summary>
    /// The hour is kept in 12-hour form and m_isPM picks the half of the day; the defaults are 12
    /// and 0 minutes.
    /// </summary>
    int m_timerHour = 12, m_timerMinutes;
    bool m_isPM;

    /// <summary>
    /// These numeric values are what JsonExportWork writes, so reordering the members changes the
    /// meaning of saved data.
    /// </summary>
    public enum Compare
    {
        equal = 0,
        lessThan,
        greaterThan
    };

    Compare m_compareType;

    /************************************
        This are the setter values for the 
        different types of operations.
    ************************************/

    public int timerMinutes
    {
        set
        {
            m_timerMinutes = value;
            // Redraws the display, so initShowTimer must already have filled the input texts.
            SetTimeValues();
        }
        get
        {
            return m_timerMinutes;
        }
    }

    public int timerHour
    {
        set
        {
            m_timerHour = value;
            SetTimeValues();
        }
        get
        {
            return m_timerHour;
        }
    }

    /// <summary>
    /// Built from DateTime.Now on each read: today's date with the stored time converted to 24-hour
    /// form. For example, 12 AM gives 12 - 12 = 0, 12 PM gives 12, 3 PM gives 3 + 12 = 15, and 3 AM
    /// stays 3.
    /// </summary>
    public DateTime checkTime
    {
        get
        {
            var temp = System.DateTime.Now;

            // Only the whole seconds are removed, so the value falls on the stored minute; the
            // sub-second part of Now is kept.
            temp = temp.AddSeconds(-temp.Second);
            temp = temp.AddMinutes(-temp.Minute+m_timerMinutes);

            int alteredMeridianTime = 0;

            if (m_timerHour == 12)
            {
                alteredMeridianTime = m_isPM ? 0 : -12;
            }
            else
            {
                alteredMeridianTime = m_isPM ? 12 : 0;
            }

            // Subtracting the current hour before adding the target keeps the result on the same
            // calendar day.
            temp = temp.AddHours(-temp.Hour + m_timerHour + alteredMeridianTime);

            return temp;
        }
    }

    public bool isPM
    {
        get
        {
            return m_isPM;
        }
        set
        {
            // The display has no AM/PM text, so this setter does not redraw.
            m_isPM = value;
        }
    }

    public Compare compareType
    {
        get
        {
            return m_compareType;
        }
        set
        {
            m_compareType = value;
            SetTimeValues();
        }
    }

    protected override void InitializeNode()
    {
        base.InitializeNode();

        // This must run before the timerMinutes and timerHour assignments below, because their
        // setters write to the texts it creates.
        initShowTimer();

        this.NodeType = BehaviorNodeTypes.BehaviorNodeType.TimeOfDay;

        // The popup prefab is only loaded here; CreatePanel instantiates a copy each time it is
        // opened.
        timerEditorOBJ = Resources.Load("BB_PopUps/TimeOfDayEditor", typeof(GameObject)) as GameObject;
        
        btn_createTimerEditor = GetComponent<Button>();
        btn_createTimerEditor.onClick.AddListener(OnClick);

        TimerName = "Time of Day 01";
        // These go through the properties, so the display reads 12:00 right after initialization.
        timerMinutes = 0;
        timerHour = 12;
    }

    public override void TriggerDropStart()
    {
        CreatePanel();
    }

    private void initShowTimer()
    {
        ShowTimer = Resources.Load("BB_PopUps/ShowTimeOfDay", typeof(GameObject)) as GameObject;
        newShowTimer = Instantiate(ShowTimer);
        newShowTimer.transform.SetParent(transform, false);
        newShowTimer.transform.localPosition = new Vector3(0,-44,0);

        // The prefab's children map in reverse: child 3 is the hour tens digit, 2 the hour units,
        // 1 the minute tens, 0 the minute units, and 4 the comparison sign.
        input01 = newShowTimer.transform.GetChild(3).GetComponent<Text>();
        input02 = newShowTimer.transform.GetChild(2).GetComponent<Text>();
        input03 = newShowTimer.transform.GetChild(1).GetComponent<Text>();
        input04 = newShowTimer.transform.GetChild(0).GetComponent<Text>();
        input05 = newShowTimer.transform.GetChild(4).GetComponent<Text>();
    }

    void OnClick()
    {
        // Clicks open the editor only while the builder allows a panel; TriggerDropStart opens it
        // without this check.
        if (buildBehavior.canCreateEditorPanel)
        {
            CreatePanel();
        }
    }

    void CreatePanel()
    {
        GameObject x = (GameObject)Instantiate(timerEditorOBJ);
        // The popup is parented under the scene object named "Root", found by name.
        x.transform.SetParent(GameObject.Find("Root").transform, false);
        TimeOfDayEditor editor = x.GetComponent<TimeOfDayEditor>();
        // The editor gets this node as its FatherOBJ so it can read and write these values.
        editor.FatherOBJ = this;

        // The builder is told which panel is active.
        buildBehavior.activeEditorPanel = x;
    }

    private void SetTimeValues()
    {
        // Each value is split into a tens digit and a units digit. For example, 7 minutes gives
        // "0" and "7", and hour 12 gives "1" and "2".
        int m_value_01 = m_timerMinutes / 10;
        int m_value_02 = m_timerMinutes % 10;
        mm_01 = m_value_01.ToString();
        mm_02 = m_value_02.ToString();

        int h_value_01 = m_timerHour / 10;
        int h_value_02 = m_timerHour % 10;
        hh_01 = h_value_01.ToString();
        hh_02 = h_value_02.ToString();

        input01.text = hh_01;
        input02.text = hh_02;
        input03.text = ": " + mm_01;
        input04.text = mm_02;

        // A compare value outside the three cases leaves the sign text unchanged.
        switch (m_compareType)
        {
            case Compare.equal:
                input05.text = "=";
                break;

            case Compare.greaterThan:
                input05.text = ">";
                break;

            case Compare.lessThan:
                input05.text = "<";
                break;
        }
    }

    /// <summary>
    /// The seconds of curTime are removed so it lines up with checkTime's minute. With lessThan and
    /// a stored 3:00 PM, a curTime of 14:59:40 becomes 14:59:00, which is less than 15:00, so the
    /// result is true.
    /// </summary>
    public bool CheckPassState(DateTime curTime)
    {
        bool beenChecked = false;
        
        curTime = curTime.AddSeconds(-curTime.Second);

        switch (m_compareType)
        {
            case Compare.equal:
                // Equality looks only at the hour and the minute and ignores the date. greaterThan
                // and lessThan compare full DateTimes, and checkTime always carries today's date.
                beenChecked = curTime.Hour == checkTime.Hour && curTime.Minute == checkTime.Minute;
                break;

            case Compare.greaterThan:
                beenChecked = curTime > checkTime;
                break;

            case Compare.lessThan:
                beenChecked = curTime < checkTime;
                break;
        }

        return beenChecked;
    }

    /// <summary>
    /// This only instantiates the node prefab; its values stay at their defaults until JsonImport
    /// or the editor sets them.
    /// </summary>
    public static GameObject Factory()
    {
        GameObject prefab = Resources.Load("BB_Nodes/DecisionTimeOfDay", typeof(GameObject)) as GameObject;
        GameObject node = Instantiate(prefab);
        return node;
    }

    public static GameObject FactoryFromJson(JsonData aJsonData)
    {
        GameObject obj = CreateTimeOfDayEditor.Factory();
        CreateTimeOfDayEditor node = obj.GetComponent<CreateTimeOfDayEditor>();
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
        // The hour is saved in 12-hour form, next to a separate PM flag.
        aJsonData[kBBTimeDayHour] = m_timerHour;
        aJsonData[kBBTimeDayMinute] = m_timerMinutes;
        aJsonData[kBBTimeDayIsPM] = m_isPM;
        aJsonData[kBBTimeDayCompare] = (int)m_compareType;
    }

    /// <summary>
    /// Sets the values.
    /// </summary>
    /// <param name="aJsonData">A json data.</param>
    public override void JsonImport(JsonData aJsonData)
    {
        base.JsonImport(aJsonData);
        TimerName = (string)aJsonData[kBuildBehaviorNodeTimerName];
		// Hour and minutes are assigned through their properties, so the display is redrawn.
		// compareType is assigned last and redraws again. Its int is cast to the enum without a
		// range check.
		timerHour = (int)aJsonData[kBBTimeDayHour];
		timerMinutes = (int)aJsonData[kBBTimeDayMinute];
		isPM = (bool)aJsonData[kBBTimeDayIsPM];
		compareType = (Compare)((int)aJsonData[kBBTimeDayCompare]);
    }

}
