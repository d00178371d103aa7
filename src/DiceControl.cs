/*
 * Drives the player plane from DicePlus dice through a small setup state machine: connect, hold
 * the die face-down, then tap to start. After that it turns accelerometer readouts into the
 * plane's steering vector and dice gestures into weapon triggers. Connector callbacks, readout
 * callbacks and the public readyDICE, disreadyDICE and handleReadyTap methods all read and write
 * the shared state field. While state is NONE, every callback ignores input apart from listener
 * bookkeeping. Update shows the matching prompt object and pulses the dice LEDs during the two
 * ready states.
 */
using UnityEngine;
using System.Collections;

using Holoville.HOTween;
using TouchScript;
using TouchScript.Gestures;

public class DiceControl : EmptyDicePlusListener, IDicePlusConnectorListener, IControl
{
	/// <summary>
	/// Die orientation moves the state between GET_READY and PRESS_READY, and only handleReadyTap
	/// moves it from PRESS_READY into GAME.
	/// </summary>
	private enum State
	{
		NONE,
		DISCONNECTED,
		CONNECTING,
		GET_READY,
		PRESS_READY,
		GAME
	}
	
	/// <summary>
	/// Gates steering and every gesture handler, and is set only through EnableControls.
	/// </summary>
	private bool controlsEnabled = false;
	
	public void EnableControls( bool cenable )
	{
		controlsEnabled = cenable;
	}
	
	public PlaneState plane;
	public PlaneWeapons weapons;

	public AnimationCurve anim;

	public Transform disconnectedScene, connectingScene, getReadyScene;
	
	private State state = State.NONE;
	/// <summary>
	/// Real-time moment after which Update may start the next LED animation; it is compared with
	/// Time.realtimeSinceStartup, so the pulses keep their pace when the time scale changes.
	/// </summary>
	private float nextAnimation = 0f;
	
	public GameObject pressReady, getReady;
	
	void Start()
	{
		// When no plane is assigned, the last enabled PlaneState on the player-tagged object is
		// used, and weapons comes from that same object; if none is enabled, both stay unset.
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
		
		// Tweens update on real time, so the tutorial sequence animates independently of
		// Time.timeScale.
		HOTween.Init( false, false, true );
		HOTween.EnableOverwriteManager (true);
		HOTween.defUpdateType = UpdateType.TimeScaleIndependentUpdate;
		
		// These starting colours must match the reset in onAccelerometerReadout when the state
		// leaves PRESS_READY.
		tapMsg.color = new Color( 1f, 1f, 1f, 0.25f );
		
		holdSprite.color = whiteOpaque;
		tapSprite.color = whiteTransparent;
		
		// Over one second the tap text brightens from alpha 0.25 to 0.75; from 0.5 s the hold
		// sprite fades out while the tap sprite fades in along the anim curve. The sequence is not
		// killed on completion, so it can be restarted each time PRESS_READY is entered.
		tap = new Sequence();
		tap.Insert( 0f, HOTween.To( tapMsg, 1f, new TweenParms().Prop( "color", new Color( 1f, 1f, 1f, 0.75f ) ) ) );
		tap.Insert( 0.5f, HOTween.To( holdSprite, 0.5f, new TweenParms().Prop( "color", whiteTransparent ) ) );
		tap.Insert( 0.5f, HOTween.To( tapSprite, 0.5f, new TweenParms().Prop( "color", whiteOpaque ).Ease( anim ) ) );
		tap.autoKillOnComplete = false;
		
		if( DicePlusConnector.Instance != null )
		{
			DicePlusConnector.Instance.registerListener( this );
			
			// Dice connected before this component started get the same subscription and
			// registration as new connections; state is still NONE here, so no scene changes.
			foreach( DicePlus die in DicePlusConnectionManager.Instance.getConnectedDice() )
			{
				onConnectionEstablished( die );
			}
		}
	}
	
	void OnDestroy()
	{
		if( DicePlusConnector.Instance != null )
		{
			DicePlusConnector.Instance.unregisterListener( this );
		}
		
		if( DicePlusConnectionManager.Instance != null )
		{
			foreach( DicePlus die in DicePlusConnectionManager.Instance.getConnectedDice() )
			{
				die.unregisterListener( this );
			}
		}
	}
	
	public bool isDiceGameReady()
	{
		return state == State.GAME;
	}
	
