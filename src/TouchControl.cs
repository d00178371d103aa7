/*
 * Maps TouchScript gestures on this object to weapon triggers. Press and long press start primary
 * fire, release stops it, and tap fires the secondary weapon, each only when the gesture ends
 * while the game is in flight.
 */
using UnityEngine;

using TouchScript;
using TouchScript.Gestures;

public class TouchControl : MonoBehaviour, IControl
{
	private bool controlsEnabled = false;
	
	public void EnableControls( bool cenable )
	{
		controlsEnabled = cenable;
	}

	public PlaneState plane;
	public PlaneWeapons weapons;
	
	void Start()
	{
		// Uses the last enabled PlaneState on the player-tagged object, with weapons taken from
		// the same object.
		if( plane == null )
		{
			foreach( PlaneState p in GameObject.FindGameObjectWithTag( Constants.Tags.Player ).GetComponents<PlaneState>() )
			{
				if( p.enabled )
				{
					plane = p;
					weapons = p.GetComponent<PlaneWeapons>();
				}
			}
		}

		// Each gesture type is optional: only the attached ones get a handler, and both press
		// kinds share onPress.
		if( GetComponent<LongPressGesture>() != null )
		{
			GetComponent<LongPressGesture>().StateChanged += onPress;
		}
		
		if( GetComponent<PressGesture>() != null )
		{
			GetComponent<PressGesture>().StateChanged += onPress;
		}
		
		if( GetComponent<ReleaseGesture>() != null )
		{
			GetComponent<ReleaseGesture>().StateChanged += onRelease;
		}
		
		if( GetComponent<TapGesture>() != null )
		{
			GetComponent<TapGesture>().StateChanged += onTap;
		}
	}

	private void onPress( object sender, TouchScript.Events.GestureStateChangeEventArgs gestureStateChangeEventArgs )
	{
		// Acting only on Ended makes each gesture trigger once rather than on every intermediate
		// state change; when MainLogic is missing, nothing happens.
		if( ( MainLogic.Instance != null ) && ( gestureStateChangeEventArgs.State == TouchScript.Gestures.Gesture.GestureState.Ended ) )
		{
			if( MainLogic.Instance.getState() == MainLogic.State.FLIGHT )
			{
				weapons.triggerPrimary( true );
			}
		}
	}
	
	private void onRelease( object sender, TouchScript.Events.GestureStateChangeEventArgs gestureStateChangeEventArgs )
	{
		if( ( MainLogic.Instance != null ) && ( gestureStateChangeEventArgs.State == TouchScript.Gestures.Gesture.GestureState.Ended ) )
		{
			if( MainLogic.Instance.getState() == MainLogic.State.FLIGHT )
			{
				weapons.triggerPrimary( false );
			}
		}
	}
	
	private void onTap( object sender, TouchScript.Events.GestureStateChangeEventArgs gestureStateChangeEventArgs )
	{
		if( ( MainLogic.Instance != null ) && ( gestureStateChangeEventArgs.State == TouchScript.Gestures.Gesture.GestureState.Ended ) )
		{
			if( MainLogic.Instance.getState() == MainLogic.State.FLIGHT )
			{
				weapons.triggerSecondary( true );
			}
		}
	}
}
