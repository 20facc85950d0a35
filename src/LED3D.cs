using UnityEngine;
using MeccaBrain;

/// <summary>
/// Represents the main RGB LED object in the Pelrolix 3D model.  The methods used
/// to control the feedback are still calling the names of the 2D world, but they are
/// just placeholders for now.
/// </summary>
public class LED3D : Component3D
{
	/// <summary>
	/// The data for the saved color.
	/// </summary>
	private Color _color = new Color();

	/// <summary>
	/// The saved time value (for movement.)
	/// </summary>
	private int _time = 0;

    /// <summary>
    /// LEDFrameEvent of the 'current' values.
    /// </summary>
    private LEDFrameEvent current = new LEDFrameEvent();

	/// <summary>
	/// Getter and setter for the color value.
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
			if ( _color != value ) 
			{
				_color = value;
				// The LED is sent to the robot only when the color actually changes, using the
				// time value stored at that moment. The 1 is passed as it stands.
				SC.setColor( 1, _color, _time );
			}
		}
	}

	/// <summary>
	/// Getter and setter for the time value.
	/// </summary>
	/// <value>The time.</value>
	public int time 
	{ 
		get 
		{ 
			return _time; 
		} 
		set 
		{ 
			_time = value;
		}
	}

    /// <summary>
    /// Restores the 3D component state based on the FrameEvent.
    /// </summary>
    /// <param name="frameEvent">Frame event.</param>
	public override void RestoreState(FrameEvent frameEvent)
	{
        LEDFrameEvent fe = frameEvent as LEDFrameEvent;
        if (fe == null)
        {
            Debug.LogWarning("sent non LEDFrameEvent to RestoreState method");
            return;
        }

        current.Update(frameEvent);

        // Time has to be set before color, because the color setter sends the current time. Only
        // the low three bits of the rounded-up duration are kept, so 2.3 becomes 3 and 9 becomes
        // 1.
        time = Mathf.CeilToInt(fe.duration) & 7;
        color = fe.color;
	}
}