	void Update()
	{
		if( DicePlusConnectionManager.Instance != null )
		{
			if( state == State.PRESS_READY )
			{
				pressReady.SetActive( true );
				getReady.SetActive( false );
	
				// Re-triggers the blink for every connected die at most every 0.5 s of real time.
				if( Time.realtimeSinceStartup > nextAnimation )
				{
					foreach( DicePlus die in DicePlusConnectionManager.Instance.getConnectedDice() )
					{
						die.runBlinkAnimation( DicePlusConnector.LedFace.SIDE_3, 10, Color.green, 250, 500, 1 );
					}
	
					nextAnimation = Time.realtimeSinceStartup + 0.5f;
				}
			}
			else
			if( state == State.GET_READY )
			{
				pressReady.SetActive( false );
				getReady.SetActive( true );
	
				if( Time.realtimeSinceStartup > nextAnimation )
				{
					foreach( DicePlus die in DicePlusConnectionManager.Instance.getConnectedDice() )
					{
						die.runFadeAnimation( DicePlusConnector.LedFace.SIDE_4, 10, Color.white, 250, 0 );
					}
	
					nextAnimation = Time.realtimeSinceStartup + 0.5f;
				}
			}
		}
	}
	
	/// <summary>
	/// With at least one die connected this goes straight to the get-ready scene; otherwise it
	/// waits in CONNECTING until onConnectionEstablished moves it on.
	/// </summary>
	public void readyDICE()
	{
		if( DicePlusConnectionManager.Instance.getConnectedDice().Count > 0 )
		{
			SceneManager.Instance.replaceScene( getReadyScene );
			
			state = State.GET_READY;
		}
		else
		{
			SceneManager.Instance.replaceScene( connectingScene );
			
			state = State.CONNECTING;
		}
	}
	
	/// <summary>
	/// Returns to idle, after which readouts, gestures and connection changes are ignored, though
	/// dice are still subscribed or unregistered.
	/// </summary>
	public void disreadyDICE()
	{
		state = State.NONE;
	}
	
	public void onConnectionLost(DicePlus dicePlus)
	{
		// Unregistering happens before the idle check, so a lost die never stays registered.
		dicePlus.unregisterListener(this);
		
		if( state == State.NONE )
			return;
		
		// During play the disconnected scene is pushed over the current one; during setup it
		// replaces it.
		if( state == State.GAME )
			SceneManager.Instance.pushScene( disconnectedScene );
		else
			SceneManager.Instance.replaceScene( disconnectedScene );
		
		state = State.DISCONNECTED;
	}
	
	public void onConnectionFailed(DicePlus dicePlus, int errorCode, string excpMsg)
	{
		dicePlus.unregisterListener(this);
		
		if( state == State.NONE )
			return;
		
		if( state == State.GAME )
			SceneManager.Instance.pushScene( disconnectedScene );
		else
			SceneManager.Instance.replaceScene( disconnectedScene );

		state = State.DISCONNECTED;
	}
	
	public void onConnectionEstablished(DicePlus dicePlus)
	{
		// Subscribing and registering come before the idle check, so dice that connect while idle
		// already send readouts once the flow starts.
		dicePlus.subscribeAccelerometerReadouts( 30, DicePlusConnector.AccelerometerReadoutType.DOUBLE_PRECISION_FLOAT );
		dicePlus.subscribeTouchReadouts();
		dicePlus.registerListener(this);
		
		if( state == State.NONE )
			return;
		
		SceneManager.Instance.replaceScene( getReadyScene );
		
		state = State.GET_READY;
	}
	
	public void onScanStarted()
	{}
	
	public void onScanFinished(bool fail)
	{}
	
	public void onNewDie(DicePlus dicePlus)
	{}
	
	public void onBluetoothStateChanged(DicePlusConnector.BluetoothState state)
	{}
	
