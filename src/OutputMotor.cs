/*
 * A behavior node that drives roller motors. InitializeNode creates one Motor for each roller
 * address reported by the builder page, and the OutputMotorEditor popup edits their directions,
 * speed and duration. Each Motor serializes only its address and direction. Speed and duration are
 * written once for the node, taken from the first motor, and copied into every motor on import.
 * Clicking the node, when the builder allows it, or dropping it opens the editor.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using LitJson;
using System;

public class OutputMotor : BehaviorNode
{
    public const string kBuildBehaviorNodeComponentList = "Motors";
    public const string kBuildBehaviorMotorSpeed = "MotorSpeed";
    public const string kBuildBehaviorMotorTime = "MotorTime";


    Button btn_Editor;
    public GameObject EditorPrefab;

    private ComponentMap addresses;

    /// <summary>
    /// The list stays empty when the page reports no roller addresses.
    /// </summary>
    public List<Motor> Motors = new List<Motor>();

    public class Motor
    {
        public const float kSpeedDefault = 0.10f;

        public const string kBuildBehaviorNodeComponentAddress = "Address";
		public const string kBuildBehaviorNodeMotorDirection = "Direction";
		public const string kBuildBehaviorNodeMotorSpeed = "Speed";

		public RollerComponent.DIRECTION Direction;
        public float Speed = kSpeedDefault;
        /// <summary>
        /// The duration is not written by Motor.JsonExport; the node stores it once for all motors.
        /// </summary>
        public int durationInSeconds;

        public ComponentAddress ComponentAddress;

        /// <summary>
        /// This resets only direction and speed; the address and duration are kept.
        /// </summary>
        public void Init()
        {
            Direction = RollerComponent.DIRECTION.STOP;
            Speed = kSpeedDefault;
        }

        // Return a new instance of the class.
        public static Motor FactoryFromJson(JsonData aJsonData)
        {
            Motor node = new Motor();
            node.JsonImport(aJsonData);
            return node;
        }

        /// <summary>
        /// Gets the values
        /// </summary>
        /// <returns>The data.</returns>
        /// <param name="aJsonData">A json data.</param>
        public JsonData JsonExport()
        {
            JsonData aJsonData = new JsonData();
            aJsonData[kBuildBehaviorNodeComponentAddress] = JsonDataUtil.ComponentAddressToJson(this.ComponentAddress);
			// The direction is stored as a lowercase string rather than the enum's integer.
			aJsonData[kBuildBehaviorNodeMotorDirection] = (JsonData)RollerComponentDirection(Direction);
            return aJsonData;
        }

        /// <summary>
        /// Sets the values.
        /// </summary>
        /// <param name="aJsonData">A json data.</param>
        public void JsonImport(JsonData aJsonData)
        {
			this.ComponentAddress = JsonDataUtil.ComponentAddressFromJson(aJsonData[kBuildBehaviorNodeComponentAddress]);
			// An unknown or missing direction string imports as STOP.
			this.Direction = RollerComponentDirection((string)aJsonData[kBuildBehaviorNodeMotorDirection]);
        }

		/// <summary>
		/// Two overloads convert in opposite directions: enum to string here, and string to enum
		/// below. Any enum value other than FORWARD or BACKWARD is written as "stop".
		/// </summary>
		private static string RollerComponentDirection(RollerComponent.DIRECTION op)
		{
			switch (op)
			{
			case RollerComponent.DIRECTION.FORWARD:
				return "forward";     
			case RollerComponent.DIRECTION.BACKWARD:
				return "backward";
			default:
				return "stop";
			}
		}

		private static RollerComponent.DIRECTION RollerComponentDirection(string op)
		{
			switch (op)
			{
			case "forward":
				return RollerComponent.DIRECTION.FORWARD;     
			case "backward":
				return RollerComponent.DIRECTION.BACKWARD;
			case "stop":
			default:
				return RollerComponent.DIRECTION.STOP;
			}
		}

    }

	protected override void InitializeNode()
	{
		base.InitializeNode();

		this.NodeType = BehaviorNodeTypes.BehaviorNodeType.OutputMotor;
		EditorPrefab = Resources.Load("BB_PopUps/OutputMotorEditor", typeof(GameObject)) as GameObject;
		btn_Editor = GetComponent<Button>();
		btn_Editor.onClick.AddListener(OnClick);
        addresses = BehaviorBuilderPage.Instance.ComponentAddresses(COMPONENT.ROLLER);

        if (addresses != null)
        {

            // The list is rebuilt to match the current addresses; when the map is null, the
            // initial empty list is kept.
            Motors = new List<Motor>(addresses.Count);

            foreach (KeyValuePair<string, ComponentAddress> pair in addresses)
            {
                Motor aMotor = new Motor();
                aMotor.ComponentAddress = pair.Value;
                Motors.Add(aMotor);
            }

        }


	}


	public override void TriggerDropStart()
	{
		EditorShow();
	}



	void OnClick()
	{
		if (buildBehavior.canCreateEditorPanel)
		{
			EditorShow();
		}
	}

	void OnEnable()
	{
	}

	void EditorShow()
	{
		GameObject x = (GameObject)Instantiate(EditorPrefab);
		x.transform.SetParent(GameObject.Find("Root").transform, false);
		OutputMotorEditor editor = x.GetComponent<OutputMotorEditor>();
		// Assigning Manager makes the editor load this node's current motor data.
		editor.Manager = this;

		buildBehavior.activeEditorPanel = x;
	}


    // Factory: Create a node at runtime
    public static GameObject Factory()
	{
        GameObject prefab = Resources.Load("BB_Nodes/OutputMotor", typeof(GameObject)) as GameObject;
        GameObject node = Instantiate(prefab);

        return node;
	}

    public static GameObject FactoryFromJson(JsonData aJsonData)
    {
        GameObject obj = Factory();
        OutputMotor node = obj.GetComponent<OutputMotor>();
		node.JsonImport(aJsonData );
		return obj;
    }


    /// <summary>
    /// Gets the values
    /// </summary>
    /// <param name="aJsonData">A json data.</param>
    public override void JsonExportWork(JsonData aJsonData)
    {
        base.JsonExportWork(aJsonData);


        //Add Values
        JsonData aDataComponentList = new JsonData();
        // Forcing the array type means an empty motor list is still written as a JSON array.
        aDataComponentList.SetJsonType(JsonType.Array);
        foreach (Motor node in this.Motors)
        {
            aDataComponentList.Add(node.JsonExport());
        }
        // The two entries after the list store speed and duration taken from Motors[0] only. With
        // no motors they fall back to kSpeedDefault and 0.
        aJsonData[kBuildBehaviorNodeComponentList] = aDataComponentList;

        //Speed
        aJsonData[kBuildBehaviorMotorSpeed] = Motors.Count > 0 ? Motors[0].Speed : Motor.kSpeedDefault;
        //Time
        aJsonData[kBuildBehaviorMotorTime] = Motors.Count > 0 ? Motors[0].durationInSeconds : 0;
    }

    /// <summary>
    /// Sets the values.
    /// </summary>
    /// <param name="aJsonData">A json data.</param>
    public override void JsonImport(JsonData aJsonData)
    {
        base.JsonImport(aJsonData);

        //Add Values
        JsonData aDataComponentList = aJsonData[kBuildBehaviorNodeComponentList];
        // The list is rebuilt from the JSON count, not from the page's current roller addresses.
        this.Motors = new List<Motor>(aDataComponentList.Count);
        for (int i = 0; i < aDataComponentList.Count; ++i)
        {
            JsonData aComponentAddress = aDataComponentList[i];
            // Each motor then receives the shared node-level speed and duration. The speed is read
            // as a double, which is how LitJson holds the number, and then narrowed to float.
            Motor aMotor = Motor.FactoryFromJson(aComponentAddress);

            //Speed
            aMotor.Speed = (float)(double)aJsonData[kBuildBehaviorMotorSpeed];
            //Time
            aMotor.durationInSeconds = (int)aJsonData[kBuildBehaviorMotorTime];

            Motors.Add(aMotor);
        }



    }



}
