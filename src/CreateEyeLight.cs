/*
 * Eye-light output node that stores a color and a fade value. Clicking the node opens an
 * EyeLightEditor panel under Root, seeded with both values, when the builder allows a new panel.
 * The two values are saved to JSON as a Fade number and a Color object built by JsonDataUtil, and
 * read back the same way.
 */
using UnityEngine;
using UnityEngine.UI;
using LitJson;
using User;

public class CreateEyeLight : BehaviorNode {

	public GameObject                   ColorPickerWheelOBJ;
	private Button                      btn_createCPW_OBJ;
	
	[HideInInspector] public float      fadeValue;
	[HideInInspector] public Color      WheelImageColor; // Assigned to the inner image of the Color Picker Wheel.

    public const string                 kBuildBehaviorNodeLEDFade = "Fade";
    public const string                 kBuildBehaviorNodeLEDColor = "Color";

    protected override void InitializeNode()
    {
        base.InitializeNode();
        NodeType = BehaviorNodeTypes.BehaviorNodeType.EyeLight;

		// A new node starts at black with zero fade.
		fadeValue                   = 0;
		WheelImageColor             = UnityEngine.Color.black;
		ColorPickerWheelOBJ         = Resources.Load("BB_PopUps/EyeLightEditor", typeof (GameObject)) as GameObject;
		btn_createCPW_OBJ           = GetComponent<Button>();
		btn_createCPW_OBJ.onClick.AddListener(OnClick);
    }

	void OnClick()
	{
		if(buildBehavior.canCreateEditorPanel)
		{	
			// The panel is built from the prefab loaded in InitializeNode, so InitializeNode must
			// have run first.
			GameObject back = Instantiate (ColorPickerWheelOBJ);		

			back.transform.SetParent(GameObject.Find("Root").transform, false);

			eyeLightEditor _eyeLightEditor = back.GetComponent<eyeLightEditor>();

			_eyeLightEditor.SetValues(WheelImageColor,fadeValue);
		
			// The builder records the panel as the active editor panel.
			buildBehavior.activeEditorPanel = back;
		}
	}

    public static GameObject Factory()
    {
        GameObject prefab = Resources.Load("BB_Nodes/OutputEyeLight", typeof(GameObject)) as GameObject;
        GameObject newNodeGO = Instantiate(prefab);
        return newNodeGO;
    }

    public static GameObject FactoryFromJson(JsonData aJsonData)
    {
        GameObject newNodeGO = Factory();
        CreateEyeLight md = newNodeGO.GetComponent<CreateEyeLight>();
        md.JsonImport(aJsonData);
        return newNodeGO;
    }

    public override void JsonExportWork(JsonData aJsonData)
    {
        base.JsonExportWork(aJsonData);

        // fadeValue is a float and is widened to double when stored in JsonData.
        aJsonData [kBuildBehaviorNodeLEDFade]           = fadeValue;
        aJsonData [kBuildBehaviorNodeLEDColor]          = JsonDataUtil.ColorRGBToJson(WheelImageColor);
    }

    public override void JsonImport(JsonData aJsonData)
    {
        // read super class properties
        base.JsonImport(aJsonData);
        
        // read sub class properties
        fadeValue                       = (float)(double)aJsonData[kBuildBehaviorNodeLEDFade];
        WheelImageColor                 = JsonDataUtil.ColorRGBFromJson(aJsonData[kBuildBehaviorNodeLEDColor]);
    }

}
