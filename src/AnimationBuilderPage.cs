using MeccaBrain;
using UnityEngine;
using UnityEngine.UI;
using Vectrosity;

/// <summary>
/// Page that hosts the sliders and 3D posing modes, picks one from the connected robot model, and
/// keeps one 3D robot scene active at a time.
/// </summary>
public class AnimationBuilderPage : PanelWrapper {

	/// <summary>
	/// Set in InitializePanel; InAnimation reads it and treats null as not animating.
	/// </summary>
	public static AnimationBuilderPage instance;

	/// <summary>
    /// component of the AnimationBuilderPage that contains the functionality
    /// for the AniBuild Sliders mode
    /// </summary>
    public SliderModeManager sliderMode;

	/// <summary>
    /// component of the AnimationBuilderPage that contains the functionality
    /// for posing and viewing the Pelrolix robot in 3D space.  Derived from the PanelWrapper class to fit
    /// in with the PageManager
    /// </summary>
    public HumanoidMode humanoidMode;

	/// <summary>
	/// The Pelrolix that will be activated for tall AniBuild.
	/// </summary>
	public GameObject tallPelrolix;
    public GameObject tallPelrolixG16;

	/// <summary>
    /// The Pelrolix that will be activated for short AniBuild.
    /// </summary>
    public GameObject shortPelrolix;
    public GameObject shortPelrolixG16;

	/// <summary>
    /// manages the UI that controls the recording and playback of animations
    /// </summary>
    public TimelineManager timeline;

	/// <summary>
	/// Reference to the high-level component for the MODE selector options within AnimationBuilder (LED preset, Sliders, Pelrolix.)
	/// </summary>
	public ModeSelector modeSelector;

	/// <summary>
    /// event fired by ModeSelector component when an option is chosen. this panel and its children respond to that event
    /// </summary>
    public EventDispatcher<bool> lightsMode = new EventDispatcher<bool>();

	/// <summary>
	/// The cached copy of the last mode (or none) that was successfully activated in SetMode.
	/// </summary>
	private ModeSelector.MODE currentMode = ModeSelector.MODE.NONE;

	/// <summary>
	/// Read from the current robot on every enable; HumanoidMode reads it to pick its scene.
	/// </summary>
	public PelrolixConfig.MODEL model { get; private set; }

	// called first time this UI is initialized
	protected override void InitializePanel()
	{
	    base.InitializePanel();

		instance = this;

		modeSelector.modeSelected.AddListener( ActivateMode );

		// Both modes hear every LightsMode change, and each one ignores it if it is inactive.
		lightsMode.AddListener( sliderMode.LightsModeToggle );
		lightsMode.AddListener( humanoidMode.LightsModeToggle );
	}

	void OnEnable() {
		// Resetting to NONE makes the ActivateMode call below rebuild the mode even if it matches
		// the last one.
		currentMode = ModeSelector.MODE.NONE;

		// get ready for the next animation and turn off the timer
		timeline.Reset();
		// Both modes are turned off before one is chosen, so HumanoidMode's OnDisable clears its
		// listeners and draggables first.
		humanoidMode.Active = false;
		sliderMode.Active = false;

		model = PageManagerSingleton.Instance.currentPelrolix.model;
		switch ( model )
		{
			case PelrolixConfig.MODEL.OTHER:
            case PelrolixConfig.MODEL.G16DRONE:
			{
			    // Models with no 3D scene fall back to sliders.
			    ActivateMode( ModeSelector.MODE.SLIDERS );
                modeSelector.SetMode( ModeSelector.MODE.SLIDERS );
				break;
			}

			case PelrolixConfig.MODEL.TALL:
			{
				ActivateMode( ModeSelector.MODE.PELROLIX );
				modeSelector.SetMode( ModeSelector.MODE.PELROLIX );
				break;
			}

			case PelrolixConfig.MODEL.SHORT:
			{
			    ActivateMode( ModeSelector.MODE.PELROLIX );
				modeSelector.SetMode( ModeSelector.MODE.PELROLIX );
				break;
			}
            case PelrolixConfig.MODEL.TALLG16:
            {
                    ActivateMode( ModeSelector.MODE.PELROLIX );
                modeSelector.SetMode( ModeSelector.MODE.PELROLIX );
                break;
            }

            case PelrolixConfig.MODEL.SHORTG16:
            {
                    ActivateMode( ModeSelector.MODE.PELROLIX );
                modeSelector.SetMode( ModeSelector.MODE.PELROLIX );
                break;
            }
		}
	}
	
