/*
 * Turns an else block into the negation of the if block just before it. RefreshElseCondition
 * copies the previous block's two values and writes the opposite operator into this object's
 * IfElseObj, so the same IfElseObj evaluation serves the else case. With no previous block, or one
 * without IfElseObj, the condition becomes 0 = 0. Save writes only the type name, and Load reads
 * nothing.
 */
using UnityEngine;
using System.Runtime.Serialization.Formatters.Binary;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class ElseObj : MonoBehaviour
{

    private IfElseObj ifElseScript;
    private VSLObject mainScript;

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }

    public string Save()
    {
        string s = this.GetType().Name;
        return s;
    }

    public void Load(string dataIn)
    {

    }

    public void RefreshElseCondition()
    {
        // The sibling components are looked up on first use and cached.
        if (ifElseScript == null)
        {
            ifElseScript = this.GetComponent<IfElseObj>();
        }
        if (ifElseScript == null) return;

        if (mainScript == null)
        {
            mainScript = this.GetComponent<VSLObject>();
        }
        if (mainScript == null) return;

        VSLObject prevObj = mainScript.getPrevObj();

        if (prevObj == null)
        {
            setDefaultCondition();
            return;
        }

        IfElseObj prevScript = prevObj.GetComponent<IfElseObj>();

        if (prevScript == null)
        {
            setDefaultCondition();
            return;
        }

        ifElseScript.SetValue1(prevScript.GetValue1());
        ifElseScript.SetValue2(prevScript.GetValue2());

        string cond = prevScript.GetCondition();

        // A previous "x > 5" becomes "x <= 5" here. An operator not in this list is copied
        // unchanged.
        if (cond == "=" || cond == "==")
        {
            cond = "!=";
        }
        else if (cond == ">")
        {
            cond = "<=";
        }
        else if (cond == ">=")
        {
            cond = "<";
        }
        else if (cond == "<")
        {
            cond = ">=";
        }
        else if (cond == "<=")
        {
            cond = ">";
        }
        else if (cond == "!=")
        {
            cond = "=";
        }
        ifElseScript.SetCondition(cond);
    }

    private void setDefaultCondition()
    {
        if (ifElseScript == null)
        {
            ifElseScript = this.GetComponent<IfElseObj>();
        }
        if (ifElseScript == null) return;
        ifElseScript.SetValue1("0");
        ifElseScript.SetValue2("0");
        ifElseScript.SetCondition("=");
    }
}
