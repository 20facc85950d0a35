using System.Collections.Generic;
using System.Collections;
using MeccaBrain;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using System;

/// <summary>
/// Component of the AnimationBuilderPage that contains the functionality
/// for posing and viewing the Pelrolix robot in 3D space.  Derived from the PanelWrapper class to fit
/// in with the PageManager.
/// </summary>
public class HumanoidMode : PanelWrapper
{
	/// <summary>
	/// The complete array of Component3D objects that make up the Pelrolix.
	/// </summary>
	public Component3D[] components;

	/// <summary>
	/// The array of Effector3D objects that serve as the IK endpoints for this Pelrolix.
	/// </summary>
	Effector3D[] effectors;

	/// <summary>
	/// The root GameObject for the tall robot scene.
	/// </summary>
	public GameObject tallRobotG16;

	/// <summary>
	/// The root GameObject for the short robot scene.
	/// </summary>
	public GameObject shortRobotG16;

	/// <summary>
	/// The root GameObject for the tall robot scene.
	/// </summary>
	public GameObject tallRobot;
	/// <summary>
	/// The root GameObject for the short robot scene.
	/// </summary>
	public GameObject shortRobot;

	/// <summary>
	/// Shortcut to the tall element of the LightsMode panel.
	/// </summary>
	public PanelWrapper tallLightsMode;
	/// <summary>
	/// Shortcut to the short element of the LightsMode panel.
	/// </summary>
	public PanelWrapper shortLightsMode;

	/// <summary>
	/// Shortcut to the tall element of the LightsMode panel for the G16.
	/// </summary>
	public PanelWrapper tallLightsModeG16;
	/// <summary>
	/// Shortcut to the short element of the LightsMode panel for the G16.
	/// </summary>
	public PanelWrapper shortLightsModeG16;

	/// <summary>
	/// Reference to the top level component to the AnimationBuilderPage element.
	/// </summary>
	public AnimationBuilderPage animBuilder;
	/// <summary>
	/// Reference to the TimelineManager element.
	/// </summary>
	public TimelineManager timeline;

	/// <summary>
	/// Reference to the Camera that is rendering the 3D scene.
	/// </summary>
	public Camera camera3d;

	/// <summary>
	/// Reference to a secondary camera used for drawing the UI elements in the scene.
	/// </summary>
	public Camera uiCamera;

	/// <summary>
	/// The prefab for the draggable UI buttons that control effector endpointes.
	/// </summary>
	public GameObject draggableButtonPrefab;

	/// <summary>
	/// Shortcut to the root of the buttons that rotate the 3D Pelrolix about its Y-axis.
	/// </summary>
	public PanelWrapper rotateButtons;

	/// <summary>
	/// Array of buttons that control which kind of roller sim (if any) is being displayed.
	/// </summary>
	public GameObject[] rollerButtons;

	/// <summary>
	/// A link to UI GameObject that acts as the parent of all the UI for this panel.  UI elements
	/// are children of this object so they can be deleted all at once.
	/// </summary>
	public PanelWrapper draggableParent;

	/// <summary>
	/// List of the draggable UI objects.
	/// </summary>
	public List<DraggableButton> draggables;

	/// <summary>
	/// Store the passed array of Effector3D objects inside this object so they can be used
	/// with the timeline and draggable objects.
	/// </summary>
	/// <param name="efs">Efs.</param>
	public void SetEffectors(Effector3D[] efs)
	{
		// remove any existing draggables
		if ( draggables != null )
		{
			DestroyEffectors();
		}

		// store the effectors in their proper order (doesn't matter for the current
		// set of robots and set of effectors, but this is a good example for how to
		// reorder an array if it ever does matter)
		effectors = new Effector3D[ 4 ];
		// Each effector lands at the index given by its location, so at most four effectors fit
		// and two sharing a location leave the later one in the slot. Slots with no effector stay
		// null.
		for ( int i = 0; i < efs.Length; ++i )
		{
			// A location cast outside 0..3 throws IndexOutOfRangeException here.
			effectors[ (int)( efs[ i ].location ) ] = efs[ i ];
		} // end for i
	
		// pass the array of effectors so it can be used as the default positions for the
		// start frame of the timeline
		timeline.InitializeFrameZeroEffectors( effectors );
	}

	/// <summary>
	/// Resets all the effectors back to their default positions.
	/// </summary>
	public void ResetEffectors()
	{
		// Slots that SetEffectors left empty are skipped.
		for ( int i = 0; i < effectors.Length; ++i )
		{
			if ( effectors[ i ] != null )
			{
				effectors[ i ].Reset();
			}
		} // end for i
	}

	private void DestroyEffectors()
	{
		// remove any existing draggables
		if ( draggables != null )
		{
			// Initialize skips null effector slots, so effectors are reset by their own index and
			// draggables are destroyed separately.
			ResetEffectors();
			for ( int i = 0; i < draggables.Count; ++i )
			{
				Destroy( draggables[ i ].gameObject );
			} // end for i

			// Nulling the list lets later calls see there is nothing left to destroy, so calling
			// this twice is harmless.
			draggables = null;
		}
	}

