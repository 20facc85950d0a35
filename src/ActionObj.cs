/*
 * Holds one named action in a visual scripting chain, along with its numeric parameters or, for
 * setSound, a sound name. When its VSLObject is active and the control script reports it is
 * available, the action goes to ScriptControl and completion is reported through VSLObject.Done.
 * Start finds the VSLObject and, if no control script was assigned, takes one from that object's
 * manager. Save and Load turn the block into a comma separated line and back, and Load fills the
 * values through setActionData.
 */
using UnityEngine;
using System;
using System.Globalization;
using System.Runtime.Serialization.Formatters.Binary;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class ActionObj : MonoBehaviour
{
    [SerializeField]
    private string actionName = "action";

    [SerializeField]
    private float[] parameters;

    [SerializeField]
    private string stringParam = string.Empty;

    [SerializeField]
    private ScriptControl controlScript;

    [SerializeField]
    private Text actionText;

    private VSLObject baseObj;
    private float pollTime = 0.5f;
    private float waitTimer = 0;

    // Use this for initialization
    void Start()
    {
        if (actionText != null)
        {
            actionText.text = actionName;
        }
        GetMainScript();

        if (controlScript == null)
        {
            if (baseObj != null)
            {
                VSLManager mgr = baseObj.vslMng;
                if (mgr != null)
                {
                    controlScript = mgr.getControlScript();
                }
            }

        }

    }

    /// <summary>
    /// Format is type, name, then each parameter, e.g. "ActionObj,setMove,1,2,3"; a setSound block
    /// has its sound name in their place.
    /// </summary>
    public string Save()
    {
        string s = this.GetType().Name + "," + getActionName();
        // A null parameters array, which setActionData sets for setSound, makes the string
        // parameter the only value written after the name.
        if (parameters == null) return s + "," + stringParam;
        for (int i = 0; i < parameters.Length; i++)
        {
            s = s + "," + parameters[i];
        }
        return s;
    }

    /// <summary>
    /// Fields 2 up to the third from last become parameters, and the last two set x and y. For
    /// example, "ActionObj,setMove,1,2,3,4.5,6" gives setMove with 1, 2 and 3 at position (4.5, 6).
    /// param is sized to the whole split, so entries past the copied fields stay null.
    /// </summary>
    public void Load(string dataIn)
    {
        string[] split = dataIn.Split(',');
        if (this.GetType().Name == split[0])
        {
            string[] param = new string[split.Length];
            for (int i = 2; i < split.Length - 2; i++)
            {
                param[i - 2] = split[i];
            }
            setActionData(split[1], param);
            this.gameObject.transform.position = new Vector3((float)Convert.ToDecimal(split[split.Length - 2], CultureInfo.InvariantCulture), (float)Convert.ToDecimal(split[split.Length - 1], CultureInfo.InvariantCulture), this.gameObject.transform.position.z);
        }
    }

    // Update is called once per frame
    void Update()
    {
        waitTimer -= Time.deltaTime;

        // Adding pollTime instead of resetting carries the overshoot forward, so a timer at -0.1
        // becomes 0.4. Checks then run about twice a second instead of every frame.
        if (waitTimer <= 0)
        {
            waitTimer = waitTimer + pollTime;
        }
        else
        {
            return;
        }

        if (baseObj != null && controlScript != null && baseObj.GetActive() && controlScript.Available())
        {
            StartAction();
        }
    }


    public string getActionName()
    {
        return actionName;
    }

    public float[] getParams()
    {
        return parameters;
    }

    public string getStringParam()
    {
        return stringParam;
    }

    /// <summary>
    /// Null or empty input leaves the block unchanged, including its name. Empty strings become 0,
    /// and every other entry is parsed with the current culture.
    /// </summary>
    public void setActionData(string nameIn, string[] paramsIn)
    {
        if (paramsIn == null) return;
        if (paramsIn.Length == 0) return;
        actionName = nameIn;

        if (actionText != null)
        {
            actionText.text = actionName;
        }

        if (nameIn == "setSound")
        {
            stringParam = paramsIn[0];
            parameters = null;
        }
        else
        {
            parameters = new float[paramsIn.Length];
            for (int i = 0; i < paramsIn.Length; i++)
            {
                if (paramsIn[i] == string.Empty)
                {
                    parameters[i] = 0;
                }
                else
                {
                    parameters[i] = (float)Convert.ToDecimal(paramsIn[i]);
                }
            }
        }
    }

    public void StartAction()
    {
        // A setSound block holds a string in place of parameters.
        if ((parameters == null && actionName != "setSound") || controlScript == null)
        {
            EndAction();
            return;
        }
        // An empty parameter list ends the block at once.
        if (parameters != null && parameters.Length == 0)
        {
            EndAction();
            return;
        }
        // A busy control script returns without Done, so the block stays active and Update retries
        // on a later poll.
        if (!controlScript.Available()) return;

        int i = 0;
        if (actionName == "setPose")
        {
            Byte[] val = new Byte[parameters.Length];
            for (i = 0; i < parameters.Length; i++)
            {
                val[i] = System.Convert.ToByte(parameters[i]);
            }
            controlScript.setPose(val);
        }
        else if (actionName == "setPoseTime")
        {
            // The first value is the time and the rest are pose bytes, so [1.5, 10, 20] becomes
            // setPose({10, 20}, 1.5). Convert.ToByte rounds each value and throws outside 0 to
            // 255.
            Byte[] val = new Byte[parameters.Length - 1];
            for (i = 1; i < parameters.Length; i++)
            {
                val[i - 1] = System.Convert.ToByte(parameters[i]);
            }
            controlScript.setPose(val, parameters[0]);
        }
        else if (actionName == "setMove")
        {
            // Needs three values; a first value of exactly 1 means true.
            if (parameters.Length <= 2)
            {
                EndAction();
                return;
            }
            bool val = false;
            if (parameters[0] == 1)
            {
                val = true;
            }
            controlScript.setMove(val, parameters[1], parameters[2]);
        }
        else if (actionName == "setRotate")
        {
            if (parameters.Length <= 2)
            {
                EndAction();
                return;
            }
            bool val = false;
            if (parameters[0] == 1)
            {
                val = true;
            }
            controlScript.setRotate(val, parameters[1], parameters[2]);
        }
        else if (actionName == "setSound")
        {
            controlScript.setSound(stringParam);
        }
        else if (actionName == "setColor")
        {
            // The first value is a byte index and the next three are 0 to 255 channels. For
            // example, 255, 128, 0 gives r 1, g about 0.502 and b 0. Alpha keeps the default 0 of
            // new Color().
            if (parameters.Length <= 3)
            {
                EndAction();
                return;
            }
            Color col;
            col = new Color();
            col.r = parameters[1] / 255;
            col.g = parameters[2] / 255;
            col.b = parameters[3] / 255;
            controlScript.setColor( System.Convert.ToByte(parameters[0]), col );
        }
        else if (actionName == "setRagdoll")
        {
            bool val = false;
            if (parameters[0] == 1)
            {
                val = true;
            }

            controlScript.setRagdoll(val);
        }

        // Every name that reaches this point, including unrecognised ones, ends the block.
        if (actionName == "action")
        {
            EndAction();
        }
        else
        {
            EndAction();
        }


    }

    /// <summary>
    /// Looks up the VSLObject again in case StartAction runs before Start has cached it.
    /// </summary>
    private void EndAction()
    {
        GetMainScript();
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
}