	void OnDisable() {

		// These are null-checked here, but ActivateMode uses all four without checks, so all four
		// must be assigned.
		if ( tallPelrolix != null )
		{
			tallPelrolix.SetActive( false );
		}
        
        if ( tallPelrolixG16 != null )
        {
            tallPelrolixG16.SetActive( false );
        }

		if ( shortPelrolix != null )
		{
			shortPelrolix.SetActive( false );
		}
        
        if ( shortPelrolixG16 != null )
        {
            shortPelrolixG16.SetActive( false );
        }
	}
	
	// get child effectors for the chosen model so they can be passed to the IK
	// system and activate the proper 3D scene
	public void ActivateMode( ModeSelector.MODE mode )
	{
		// Selecting the current mode again does nothing.
		if ( currentMode == mode )
		{
			return;
		}

		currentMode = mode;

		switch ( mode )
		{
			case ModeSelector.MODE.LIGHTS:
			{
				// LIGHTS changes only the overlay; the 3D scene and mode stay as they are.
				lightsMode.FireEvent( true );
				break;
			}

			case ModeSelector.MODE.SLIDERS:
			{
				ControllerFunctions.instance.ShowHelpOnInitialLoad("slid");
				humanoidMode.Active = false;
				sliderMode.Active = true;
				lightsMode.FireEvent( false );

				tallPelrolix.SetActive( false );
                tallPelrolixG16.SetActive( false );
                shortPelrolix.SetActive( false );
                shortPelrolixG16.SetActive( false );
                break;
			}

			case ModeSelector.MODE.PELROLIX:
			{
                // Turns on update state for the Bluetooth link before posing so commands reach the
                // robot.
                if ( !timeline.SC.BLE.getUpdateState() )
                {
                    timeline.SC.BLE.setUpdateState( true );
                }
                
				if ( model == PelrolixConfig.MODEL.TALL )
				{
					tallPelrolix.SetActive( true );
                    tallPelrolixG16.SetActive( false );
                    shortPelrolix.SetActive( false );
                    shortPelrolixG16.SetActive( false );
                    // Effectors are read only after the scene is activated, because
                    // GetComponentsInChildren skips inactive objects by default.
                    Effector3D[] efs = tallPelrolix.GetComponentsInChildren<Effector3D>();
					humanoidMode.SetEffectors( efs );
				}
                else if ( model == PelrolixConfig.MODEL.TALLG16 )
                {
                    tallPelrolix.SetActive( false );
                    tallPelrolixG16.SetActive( true );
                    shortPelrolix.SetActive( false );
                    shortPelrolixG16.SetActive( false );
                    Effector3D[] efs = tallPelrolixG16.GetComponentsInChildren<Effector3D>();
                    humanoidMode.SetEffectors( efs );
                }
				else if ( model == PelrolixConfig.MODEL.SHORTG16 )
				{
                    tallPelrolix.SetActive( false );
                    tallPelrolixG16.SetActive( false );
                    shortPelrolix.SetActive( false );
                    shortPelrolixG16.SetActive( true );
                    Effector3D[] efs = shortPelrolixG16.GetComponentsInChildren<Effector3D>();
					humanoidMode.SetEffectors( efs );
				}
                else
                {
                    tallPelrolix.SetActive( false );
                    tallPelrolixG16.SetActive( false );
                    shortPelrolix.SetActive( true );
                    shortPelrolixG16.SetActive( false );
                    Effector3D[] efs = shortPelrolix.GetComponentsInChildren<Effector3D>();
                    humanoidMode.SetEffectors( efs );
                }

				sliderMode.Active = false;
				lightsMode.FireEvent( false );
				// SetEffectors has to run before Initialize, which builds a draggable for each
				// effector.
				humanoidMode.Initialize();
				// Activating after Initialize means OnEnable can end the tutorial's forced
				// movement on draggables that already exist.
				humanoidMode.Active = true;
				break;
			}
		}
	}

	/// <summary>
	/// Reporting flag that useful in other scripts.
	/// </summary>
	public static bool InAnimation
	{
		get 
		{
			if ( instance == null )
			{
				return false;
			}
            // don't try this if we're in build behavior.
            if (buildBehavior.ACTIVE) {
                return false;
            }

			return instance.currentMode == ModeSelector.MODE.PELROLIX;
		}
	}
}
