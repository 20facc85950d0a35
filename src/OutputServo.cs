/*
 * Represents a servo output step in the behavior builder: it holds a target servo address, an
 * angle and a speed, opens an OutputServoEditor pop-up to change them, and saves or restores them
 * as JSON. InitializeNode picks a default servo, hooks the node's own button to open the editor,
 * and resets angle and speed. The editor writes its values back through InfoSet, and the two
 * factories build a node from a resource prefab, with FactoryFromJson then filling it through
 * JsonImport.
 */
using UnityEngine;
using UnityEngine.UI;
using LitJson;

public class OutputServo : BehaviorNode
{
    private Button btn_Editor;
    /// <summary>
    /// Speed given to new nodes: it is the field initializer for speed and is applied again at the
    /// end of every InitializeNode.
    /// </summary>
    public const int kSpeedDefault = 50;

    [HideInInspector]
    public GameObject EditorPrefab;

    // json tags
    public const string kBuildBehaviorNodeServoAddress = "Address";
    public const string kBuildBehaviorNodeServoAngle = "Angle";
    public const string kBuildBehaviorNodeServoSpeed = "Speed";

    public ComponentAddress servoAddress;
    public int angle;
    public int speed = kSpeedDefault;

    protected override void InitializeNode()
    {
        base.InitializeNode();
        NodeType = BehaviorNodeTypes.BehaviorNodeType.OutputServo;

        // Takes only the first servo address the page reports; when there are no servos the loop
        // body never runs and servoAddress keeps whatever value it already had.
        foreach (ComponentAddress comp in BehaviorBuilderPage.Instance.ComponentAddresses (COMPONENT.SERVO).Values)
        {
            servoAddress = comp;
            break;
        }

		EditorPrefab = Resources.Load("BB_PopUps/OutputServoEditor", typeof(GameObject)) as GameObject;
		btn_Editor = GetComponent<Button>();
		btn_Editor.onClick.AddListener(OnClick);

        // if we are dragged, display
        if( !this.gameObject.GetComponent<DragMe>().isOnSurface )
            EditorShow();  

        angle = 0;
        speed = kSpeedDefault;
    }
    
    public override void TriggerDropStart() {
        EditorShow();
    }

    private void OnClick()
    {
        //Prevent another panel from appearing so that we don't have 20 panels lying around
        if (buildBehavior.canCreateEditorPanel) {
            EditorShow();
        }
    }

    
    private void EditorShow()
    {
        // Each call creates a new editor under the object named Root and records it as the active
        // panel; assigning Manager makes the editor load this node's current values straight away.
        GameObject Inst = Instantiate(EditorPrefab) as GameObject;
        Inst.transform.SetParent(GameObject.Find("Root").transform, false);    
        OutputServoEditor Script = Inst.GetComponent<OutputServoEditor>();
        Script.Manager = this;
        buildBehavior.activeEditorPanel = Inst;
    }

    public void InfoSet(ComponentAddress servoAddress, int angle, int speed) {
        this.servoAddress = servoAddress;
        this.angle = angle;
        this.speed = speed;
    }

    public static GameObject Factory() {
        GameObject prefab = Resources.Load("BB_Nodes/OutputServo", typeof(GameObject)) as GameObject;
        GameObject node = Instantiate(prefab);
        return node;
    }

    public static GameObject FactoryFromJson(JsonData aJsonData) {
        GameObject prefab = Factory();
        OutputServo outputServo = prefab.GetComponent<OutputServo>();
        // JsonImport runs on the fresh instance and reads the Address, Angle and Speed keys, so
        // all three must be present, and the (int) casts expect whole-number JSON values.
        outputServo.JsonImport(aJsonData);
        return prefab;
    }

    public override void JsonExportWork(JsonData aJsonData) {
        base.JsonExportWork(aJsonData);
        aJsonData[kBuildBehaviorNodeServoAddress] = JsonDataUtil.ComponentAddressToJson(servoAddress);
        aJsonData[kBuildBehaviorNodeServoAngle] = angle;
        aJsonData[kBuildBehaviorNodeServoSpeed] = speed;
    }

    public override void JsonImport(JsonData aJsonData) {
        base.JsonImport(aJsonData);
        servoAddress = JsonDataUtil.ComponentAddressFromJson(aJsonData[kBuildBehaviorNodeServoAddress]);
        angle = (int)aJsonData[kBuildBehaviorNodeServoAngle];
        speed = (int)aJsonData[kBuildBehaviorNodeServoSpeed];
    }
}
