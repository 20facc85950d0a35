using UnityEngine;
using UnityEngine.UI;
using LitJson;
using System.Collections;

/// <summary>
/// A file block used for animation, sound or behaviour. Clicking it, or dropping it, opens the
/// picker that matches its file type.
/// </summary>
public class BehaviorNodeAnim : BehaviorNode
{
    public enum LoadType
    {
        FILES_ANIMATION,
        FILES_AUDIO,
        FILES_BEHAVIORS
    }

    /// <summary>
    /// Denotes the default file type.
    /// </summary>
    private const fileObjectInformation.TypeOfFile kFileTypeDefault = 0;

    #region Build String Parsing Constants

    public const string kBuildBehaviorNodeAnimTitle = "FileTitle";
    public const string kBuildBehaviorNodeAnimFilePath = "FilePath";
    public const string kBuildBehaviorNodeAnimFileType = "FileType";
    #endregion

    Button button;
    private void OnClick()
    {
        if (buildBehavior.canCreateEditorPanel)
            StartCoroutine(Swap());
    }

    public LoadType load = LoadType.FILES_ANIMATION;



    #region Overrides

    /// <summary>
    /// The Button listener is added here, so each Awake adds exactly one click handler.
    /// </summary>
    protected override void InitializeNode()
    {
        base.InitializeNode();
        NodeType = BehaviorNodeTypes.BehaviorNodeType.Anim;

        button = GetComponent<Button>();
        button.onClick.AddListener(this.OnClick);
    }

    public override void TriggerDropStart()
    {
        StartCoroutine(Swap());
    }

    /// <summary>
    /// tempLockDown is set before the wait. If the panel does not open, it is cleared again. If the
    /// panel opens, it stays set and this block is stored as the one to swap.
    /// </summary>
    private IEnumerator Swap()
    {
        buildBehavior.tempLockDown = true;
        // The wait, plus the end of the frame, lets a drag that has just begun set
        // draggingSomething before it is checked.
        yield return new WaitForSeconds(0.1f);
        yield return new WaitForEndOfFrame();
        if (!buildBehavior.instance.draggingSomething && buildBehavior.canCreateEditorPanel)
        {
            buildBehavior.instance.Modified = true;
            fileObjectInformation fObject = GetComponent<fileObjectInformation>();
            switch (fObject.MyInfoFile.WhatTypeOfFileAreYou)
            {
                case fileObjectInformation.TypeOfFile.Anim:
                case fileObjectInformation.TypeOfFile.LIM:
                    PageManagerSingleton.Instance.OpenPage(PageManagerSingleton.PAGE.LOAD_ANIMS);
                    break;
                case fileObjectInformation.TypeOfFile.Audio:
                    PageManagerSingleton.Instance.OpenPage(PageManagerSingleton.PAGE.LOAD_SOUNDS);
                    break;
                case fileObjectInformation.TypeOfFile.Behavior:
                    PageManagerSingleton.Instance.OpenPage(PageManagerSingleton.PAGE.LOAD_BEHAVIOURS);
                    break;
            }
            FileManager.FileObjectToSwap = this.gameObject;
        }
        else
            buildBehavior.tempLockDown = false;
    }

    /// <summary>
    /// Creates the game object version of this node.
    /// </summary>
    /// <param name="aFileType">The type of file node to create.</param>
    /// <param name="aSelectAnimOnCreate"> Denotes if this node should open the animation panel on initially loading.</param>
    /// <returns>A GameObject of a BehaviorNodeAnim, with fileObjectInformation component included.</returns>
    public static GameObject Factory(fileObjectInformation.TypeOfFile aFileType = kFileTypeDefault, bool aSelectAnimOnCreate = true)
    {
        // Load the game object resource.
        GameObject animNodePrefab = Resources.Load("BB_Nodes/FileAnim", typeof(GameObject)) as GameObject;

        // Instantiate a copy.
        GameObject animNodeObject = GameObject.Instantiate(animNodePrefab);
        BehaviorNodeAnim animNodeScript = animNodeObject.GetComponent<BehaviorNodeAnim>();

        // Setup the file type, I don't know why this is done within the game object, but it is.
        fileObjectInformation fileObjectInfo = animNodeScript.GetComponent<fileObjectInformation>();
        fileObjectInfo.MyInfoFile.WhatTypeOfFileAreYou = aFileType;

        //---------------------------

        // Setup the file type, we need to call the icon change to make sure the right type is selected.)
        fileObjectInfo.IconChange();

        // Set the Animation node's type, since the class doesn't do this automatically.
        if (aFileType == fileObjectInformation.TypeOfFile.Audio)
            animNodeObject.GetComponent<BehaviorNode>().NodeType = BehaviorNodeTypes.BehaviorNodeType.FileAudio;

        return animNodeObject;
    }

    public static GameObject FactoryFromJson(JsonData aJsonData)
    {
        // The Anim file type here is only a default. JsonImport then overwrites NodeType and the
        // file type with the saved values.
        var gameObject = Factory(fileObjectInformation.TypeOfFile.Anim, false);
        gameObject.GetComponent<BehaviorNodeAnim>().JsonImport(aJsonData);
        return gameObject;
    }



    public override void JsonExportWork(JsonData aJsonData)
    {
        base.JsonExportWork(aJsonData);

        fileObjectInformation fObject = GetComponent<fileObjectInformation>();

        //  SAVE FILE DATA -
        aJsonData[kBuildBehaviorNodeAnimTitle] = fObject.MyInfoFile.title.text;
        aJsonData[kBuildBehaviorNodeAnimFilePath] = fObject.MyInfoFile.filePath;
        // The file type is saved as its int value, so reordering TypeOfFile would change what old
        // saves load as.
        aJsonData[kBuildBehaviorNodeAnimFileType] = (int)fObject.MyInfoFile.WhatTypeOfFileAreYou;
    }

    public override void JsonImport(JsonData aJsonData)
    {
        base.JsonImport(aJsonData);

        fileObjectInformation fObject = GetComponent<fileObjectInformation>();

        fObject.MyInfoFile.title.text = (string)aJsonData[kBuildBehaviorNodeAnimTitle];
        fObject.MyInfoFile.filePath = (string)aJsonData[kBuildBehaviorNodeAnimFilePath];
        fObject.MyInfoFile.WhatTypeOfFileAreYou = (fileObjectInformation.TypeOfFile)((int)aJsonData[kBuildBehaviorNodeAnimFileType]);
    }
    #endregion
}
