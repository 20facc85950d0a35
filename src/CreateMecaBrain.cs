/*
 * Meccabrain output node that holds four colored-button flags and exposes them through the
 * IMeccaBrain properties. When the builder allows a new panel, a click opens a MeccabrainEditor
 * panel. Its MecaBrainSaveVariables component gets this node and is initialized before the panel
 * is parented under Root and made the active editor panel. The flags are saved to and loaded from
 * JSON as the ButtonBlue, ButtonGreen, ButtonRed and ButtonYellow booleans.
 */
using UnityEngine;
using UnityEngine.UI;
using LitJson;
using User;

public class CreateMecaBrain : BehaviorNode, IMeccaBrain {

    public const string kBuildBehaviorNodeButtonBlue = "ButtonBlue";
    public const string kBuildBehaviorNodeButtonGreen = "ButtonGreen";
    public const string kBuildBehaviorNodeButtonRed = "ButtonRed";
    public const string kBuildBehaviorNodeButtonYellow = "ButtonYellow";


	private Button          btn_meccabrainEditor;
	public GameObject       MeccaBrainEditor;

    /// <summary>
    /// These are serialized so Unity keeps them with the prefab or scene, and they are read and
    /// written through the Btn properties.
    /// </summary>
    [SerializeField]
    private bool b, g, r, y;
    public bool BlueBtn
    {
        get
        {
            return b;
        }

        set
        {
            b = value;
        }
    }
    public bool GreenBtn
    {
        get
        {
            return g;
        }

        set
        {
            g = value;
        }
    }
    public bool RedBtn
    {
        get
        {
            return r;
        }

        set
        {
            r = value;
        }
    }
    public bool YellowBtn
    {
        get
        {
            return y;
        }

        set
        {
            y = value;
        }
    }

    protected override void InitializeNode()
    {
        base.InitializeNode();
        NodeType = BehaviorNodeTypes.BehaviorNodeType.Meccabrain;

        // The editor prefab is loaded once here and reused for every click.
        MeccaBrainEditor        = Resources.Load("BB_PopUps/MeccabrainEditor", typeof (GameObject)) as GameObject;
		btn_meccabrainEditor    = GetComponent<Button>();
		btn_meccabrainEditor.onClick.AddListener(OnClick);

	}

	void OnClick()
	{
		if(buildBehavior.canCreateEditorPanel)
		{
			GameObject back = Instantiate (MeccaBrainEditor);
			MecaBrainSaveVariables mecca = back.GetComponent<MecaBrainSaveVariables>();

			// The node reference is assigned before InitMeccaBrainEditor runs, so the editor has
			// its node during initialization.
			mecca.meccabrainComponent = this;
            mecca.InitMeccaBrainEditor();
            back.transform.SetParent(GameObject.Find("Root").transform, false);
			buildBehavior.activeEditorPanel = back;
		}
    }

    public static GameObject Factory()
    {
        GameObject prefab = Resources.Load("BB_Nodes/OutputMeccaBrain", typeof(GameObject)) as GameObject;
        GameObject newNodeGO = Instantiate(prefab);
        return newNodeGO;

    }

    public static GameObject FactoryFromJson(JsonData aJsonData)
    {
        GameObject newNodeGO = Factory();
        CreateMecaBrain md = newNodeGO.GetComponent<CreateMecaBrain>();
        md.JsonImport(aJsonData);
        return newNodeGO;
    }

    /// <summary>
    /// The base class data is written first, and the four flags are then added under their own
    /// keys.
    /// </summary>
    public override void JsonExportWork(JsonData aJsonData)
    {
        base.JsonExportWork(aJsonData);

        aJsonData[kBuildBehaviorNodeButtonBlue] = b;
        aJsonData[kBuildBehaviorNodeButtonGreen] = g;
        aJsonData[kBuildBehaviorNodeButtonRed] = r;
        aJsonData[kBuildBehaviorNodeButtonYellow] = y;
    }

    public override void JsonImport(JsonData aJsonData)
    {
        // read super class properties
        base.JsonImport(aJsonData);

        // read sub class properties
        b = (bool)aJsonData[kBuildBehaviorNodeButtonBlue];
        g = (bool)aJsonData[kBuildBehaviorNodeButtonGreen];
        r = (bool)aJsonData[kBuildBehaviorNodeButtonRed];
        y = (bool)aJsonData[kBuildBehaviorNodeButtonYellow];

    }

}
