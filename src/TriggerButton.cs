/*
 * Behavior node for a button trigger that holds a name and a color, which the ButtonEditor panel
 * edits. Clicking it while buildBehavior.canCreateEditorPanel is true, or dropping it, opens that
 * panel under "Root" and records it as buildBehavior.activeEditorPanel. The name and color are
 * saved to and read from JSON, the color through JsonDataUtil's RGB helpers. FactoryFromJson
 * instantiates the TriggerButton prefab and imports both values.
 */
using UnityEngine;
using LitJson;
using UnityEngine.UI;

public class TriggerButton : BehaviorNode {

	public const string kBBButtonName = "ButtonName";
	public const string kBBButtonColor = "ButtonColor";

	Button btn_buttonEditor;
	public GameObject ButtonEditor;
	public Color buttonColor;
	public string buttonName;

	override protected void InitializeNode()
	{
		base.InitializeNode();
		NodeType = BehaviorNodeTypes.BehaviorNodeType.ButtonTrigger;

		ButtonEditor = Resources.Load ("BB_PopUps/ButtonEditor", typeof(GameObject)) as GameObject;

		btn_buttonEditor = GetComponent<Button>();
		btn_buttonEditor.onClick.AddListener(OnClick);

		// Defaults are black and an empty name until the editor or a JSON import sets them.
		buttonColor = Color.black;
		buttonName = string.Empty;
	}
	

	public override void TriggerDropStart()
	{
		CreatePanel();
	}

	void OnClick()
	{
		if (buildBehavior.canCreateEditorPanel)
		{
			CreatePanel();
		}
	}

	void CreatePanel()
	{
		GameObject newButtonEditor = Instantiate(ButtonEditor);
		ButtonEditor buttonEditorScript = newButtonEditor.GetComponent<ButtonEditor>();
		buttonEditorScript.SetTrigger(this);
		// Passing false keeps the panel's local layout under Root.
		newButtonEditor.transform.SetParent(GameObject.Find("Root").transform, false);

		buildBehavior.activeEditorPanel = newButtonEditor;

	}

	public static GameObject Factory()
	{
		var prefab = Resources.Load("BB_Nodes/TriggerButton", typeof(GameObject)) as GameObject;
		var obj = GameObject.Instantiate(prefab);

		return obj;
	}

	public static GameObject FactoryFromJson(JsonData aJsonData)
	{
		var retval = Factory();
		retval.GetComponent<TriggerButton>().JsonImport( aJsonData );
		return retval;
	}

	public override void JsonExportWork(JsonData aJsonData)
	{
		base.JsonExportWork(aJsonData);
		aJsonData[ kBBButtonName ] = buttonName;
		// Written with ColorRGBToJson; JsonImport reads it back with ColorRGBFromJson, so the two
		// helpers must stay paired.
		aJsonData[ kBBButtonColor ] = JsonDataUtil.ColorRGBToJson( buttonColor );
	}
	
	public override void JsonImport(JsonData aJsonData)
	{
		base.JsonImport(aJsonData);
		buttonName = (string) aJsonData[ kBBButtonName ];
		buttonColor = JsonDataUtil.ColorRGBFromJson( aJsonData[ kBBButtonColor ] );
	}

}
