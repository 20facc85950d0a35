/*
 * Editor panel for a servo trigger condition: the user picks a servo, an angle on the arc slider,
 * and a greater-than or less-than operator. Assigning Manager loads the trigger's saved
 * comparisons into the display. CloseWindow writes one comparison back with the selected servo
 * address and clears the active editor panel.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class ServoInputDialog : NodeEditor
{

	public Button quitButton;
	private TriggerServo manager;
	private ServoComparison servoData;
	private GameObject servoDialog;
	[SerializeField] private ServoArcSlider arcSlider;
	private BBServoDisplay servoDisplay;
	[SerializeField] private Image operatorImage;
	[SerializeField] private Sprite greaterThanSprite, lessThanSprite;

	/// <summary>
	/// Guards InitRobotData so the display is set up once, whether Awake or a Manager assignment
	/// comes first.
	/// </summary>
	private bool initRobotData = false;

	public TriggerServo Manager {
		get {
			return manager;
		} set {
			manager = value;
			if(manager != null) {
				SetPreviouslySelectedData();
			}
		}
	}
	
	void Awake () {
		InitRobotData();			
	}

	void InitRobotData () {
		if(!initRobotData) {
			servoDialog = Resources.Load("BB_PopUps/ServoInput", typeof(GameObject)) as GameObject;
			SetLogicOpToHigher();
			servoDisplay = GetComponent<BBServoDisplay>();
			servoDisplay.InitDisplay();
		}
		initRobotData = true;
	}
	
	private void SetPreviouslySelectedData () {
		List<ServoComparison> savedData = manager.inputs;
		InitRobotData();
		servoDisplay.SelectServo(manager.servoAddress.Label);
		// Each saved entry overwrites the slider and operator, so with several entries the panel
		// shows the last one.
		for(int i = 0; i < savedData.Count; i++) {
			arcSlider.SetSliderValue(savedData[i].angle);
			if(savedData[i].operation == LogicOp.higher) {
                SetLogicOpToHigher();
            } else {
				SetLogicOpToLesser();
			}
			arcSlider.InitFill(savedData[i].operation, savedData[i].angle);
		}
	}

	public void CloseWindow() {
		SaveInput();
		buildBehavior.activeEditorPanel = null;
        if(sfxManager.instance != null) {
            sfxManager.instance.defaultButton.Play();
        }
	}

	private void SaveInput () {
		List<ServoComparison> result = new List<ServoComparison> ();
		// The slider value is truncated to an int, e.g. 45.8 becomes 45, and the result list
		// always holds this single comparison.
		servoData.angle = (int)arcSlider.GetValue();
		result.Add (servoData);
		manager.SetServoInfo (servoDisplay.GetSelectedComponentAddress(), result);
	}

	public void ToggleLogicOp()  {
		if(servoData.operation == LogicOp.higher) {
			SetLogicOpToLesser();
		} else {
			SetLogicOpToHigher();
		}
	}

	private void SetLogicOpToLesser() {
		servoData.operation = LogicOp.less;
		operatorImage.sprite = lessThanSprite;
        if(sfxManager.instance != null) {
            sfxManager.instance.defaultButton.Play();
        }
	}

	private void SetLogicOpToHigher() {
		servoData.operation = LogicOp.higher;
		operatorImage.sprite = greaterThanSprite;
        if(sfxManager.instance != null) {
            sfxManager.instance.defaultButton.Play();
        }
	}

}
