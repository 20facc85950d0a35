/*
 * When started, logs its message to the Unity console, passes it to the manager's debug text and
 * reports completion through its VSLObject. Save writes the type and the message. Load reads the
 * message back, and x and y from fields 2 and 3 when at least four fields exist.
 */
using UnityEngine;
using System;
using System.Globalization;
using System.Runtime.Serialization.Formatters.Binary;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class DebugObj : MonoBehaviour
{
    [SerializeField]
    private string debugString = "debug msg";

    private VSLObject baseObj;

    [SerializeField]
    private Text debugText;

    // Use this for initialization
    void Start()
    {
        GetMainScript();
    }

    public string Save()
    {
        string s = this.GetType().Name + "," + debugString;
        return s;
    }

    public void Load(string dataIn)
    {
        string[] split = dataIn.Split(',');

        // The message is taken only when the type matches, but the position check below runs
        // either way.
        if (this.GetType().Name == split[0])
        {
            debugString = split[1];
        }

        if (split.Length > 3)
        {
            this.gameObject.transform.position = new Vector3((float)Convert.ToDecimal(split[2], CultureInfo.InvariantCulture), (float)Convert.ToDecimal(split[3], CultureInfo.InvariantCulture), this.gameObject.transform.position.z);
        }
    }

    // Update is called once per frame
    void Update()
    {

    }

    public void StartDebug()
    {
        Debug.Log(debugString);

        GetMainScript();

        if (baseObj != null)
        {
            if (baseObj.vslMng != null)
            {
                baseObj.vslMng.AddDebugText(debugString);
            }
            // Done is called even when the manager is missing, so the chain still moves on.
            baseObj.Done();
        }
    }

    private void GetMainScript()
    {
        if (baseObj != null) return;

        baseObj = this.GetComponent<VSLObject>();
    }

    public string getDebugString()
    {
        return debugString;
    }

    /// <summary>
    /// Load assigns the field directly, while this setter also refreshes the label.
    /// </summary>
    public void setDebugString(string stringIn)
    {
        debugString = stringIn;

        if (debugText != null)
        {
            debugText.text = debugString;
        }
    }
}
