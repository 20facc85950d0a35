/*
 * Coordinates a visual scripting editor in a Unity scene. It keeps the list of top-level widget
 * groups and sends a held mouse press either to a properties panel or to each group's
 * ManualUpdate. It also copies values between that panel's four label/input rows and the selected
 * widget. Saving joins each group's serialized text with '&' into a static buffer and hands it to
 * a file dialog through a write callback. Loading reads a file through a read callback, deletes
 * all current groups, then rebuilds each one from a prototype chosen by the first comma-separated
 * token. Other calls look up variables, launch start points by label or a given group, stop all
 * groups, and find attach points for dragged widgets.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections.Generic;
using System.IO;

using Belrevel.FileSystem;
using Belrevel.FileSystem.UI;


/// <summary>
/// Scene component that owns the editor state; widget prototypes and panel rows are wired in the
/// inspector, and the GameObject it sits on becomes the parent of each widget built through
/// CreateNewVSLObj.
/// </summary>
public class VSLManager : MonoBehaviour
{
    private bool savedLocalData = false;     // did we save any data to disk?
    [SerializeField] private ScriptControl controlScript;  // script control
    [SerializeField] private Text debugText;  // debugging text
    [SerializeField] private Camera mainCam;  // main camera, used to get conversion from world space to screen space
    /// <summary>
    /// Set by SelectObject and cleared by DeselectObject; PopulateEditFields and SaveEditFields
    /// both return early while it is null.
    /// </summary>
    [SerializeField] private VSLObject selectedObj;  // for the object properties panel, which object is currently selected
    [SerializeField] private GameObject UserPropertiesRoot;  // root for const property panel
    [SerializeField] private GameObject PropertiesCloseButton;  // clickable
    [SerializeField] private Text field1Label;  // label for line 1
    [SerializeField] private InputField field1Data;  // data field for line 1
    [SerializeField] private Text field2Label;  // label for line 2
    [SerializeField] private InputField field2Data;  // data field for line 2
    [SerializeField] private Text field3Label;  // label for line 3
    [SerializeField] private InputField field3Data;  // data field for line 3
    [SerializeField] private Text field4Label;  // label for line 4
    [SerializeField] private InputField field4Data;  // data field for line 4
    [SerializeField] private VSLObject startPrototype;  // prototype for enter point widget
    [SerializeField] private VSLObject waitPrototype;  // prototype for wait widget
    [SerializeField] private VSLObject actionPrototype;  // prototype for action widget
    [SerializeField] private VSLObject elsePrototype;  // prototype for else widget
    [SerializeField] private VSLObject ifElsePrototype;  // prototype for if else widget
    [SerializeField] private VSLObject loopPrototype;  // prototype for potential loop widget
    [SerializeField] private VSLObject debugPrototype;  // prototype for the debug widget
    [SerializeField] private VSLObject varPrototype;  // prototype for a var object
    /// <summary>
    /// Cleared by SelectObject and at the start of PopulateEditFields, and set only once a matching
    /// widget type has filled the rows; SaveEditFields returns early while it is false, so a
    /// selection matching none of the types is never written.
    /// </summary>
    private bool propertiesLoaded = false;  // did properties load or won't they load?
    [SerializeField] private FileSystemDialog fsDialog;  // our file system dialog, which is in charge of loading / saving / deleting, etc 
    /// <summary>
    /// Latch for the current press: once a widget or the panel takes it, the other groups and the
    /// close button are ignored until Update sees the button released; the panel hit test still
    /// runs first each frame.
    /// </summary>
    private bool objectClicked = false;  // was the mouse clicked on an object, perhaps ignore everything else, GROSS I know
    
    /// <summary>
    /// Top-level widgets, one per group; AddVSLGroup keeps their GameObjects unique, DoLoadData
    /// rebuilds the list from a file, and save, stop, launch and lookup walk it in index order.
    /// </summary>
    public List<VSLObject> LogicGroups = new List<VSLObject>();  // our list of start puck / vsl logic puck groups
    private static Dictionary<string, int> nt;

    /// <summary>
    /// Static, so shared by every VSLManager: SaveAllData fills it before the dialog opens and
    /// DoSaveData writes it once a file is chosen, while DoLoadData overwrites it with file text,
    /// so a load between those two steps changes what gets saved.
    /// </summary>
    private static string dataToSave = string.Empty;

    // Use this for initialization
    void Start()
    {
        // Starts with an empty log so AddDebugText's five-line window begins clean.
        ClearDebugText();
    }

    // Update is called once per frame
    void Update()
    {
        // Runs every frame before input handling so the main collider follows the current screen
        // shape, including after the device is rotated.
        adjustMainCollider();

        // GetMouseButton stays true on every frame the left button is held, not just the first, so
        // this block runs repeatedly during one press.
        if (Input.GetMouseButton(0))
        {
            // see if the user clicked on a control first!
            if (DetectPropertiesHit())
            {
                // Panel hits are tested before the latch check, so the panel keeps receiving a
                // held press even after a widget took it.
                objectClicked = true;
                return;
            }

            if (objectClicked)
            {
                // busy, wait
                return;
            }
 

            // A hit here also hides the panel inside DetectCloseProperties; returning keeps the
            // same press from reaching widgets under the button.
            if (DetectCloseProperties())
            {
                // don't bother
                return;
            }

            if (LogicGroups != null)
            {
                // run manual update on everything
                for (int i = 0; i < LogicGroups.Count; i++)
                {
                    // Groups are polled in list order and the first one to report a hit ends the
                    // frame, so where groups overlap the one earlier in LogicGroups wins.
                    if (LogicGroups[i].ManualUpdate())
                    {
                        // something was clicked, so we are busy
                        objectClicked = true;
                        return;
                    }
                }
            }

 
        }
        else
        {
            // Releasing the button clears the latch so the next press is routed from scratch.
            objectClicked = false;
        }
    }

    /// <summary>
    /// Lets widgets ask whether the current press is already claimed, read from the latch that
    /// Update maintains.
    /// </summary>
    public bool CheckForClickedObj()
    {
        return objectClicked;
    }

    /// <summary>
    /// Resizes this GameObject's BoxCollider so its height follows the screen's aspect while its
    /// width stays as configured; depth is forced to 0.1.
    /// </summary>
    public void adjustMainCollider()
    {
        // here's some work I wished I didn't have to do, but it was the only way it seemed to fix the issue
        // the camera tends to get too smallish when landscape on iphone landscape, need this to be constant
        if (gameObject == null) return;
        if (gameObject.GetComponent<Collider>() == null) return;

        Camera cam = getCamera();
        if (cam == null) { return; }

        float height = cam.pixelWidth;
        float width = cam.pixelHeight;
        // After this step height holds the smaller pixel dimension and width the larger one, in
        // either orientation; equal sides give a ratio of 1.
        if (height > width)
        {
            height = cam.pixelHeight;
            width = cam.pixelWidth;
        }

        // For a 1920x1080 screen ratio is 1080 / 1920 = 0.5625, so a collider 1000 wide gets
        // height 1000 / 0.5625 - 450, about 1327.8.
        float ratio = height / width;

        // Only y is recomputed from x, so the collider's configured width acts as the fixed
        // reference.
        BoxCollider box = GetComponent<BoxCollider>();
        float x = box.size.x;
        float y = box.size.x / ratio - 450f;

        box.size = new Vector3(x, y, 0.1f);
    }

    /// <summary>
    /// Returns true when the pointer ray hits the collider on the panel root itself;
    /// Collider.Raycast tests only that one collider, so other scene objects in front do not block
    /// the hit.
    /// </summary>
    public bool DetectPropertiesHit()
    {
        if (UserPropertiesRoot == null)
        {
            return false;
        }

        // ScreenPointToRay ignores z and starts the ray on the camera's near plane, so 0 is only a
        // placeholder depth.
        Vector3 touch = new Vector3(Input.mousePosition.x, Input.mousePosition.y, 0);
        Camera cam = getCamera();
        if (cam == null)
        {
            Debug.LogError("Camera not found!");
            return false;
        }

        Ray ray = cam.ScreenPointToRay(touch);
        RaycastHit hit = new RaycastHit();
        if (UserPropertiesRoot.gameObject.GetComponent<Collider>().Raycast(ray, out hit, Mathf.Infinity))
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// Lets a widget claim the current press from outside Update, with the same effect as a
    /// ManualUpdate hit.
    /// </summary>
    public void SetObjectClicked()
    {
        objectClicked = true;
    }

    public ScriptControl getControlScript()
    {
        return controlScript;
    }

    /// <summary>
    /// Prefers the inspector camera and falls back to Camera.main, which is null when no camera is
    /// tagged MainCamera, so callers check for null.
    /// </summary>
    public Camera getCamera()
    {
        if (mainCam != null)
        {
            return mainCam;
        }

        return Camera.main;
    }

    /// <summary>
    /// Appends a line, then trims the log to the five newest lines, each ending in a newline.
    /// Example: with five lines shown, adding one gives six lines plus the empty entry after the
    /// final newline, so the split has 7 entries, start is 1, and indices 1 to 5 are kept, dropping
    /// the oldest.
    /// </summary>
    public void AddDebugText(string debugAdd)
    {
        if (debugText == null)
        {
            return;
        }

        debugText.text += debugAdd + "\n";
        // The text always ends in a newline, so the split's last entry is empty and the loop stops
        // before it.
        string[] split = debugText.text.Split('\n');
        int start = split.Length - 6;
        if (start < 0) start = 0;
        string restoreString = string.Empty;
        for (int i = start; i < split.Length - 1; i++)
        {
            restoreString += split[i] + "\n";
        }
        debugText.text = restoreString;
    }

    public void ClearDebugText()
    {
        if (debugText == null)
        {
            return;
        }

        debugText.text = string.Empty;
    }

    /// <summary>
    /// Serializes every group into dataToSave and opens the dialog in save mode; nothing touches
    /// disk until the dialog calls DoSaveData with the chosen file.
    /// </summary>
    public void SaveAllData()
    {
        if (LogicGroups == null)
        {
            return;
        }

        dataToSave = string.Empty;
        // add data
        for (int i = 0; i < LogicGroups.Count; i++)
        {
            // Each group receives the text built so far and returns it with its own data added,
            // and '&' then closes that group; two groups give A&B& with a trailing separator that
            // DoLoadData skips as an empty entry.
            dataToSave = LogicGroups[i].GenerateSaveData(dataToSave);
            dataToSave += "&";
        }

        Debug.Log("*** GenerateSaveData: " + dataToSave);
        savedLocalData = true;

        fsDialog.gameObject.SetActive(true);
        // Any handler left by a dialog dismissed without writing is dropped before adding, so
        // each save writes once.
        fsDialog.OnFileOpenedWrite -= DoSaveData;
        fsDialog.OnFileOpenedWrite += DoSaveData;
        fsDialog.DialogAccessType = FileSystemDialog.AccessType.SAVE;
        fsDialog.PrePopulateDialog();
        
    }

    /// <summary>
    /// Writes the whole buffer at offset 0 and closes the file, then unhooks itself so a later
    /// dialog session does not write the buffer again.
    /// </summary>
    private void DoSaveData(IFile file)
    {
        
        file.Write(dataToSave, 0);
        file.Close();

        fsDialog.OnFileOpenedWrite -= DoSaveData;
    }



    /// <summary>
    /// Opens the dialog in open mode with DoLoadData as the read handler; the remove-then-add pair
    /// keeps a single subscription however often this is called.
    /// </summary>
    public void LoadAllData()
    {
        fsDialog.gameObject.SetActive(true);
        fsDialog.OnFileOpenedRead -= DoLoadData;
        fsDialog.OnFileOpenedRead += DoLoadData;
        fsDialog.DialogAccessType = FileSystemDialog.AccessType.OPEN;
        fsDialog.PrePopulateDialog();
        
    }

    /// <summary>
    /// Reads the whole file into dataToSave, replaces the current groups, and rebuilds groups from
    /// the text in file order.
    /// </summary>
    private void DoLoadData(IFile file)
    {
        // Read returns an object and the as cast yields null when it is not a string; that case is
        // caught by the null check below, after the file is closed.
        dataToSave = file.Read(0, file.Length) as string;
        file.Close();

        fsDialog.OnFileOpenedRead -= DoLoadData;

        // Start, wait and action prototypes must be set before anything is cleared, so a missing
        // one leaves the current groups untouched; the other prototypes are optional and their
        // entries are skipped.
        if (startPrototype == null)
        {
            return;
        }
        if (waitPrototype == null)
        {
            return;
        }
        if (actionPrototype == null)
        {
            return;
        }

        if (!savedLocalData)
        {
            savedLocalData = true;
        }

        if (dataToSave == null)
        {
            return;
        }

        VSLObject inObj = null;
        string[] objects = dataToSave.Split('&');

        // restore the data
        if (LogicGroups != null)
        {
            // This loop ends only if each DeleteAll call removes index 0 from LogicGroups, for
            // example through DeleteVSLGroupLink.
            while (LogicGroups.Count > 0)
            {
                LogicGroups[0].DeleteAll();
            }
        }

        LogicGroups.RemoveRange(0, LogicGroups.Count);

        for (int d = 0; d < objects.Length; d++)
        {
            if (string.IsNullOrEmpty(objects[d]))
            {
                // at the end of file
                continue;
            }

            // The first comma-separated token names the widget type, such as StartPoint or
            // WaitObj; the whole segment, type token included, is passed to RestoreSaveData.
            string[] breakStr = objects[d].Split(new char[] { ',' });
            inObj = CreateNewVSLObjFromString(breakStr[0]);
            // An unknown type token or a missing optional prototype yields null, and that segment
            // is dropped.
            if (inObj != null)
            {
                // The group joins LogicGroups before RestoreSaveData runs, so it is already listed
                // while its data is restored.
                LogicGroups.Add(inObj);
                inObj.RestoreSaveData(objects[d]);
            }
        }
    }

    /// <summary>
    /// Opens the dialog in rename mode; DoRenameFile does nothing with the file beyond unhooking
    /// itself.
    /// </summary>
    public void RenameFile()
    {
        fsDialog.gameObject.SetActive(true);
        fsDialog.OnFileOpenedRename += DoRenameFile;
        fsDialog.DialogAccessType = FileSystemDialog.AccessType.RENAME;
        fsDialog.PrePopulateDialog();
    }
    private void DoRenameFile(IFile file)
    {
        fsDialog.OnFileOpenedRename -= DoRenameFile;
    }
    /// <summary>
    /// Delete mode wires no callback here, so the manager is not notified when a file is removed.
    /// </summary>
    public void DeleteFile()
    {
        fsDialog.gameObject.SetActive(true);
        fsDialog.DialogAccessType = FileSystemDialog.AccessType.DELETE;
        fsDialog.PrePopulateDialog();
    }


    /// <summary>
    /// Returns the file's text with line breaks dropped, since lines are appended without
    /// separators; each line is also logged. A missing file gives an empty string.
    /// </summary>
    private string ReadFile(string file)
    {
        if (File.Exists(file))
        {
            StreamReader reader = File.OpenText(file);

            string line = string.Empty;
            string fullData = string.Empty;
            line = reader.ReadLine();
            while (line != null)
            {
                Debug.Log(line);
                fullData += line;
                line = reader.ReadLine();
            }

            return fullData;
        }

        Debug.Log("Could not Open the file: " + file + " for reading.");
        return string.Empty;
    }

    /// <summary>
    /// A StreamWriter opened on a path creates or overwrites the file, and the using block flushes
    /// and closes it even if Write throws.
    /// </summary>
    public void WriteFile(string dataIn, string fileName)
    {
        using (StreamWriter outfile = new StreamWriter(fileName))
        {
            outfile.Write(dataIn);
        }
    }

    /// <summary>
    /// Maps a saved type token to a fresh widget clone using a case-sensitive match. StartPoint,
    /// ActionObj and WaitObj use prototypes that DoLoadData has already checked, the rest are
    /// checked here, and any other token returns null.
    /// </summary>
    public VSLObject CreateNewVSLObjFromString(string typeString)
    {
        if (string.IsNullOrEmpty(typeString))
        {
            return null;
        }

        VSLObject vslObj = null;

        switch (typeString)
        {
            case "StartPoint":
                vslObj = CreateNewVSLObj(startPrototype);
                break;
            case "ActionObj":
                vslObj = CreateNewVSLObj(actionPrototype);
                break;
            case "ElseObj":
                if (elsePrototype != null)
                {
                    vslObj = CreateNewVSLObj(elsePrototype);
                }
                break;
            case "IfElseObj":
                if (ifElsePrototype != null)
                {
                    vslObj = CreateNewVSLObj(ifElsePrototype);
                }
                break;
            case "LoopObj":
                if (loopPrototype != null)
                {
                    vslObj = CreateNewVSLObj(loopPrototype);
                }
                break;
            case "WaitObj":
                vslObj = CreateNewVSLObj(waitPrototype);
                break;
            case "DebugObj":
                if (debugPrototype != null)
                {
                    vslObj = CreateNewVSLObj(debugPrototype);
                }
                break;
            case "VarObj":
                if (varPrototype != null)
                {
                    vslObj = CreateNewVSLObj(varPrototype);
                }
                break;
            default:
                break;
        }
        return vslObj;
    }

    /// <summary>
    /// Clones the prototype at x 0, y 0 with the prototype's z, clears isPrototype on the copy and
    /// parents it under this manager. SetParent keeps the world position by default. The clone is
    /// not added to LogicGroups; the caller does that, as DoLoadData does.
    /// </summary>
    private VSLObject CreateNewVSLObj(VSLObject sourceObj)
    {
        if (sourceObj == null)
        {
            return null;
        }

        GameObject newObj = Instantiate(sourceObj.gameObject, new Vector3(0, 0, sourceObj.transform.position.z), Quaternion.identity) as GameObject;
        VSLObject newLogicWidget = newObj.GetComponent<VSLObject>();
        newLogicWidget.isPrototype = false;
        newLogicWidget.transform.SetParent(gameObject.transform);
        return newLogicWidget;
    }

    /// <summary>
    /// Clears the selection highlight on every group, stores the new selection and hides the panel;
    /// only PopulateEditFields shows the panel again.
    /// </summary>
    public void SelectObject(VSLObject selectedIn)
    {
        propertiesLoaded = false;
        if (LogicGroups != null)
        {
            for (int i = 0; i < LogicGroups.Count; i++)
            {
                LogicGroups[i].DeselectAll();
            }
        }

        selectedObj = selectedIn;

        CloseProperties();
    }

    /// <summary>
    /// Hides the panel without clearing selectedObj or propertiesLoaded, so a later SaveEditFields
    /// still writes to the last populated widget.
    /// </summary>
    public void CloseProperties()
    {
        if (UserPropertiesRoot == null)
        {
            return;
        }

        UserPropertiesRoot.SetActive(false);
    }

    /// <summary>
    /// Shows the panel next to the selected widget and fills the four rows from the first matching
    /// component, checked in the order wait, debug, action, if-else, loop, start point, variable.
    /// Rows a type does not use are blanked and disabled. Nothing happens when nothing is selected
    /// or any row is unassigned.
    /// </summary>
    public void PopulateEditFields()
    {
        if (selectedObj == null)
        {
            return;
        }

        if (field1Label == null || field1Data == null || field2Label == null || field2Data == null || field3Label == null || 
            field3Data == null || field4Label == null || field4Data == null)
        {
            return;
        }

        if (UserPropertiesRoot != null && selectedObj != null)
        {
            UserPropertiesRoot.SetActive(true);
            // The panel is offset 20 units right and 20 down from the widget in world space, at
            // the widget's depth: a widget at (100, 50, 0) puts the panel at (120, 30, 0).
            UserPropertiesRoot.transform.position = new Vector3(selectedObj.transform.position.x + 20f, selectedObj.transform.position.y - 20f, selectedObj.transform.position.z);
        }

        // Reset here so a selection matching none of the types below leaves SaveEditFields
        // disabled.
        propertiesLoaded = false;

        // get type of selection
        WaitObj wait = selectedObj.GetComponent<WaitObj>();
        if (wait != null)
        {
            field1Label.text = "Wait Time";
            field1Data.text = Convert.ToString(wait.getWaitTime());

            field2Label.text = string.Empty;
            field2Data.text = string.Empty;

            field3Label.text = string.Empty;
            field3Data.text = string.Empty;

            field4Label.text = string.Empty;
            field4Data.text = string.Empty;

            // populate fields
            field1Data.interactable = true;  // for the time
            field2Data.interactable = false;
            field3Data.interactable = false;
            field4Data.interactable = false;
            propertiesLoaded = true;
            return;
        }

        DebugObj dobj = selectedObj.GetComponent<DebugObj>();
        if (dobj != null)
        {
            field1Label.text = "Debug Info";
            field1Data.text = dobj.getDebugString();

            field2Label.text = string.Empty;
            field2Data.text = string.Empty;

            field3Label.text = string.Empty;
            field3Data.text = string.Empty;

            field4Label.text = string.Empty;
            field4Data.text = string.Empty;

            // populate fields
            field1Data.interactable = true;
            field2Data.interactable = false;
            field3Data.interactable = false;
            field4Data.interactable = false;
            propertiesLoaded = true;
            return;
        }

        ActionObj act = selectedObj.GetComponent<ActionObj>();
        if (act != null)
        {
            field1Label.text = "Action Type";
            field1Data.text = act.getActionName();

            // we have three floating point params and one string
            // in a normal use case, we would use the widget directly, but it's handy to know what the parameters are
            field2Label.text = "Arg1";  // parameter one data
            // These placeholders stay visible, but disabled, for any slot that getParams does not
            // cover.
            field2Data.text = "123";

            field3Label.text = "Arg2";  // parameter two data
            field3Data.text = "123";
            field4Label.text = "Arg3";  // parameter three data
            field4Data.text = "123";

            // populate fields
            field1Data.interactable = true;  // for action type
            field2Data.interactable = false;  // for parameter one data
            field3Data.interactable = false;  // for parameter two data
            field4Data.interactable = false;  // for parameter three data

            // see what we have to even
            float[] paramsGot = act.getParams();
            // A non-null array enables one row per entry, up to three; entries past the third are
            // not shown. Two floats, for example, enable Arg1 and Arg2 and leave Arg3 disabled
            // with its placeholder.
            if (paramsGot != null)
            {
                if (paramsGot.Length >= 1)
                {
                    field2Data.interactable = true;  // for parameter one data
                    field2Data.text = Convert.ToString(paramsGot[0]);
                }
                if (paramsGot.Length >= 2)
                {
                    field3Data.interactable = true;  // for parameter two data
                    field3Data.text = Convert.ToString(paramsGot[1]);
                }
                if (paramsGot.Length >= 3)
                {
                    field4Data.interactable = true;  // for parameter three data
                    field4Data.text = Convert.ToString(paramsGot[2]);
                }
            }
            else
            {
                // ok, it's the string
                field2Data.text = act.getStringParam();
                // In this branch fields 3 and 4 stay disabled, which makes SaveEditFields send
                // field 2 as the single string argument.
                field2Data.interactable = true;  // for parameter one of type string, maybe
            }

            propertiesLoaded = true;
            return;
        }

        IfElseObj ifelse = selectedObj.GetComponent<IfElseObj>();
        if (ifelse != null)
        {
            field1Label.text = "Value1";
            field1Data.text = Convert.ToString(ifelse.GetValue1());

            field2Label.text = "Operator";
            field2Data.text = ifelse.GetCondition();

            field3Label.text = "Value2";
            field3Data.text = Convert.ToString(ifelse.GetValue2());

            field4Label.text = string.Empty;
            field4Data.text = string.Empty;

            // populate fields
            field1Data.interactable = true;  // for left collector, can either be a variable or number
            field2Data.interactable = true;  // for operator, can be =, <, >, >=, <=, or !=
            field3Data.interactable = true;  // for right collector, can either be a variable or number
            field4Data.interactable = false;  // do not support 4th collector (yet?)
            propertiesLoaded = true;
            return;
        }


        LoopObj loop = selectedObj.GetComponent<LoopObj>();
        if (loop != null)
        {
            field1Label.text = "Iterations";
            field1Data.text = Convert.ToString(loop.getIterations());

            field2Label.text = string.Empty;
            field2Data.text = string.Empty;

            field3Label.text = string.Empty;
            field3Data.text = string.Empty;

            field4Label.text = string.Empty;
            field4Data.text = string.Empty;

            // populate fields
            field1Data.interactable = true;
            field2Data.interactable = false;
            field3Data.interactable = false;
            field4Data.interactable = false;
            propertiesLoaded = true;
            return;
        }

        StartPoint sp = selectedObj.GetComponent<StartPoint>();
        if (sp != null)
        {
            field1Label.text = "Label";
            field1Data.text = sp.getLabel();

            field2Label.text = string.Empty;
            field2Data.text = string.Empty;

            field3Label.text = string.Empty;
            field3Data.text = string.Empty;

            field4Label.text = string.Empty;
            field4Data.text = string.Empty;

            // populate fields
            field1Data.interactable = true;
            field2Data.interactable = false;
            field3Data.interactable = false;
            field4Data.interactable = false;
            propertiesLoaded = true;
            return;
        }

        VariableObj varObj = selectedObj.GetComponent<VariableObj>();
        if (varObj != null)
        {
            field1Label.text = "Var Name";
            field1Data.text = varObj.getVarName();

            field2Label.text = "Value";
            field2Data.text = Convert.ToString(varObj.getVarVal());

            field3Label.text = string.Empty;
            field3Data.text = string.Empty;

            field4Label.text = string.Empty;
            field4Data.text = string.Empty;

            // populate fields
            field1Data.interactable = true;
            field2Data.interactable = true;
            field3Data.interactable = false;
            field4Data.interactable = false;
            propertiesLoaded = true;
            return;
        }
    }

    /// <summary>
    /// Writes the rows back into the selected widget using the same type checks as
    /// PopulateEditFields, and only after a successful populate. Empty numeric rows become 0
    /// instead of being rejected.
    /// </summary>
    public void SaveEditFields()
    {
        if (selectedObj == null)
        {
            return;
        }

        if (field1Data == null || field2Data == null || field3Data == null || field4Data == null)
        {
            return;
        }

        if (!propertiesLoaded)
        {
            return;
        }

        // get type of selection
        WaitObj wait = selectedObj.GetComponent<WaitObj>();
        if (wait != null)
        {
            if (field1Data.text == string.Empty)
            {
                wait.setWaitTime(0.0f);
            }
            else
            {
                // Parsed as decimal using the current culture, then narrowed to float; text that
                // is not a number makes Convert throw FormatException.
                wait.setWaitTime((float)Convert.ToDecimal(field1Data.text));
            }
            return;
        }

        ActionObj act = selectedObj.GetComponent<ActionObj>();
        if (act != null)
        {
            // The mode is inferred from the fields. If fields 3 and 4 are empty or disabled, field 2
            // is sent as a single string argument, even when it holds a number.
            if ((field3Data.text == string.Empty || !field3Data.interactable) && (field4Data.text == string.Empty || !field4Data.interactable))
            {
                // assume string parameter
                string[] fillArgs = new string[1];
                fillArgs[0] = field2Data.text;
                act.setActionData(field1Data.text, fillArgs);
            }
            else
            {
                // we have three float params to collect
                int howMany = 0;
                if (field2Data.text != string.Empty && field2Data.interactable)
                {
                    howMany++;
                }
                if (field3Data.text != string.Empty && field3Data.interactable)
                {
                    howMany++;
                }
                if (field4Data.text != string.Empty && field4Data.interactable)
                {
                    howMany++;
                }

                // Argument count is the number of non-empty, enabled fields, but values are taken in
                // field order. If field 2 is empty and fields 3 and 4 are filled, howMany is 2 and
                // the args become field 2 (empty) and field 3, so field 4 is lost.
                string[] fillArgs = new string[howMany];
                if (howMany > 0) fillArgs[0] = field2Data.text;
                if (howMany > 1) fillArgs[1] = field3Data.text;
                if (howMany > 2) fillArgs[2] = field4Data.text;
                act.setActionData(field1Data.text, fillArgs);
            }
            return;
        }

        IfElseObj ifelse = selectedObj.GetComponent<IfElseObj>();
        if (ifelse != null)
        {
            if (field1Data.text == string.Empty)
            {
                ifelse.SetValue1("0");
            }
            else
            {
                ifelse.SetValue1(field1Data.text);
            }

            if (field2Data.text == string.Empty)
            {
                // An empty operator defaults to equality, and empty values default to the string
                // 0.
                ifelse.SetCondition("=");

            }
            else
            {
                ifelse.SetCondition(field2Data.text);

            }

            if (field3Data.text == string.Empty)
            {
                ifelse.SetValue2("0");
            }
            else
            {
                ifelse.SetValue2(field3Data.text);
            }
            return;
        }

        LoopObj loop = selectedObj.GetComponent<LoopObj>();
        if (loop != null)
        {
            if (field1Data.text == string.Empty)
            {
                loop.setIterations(0);
            }
            else
            {
                // Convert.ToInt32 accepts only whole numbers, so text such as 2.5 throws
                // FormatException.
                loop.setIterations(Convert.ToInt32(field1Data.text));
            }
            return;
        }

        DebugObj dobj = selectedObj.GetComponent<DebugObj>();
        if (dobj != null)
        {
            dobj.setDebugString(field1Data.text);
            return;
        }

        StartPoint sp = selectedObj.GetComponent<StartPoint>();
        if (sp != null)
        {
            sp.setLabel(field1Data.text);
            return;
        }

        VariableObj varObj = selectedObj.GetComponent<VariableObj>();
        if (varObj != null)
        {
            // The name is stored even when empty; only the value gets a default of 0.
            varObj.setVarName(field1Data.text);
            if (field2Data.text == string.Empty)
            {
                varObj.setVarVal(0.0f);
            }
            else
            {
                varObj.setVarVal((float)Convert.ToDecimal(field2Data.text));
            }
            return;
        }
    }

    public void DeselectObject()
    {
        selectedObj = null;
    }


    /// <summary>
    /// Calls StopAll on each non-null group; GetComponent returns the first VSLObject on that
    /// group's GameObject.
    /// </summary>
    public void StopAllLogic()
    {
        if (LogicGroups == null)
        {
            return;
        }

        VSLObject startPoint = null;
        for (int i = 0; i < LogicGroups.Count; i++)
        {
            if (LogicGroups[i] == null)
            {
                continue;
            }

            startPoint = LogicGroups[i].GetComponent<VSLObject>();
            if (startPoint == null)
            {
                continue;
            }

            startPoint.StopAll();
        }
    }

    /// <summary>
    /// Returns the value from the first group, in list order, whose own GameObject has a
    /// VariableObj with exactly this name, compared case-sensitively. A missing name and a variable
    /// holding 0 both give 0.
    /// </summary>
    public float GetVariableValue(string varNameIn)
    {
        if (LogicGroups == null)
        {
            return 0.0f;
        }

        VariableObj variable = null;
        for (int i = 0; i < LogicGroups.Count; i++)
        {
            if (LogicGroups[i] == null)
            {
                continue;
            }

            variable = LogicGroups[i].GetComponent<VariableObj>();
            if (variable == null)
            {
                continue;
            }

            if (varNameIn != variable.getVarName())
            {
                continue;
            }

            return variable.getVarVal();
        }

        return 0.0f;
    }

    /// <summary>
    /// Hides the panel and clears every selection, then asks each StartPoint group in list order to
    /// start. The first whose startLabel returns true ends the search, so at most one start point
    /// launches per call.
    /// </summary>
    public void LaunchStartingPoint(string label)
    {
        if (LogicGroups == null)
        {
            return;
        }

        CloseProperties();
        for (int i = 0; i < LogicGroups.Count; i++)
        {
            LogicGroups[i].DeselectAll();
        }

        StartPoint startPoint = null;
        for (int i = 0; i < LogicGroups.Count; i++)
        {
            if (LogicGroups[i] == null)
            {
                continue;
            }

            startPoint = LogicGroups[i].GetComponent<StartPoint>();
            if (startPoint == null)
            {
                continue;
            }

            if (startPoint.startLabel(label))
            {
                break;
            }
        }
    }

    /// <summary>
    /// Hides the panel and clears selections, then runs AutoCall on the group whose GameObject is
    /// obj's GameObject. Matching is by GameObject identity, so obj need not be the group's root
    /// component; an obj outside LogicGroups launches nothing.
    /// </summary>
    public void LaunchCustomObject(VSLObject obj)
    {
        if (LogicGroups == null)
        {
            return;
        }

        if (obj.gameObject == null)
        {
            return;
        }

        CloseProperties();
        for (int i = 0; i < LogicGroups.Count; i++)
        {
            LogicGroups[i].DeselectAll();
        }

        for (int i = 0; i < LogicGroups.Count; i++)
        {
            if (LogicGroups[i] == null)
            {
                continue;
            }

            if (LogicGroups[i].gameObject == null)
            {
                continue;
            }

            if (LogicGroups[i].gameObject.GetInstanceID() == obj.gameObject.GetInstanceID())
            {
                // found our current object, launch it!
                LogicGroups[i].AutoCall();
            }
        }
    }

    /// <summary>
    /// Asks every other group for an attach point near queryPoint and returns the first one found,
    /// with resultObj set to the matching widget. The source group is skipped outright, and a hit
    /// on the source widget itself inside another group is ignored. With no match, resultObj is
    /// null and the result is (-1, -1).
    /// </summary>
    public Vector2 FindAttachPoint(Vector2 queryPoint, ref VSLObject resultObj, VSLObject sourceObj)
    {
        Vector2 xyResult = Vector2.zero;
        resultObj = null;

        for (int i = 0; i < LogicGroups.Count; i++)
        {
            if (LogicGroups[i].gameObject.GetInstanceID() == sourceObj.gameObject.GetInstanceID())
            {
                // don't try to query ourself
                continue;
            }

            // DetectAttachPoint writes resultObj through ref; a non-null value marks a hit, and
            // xyResult then holds its point.
            xyResult = LogicGroups[i].DetectAttachPoint(queryPoint, ref resultObj);

            if (resultObj != null)
            {
                // found our attach point!
                if (resultObj.GetInstanceID() == sourceObj.GetInstanceID())
                {
                    // it is ourself!!!!
                    continue;
                }

                return xyResult;
            }
        }
        resultObj = null;
        return new Vector2(-1.0f, -1.0f);
    }

    /// <summary>
    /// Adds a group once; identity is by GameObject instance ID, so two VSLObject components on one
    /// GameObject count as the same group.
    /// </summary>
    public void AddVSLGroup(VSLObject inObj)
    {
        if (inObj == null)
        {
            return;
        }

        for (int i = 0; i < LogicGroups.Count; i++)
        {
            if (LogicGroups[i].gameObject.GetInstanceID() == inObj.gameObject.GetInstanceID())
            {
                // we got ourselves this one already
                return;
            }
        }

        LogicGroups.Add(inObj);
    }

    /// <summary>
    /// Removes the list entry whose GameObject matches inObj's; the widget itself is not destroyed.
    /// </summary>
    public void DeleteVSLGroupLink(VSLObject inObj)
    {
        if (inObj == null)
        {
            return;
        }

        for (int i = 0; i < LogicGroups.Count; i++)
        {
            if (LogicGroups[i].gameObject.GetInstanceID() == inObj.gameObject.GetInstanceID())
            {
                LogicGroups.RemoveAt(i);
            }
        }
    }

    /// <summary>
    /// Uses the same GameObject-based identity as AddVSLGroup; true means inObj is already a
    /// top-level group.
    /// </summary>
    public bool checkForGroup(VSLObject objIn)
    {
        if (objIn == null)
        {
            return false;
        }

        if (LogicGroups == null)
        {
            return false;
        }

        for (int i = 0; i < LogicGroups.Count; i++)
        {
            if (objIn.gameObject.GetInstanceID() == LogicGroups[i].gameObject.GetInstanceID())
            {
                // we got this one already
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Asks each group, in list order, to recheck its loop attachments.
    /// </summary>
    public void checkAllLoops()
    {
        if (LogicGroups == null)
        {
            return;
        }

        for (int i = 0; i < LogicGroups.Count; i++)
        {
            LogicGroups[i].CheckAllForLoopAttachments();
        }
    }

    /// <summary>
    /// Works like DetectPropertiesHit but against the close button's collider. A hit hides the
    /// panel here, and the true result makes Update drop the press. Returns false when the panel,
    /// the button or its collider is missing.
    /// </summary>
    public bool DetectCloseProperties()
    {
        if (UserPropertiesRoot == null)
        {
            return false;
        }

        if (PropertiesCloseButton == null)
        {
            return false;
        }

        if (PropertiesCloseButton.GetComponent<Collider>() == null)
        {
            return false;
        }

        Vector3 touch = new Vector3(Input.mousePosition.x, Input.mousePosition.y, 0);
        Camera cam = getCamera();
        if (cam == null)
        {
            Debug.LogError("Camera not found!");
            return false;
        }

        Ray ray = cam.ScreenPointToRay(touch);
        RaycastHit hit = new RaycastHit();
        if (PropertiesCloseButton.GetComponent<Collider>().Raycast(ray, out hit, Mathf.Infinity))
        {
            UserPropertiesRoot.SetActive(false);
            return true;
        }

        return false;
    }
}