	/// <summary>
	/// OnEnable callback that ends the forced movement of the draggables while the tutorial is active.
	/// </summary>
	private void OnEnable()
	{
		if (TutorialManager.ACTIVE) {
			// The end of forced movement waits a short delay so the draggables created during the
			// tutorial first register their forced locations.
			StartCoroutine (EndForceMove ());
		}
	}

	/// <summary>
	/// OnDisable callback that leaves LightsMode, removes the draggables and detaches from the timeline.
	/// </summary>
	private void OnDisable()
	{
		// Leaving LightsMode first restores the draggable parent and rotate buttons before the
		// draggables themselves are destroyed.
		LightsModeToggle( false );
		DestroyEffectors();
		// Listeners are removed here because Initialize adds them again on every activation;
		// without this each pass would add another Tick and restore callback.
		timeline.timelineTick.RemoveListener( Tick );
		timeline.restoreFrame.RemoveListener( RestoreFrameEvent );
	}

	/// <summary>
	/// Callback to handle updating the state of the Pelrolix based on a FrameEvent.  Doesn't have
	/// a return value because that isn't set until the complete frame state is restored.  This McAPI
	/// doesn't send back effector state, but the timeline maintains this value based on which FrameEvents
	/// have been stored (ie. did the user store the effector positions?)
	/// </summary>
	/// <param name="fe">FrameEvent containing the component state for a single component.</param>
	private void RestoreFrameEvent( FrameEvent fe )
	{
		// if this is one of the effectors, we need to move it to its new state
		// we don't need to restore the state of the motors because the effectors
		// control the actual motor states when they are active
		if ( fe.module == -2 )
		{
			// Module -2 marks effector events, and their slot indexes the effector array, so a
			// slot above 3 throws here.
			if ( effectors[ fe.slot ] == null )
			{
				return;
			}

			SpecialFrameEvent spe = fe as SpecialFrameEvent;
			if ( spe == null )
			{
				return;
			}

			// don't fight the player's chosen location 
			if ( effectors[ spe.slot ].Active )
			{
				return;
			}

			effectors[ spe.slot ].LocalPosition = spe.position;
		}
		// this is a motor or roller, which means the effectors have been moved
		// by the player or this animation has been moved via the timeline and we
		// need to invoke the inverse kinematics (IK) to determine the updated
		// poses for this motor or roller
		else
		{
			for ( int i = 0; i < components.Length; ++i )
			{
				Component3D c = components[ i ];
				// Every component that matches both module and slot is restored, not just the
				// first one found.
				if ( c.slot == fe.slot &&
					 c.module == fe.module )
				{
					c.RestoreState( fe );
				}
			} // end for i
		}
	} // end method RestoreFrameEvent

	/// <summary>
	/// Toggles between the normal 3D view and the LightsMode view.
	/// </summary>
	/// <param name="active">Switch state for LightsMode.</param>
	public void LightsModeToggle( bool active )
	{
		// Turning LightsMode on is ignored while this panel is inactive in the hierarchy, so the
		// light panels cannot appear over another mode. Turning it off always runs.
		if ( active &&
			 !gameObject.activeInHierarchy )
		{
			return;
		}

		if ( active )
		{
			draggableParent.Active = false;
			rotateButtons.Active = false;

			switch ( animBuilder.model )
			{
				case PelrolixConfig.MODEL.TALL:
				{
					// Inactive children are included so buttons on a panel that is still hidden
					// get the timeline before the panel is shown.
					LightButton3D[] buttons = tallLightsMode.GetComponentsInChildren<LightButton3D>( true );
					for ( int i = 0; i < buttons.Length; ++i )
					{
						buttons[ i ].RegisterTimeline( timeline );
					} // end for i

					tallLightsMode.Active = true;
					break;
				}
				case PelrolixConfig.MODEL.TALLG16:
				{
					LightButton3D[] buttons = tallLightsModeG16.GetComponentsInChildren<LightButton3D>( true );
					for ( int i = 0; i < buttons.Length; ++i )
					{
						buttons[ i ].RegisterTimeline( timeline );
					} // end for i

					tallLightsModeG16.Active = true;
					break;
				}
				case PelrolixConfig.MODEL.SHORT:
				{
					LightButton3D[] buttons = shortLightsMode.GetComponentsInChildren<LightButton3D>( true );
					for ( int i = 0; i < buttons.Length; ++i )
					{
						buttons[ i ].RegisterTimeline( timeline );
					} // end for i

					shortLightsMode.Active = true;
					break;
				}
				case PelrolixConfig.MODEL.SHORTG16:
				{
					LightButton3D[] buttons = shortLightsModeG16.GetComponentsInChildren<LightButton3D>( true );
					for ( int i = 0; i < buttons.Length; ++i )
					{
						buttons[ i ].RegisterTimeline( timeline );
					} // end for i

					shortLightsModeG16.Active = true;
					break;
				}
			}
		}
		else
		{
			draggableParent.Active = true;
			rotateButtons.Active = true;

			// All four light panels are hidden whatever the model, so a model switch leaves none
			// visible.
			tallLightsMode.Active = false;
			shortLightsMode.Active = false;
            tallLightsModeG16.Active = false;
            shortLightsModeG16.Active = false;
		}

		// Roller buttons show only outside LightsMode. Null entries in the array are allowed and
		// skipped.
		for ( int i = 0; i < rollerButtons.Length; ++i )
		{
			if ( rollerButtons[ i ] == null )
			{
				continue;
			}

			rollerButtons[ i ].SetActive( !active );
		} // end for i
	}

