/*
 * Behavior-builder node that triggers on a servo's angle, holding one servo address and a list of
 * comparisons, each "higher" or "less" than an angle. On initialization it picks the first known
 * servo address, seeds one comparison (higher than 0) and opens an input dialog, which gets this
 * node as Manager and can hand results back through SetServoInfo. The address and comparisons
 * round-trip through JSON under the Address and Servos keys, each comparison stored as Angle and
 * Op.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using LitJson;
using UnityEngine;
using UnityEngine.UI;

public class TriggerServo : BehaviorNode {
    public const string kBuildBehaviorNodeServoAddress = "Address";
    public const string kBuildBehaviorNodeServoList = "Servos";
    public const string kBuildBehaviorNodeServoAngle = "Angle";
    public const string kBuildBehaviorNodeServoOp = "Op";

    [HideInInspector]
    public GameObject servoPrefab;
    private Button servoButton;

    public ComponentAddress servoAddress;

    public List<ServoComparison> inputs = new List<ServoComparison>();

    private static Dictionary<string, int> nk;

    protected override void InitializeNode()
    {
        base.InitializeNode();
        NodeType = BehaviorNodeTypes.BehaviorNodeType.Servo;

        // Only the first address the builder page yields is taken; if there is none, servoAddress
        // keeps its previous value.
        foreach (var item in BehaviorBuilderPage.Instance.ComponentAddresses(COMPONENT.SERVO))
        {
            servoAddress = item.Value;
            break;
        }

        InputAdd(LogicOp.higher, 0);
        servoPrefab = Resources.Load("BB_PopUps/ServoInputDialog", typeof(GameObject)) as GameObject;

        servoButton = this.GetComponent<Button>();
        servoButton.onClick.AddListener(OnClick);
        // A node not yet on the surface opens its dialog at once; placed nodes open it on click or
        // on TriggerDropStart.
        if (!gameObject.GetComponent<DragMe>().isOnSurface)
        {
            ShowInputDialog();
        }
    }

    public override void TriggerDropStart()
    {
        ShowInputDialog();
    }

    private void OnClick()
    {
        // Clicks open the editor only when buildBehavior allows a new editor panel.
        if (buildBehavior.canCreateEditorPanel)
        {
            ShowInputDialog();
        }
    }

    private void ShowInputDialog()
    {
        GameObject editor = Instantiate(servoPrefab);
        // Attached under the "Root" object without keeping world position, then recorded as the
        // active editor panel.
        editor.transform.SetParent(GameObject.Find("Root").transform, false);
        ServoInputDialog dialog = editor.GetComponent<ServoInputDialog>();
        dialog.Manager = this;
        buildBehavior.activeEditorPanel = editor;
    }

    public void SetServoInfo(ComponentAddress servoAddress, List<ServoComparison> info)
    {
        this.servoAddress = servoAddress;
        if (this.inputs.Count > 0)
        {
            this.inputs.Clear();
        }
        // ServoComparison is a struct, so each entry is copied by value and later edits to the
        // caller's list do not reach this node.
        for (var i = 0; i < info.Count; i++)
        {
            ServoComparison newInfo;
            newInfo.angle = info[i].angle;
            newInfo.operation = info[i].operation;
            this.inputs.Add(newInfo);
        }
    }

    public static GameObject Factory()
    {
        GameObject prefab = Resources.Load("BB_Nodes/TriggerServo", typeof(GameObject)) as GameObject;
        GameObject nNode = (GameObject) Instantiate(prefab);
        return nNode;
    }

    public static GameObject FactoryFromJson(JsonData aJsonData)
    {
        GameObject ret = TriggerServo.Factory();
        TriggerServo script = ret.GetComponent<TriggerServo>();
        script.JsonImport(aJsonData);
        return ret;
    }

    private static string ServoOperation(LogicOp op)
    {
        switch (op)
        {
            case LogicOp.higher:
                return "higher";
            case LogicOp.less:
                return "less";
            default:
                // Operations other than higher and less export as a null Op.
                return null;
        }
    }

    private static LogicOp ServoOperation(string op)
    {
        switch (op)
        {
            case "higher":
                return LogicOp.higher;
            case "less":
                return LogicOp.less;
            default:
                // Unknown Op strings import as higher.
                return LogicOp.higher;
        }
    }

    public override void JsonExportWork(JsonData aJsonData)
    {
        base.JsonExportWork(aJsonData);
        aJsonData[kBuildBehaviorNodeServoAddress] = JsonDataUtil.ComponentAddressToJson(servoAddress);

        JsonData jsonData = new JsonData();
        jsonData.SetJsonType(JsonType.Array);
        foreach (var compairson in this.inputs)
        {
            JsonData info = new JsonData();
            info[kBuildBehaviorNodeServoAngle] = compairson.angle;
            info[kBuildBehaviorNodeServoOp] = ServoOperation(compairson.operation);
            jsonData.Add(info);
        }
        aJsonData[kBuildBehaviorNodeServoList] = jsonData;
    }

    public override void JsonImport(JsonData aJsonData)
    {
        base.JsonImport(aJsonData);
        servoAddress = JsonDataUtil.ComponentAddressFromJson(aJsonData[kBuildBehaviorNodeServoAddress]);
        JsonData servoCompairisons = aJsonData[kBuildBehaviorNodeServoList];
        // Import starts from a new list, so any comparisons present beforehand are dropped.
        inputs = new List<global::ServoComparison>(servoCompairisons.Count);

        for (var i = 0; i < servoCompairisons.Count; i++)
        {
            JsonData combo = servoCompairisons[i];
            // Op is read as a string and Angle as an int, and comparisons are added in file order
            // through InputAdd.
            InputAdd(ServoOperation((string)combo[kBuildBehaviorNodeServoOp]), (int)combo[kBuildBehaviorNodeServoAngle]);
        }
    }

    public void InputAdd(LogicOp aLogicOp, int aAngle)
    {
        ServoComparison newInfo;
        newInfo.operation = aLogicOp;
        newInfo.angle = aAngle;
        inputs.Add(newInfo);
    }
}
