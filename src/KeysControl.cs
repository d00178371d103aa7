/*
 * Drives the player plane from the keyboard and input buttons. Each frame, handleKeys reads key
 * events for weapons, bullet time and direct tweaks of thrust, speed, damage limit and height.
 * Unless the a key has toggled them off, it then reads the Fire buttons and the Horizontal and
 * Vertical axes into the steering vector.
 */
using UnityEngine;

public class KeysControl : MonoBehaviour
{
	public PlaneState plane;
	public PlaneWeapons weapons;
	public Transform scene;
	
	private bool enabledArrows = true;
	
	void Start()
	{
		// Deactivates its own object at start, so Update runs only after something else activates
		// it again.
		gameObject.SetActive( false );
		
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
	}

	void Update()
	{
		handleKeys();
	}
	
	/// <summary>
	/// Keys handled before the enabledArrows check always work; everything after it is skipped once
	/// a has toggled it off.
	/// </summary>
	void handleKeys()
	{
		// mods
		if( Input.GetKeyUp( "a" ) )
		{
			enabledArrows = !enabledArrows;
		}

		// keyboard analogs
		if( Input.GetKeyDown( "n" ) )
		{
			weapons.triggerPrimary( true );
		}

		if( Input.GetKeyUp( "n" ) )
		{
			weapons.triggerPrimary( false );
		}

		if( Input.GetKeyUp( "m" ) )
		{
			weapons.triggerSecondary( true );
		}

		if( Input.GetKeyDown( "b" ) )
		{
			BulletTime.Instance.ToggleBulletTime();
		}

		if( Input.GetKeyUp( "h" ) )
		{
			plane.GetComponent<PlayerPlaneColliderLogic>().damageLimit += 100f;
		}

		if( Input.GetKeyUp( "=" ) )
		{
			// Adjustments: thrust changes by ±0.1, speed.x by ±10, keys 0 and 9 set thrust to 0
			// and 1, and t lifts the plane by 500 units on y.
			plane.GetComponent<PlaneState>().thrust += 0.1f;
		}
		
		if( Input.GetKeyUp( "-" ) )
		{
			plane.GetComponent<PlaneState>().thrust -= 0.1f;
		}
		
		if( Input.GetKeyUp( "]" ) )
		{
			plane.GetComponent<PlaneState>().speed.x += 10;
		}
		
		if( Input.GetKeyUp( "[" ) )
		{
			plane.GetComponent<PlaneState>().speed.x -= 10;
		}
		
		if( Input.GetKeyUp( "0" ) )
		{
			plane.GetComponent<PlaneState>().thrust = 0f;
		}
		if( Input.GetKeyUp( "9" ) )
		{
			plane.GetComponent<PlaneState>().thrust = 1f;
		}

		if( Input.GetKeyUp( "t" ) )
		{
			plane.transform.position = new Vector3( plane.transform.position.x, plane.transform.position.y + 500 , plane.transform.position.z);
		}

		if( !enabledArrows )
			return;
		
		if( Input.GetButtonDown( "Fire1" ) )
		{
			// During the engine-start phase, Fire1 starts the engine at full thrust and releases
			// the hooks instead of firing.
			if (MainLogic.Instance.getState() == MainLogic.State.START_ENGINE) {
				plane.thrust = 1f;
				MainLogic.Instance.engineStarted();
				plane.lineHooked = false;
				plane.detachHooks();
			}
			else
			{
			weapons.triggerPrimary( true );
			}
		}

		if( Input.GetButtonUp( "Fire1" ) )
		{
			weapons.triggerPrimary( false );
		}
		
		if( Input.GetButtonUp( "Fire2" ) )
		{
			weapons.triggerSecondary( true );
		}
		
		if( Input.GetButtonUp( "Fire3" ) )
		{
			BulletTime.Instance.ToggleBulletTime();
		}
		
		// Pushes the scene only when the scene stack is empty, so repeated presses don't stack it.
		if( Input.GetButtonUp( "Fire4" ) && ( SceneManager.Instance.scenes.Count == 0 ) )
		{
			SceneManager.Instance.pushScene( scene );
		}
		
		// nacc is rebuilt each frame from the two axes, which lie in [-1,1], and z stays 0.
		plane.nacc = Vector3.zero;
		plane.nacc.x = Input.GetAxis( "Horizontal" );
		plane.nacc.y = Input.GetAxis( "Vertical" );
	}
	
}
