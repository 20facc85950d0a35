/*
 * Limits an IK effector's local position each frame to a reachable region, and switches its servos
 * and IK controller on and off together. The x/z position, measured from a pivot offset on z by a
 * bias, is clamped to a radius scaled by screen aspect. Then x is bounded per location, and for
 * robot types 2 and 5 z is bounded as well.
 */
using UnityEngine;
using RootMotion.FinalIK;

public class Effector3D: MonoBehaviour
{
	public const int MAX_EFFECTORS = 4;

	public const float ARMS_BIAS = 20f;
	public const float HEAD_BIAS = 130f;

	public enum LOCATION
	{
		LEFT_HAND = 0,
		RIGHT_HAND = 1,
		HEAD_LOOK = 2,
		HEAD_TILT = 3
	}

	public Servo3D[]servos;
	public IK controller;

	float factor;
	bool arms;
	public LOCATION location;

	Vector3 m_startingPos = Vector3.zero;

	bool _active;
	public bool	Active{
		get{ return _active;}
		set{ 
			_active = value;
			if( null != servos )
			{
				for( int i = 0; i < servos.Length; i ++ )
					servos[i].Active = value;
			}
			if(null != controller)
				controller.enabled = value;
		}
	}

	Transform trans;

	void Awake()
	{
		controller = GetComponent<IK>();
		trans = transform;

		// A screen 768 wide and 1024 tall gives a factor of 1, so reach is 300 for the arms and
		// 260 for the head.
		factor = ( 4f/3f ) / ( (float)Screen.height / (float)Screen.width );
		arms = location == LOCATION.LEFT_HAND || LOCATION.RIGHT_HAND == location;
	}

	public Vector3 Position
	{
		get{ return trans.position;}
		set{ trans.position = value;}
	}

	public Vector3 LocalPosition
	{
		get{ return trans.localPosition;}
		set{ trans.localPosition = value;}
	}

	void Update()
	{
		if( m_startingPos == Vector3.zero )
		{
			// we need to give it at least one frame to set
			// or it will be at 0,0,0
			m_startingPos = trans.position;
		}

		float bias = arms ? ARMS_BIAS : HEAD_BIAS;
	
		Vector3 pos = LocalPosition;
		Vector2 relative = new Vector2(pos.x, pos.z - bias);
		float d = relative.magnitude;
		relative = relative.normalized;
		// With factor 1, a hand at local (400, y, 20) gives relative (400, 0), which is pulled in
		// to (300, 0).
		relative *= Mathf.Min( d, factor*( arms ? 300f : 260f));

		switch(location)
		{
		case LOCATION.LEFT_HAND:
			// Left hand x stays at or below -60 and right hand x at or above 60; robot types 2 and
			// 5 also cap the magnitude at 164.
			relative.x = Mathf.Min( relative.x , relative.x, -60f);

			if( BluetoothLE.instance.robotType == 2 || BluetoothLE.instance.robotType == 5 )
				relative.x = Mathf.Max( relative.x , relative.x, -164f);

			break;
		case LOCATION.RIGHT_HAND:			
			relative.x = Mathf.Max( relative.x , relative.x, 60f);

			if( BluetoothLE.instance.robotType == 2 || BluetoothLE.instance.robotType == 5 )
				relative.x = Mathf.Min( relative.x , relative.x, 164f);		

			break;
		case LOCATION.HEAD_TILT:
			relative.x = Mathf.Min( relative.x , relative.x, -40f);
			
			pos.y = Mathf.Clamp( pos.y , 210f, 470f);
			break;
		case LOCATION.HEAD_LOOK:
			pos.y = Mathf.Clamp( pos.y , 210f, 470f);
			break;
		default:
			break;
		}
		
		pos.x = relative.x;
		// y stays within 0 to 505 for every location; the two head cases first narrow it to 210 to
		// 470.
		pos.y = Mathf.Clamp( pos.y, 0, 505 );
		if( BluetoothLE.instance.robotType == 2 || BluetoothLE.instance.robotType == 5 )
		{
			float zDelta = Mathf.Min( relative.y + bias, 140f); // limited arm lenght
			zDelta = Mathf.Max( zDelta, -140f);
			pos.z = zDelta;
		}
		else
		{
			pos.z = relative.y + bias;
		}
		
		LocalPosition = pos;
	}

	public void Reset()
	{
		if( null != trans && m_startingPos != Vector3.zero )
		{
			trans.position = m_startingPos;
		}
	}
}
