/*
 * Hosts the behavior builder's four editing panels and keeps a single static instance.
 * InitializePanel claims the instance, subscribes ActivateMode to the mode selector, passes
 * through FILES to DECISIONS and creates the component map. OnEnable must run after it, since it
 * clears that map. On each enable the page reads the current device's model to pick SLIDERS or
 * PELROLIX mode and one preview object. It then rebuilds the map from the device's modules,
 * grouped by component type and keyed by a one-based "module:slot" label, which ComponentAddresses
 * looks up.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

//! Behaviour Builder page of the UI.
public class BehaviorBuilderPage : PanelWrapper
{
    public OutputMode       outputMode;
    public TriggersMode     triggersMode;
    public DecisionsMode    decisionMode;
    public FileBehaviorMode fileBehaviorMode;

    public GameObject tallPelrolix;
    public GameObject shortPelrolix;
    public GameObject tallPelrolixG16;
    public GameObject shortPelrolixG16;

    public GameObject      AnimationBuilderObj;

    public EventDispatcher<bool> lightsMode = new EventDispatcher<bool> ();
    private Dictionary<COMPONENT, ComponentMap> m_componentMap;

    /// <summary>
    /// NONE means no mode has been applied yet, so the next ActivateMode call always takes effect.
    /// </summary>
    ModeSelector.MODE currentMode = ModeSelector.MODE.NONE;
    public BBModeToggle modeSelector;

    static BehaviorBuilderPage instance = null;
    public static BehaviorBuilderPage Instance { get { return instance; } }
    public PelrolixConfig.MODEL model { get; private set; }

    /// <summary>
    /// Returns true when no instance is set or this one already is; a second page gets false.
    /// </summary>
    static bool SetInstance (BehaviorBuilderPage inst) {
        if (instance != null && instance != inst) {
            return false;
        }
        else {
            instance = inst;
            return true;
        }
    }

    protected override void InitializePanel () {
        if (!SetInstance (this)) {
            // DestroyImmediate on the component removes only this script, not its GameObject.
            DestroyImmediate (this);
            return;
        }
        modeSelector.modeSelected.AddListener (ActivateMode);

        ActivateMode (ModeSelector.MODE.FILES);
        AnimationBuilderObj.SetActive (true);
        // The animation builder starts in SLIDERS when the simulator is in use and in PELROLIX
        // otherwise.
        if (AnimationBuilderPage.instance.timeline.SC.BLE.robotType == BLEAPP_ROBOT_TYPE.ROBOT_TYPE_SIMULATOR) {
            AnimationBuilderPage.instance.ActivateMode (ModeSelector.MODE.SLIDERS);
        }
        else {
            AnimationBuilderPage.instance.ActivateMode (ModeSelector.MODE.PELROLIX);
        }
        m_componentMap = new Dictionary<COMPONENT, ComponentMap> ();
        // FILES was applied above, so this switch really runs and leaves the decisions panel
        // showing. SetMode then syncs the toggle; if it raises modeSelected, ActivateMode returns
        // early because DECISIONS is already current.
        ActivateMode (ModeSelector.MODE.DECISIONS);
        modeSelector.SetMode (ModeSelector.MODE.DECISIONS);
        base.InitializePanel ();
    }

    public ComponentMap ComponentAddresses (COMPONENT type) {
        // A type with no addresses on the current device gives null, so callers must check.
        if (m_componentMap.ContainsKey (type)) {
            return m_componentMap [type];
        }
        return null;
    }

    void AddComponentAddress (COMPONENT type, ComponentAddress address) {
        if (!m_componentMap.ContainsKey (type)) {
            m_componentMap [type] = new ComponentMap ();
        }
        // The indexer assigns rather than adds, so a repeated label replaces the earlier address
        // instead of throwing.
        m_componentMap [type] [address.Label] = address;
    }

    void OnEnable () {
        AnimationBuilderObj.SetActive (true);
        AnimationBuilderPage.instance.ActivateMode (ModeSelector.MODE.PELROLIX);
        AnimationBuilderPage.instance.timeline.TimelineGraphLinesActiveSet (false);

        // Resetting to NONE makes the following ActivateMode call take effect even if the page was
        // last left in the same mode.
        currentMode = ModeSelector.MODE.NONE;


        // The model is readable from outside but set only here, once per enable.
        model = PageManagerSingleton.Instance.currentPelrolix.model;
        switch (model) {
            // These models get the slider mode and leave the four preview objects as they were.
            case PelrolixConfig.MODEL.OTHER:
            case PelrolixConfig.MODEL.G16DRONE:
            {
                ActivateMode (ModeSelector.MODE.SLIDERS);
                modeSelector.SetMode (ModeSelector.MODE.SLIDERS);
                break;
            }
            // Each preview case activates exactly one of the four model objects and deactivates
            // the other three.
            case PelrolixConfig.MODEL.TALL:
            {
                ActivateMode (ModeSelector.MODE.PELROLIX);
                modeSelector.SetMode (ModeSelector.MODE.PELROLIX);
                tallPelrolix.SetActive (true);
                shortPelrolix.SetActive (false);
                tallPelrolixG16.SetActive (false);
                shortPelrolixG16.SetActive (false);
                break;
            }
            case PelrolixConfig.MODEL.SHORT:
            {
                ActivateMode (ModeSelector.MODE.PELROLIX);
                modeSelector.SetMode (ModeSelector.MODE.PELROLIX);
                shortPelrolix.SetActive (true);
                tallPelrolix.SetActive (false);
                tallPelrolixG16.SetActive (false);
                shortPelrolixG16.SetActive (false);
                break;
            }
            case PelrolixConfig.MODEL.TALLG16:
            {
                ActivateMode (ModeSelector.MODE.PELROLIX);
                modeSelector.SetMode (ModeSelector.MODE.PELROLIX);
                tallPelrolix.SetActive (false);
                shortPelrolix.SetActive (false);
                tallPelrolixG16.SetActive (true);
                shortPelrolixG16.SetActive (false);
                break;
            }
            case PelrolixConfig.MODEL.SHORTG16:
            {
                ActivateMode (ModeSelector.MODE.PELROLIX);
                modeSelector.SetMode (ModeSelector.MODE.PELROLIX);
                shortPelrolix.SetActive (false);
                tallPelrolix.SetActive (false);
                tallPelrolixG16.SetActive (false);
                shortPelrolixG16.SetActive (true);
                break;
            }
        }

        ModuleDescriptor[] modules = PageManagerSingleton.Instance.currentPelrolix.modules;
        // The map is rebuilt from scratch on each enable so addresses from an earlier enable don't
        // linger.
        m_componentMap.Clear ();
        for (int i = 0; i < modules.Length; ++i) {
            ModuleDescriptor module = modules [i];
            // Modules holding no component are skipped.
            if (!module.ContainsComponent ()) {
                continue;
            }

            ComponentAddress addr;
            // The slot is the component's index in the module's list, NONE entries included; for a
            // module at position 0 with SERVO, NONE, LED, the servo gets label "1:1" and the LED
            // "1:3".
            for (int j = 0; j < module.components.Count; ++j) {
                COMPONENT component = module.components [j];
                switch (component) {
                    // NONE and any type without a case here get no address.
                    case COMPONENT.NONE: {
                        break;
                    }
                    case COMPONENT.SERVO:
                    case COMPONENT.LED:
                    case COMPONENT.ROLLER: {
                        // Both fields are set before the struct is passed, which C# requires for
                        // this unassigned local.
                        addr.module = module.position;
                        addr.slot = j;
                        AddComponentAddress (component, addr); 
                        break;
                    }
                }
            }
        }
    }

    void OnDisable () {
        AnimationBuilderObj.SetActive (false);

        if (tallPelrolix != null) tallPelrolix.SetActive (false);
		if (shortPelrolix != null) shortPelrolix.SetActive (false);
    }

    public override void Show (bool visible) {
        if (!visible) {
            // Hiding the page clears the builder's active editor panel before calling base.Show.
            buildBehavior.activeEditorPanel = null;
        }
        base.Show (visible);
    }


    /// <summary>
    /// Does nothing when the mode is already current. Exactly one of the four mode panels ends up
    /// active. Other modes, such as SLIDERS and PELROLIX, only record currentMode.
    /// </summary>
    public void ActivateMode (ModeSelector.MODE mode) {
        if (currentMode == mode) {
            return;
        }
        currentMode = mode;

        switch (mode) {
        case ModeSelector.MODE.FILES:
            {
                fileBehaviorMode.gameObject.SetActive (true);
                decisionMode.gameObject.SetActive (false);
                triggersMode.gameObject.SetActive (false);
                outputMode.gameObject.SetActive (false);
            }
            break;

        case ModeSelector.MODE.OUTPUT:
            {
                fileBehaviorMode.gameObject.SetActive (false);
                decisionMode.gameObject.SetActive (false);
                triggersMode.gameObject.SetActive (false);
                outputMode.gameObject.SetActive (true);
                // Each editing panel except files asks ControllerFunctions for its help, passing
                // its own short key.
                ControllerFunctions.instance.ShowHelpOnInitialLoad ("outp");
            }
            break;

        case ModeSelector.MODE.DECISIONS:
            {
                fileBehaviorMode.gameObject.SetActive (false);
                decisionMode.gameObject.SetActive (true);
                triggersMode.gameObject.SetActive (false);
                outputMode.gameObject.SetActive (false);
                ControllerFunctions.instance.ShowHelpOnInitialLoad ("deci");
            }
            break;

        case ModeSelector.MODE.TRIGGERS:
            {
                fileBehaviorMode.gameObject.SetActive (false);
                decisionMode.gameObject.SetActive (false);
                triggersMode.gameObject.SetActive (true);
                outputMode.gameObject.SetActive (false);
                ControllerFunctions.instance.ShowHelpOnInitialLoad ("trig");

            }
            break;
        }
    }
}