	/// <summary>
	/// Readouts arriving in CONNECTING or DISCONNECTED fall through every branch and are ignored.
	/// </summary>
	public override void onAccelerometerReadout(DicePlus dicePlus, long time, Vector3 v, int type, string error)
	{
		if( state == State.NONE )
			return;
		
		if( state == State.GAME )
		{
			if( !controlsEnabled )
				return;
			
			// Die axes are swapped and negated: plane x comes from -v.y and plane y from -v.x,
			// each scaled by controlMultiply/1000 and clamped to [-1,1]. With the default 1.66,
			// v.y = -300 gives x = 0.498, and any component beyond about 602 saturates.
			plane.nacc = new Vector3( Mathf.Clamp( -v.y * controlMultiply / 1000f, -1f, 1f ), Mathf.Clamp( -v.x * controlMultiply / 1000f, -1f, 1f ), 0f );
		}
		else
		if( ( state == State.GET_READY ) || ( state == State.PRESS_READY ) )
		{
			State oldState = state;

			// Counts as face-down when the readout lies within 30° of -Z. For example, (0,0,-1000)
			// gives a dot of 1 and becomes PRESS_READY, while (600,0,-800) gives 0.8 and stays
			// GET_READY.
			if( Vector3.Dot( v.normalized, -Vector3.forward ) > COS_PI_BY_6 )
			{
				state = State.PRESS_READY;
			}
			else
			{
				state = State.GET_READY;
			}
			
			// The tutorial reacts only to a change, so repeated samples in the same state don't
			// restart the sequence.
			if( oldState != state )
			{
				if( state == State.PRESS_READY )
				{
					tap.Restart();
				}
				else
				{
					// Pausing alone would leave the tween halfway through, so the colours are
					// reset to their Start values.
					tap.Pause();
					tapMsg.color = new Color( 1f, 1f, 1f, 0.25f );
					holdSprite.color = whiteOpaque;
					tapSprite.color = whiteTransparent;
				}
			}
		}
	}
	
	/// <summary>
	/// Bit for a 1-based face number: face 1 gives 1 and face 3 gives 4.
	/// </summary>
	private int wallToMask( int face )
	{
		return 1 << (face - 1);
	}

	/// <summary>
	/// The only way into GAME, and only from PRESS_READY; it also gives every die a plain LED
	/// animation and starts the ASK tutorial.
	/// </summary>
	public void handleReadyTap()
	{
		if( state == State.PRESS_READY )
		{
			state = State.GAME;
			
			foreach( DicePlus die in DicePlusConnectionManager.Instance.getConnectedDice() )
			{
				die.runStandardAnimation( DicePlusConnector.LedFace.SIDE_ALL, 10, DicePlusConnector.AnimationType.PLAIN );
			}
			
			TutorialManager.RunTutorial( TutorialManager.TutorialElements.ASK );
		}
	}
	
	protected void OnDiceLongPress( DiceLongPressGestureEventArgs e )
	{
		if( state == State.NONE )
			return;
		
		if( !controlsEnabled )
			return;
		
		if( e.IsPressed )
		{
			if( MainLogic.Instance.getState() == MainLogic.State.FLIGHT )
			{
				weapons.triggerPrimary( true );
			}
		}
		else
		{
			// Release stops primary fire in any game state, so fire started in flight stops even
			// if flight ended while the press was held.
			weapons.triggerPrimary( false );
		}
	}
	
	protected void OnDiceTap( DiceTapGestureEventArgs e )
	{
		if( state == State.NONE )
			return;
		
		if( !controlsEnabled )
			return;
		
		if( MainLogic.Instance.getState() == MainLogic.State.FLIGHT )
		{
			weapons.triggerSecondary( true );
		}
	}
	
	protected void OnDiceShake( DiceShakeGestureEventArgs e )
	{
		if( state == State.NONE )
			return;
		
		if( !controlsEnabled )
			return;
		
		if( loadingScene )
			SceneManager.Instance.replaceScene( loadingScene );

		// The coroutine waits one frame before loading the main game scene, so the loading-scene
		// swap gets a frame first.
		StartCoroutine( LoadLevelAfterFrame() );
	}
	
	IEnumerator LoadLevelAfterFrame(){
		yield return null;
		Application.LoadLevel("1main-gamescene");
	}

	//tutorial
	public TextMesh holdMsg, tapMsg;
	public SpriteSection holdSprite, tapSprite;
	
	private Color whiteOpaque = new Color( 1f, 1f, 1f, 1f );
	private Color whiteTransparent = new Color( 1f, 1f, 1f, 0f );
	
	private Sequence hold, tap;

	public Transform loadingScene;
	
	/// <summary>
	/// cos(π/6) ≈ 0.866, the dot-product threshold for the face-down check.
	/// </summary>
	private float COS_PI_BY_6 = Mathf.Cos( Mathf.PI / 6 );
	public float controlMultiply = 1.66f;
}
