using MeccaBrain;
using UnityEngine;

/// <summary>
/// Component of the HumanoidMode timeline that provides represenation
/// and control of a 3D roller (wheel).  The concept is simplified, because
/// we only care about showing the direction of the roller.  Rolling
/// is not simulated.
/// </summary>
public class Roller3D : Component3D 
{
    /// <summary>
    /// Reference to the UI button animation component for the forward button.
    /// </summary>
	public Animator forwardButton;

    /// <summary>
    /// Reference to the UI button animation component for the backward button
    /// </summary>
	public Animator backwardButton;

    /// <summary>
    /// Keep track of whether or not the button is being held down so we
    /// ignore frame state changes that might interfere with the user's input.
    /// </summary>
	private bool fingerDown;

    /// <summary>
    /// Flag to track if the forward button should animate.
    /// </summary>
    private bool forwardIsOn;

    /// <summary>
    /// Flag to track if the backward button should animate.
    /// </summary>
    private bool backwardIsOn;

    /// <summary>
    /// The current direction value for the simulation.  Using dedicated
    /// class to keep things simple.
    /// </summary>
    private RollerComponent.DIRECTION direction;

    /// <summary>
    /// The last frame that was ticked.  If this is set, we need to insert one final frame event on MouseUp because
    /// Unity's UI prioritizes this event and gets it before the tick, which is the trigger for the keyframe insertion
    /// if the state is different from the last (stop isn't slot specific, so we use a flag state here.)
    /// </summary>
    private int lastFrame = -1;

    /// <summary>
    /// Broadcast UnityEvent that allows us to attach the TimelineManager.RecordKeyFrames hack and
    /// enable/disable ticking only when we are dragging this control.
    /// </summary>
	public EventDispatcher<bool> fingerDownEvent = new EventDispatcher<bool>();

    /// <summary>
    /// Callback invoked when this component is reactivated.
    /// </summary>
    private void OnEnable()
	{
		if (timeline != null)
		{
			// The timeline is null until RegisterTimeline runs. Enabling after registration adds
			// the listener a second time, on top of the one added in RegisterTimeline.
			fingerDownEvent.AddListener( timeline.FingerDown );
		}
	}

    /// <summary>
    /// Overrides the base method with additional behavior.
    /// </summary>
    /// <param name="tl">Instance of the TimelineManager for this scene.</param>
	public override void RegisterTimeline( TimelineManager tl )
	{
		base.RegisterTimeline( tl );
		// This adds a listener each time it is called; OnDisable removes it only once.
		fingerDownEvent.AddListener( timeline.FingerDown );
	}

    /// <summary>
    /// Callback invoked when this component is disabled.
    /// </summary>
    private void OnDisable()
	{
		if (timeline != null)
		{
			fingerDownEvent.RemoveListener( timeline.FingerDown );
		}
	}

    /// <summary>
    /// Encapsulates the behavior needed to respond to the finger up and down events for this component.
    /// </summary>
    /// <param name="pressed">Finger state.</param>
    private void PrepEvents( bool pressed )
    {
        if ( pressed )
        {
            // Ticking is attached only while a button is held, so keyframes are recorded only
            // during a press.
            timeline.timelineTick.AddListener( Tick );
        }
        else
        {
            // insert a STOP frame event the next time this moves (so the timeline
            // simulation stops on time)
            direction = RollerComponent.DIRECTION.STOP;
            timeline.timelineTick.RemoveListener( Tick );

            // Release can arrive before the next tick, so the last ticked frame is overwritten
            // with STOP here; -1 means no tick happened during this press.
            if ( lastFrame >= 0 )
            {
                Tick( lastFrame );
                lastFrame = -1;
            }
        }

        fingerDownEvent.FireEvent( pressed );
        // fingerDown is set after the event fires and the final tick, so the restores those
        // trigger are not blocked by this flag.
        fingerDown = pressed;

        SetControls();
    }

