/*
 * Pop-up panel that edits an OutputServo node's servo, angle and speed. Setting Manager, or
 * reaching Start with a manager already set, loads the node's values into the servo display, the
 * arc slider and the speed toggle. The quit button's CloseWindow copies the chosen values back
 * through InfoSet and clears the active panel. When the node sits in a combo with another servo
 * output, the other node's servo is hidden and a clashing address on this node is first moved
 * elsewhere.
 */
using UnityEngine;
using UnityEngine.UI; // Required when Using UI elements.


public class OutputServoEditor : NodeEditor
{
    public Button quitButton;
    private OutputServo manager;
    public OutputServo Manager
    {
        set
        {
            manager = value;
            if (manager != null)
            {
                SetToPreviousData();
            }
        }
        get
        {
            return manager;
        }
    }

    /// <summary>
    /// angleUI should slider with 180 +/-90 min/ max and default at value 0
    /// </summary>
    public ServoArcSlider angleUI;

    [SerializeField]
    private BBServoDisplay servoDisplay;

    [SerializeField]
    private BBSpeedToggle speedToggle;

    /// <summary>
    /// Guards InitRobotData so the display is set up once, even though SetToPreviousData can run
    /// from both the Manager setter and Start.
    /// </summary>
    private bool initRobotData = false;

    void Awake()
    {
        quitButton.onClick.AddListener(CloseWindow);
        sfxManager sfx = sfxManager.instance;
        if (sfx != null)
            quitButton.onClick.AddListener(() => 
                {
                    sfxManager.instance.defaultButton.Play();
                });
    }

    private void InitRobotData()
    {
        // find node display
        if( !initRobotData )
        {
            servoDisplay = GetComponent<BBServoDisplay>();
            servoDisplay.InitDisplay();
        }
        initRobotData = true;
    }

    protected override void Start()
    {
        base.Start();
        if (manager != null)
        {
            SetToPreviousData();
        }      
    }
    
    private void CloseWindow()
    {
        if (sfxManager.instance != null)
            sfxManager.instance.defaultButton.Play();
        // Saves the display's selected address, the slider angle and the toggle's speed into the
        // node, then clears the active panel so another editor may be opened.
        manager.InfoSet(servoDisplay.GetSelectedComponentAddress(), (int)angleUI.GetValue(), speedToggle.GetSpeedInt());
        buildBehavior.activeEditorPanel = null;        
    }
      
    private void SetToPreviousData()
    {
        InitRobotData();

        // hide the servo that was preselected by the other output servo
        if (manager.isPartOfCombo)
        {
            BehaviorNode otherNode = manager.comboParent.OtherNode(manager);
            if (otherNode != null && otherNode.NodeType == BehaviorNodeTypes.BehaviorNodeType.OutputServo)
            {
                OutputServo otherServo = otherNode.GetComponent<OutputServo>();
                // Keeps the servo already used by the sibling node out of the choices on this
                // panel.
                servoDisplay.HideServo(otherServo.servoAddress.Label);

                // handle same servo conditions
                if( manager.servoAddress.Label == otherServo.servoAddress.Label)
                {
                    // Both nodes name the same servo, so this node's own stored address is
                    // changed: module 0 becomes 2 and module 2 becomes 0; for any other module the
                    // slot flips, 0 becoming 1 and anything else becoming 0. Example: module 0,
                    // slot 1 becomes module 2, slot 1.
                    if (manager.servoAddress.module == 0)
                    {
                        manager.servoAddress.module = 2;
                    }
                    else if (manager.servoAddress.module == 2)
                    {
                        manager.servoAddress.module = 0;
                    }
                    else if (manager.servoAddress.slot == 0)
                    {
                        manager.servoAddress.slot = 1;
                    }
                    else
                    {
                        manager.servoAddress.slot = 0;
                    }
                }                
            }
        }

        // display
        servoDisplay.SelectServo (manager.servoAddress.Label);
        angleUI.SetSliderValue(manager.angle);
        speedToggle.SetToSpeed( manager.speed );
    }
}
