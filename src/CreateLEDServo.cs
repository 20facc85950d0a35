/*
 * Servo LED output node. It stores a light type, a map of colors keyed by servo address label, a
 * fade value, a wheel color and four colored-button flags. On initialization it selects the first
 * servo address reported by the builder page. Clicking the node, or dropping it, opens an
 * OutputLightEditor whose BBNode points back to this node. Export writes the color map as an array
 * of address and color objects, and import rebuilds the map from that array.
 */
using UnityEngine;
using UnityEngine.UI;

using System.Collections.Generic;
using LitJson;
using User;

public class CreateLedServo : BehaviorNode
{
    public GameObject       ServorColorEditor;

    private Button          btn_createSCP_OBJ;

    public BBLightEditor.LightType         lightType = BBLightEditor.LightType.None;

    public Color                    servoLedColor;
    public ComponentAddress         servoAddress;

    public float                    fadeValue;

    /// <summary>
    /// Keys are address label strings. Each entry becomes one array element on export.
    /// </summary>
    public Dictionary<string, Color>   servoColors = new Dictionary<string, Color>();
    public Color                       wheelImageColor = Color.black;
    
    public const string     kBBLightType = "LightType";
    public const string     kBuildBehaviorNodeServoAddresses = "ServoAddresses";
    public const string     kBuildBehaviorNodeLEDColor = "Color";
    public const string     kBuildBehaviorNodeLEDFade = "Fade";
    public const string     kBuildBehaviorNodeButtonBlue = "ButtonBlue";
    public const string     kBuildBehaviorNodeButtonGreen = "ButtonGreen";
    public const string     kBuildBehaviorNodeButtonRed = "ButtonRed";
    public const string     kBuildBehaviorNodeButtonYellow = "ButtonYellow";

    public const string     kLightServoAddress = "LightServoAddress";
    public const string     kLightColor = "LightColor";



    /// <summary>
    /// Serialized private flags exposed through the four Btn properties and saved as the
    /// ButtonBlue, ButtonGreen, ButtonRed and ButtonYellow keys.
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
        NodeType = BehaviorNodeTypes.BehaviorNodeType.ServoLED;
        // Takes the first value in the dictionary's enumeration order, then stops. With no servo
        // addresses, servoAddress keeps its previous value.
        foreach (var item in BehaviorBuilderPage.Instance.ComponentAddresses(COMPONENT.SERVO).Values)
        {
            servoAddress = item;
            break;
        }

        servoLedColor               = Color.blue;
        ServorColorEditor           = Resources.Load("BB_PopUps/OutputLightEditor", typeof (GameObject)) as GameObject;
        btn_createSCP_OBJ           = GetComponent<Button>();
        btn_createSCP_OBJ.onClick.AddListener(OnClick);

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

    /// <summary>
    /// BBNode is set right after instantiation, before the panel is parented under Root and made
    /// the builder's active panel.
    /// </summary>
    private void CreatePanel()
    {
        GameObject back = Instantiate(ServorColorEditor);
        BBLightEditor _editor = back.GetComponent<BBLightEditor>();
        _editor.BBNode = this;
        back.transform.SetParent(GameObject.Find("Root").transform, false);

        buildBehavior.activeEditorPanel = back;
    }

    /// <summary>
    /// Reads the first and third characters as one-based digits and ignores the second. For example
    /// "2-3" gives ComponentAddress(1, 2). A label shorter than three characters makes Substring
    /// throw, and a non-digit makes int.Parse throw.
    /// </summary>
    public static ComponentAddress ComponentAddressFromString(string label)
    {
        int blueServoIndex = int.Parse(label.Substring(0, 1)) - 1;
        int jackIndex = int.Parse(label.Substring(2, 1)) - 1;

        return new ComponentAddress(blueServoIndex, jackIndex);
    }

    public static GameObject Factory()
    {
        GameObject prefab = Resources.Load("BB_Nodes/OutputLedServo", typeof(GameObject)) as GameObject;
        GameObject newNodeGO = Instantiate(prefab);
        return newNodeGO;
    }

    public static GameObject FactoryFromJson(JsonData aJsonData)
    {
        GameObject newNodeGO = Factory();
        CreateLedServo md = newNodeGO.GetComponent<CreateLedServo>();
        md.JsonImport(aJsonData);
        return newNodeGO;
    }

    public override void JsonExportWork(JsonData aJsonData)
    {
        base.JsonExportWork(aJsonData);

        // The light type is stored as its integer value, and import casts it back.
        aJsonData[kBBLightType] = (int) lightType;
        JsonData servoData = new JsonData();
        // The array type is set explicitly, so the key holds an array even when servoColors is
        // empty.
        servoData.SetJsonType(JsonType.Array);

        foreach (KeyValuePair<string, Color> kvp in servoColors)
        {
            JsonData pairSaveData = new JsonData();
            pairSaveData[kLightServoAddress] = kvp.Key;
            pairSaveData[kLightColor] = JsonDataUtil.ColorRGBToJson(kvp.Value);

            servoData.Add(pairSaveData);
        }

        aJsonData[kBuildBehaviorNodeServoAddresses] = servoData;

        aJsonData[kBuildBehaviorNodeLEDFade] = fadeValue;
        aJsonData[kBuildBehaviorNodeLEDColor] = JsonDataUtil.ColorRGBToJson(wheelImageColor);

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
        lightType = (BBLightEditor.LightType)((int)aJsonData[kBBLightType]);

        // The entries are appended to the existing servoColors. Dictionary.Add throws
        // ArgumentException if a label repeats or is already present.
        JsonData servoData = aJsonData[kBuildBehaviorNodeServoAddresses];
        for (int i = 0; i < servoData.Count; i++)
        {
            JsonData pairData = servoData[i];
            string jackStr = (string)pairData[kLightServoAddress];
            Color newColor = JsonDataUtil.ColorRGBFromJson(pairData[kLightColor]);

            servoColors.Add(jackStr, newColor);
        }

        // Fade is read as a double and then narrowed, which mirrors the float-to-double widening
        // on export.
        fadeValue = (float)(double)aJsonData[kBuildBehaviorNodeLEDFade];
        wheelImageColor = JsonDataUtil.ColorRGBFromJson(aJsonData[kBuildBehaviorNodeLEDColor]);

        // The flags are written straight to the backing fields, not through the properties.
        b = (bool)aJsonData[kBuildBehaviorNodeButtonBlue];
        g = (bool)aJsonData[kBuildBehaviorNodeButtonGreen];
        r = (bool)aJsonData[kBuildBehaviorNodeButtonRed];
        y = (bool)aJsonData[kBuildBehaviorNodeButtonYellow];
    }

}
