/*
 * Works as a virtual joystick: a pan gesture on this object sets the plane's steering vector from
 * the drag offset. Two circles mark the start point and the clamped stick position.
 */
using UnityEngine;

using TouchScript;
using TouchScript.Gestures;

public class TouchPadControl : MonoBehaviour, IControl
{
	private bool controlsEnabled = false;
	
	public void EnableControls( bool cenable )
	{
		controlsEnabled = cenable;
	}
	
	public SpriteSection bigCircle, smallCircle;
	public PlaneState plane;
	public float pow = 1f;
	public float range = 200f;
	private Vector3 startPosition;
	
	void Start()
	{
		if( plane == null )
		{
			foreach( PlaneState p in GameObject.FindGameObjectWithTag( Constants.Tags.Player ).GetComponents<PlaneState>() )
			{
				if( p.enabled )
				{
					plane = p;
				}
			}
		}

		GetComponent<PanGesture>().StateChanged += OnStateChanged;
	}
	
	private void OnStateChanged( object sender, TouchScript.Events.GestureStateChangeEventArgs e )
	{
		if( !controlsEnabled )
			return;
		
		var panGesture = sender as PanGesture;
		switch( e.State )
		{
		case TouchScript.Gestures.Gesture.GestureState.Began:
			startPosition = panGesture.WorldTransformCenter;
			
			bigCircle.enabled = true;
			bigCircle.trans.position = startPosition;
			
			smallCircle.enabled = true;
			smallCircle.trans.position = startPosition;

			break;
		case TouchScript.Gestures.Gesture.GestureState.Changed:
			Vector3 delta = panGesture.WorldTransformCenter - startPosition;
			
			// The offset is divided by range, clamped to unit length, and its length is raised to
			// pow. With range 200 and a 100-unit drag to the right, the length is 0.5; it stays
			// 0.5 at pow 1 or becomes 0.25 at pow 2, which puts the small circle 50 units from the
			// start.
			plane.nacc = new Vector3( delta.x / range, delta.y / range, 0f );

			if( plane.nacc.sqrMagnitude > 1f ) plane.nacc.Normalize();
			
			plane.nacc = plane.nacc.normalized * Mathf.Pow( plane.nacc.magnitude, pow );

			smallCircle.trans.position = startPosition + plane.nacc * range;

			break;
		case TouchScript.Gestures.Gesture.GestureState.Ended:
			bigCircle.enabled = false;
			smallCircle.enabled = false;
			
			// Releasing the pan recentres steering to zero.
			plane.nacc = Vector3.zero;
			
			break;
		}
	}
}
