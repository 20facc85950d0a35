/*
 * Labels a starting point, shows the label in a text element and triggers the sibling VSLObject's
 * AutoCall when a launch string matches it.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Globalization;

public class StartPoint : MonoBehaviour
{
    [SerializeField]
    private
    string label = string.Empty;

    [SerializeField]
    Text textGui;

    // Use this for initialization
    void Start()
    {
        setLabel(label);

    }

    public string Save()
    {
        string outString = GetType().Name + "," + label;
        return outString;
    }

    public void Load(string dataIn)
    {
        string[] preString;
        preString = dataIn.Split(',');
        // The first field is the type name, as Save writes it.
        if (GetType().Name == preString[0])
        {
            setLabel(preString[1]);
        }
        // Position fields are read only when more than three fields are present, parsed with the
        // invariant culture as x and y; Save writes just two fields.
        if (preString.Length > 3)
        {
            gameObject.transform.position = new Vector3((float)Convert.ToDecimal(preString[2], CultureInfo.InvariantCulture), (float)Convert.ToDecimal(preString[3], CultureInfo.InvariantCulture), gameObject.transform.position.z);
        }
    }


    // Update is called once per frame
    void Update()
    {

    }

    public bool startLabel(string startString)
    {
        // An empty label never matches, so it cannot be launched even by an empty string.
        if (label == string.Empty)
        {
            return false;
        }
        Debug.Log("attempting to start with the string " + startString);
        if (startString == label)
        {
            VSLObject VSLScript = GetComponent<VSLObject>();
            // Returns true only when the label matches and a VSLObject is present to be called.
            if (VSLScript != null)
            {
                VSLScript.AutoCall();
                return true;
            }
        }
        return false;
    }

    public string getLabel()
    {
        return label;
    }

    public void setLabel(string labelIn)
    {
        label = labelIn;
        if (textGui != null)
        {
            textGui.text = label;
        }
    }
}
