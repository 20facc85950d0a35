using UnityEngine;
using UnityEngine.UI;
using MeccaBrain;

/// <summary>
/// Component of the HumanoidMode scene that represents the RGB LEDs in the pcb (ears
/// and eyes).  This component wraps the actual Unity native Light object for use with the
/// timeline, such that the color of the Light object changes when the state of a frame
/// is restored.
/// </summary>
public class PcbLED3D : Component3D
{
    /// <summary>
    /// Light component wrapped by this control.
    /// </summary>
    public Light led;
	
    /// <summary>
    /// Renderer object for this LED - allows turning the emissive material on or off.
    /// </summary>
	private Renderer button;

    /// <summary>
    /// The color that is associated with the current Light is the unity editor.
    /// </summary>
	private Color _color;

    /// <summary>
    /// Callback used to initialize the control before usage.
    /// </summary>
	private void Awake()
	{
		button = GetComponent<Renderer>();
	}

    private void OnEnable()
    {
        // The scene's Light color becomes the starting state. This requires Awake to have cached
        // the renderer first.
        color = led.color;
    }

    /// <summary>
    /// Getter and setter for the color value to set for this Light component.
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
            led.color = _color;
            // Accessing .material creates a per-renderer material instance, so only this LED's
            // emissive color changes.
            button.material.SetColor("_Color", _color);
		}
	}

    /// <summary>
    /// Restores the 3D component state based on the FrameEvent.
    /// </summary>
    /// <param name="frameEvent">Frame event.</param>
    public override void RestoreState(FrameEvent frameEvent)
    {
        SpecialFrameEvent sfe = frameEvent as SpecialFrameEvent;
        if (sfe == null)
        {
            Debug.LogWarning("sent non ServoFrameEvent to RestoreState method");
            return;
        }

        // The event's slot indexes colorTable, so only slots 0 to 3 are valid.
        color = PcbLEDButton3D.GetColor(sfe.on, sfe.slot);
    }
}