	/// <summary>
	/// Callback invoked when the 3D mode has been chosen from the ModeSelector element.
	/// </summary>
	public void Initialize()
	{
		// remove any existing draggables
		if ( draggables != null )
		{
			DestroyEffectors();
		}

		// get ready for the next animation and turn off the timer
		timeline.timelineTick.AddListener( Tick );
		timeline.restoreFrame.AddListener( RestoreFrameEvent );
		switch ( animBuilder.model )
		{
			case PelrolixConfig.MODEL.TALL:
			{
				// Takes the first IK in the scene, including inactive ones; a scene with no IK
				// throws here.
				IK ik = tallRobot.GetComponentsInChildren<IK>( true )[ 0 ];
				camera3d = ik.cameraIK;
				components = tallRobot.GetComponentsInChildren<Component3D>( true );
				break;
			}
			case PelrolixConfig.MODEL.TALLG16:
			{
				IK ik = tallRobotG16.GetComponentsInChildren<IK>( true )[ 0 ];
				camera3d = ik.cameraIK;
				components = tallRobotG16.GetComponentsInChildren<Component3D>( true );
				break;
			}
			// The other models show the short robot, as AnimationBuilderPage.ActivateMode does.
			default:
			case PelrolixConfig.MODEL.SHORT:
			{
				IK ik = shortRobot.GetComponentsInChildren<IK>( true )[ 0 ];
				camera3d = ik.cameraIK;
				components = shortRobot.GetComponentsInChildren<Component3D>( true );
				break;
			}
			case PelrolixConfig.MODEL.SHORTG16:
			{
				IK ik = shortRobotG16.GetComponentsInChildren<IK>( true )[ 0 ];
				camera3d = ik.cameraIK;
				components = shortRobotG16.GetComponentsInChildren<Component3D>( true );
				break;
			}
		}

		for ( int i = 0; i < components.Length; ++i )
		{
			components[ i ].RegisterTimeline( timeline );
		} // end for i

		// create the draggable UI elements
		draggables = new List<DraggableButton>();
		// This relies on SetEffectors having run first; otherwise effectors is null and this
		// throws.
		for ( int i = 0; i < effectors.Length; ++i )
		{
			if ( effectors[ i ] == null )
			{
				continue;
			}

			GameObject go = GameObject.Instantiate( draggableButtonPrefab );
			go.transform.SetParent( draggableParent.transform, false );
			DraggableButton db = go.GetComponent<DraggableButton>();
			db.Initialize( effectors[ i ], camera3d, uiCamera, timeline );
			db.fingerDownEvent.AddListener( timeline.FingerDown );
			draggables.Add( db );
			// add forcemove to locations
			if (TutorialManager.ACTIVE) {
				// During the tutorial each draggable starts in forced movement, which OnEnable
				// later ends.
				db.TriggerForceMove(true);
			}

		} // end for i
	}

	/// <summary>
	/// allow new TouchTracker to sense forceMoveLocs after Awake calls
	/// </summary>
	public IEnumerator EndForceMove() {
		yield return new WaitForSeconds(0.01f);
		foreach (var drag in draggables)
		{
			drag.TriggerForceMove(false);
		}
	}

	/// <summary>
	/// Callback invoked per timeline tick to request all the active servos to create FrameEvents
	/// and send these to the timeline.  These service are limited to FrameEvents that can accept
	/// angle values (not the roller FrameEvent).  This method doesn't check for changes in the
	/// state of the servos, because they may have been changed from another source.
	/// </summary>
	/// <param name="frame">Frame.</param>
	private void Tick( int frame )
	{
		for ( int i = 0; i < components.Length; ++i )
		{
			// Only active servos are recorded each tick. Rollers and lights record their own
			// events.
			Servo3D s = components[ i ] as Servo3D;
			if ( s == null ||
				 !s.Active )
			{
				continue;
			}

			ServoFrameEvent fe = new ServoFrameEvent();
			// Only the angle is set, so this keyframe carries no color.
			fe.angle = s.Angle;
			timeline.InsertFrameEvent( fe, frame, s.module, s.slot );
		} // end for i
	}
}
