/*
 * Holds a comparison as two operand strings and an operator and shows it in a label. When started,
 * it either has the sibling LoopObj run its body once or marks the block done. Operands that parse
 * as invariant-culture numbers are used directly, and any other operand is looked up as a variable
 * through the VSLObject's manager. StartIfElse refreshes any sibling ElseObj before comparing.
 * Save and Load use the field order type, value1, condition, value2.
 */
using UnityEngine;
using System;
using System.Runtime.Serialization.Formatters.Binary;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class IfElseObj : MonoBehaviour
{

    [SerializeField]
    private string value1 = "0";

    [SerializeField]
    private string value2 = "0";

    [SerializeField]
    private string condition = string.Empty;

    [SerializeField]
    private Text textBox;

    private LoopObj loopScript;
    private VSLObject baseObj;

    // Use this for initialization
    void Start()
    {
        GetMainScript();
        UpdateText();
    }

    // Update is called once per frame
    void Update()
    {

    }

    public string Save()
    {
        string s = this.GetType().Name + "," + value1 + "," + condition + "," + value2;
        return s;
    }

    /// <summary>
    /// A line with fewer than four fields throws IndexOutOfRangeException. Each setter refreshes
    /// the label.
    /// </summary>
    public void Load(string dataIn)
    {
        string[] split = dataIn.Split(',');

        if (this.GetType().Name == split[0])
        {
            SetValue1(split[1]);
            SetCondition(split[2]);
            SetValue2(split[3]);
        }
    }

    public void SetValue1(string value)
    {
        value1 = value;
        UpdateText();
    }

    public string GetValue1()
    {
        return value1;
    }

    public void SetValue2(string value)
    {
        value2 = value;
        UpdateText();
    }

    public string GetValue2()
    {
        return value2;
    }

    public void SetCondition(string condIn)
    {
        condition = condIn;
        UpdateText();
    }

    public string GetCondition()
    {
        return condition;
    }

    private void UpdateText()
    {
        if (textBox == null) return;


        textBox.text = value1 + " " + condition + " " + value2;
    }

    public float GetValueFromString(string valueIn)
    {
        // Returns 0 before parsing when the VSLObject or its manager is missing, so "5" gives 0 if
        // Start has not run.
        if (baseObj == null) return 0;
        if (baseObj.vslMng == null) return 0;

        float result = 0;
        // AllowThousands makes "1,000.5" parse as 1000.5.
        if (float.TryParse(valueIn, System.Globalization.NumberStyles.Float | System.Globalization.NumberStyles.AllowThousands, System.Globalization.CultureInfo.InvariantCulture, out result))
        {
            return result;
        }
        else
        {
            return baseObj.vslMng.GetVariableValue(valueIn);
        }
    }

    public void StartIfElse()
    {
        if (loopScript == null)
        {
            loopScript = this.GetComponent<LoopObj>();
        }
        // Without a LoopObj nothing runs and Done is not called.
        if (loopScript == null) return;

        VSLObject vObj = this.GetComponent<VSLObject>();

        if (vObj == null) return;

        //refresh Else object condition
        ElseObj elseScript = this.GetComponent<ElseObj>();
        if (elseScript != null)
        {
            elseScript.RefreshElseCondition();
        }

        float v1 = GetValueFromString(value1);
        float v2 = GetValueFromString(value2);

        //This is an if statement, so set iteration to 1 so it doesn't loop
        loopScript.setIterDirect(1);

        // With no operator set, neither StartLoop nor Done is called.
        if (condition == string.Empty) return;

        if (condition == ">")
        {
            if (v1 > v2)
            {
                loopScript.StartLoop();
            }
            else
            {
                vObj.Done();
            }
        }
        else if (condition == ">=")
        {
            if (v1 >= v2)
            {
                loopScript.StartLoop();
            }
            else
            {
                vObj.Done();
            }
        }
        else if (condition == "<")
        {
            if (v1 < v2)
            {
                loopScript.StartLoop();
            }
            else
            {
                vObj.Done();
            }
        }
        else if (condition == "<=")
        {
            if (v1 <= v2)
            {
                loopScript.StartLoop();
            }
            else
            {
                vObj.Done();
            }
        }
        else if (condition == "=" || condition == "==")
        {
            // Compares exact float values, so 0.1 and 0.1000001 count as unequal.
            if (v1 == v2)
            {
                loopScript.StartLoop();
            }
            else
            {
                vObj.Done();
            }
        }
        else if (condition == "!=")
        {
            if (v1 != v2)
            {
                loopScript.StartLoop();
            }
            else
            {
                vObj.Done();
            }
        }
    }

    private void GetMainScript()
    {
        if (baseObj != null) return;

        baseObj = this.GetComponent<VSLObject>();
    }
}
