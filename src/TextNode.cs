/*
 * Behavior node that holds a text string. Clicking it while buildBehavior.canCreateEditorPanel is
 * true, or dropping it, opens a TextDisplayEditor panel bound to it under the "Root" object. Its
 * text is saved to and read from JSON under kBBText. Factory instantiates the OutputText prefab,
 * and FactoryFromJson then imports the saved text into it.
 */
using UnityEngine;
using LitJson;
using UnityEngine.UI;

public class TextNode : BehaviorNode {

	public const string kBBText = "TextNodeText";

	private string m_text = "Input Text Here";
	
	public GameObject TextDisplayEditor;

	Button btn_textEditor;

	override protected void InitializeNode()
	{
		base.InitializeNode();
		NodeType = BehaviorNodeTypes.BehaviorNodeType.OutputText;

		TextDisplayEditor = Resources.Load ("BB_PopUps/TextDisplayEditor", typeof(GameObject)) as GameObject;

		btn_textEditor = GetComponent<Button>();
		btn_textEditor.onClick.AddListener(OnClick);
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
		GameObject newTextEditor = Instantiate(TextDisplayEditor);
		TextDisplayEditor textEditorScript = newTextEditor.GetComponent<TextDisplayEditor>();
		textEditorScript.SetTrigger(this);
		// Passing false to SetParent keeps the panel's local layout relative to Root instead of
		// its world position.
		newTextEditor.transform.SetParent(GameObject.Find("Root").transform, false);

		buildBehavior.activeEditorPanel = newTextEditor;
	}

	public string text
	{
		set { m_text = value; }
		get { return m_text; }
	}

	public static GameObject Factory()
	{
		var prefab = Resources.Load("BB_Nodes/OutputText", typeof(GameObject)) as GameObject;
		var obj = GameObject.Instantiate(prefab);

		return obj;
	}

	public static GameObject FactoryFromJson(JsonData aJsonData)
	{
		var retval = Factory();
		// JsonImport runs on the fresh instance, so the saved text replaces the placeholder.
		retval.GetComponent<TextNode>().JsonImport( aJsonData );
		return retval;
	}

	public override void JsonExportWork(JsonData aJsonData)
	{
		base.JsonExportWork(aJsonData);
		aJsonData[ kBBText ] = m_text;
	}
	
	public override void JsonImport(JsonData aJsonData)
	{
		base.JsonImport(aJsonData);
		m_text = (string) aJsonData[ kBBText ];
	}

}
