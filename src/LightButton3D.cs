using UnityEngine.UI;

using MeccaBrain;

using UnityEngine;
/// <summary>
/// Component class for the 3D buttons that control how the light is displayed in the LightsMode panel.
/// </summary>
public class LightButton3D : Component3D
{
	/// <summary>
	/// Reference to the ServoColorPicker dialog shared between all the controls.
	/// </summary>
	public ServoColorPicker colorPicker;

	/// <summary>
	/// The button component for this UI element.
	/// </summary>
	private Button button;

	/// <summary>
	/// The color that is currently assigned to this control.
	/// </summary>
	private Color _color;

	/// <summary>
	/// Getter and setter for the current setting of this control's color.
	/// </summary>
	/// <value>The color.</value>
	public Color color
	{
		get 
		{
			return _color;
		}
		set 
		{
			_color = value;
			// Each assignment updates the button image and sends the color to the robot, even if
			// the value has not changed.
			button.image.color = _color;
			SC.setServoColor( module, slot, _color );
		}
	}

	/// <summary>
	/// Callback used to initialize the control before usage.
	/// </summary>
	private void Awake()
	{
		button = GetComponent<Button>();
		button.onClick.AddListener( OnClick );
	}

	private void OnEnable()
	{
		// RegisterTimeline has to set timeline before this object is enabled; otherwise this
		// throws.
		timeline.restoreFrame.AddListener( RestoreState );
	}

	private void OnDisable()
	{
		timeline.restoreFrame.RemoveListener( RestoreState );
	}

	/// <summary>
	/// Callback invoked when we restore the state of this GameObject (due to a new frame
	/// being chosen).
	/// </summary>
	/// <param name="fe">Frame event containing the state for this GameObject.</param>
	public override void RestoreState(FrameEvent fe) 
	{
		if (fe.module != module ||
			fe.slot != slot)
		{
			return;
		}

        ServoFrameEvent sfe = fe as ServoFrameEvent;
        if (sfe == null)
        {
            Debug.LogWarning("sent non ServoFrameEvent to RestoreState method");
            return;
        }

		if (sfe.color.HasValue)
		{
			// The check is on color but the value comes from currentColor, so the two fields must
			// both be set.
			color = sfe.currentColor;
		}
	}

	/// <summary>
	/// Callback invoked when the control is clicked.
	/// </summary>
	protected virtual void OnClick() 
	{
		colorPicker.Restore( color );
		// A listener is added on every open and never removed in this class, so repeated opens can
		// run PickerResult more than once per pick.
		colorPicker.dialogSuccess.AddListener( PickerResult );
		colorPicker.Show( true );
	}

	/// <summary>
	/// Opens the color picker dialog starting from the passed color.
	/// </summary>
	/// <param name="myColor">The color to show in the picker.</param>
	public void servoLedOn( Color myColor )
	{
		colorPicker.Restore( myColor );
		colorPicker.dialogSuccess.AddListener( PickerResult );
		colorPicker.Show( true );
	}

	/// <summary>
	/// Callback invoked when a color is chosen from the color picker dialog.
	/// </summary>
	/// <param name="success">Whether or not a color was chosen.  If not, the passed result value is undefined.</param>
	/// <param name="result">The final color that was chosen.</param>
	protected virtual void PickerResult( bool success, object result )
	{
		if ( !success )
		{
			return;
		}

		// snap to full values so effect matches the LEDs on the pelrolix
		color = (Color)result;
		// Each channel snaps at 0.5, so (0.6, 0.4, 0.5) becomes (1, 0, 0). Exactly 0.5 snaps to 0.
		color = new Color( color.r > .5f ? 1f : 0f,
						   color.g > .5f ? 1f : 0f,
						   color.b > .5f ? 1f : 0f );

		ServoFrameEvent fe = new ServoFrameEvent();
		fe.color = color;
		timeline.InsertFrameEvent( fe, timeline.currentFrame, module, slot );
	}
}
