using UnityEngine;
using System;
using System.Globalization;
using System.Collections;
using UnityEngine.UI;

/// <summary>
/// Wait block: holds the chain for waitTime seconds, then calls Done so the next block runs.
/// </summary>
public class WaitObj : MonoBehaviour
{
    [SerializeField]
    private float waitTime = 1.0f;

    [SerializeField]
    private Text textBox;

    private VSLObject baseObj;

    void Start()
    {
        GetMainScript();

        if (textBox != null)
        {
            textBox.text = Convert.ToString(waitTime);
        }
    }

    /// <summary>
    /// Written as "WaitObj,seconds"; Load reads the same two fields, then the optional x and y.
    /// </summary>
    public string Save()
    {
        string s = this.GetType().Name + "," + waitTime.ToString(CultureInfo.InvariantCulture);
        return s;
    }

    public void Load(string dataIn)
    {
        string[] split = dataIn.Split(',');

        if (this.GetType().Name == split[0])
        {
            setWaitTime((float)Convert.ToDecimal(split[1], CultureInfo.InvariantCulture));
        }

        if (split.Length > 3)
        {
            this.gameObject.transform.position = new Vector3((float)Convert.ToDecimal(split[2], CultureInfo.InvariantCulture), (float)Convert.ToDecimal(split[3], CultureInfo.InvariantCulture), this.gameObject.transform.position.z);
        }
    }

    public void StartWait()
    {
        GetMainScript();

        // A wait left over from an earlier run must not finish this one early.
        StopAllCoroutines();
        StartCoroutine(Wait());
    }

    private IEnumerator Wait()
    {
        yield return new WaitForSeconds(waitTime);

        if (baseObj != null)
        {
            baseObj.Done();
        }
    }

    private void GetMainScript()
    {
        if (baseObj != null) return;

        baseObj = this.GetComponent<VSLObject>();
    }

    public float getWaitTime()
    {
        return waitTime;
    }

    public void setWaitTime(float timeIn)
    {
        waitTime = timeIn;

        if (textBox != null)
        {
            textBox.text = Convert.ToString(waitTime);
        }
    }
}