    /// <summary>
    /// Wrapper around SerialCommunication calls to invoke expected behavior.
    /// </summary>
    private void SetControls()
    {
        // Slot 0 drives the left side and every other slot drives the right side.
        if (slot == 0)
        {
            SC.setMoveLeft(forwardIsOn, backwardIsOn);
        }
        else
        {
            SC.setMoveRight(forwardIsOn, backwardIsOn);
        }
    }

    /// <summary>
    /// Callback invoked when the forward button has been pressed.
    /// </summary>
    public void ForwardButtonPressed()
	{
        Debug.Log("ForwardButtonPressed");
        direction = RollerComponent.DIRECTION.FORWARD;

        backwardButton.SetBool("Pressed", false);
        backwardIsOn = false;

        forwardButton.SetBool("Pressed", true);
        forwardIsOn = true;
        PrepEvents(true);
    }

    /// <summary>
    /// Callback invoked when the finger has been lifted from the forward button.
    /// </summary>
    public void ForwardButtonReleased()
	{
        Debug.Log("ForwardButtonReleased");

        backwardButton.SetBool("Pressed", false);
        backwardIsOn = false;

        forwardButton.SetBool("Pressed", false);
        forwardIsOn = false;
        PrepEvents(false);
    }

    /// <summary>
    /// Callback invoked when the backward button has been pressed.
    /// </summary>
    public void BackwardButtonPressed()
	{
        Debug.Log("BackwardButtonPressed");
        direction = RollerComponent.DIRECTION.BACKWARD;

        backwardButton.SetBool("Pressed", true);
        backwardIsOn = true;

        forwardButton.SetBool("Pressed", false);
        forwardIsOn = false;
        PrepEvents(true);
    }

    /// <summary>
    /// Callback invoked when the finger has been lifted from the backward button.
    /// </summary>
    public void BackwardButtonReleased()
	{
        Debug.Log("BackwardButtonReleased");

        backwardButton.SetBool("Pressed", false);
        backwardIsOn = false;

        forwardButton.SetBool("Pressed", false);
        forwardIsOn = false;
        PrepEvents(false);
    }

    /// <summary>
    /// Callback invoked when we restore the state of this GameObject (due to a new frame
    /// being chosen).
    /// </summary>
    /// <param name="frameEvent">Frame event containing the state for this GameObject.</param>
    public override void RestoreState(FrameEvent frameEvent)
	{
        RollerFrameEvent fe = frameEvent as RollerFrameEvent;
        if (fe == null)
        {
            Debug.LogWarning("sent non RollerFrameEvent to RestoreState method");
            return;
        }

        // don't fight the user's input
        if (fingerDown)
        {
            return;
        }

        switch (fe.direction)
        {
            case RollerComponent.DIRECTION.FORWARD:
                {
                    backwardButton.SetBool("Pressed", false);
                    backwardIsOn = false;

                    forwardButton.SetBool("Pressed", true);
                    forwardIsOn = true;
                    break;
                }

            case RollerComponent.DIRECTION.BACKWARD:
                {
                    backwardButton.SetBool("Pressed", true);
                    backwardIsOn = true;

                    forwardButton.SetBool("Pressed", false);
                    forwardIsOn = false;
                    break;
                }

            case RollerComponent.DIRECTION.STOP:
                {
                    backwardButton.SetBool("Pressed", false);
                    backwardIsOn = false;

                    forwardButton.SetBool("Pressed", false);
                    forwardIsOn = false;
                    break;
                }
        }

        SetControls();
    }

    /// <summary>
    /// Callback invoked per timeline tick to request this control to create a FrameEvent
    /// and send it to the timeline.
    /// </summary>
    /// <param name="frame">Frame.</param>
    public void Tick(int frame)
	{
        // The frame is saved so that a release between ticks can re-record the final state at this
        // frame.
        lastFrame = frame;
        RollerFrameEvent fe = new RollerFrameEvent();
        fe.direction = direction;
        timeline.InsertFrameEvent(fe, frame, module, slot);
    }
}
