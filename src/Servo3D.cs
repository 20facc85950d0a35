using UnityEngine;
using MeccaBrain;

/// <summary>
/// Component class for the 3D Pelrolix servo body that holds all the motors in place
/// for the HumanoidMode timeline.
/// </summary>
public class Servo3D : Component3D
{
	/// <summary>
	/// Local enum to specify which local axis should change as the effector
	/// moves.
	/// </summary>
	public enum AXIS { X, Y, Z };

	/// <summary>
	/// Axis to move as the effector changes.
	/// </summary>
	public AXIS axis = AXIS.X;

	/// <summary>
	/// Colored Light component for the LED on the motor cap.
	/// </summary>
	public Light led;

	/// <summary>
	/// Whether the angle shown on the 3D model is the negated servo angle.
	/// </summary>
	public bool reversePolarity = false;

	/// <summary>
	/// Backing variable for the .Active property.
	/// </summary>
	private bool _active = false;

	/// <summary>
	/// A link to the local Transform.  Not a strict requirement, but reduces the code noise
	/// with less getter method calls everywhere.
	/// </summary>
	private Transform trans;

	/// <summary>
	/// The last angle processed by this class (used to determine if the angle has changed.)
	/// </summary>
	private float lastAngle = float.NaN;

	/// <summary>
	/// Whether or not this object is currently being manually moved (and therefore controling the state
	/// of the IK system.)
	/// </summary>
	public bool Active
	{
		get 
		{ 
			return _active; 
		}
		set 
		{ 
			_active = value; 

			// Clearing lastAngle to NaN makes the next Changed read report true, because NaN never
			// equals any angle.
			if ( !value )
			{
				lastAngle = float.NaN;
			}
		}
	}

	/// <summary>
	/// Returns true if the value of Angle has changed since Changed was last checked.
	/// </summary>
	public bool Changed
	{
		get 
		{ 
			float newAngle = Angle;

			if ( newAngle != lastAngle )
			{
				lastAngle = newAngle;
				return true;
			}

			return false;
		}
	}

	/// <summary>
	/// Wrapper for the rotation along a designated axis.
	/// </summary>
	/// <value>The angle.</value>
	public float Angle
	{
		get 
		{
			float angle;
			Vector3 v = trans.localEulerAngles;
			switch ( axis )
			{
				case AXIS.X:
					angle = v.x;
					break;

				case AXIS.Y:
					angle = v.y;
					break;

				case AXIS.Z:
				default:
					angle = v.z;
					break;
			}

			// don't forget - angle needs to be between -180 and 180
			while ( angle > 180.0f )
			{
				angle -= 360.0f;
			}

			while ( angle < -180.0f )
			{
				angle += 360.0f;
			}

			// fix servos with reversed polarity (ie. direction of movement
			// doesn't match the angle that needs to be represented on the
			// 3D model.
			if ( reversePolarity )
			{
				angle = -angle;
			}

			return angle;
		} 
		set 
		{
			// fix servos with reversed polarity (ie. direction of movement
			// doesn't match the angle that needs to be represented on the
			// 3D model.
			if ( reversePolarity )
			{
				value = -value;
			}

			// The other two axes are zeroed, so this wipes any rotation this transform had on
			// them.
			Vector3 angles = Vector3.zero;
			switch ( axis )
			{
				case AXIS.X:
					angles.x = value;
					break;

				case AXIS.Y:
					angles.y = value;
					break;

				case AXIS.Z:
					angles.z = value;
					break;
			}

            trans.localEulerAngles = angles;
		}
	}

	/// <summary>
	/// Wrapper for the color of the LED on this servo.
	/// </summary>
	/// <value>The color.</value>
	public Color color
	{
		get 
		{
			return led.color;
		}
		set 
		{
			led.color = value;
		}
	}

	/// <summary>
	/// Callback used to cache the transform.
	/// </summary>
	private void Awake()
	{
		trans = transform;
	}

	/// <summary>
	/// Restores the 3D component state based on the FrameEvent.
	/// </summary>
	/// <param name="frameEvent">Frame event.</param>
	public override void RestoreState(FrameEvent frameEvent)
	{
        ServoFrameEvent fe = frameEvent as ServoFrameEvent;
        if (fe == null)
        {
            Debug.LogWarning("sent non ServoFrameEvent to RestoreState method");
            return;
        }

		if ( fe.color.HasValue )
		{
			color = fe.currentColor;
			SC.setServoColor( fe.module, fe.slot, color );
		}

		if ( fe.angle.HasValue )
		{
			// The robot gets the stored angle even while the player is dragging; only the 3D pose
			// is held back below.
			SC.setServo( fe.module, fe.slot, (float)( fe.angle ) );
		}

		// An active servo is under the player's control, so its on-screen angle is not
		// overwritten.
		if ( Active )
		{
			return;
		}

		if ( fe.angle.HasValue )
		{
			Angle = (float)( fe.angle );
		}
	}

	public override FrameEvent GetFrameEvent( bool complete = false )
	{
		ServoFrameEvent fe = new ServoFrameEvent();
		fe.angle = Angle;
		fe.module = module;
		fe.slot = slot;
		
		// Color is included only in complete snapshots, so regular events carry just the angle.
		if ( complete )
		{
			fe.color = color;
		}

		return fe;
	}
}
