/*
 * Keeps a block's name and value in serialized fields and mirrors them into an optional label.
 * Each setter rewrites the label at once, and Start writes it once so that values set in the
 * inspector show from the first frame.
 */
using UnityEngine;
using System;
using UnityEngine.UI;

/// <summary>
/// Variable block: a named number that IfElseObj reads through VSLManager.GetVariableValue.
/// </summary>
public class VariableObj : MonoBehaviour
{
    [SerializeField]
    private string varName = "var";

    [SerializeField]
    private float varVal = 0.0f;

    [SerializeField]
    private Text textBox;

    void Start()
    {
        UpdateText();
    }

    public string getVarName()
    {
        return varName;
    }

    public void setVarName(string nameIn)
    {
        varName = nameIn;
        UpdateText();
    }

    public float getVarVal()
    {
        return varVal;
    }

    public void setVarVal(float valIn)
    {
        varVal = valIn;
        UpdateText();
    }

    private void UpdateText()
    {
        if (textBox != null)
        {
            // Convert.ToString uses the current culture, so under some cultures 1.5 shows as
            // "1,5".
            textBox.text = varName + " = " + Convert.ToString(varVal);
        }
    }
}
