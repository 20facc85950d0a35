/*
 * Lets a UI button be dragged to steer a 3D effector. Drag points are projected through the 3D
 * camera onto the effector. While a finger is down, each timeline tick records the effector's
 * local position as a frame event. Initialize must run before any pointer event, because every
 * handler uses the stored effector and timeline.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using System.Collections.Generic;

public class DraggableButton : MonoBehaviour, 
	IPointerDownHandler, IPointerUpHandler,
	IDragHandler, IBeginDragHandler, IEndDragHandler
{
	public EventDispatcher<bool>fingerDownEvent = new EventDispatcher<bool>();

	Camera camera3d;
	Camera uiCamera;
	Button button;
	RectTransform rectTrans;
	TimelineManager timeline;
	Effector3D effector3d;

	public void Initialize( Effector3D ef3d, Camera cam3d, Camera camUi, TimelineManager tl )
	{
		// Reset restores only after Effector3D has captured a start position in one of its
		// Updates, so on a fresh effector this leaves it where it is.
		ef3d.Reset(); // reset 3d effectors to default positions
		timeline = tl;
		camera3d = cam3d;
		uiCamera = camUi;
		effector3d = ef3d;
		effector3d.Active = false;
	}

	void Awake()
	{
		button = GetComponent<Button>();
		rectTrans = transform as RectTransform;
	}

	void OnApplicationPause(bool pauseStatus)
	{
		// Faking pointer up and end drag on pause deactivates the effector and detaches Tick, so
		// recording does not go on after the app loses focus.
		if(pauseStatus && effector3d.Active)
		{
			// send onEndDrag to manually end the drag
			// this works unless the new focus is the application was in the list of IPointerUpHandler's
			// if the app does not receive OnPointerUp, the app must be killed
			GameObject es = GameObject.Find("EventSystem");
			if(null != es)
			{
				PointerEventData ped = new PointerEventData(es.GetComponent<EventSystem>());

				gameObject.SendMessage("OnPointerUp", ped);

				gameObject.SendMessage("OnEndDrag", ped);
			}
		}
	}

	public void OnPointerDown(PointerEventData data)
	{
		if(!button.IsInteractable())
			return;

		effector3d.Active = true;

		fingerDownEvent.FireEvent( true );

		// Tick stays subscribed until OnPointerUp, so frames are recorded only while the finger is
		// held.
		timeline.timelineTick.AddListener( Tick );

		if (TutorialManager.ACTIVE) 
		{
			TutorialManager.instance.CleanUpUIBlock ();
		}
	}

	public void OnPointerUp(PointerEventData data)
	{
		effector3d.Active = false;

		fingerDownEvent.FireEvent( false );
	
		timeline.timelineTick.RemoveListener( Tick ); 

		if (TutorialManager.ACTIVE)
		{
			TutorialManager.instance.ProgressToNext ("DraggableButton(Clone)");
		}

		// Effector names outside the four cases send an empty detail.
		string detail = string.Empty;
		switch(((Object)effector3d).name)
		{
		case "LeftHand Effector":
			detail = "Left Arm";
			break;
		case "RightHand Effector":
			detail = "Right Arm";
			break;
		case "LookAt Effector":
			detail = "Head Turn";
			break;
		case "Pole Effector":
			detail = "Head Tilt";
			break;
		}
		SwrveManager.Instance.SendEvent("Animation Builder|Buttons|Buttons", new Dictionary<string, string>(){{"Buttons", detail}});
	}

	public void OnBeginDrag(PointerEventData data)
	{
		if(!button.IsInteractable())
			return;

		SetDraggedPosition(data);
	}
	
	public void OnDrag(PointerEventData data)
	{
		if(!button.IsInteractable())
			return;

		SetDraggedPosition(data);
	}
	
	public void OnEndDrag(PointerEventData eventData)
	{
		if(!button.IsInteractable())
			return;
	}

	void Tick( int frame )
	{
		SpecialFrameEvent fe = new SpecialFrameEvent();
		fe.position = effector3d.LocalPosition;
		// The LOCATION value, 0 to 3, goes in the slot argument, so the four effectors are told
		// apart by slot.
		timeline.InsertFrameEvent(fe, frame, -2 , (int)effector3d.location);
	}

	void SetDraggedPosition (PointerEventData data)
	{
		Vector3 pos;
		if( RectTransformUtility.ScreenPointToWorldPointInRectangle( rectTrans, data.position, data.pressEventCamera, out pos ) )
		{
			rectTrans.position = pos;

			Vector3 screenpos = (Vector3)data.position;
			// The effector's current world z is reused as the depth for the screen-to-world
			// conversion.
			screenpos.z = effector3d.Position.z;

			if( null != camera3d )
			{
				Vector3 effectWorld = camera3d.ScreenToWorldPoint( screenpos );
				effector3d.Position = effectWorld;
			}
		}
	}

	// event is often not dispatched after finger is up, so our sprite is not responsive
	// before we do any other major changes, we can make the move in the UI look smoother
	void LateUpdate ()
	{
		if(!button.IsInteractable())
			return;
		
		if(null != camera3d)
		{
			// LateUpdate runs after every Update, including Effector3D's clamping, so the button
			// sits on the clamped effector position rather than the raw finger point.
			Vector3 screenpos = camera3d.WorldToScreenPoint (effector3d.Position);
			Vector3 uipos = uiCamera.ScreenToWorldPoint (screenpos);
			uipos.z = rectTrans.position.z;
			rectTrans.position = uipos;
		}
	}

	public void TriggerForceMove(bool start)
	{
		// Toggles the effector and raises fingerDownEvent without adding or removing Tick, so this
		// call records nothing.
		effector3d.Active = start;
		fingerDownEvent.FireEvent( start );
	}

	public string effectorName
	{
		get{
			return ((Object)effector3d).name;
		}
	}
}
