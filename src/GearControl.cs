/*
 * Does the same job as the dice controller for a device reached through GearConnector. It runs a
 * setup state machine that waits for a face-down orientation and a ready tap, then maps
 * accelerometer readouts to the plane's steering vector and long-press and tap callbacks to weapon
 * triggers. It keeps a single connector-wide listener and drives no LEDs. When the orientation
 * state flips, it sends the device a READY or FACE string. The shared state field is written by
 * the connector callbacks, the readouts and the public ready methods, and NONE makes all of them
 * ignore input.
 */
using UnityEngine;
using System.Collections;

using Holoville.HOTween;


public class GearControl : GearListener, IControl
{
	private enum State
	{
		NONE,
		DISCONNECTED,
		CONNECTING,
		GET_READY,
		PRESS_READY,
		GAME
	}
	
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
	
	public GameObject pressReady, getReady;
	
	void Start()
	{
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
		
		// Tweens update on real time, so the tutorial plays independently of Time.timeScale.
		HOTween.Init( false, false, true );
		HOTween.EnableOverwriteManager (true);
		HOTween.defUpdateType = UpdateType.TimeScaleIndependentUpdate;
		
		tapMsg.color = new Color( 1f, 1f, 1f, 0.25f );
		
		holdSprite.color = whiteOpaque;
		tapSprite.color = whiteTransparent;
		
		// Same timeline as the dice tutorial: text alpha goes from 0.25 to 0.75 over 1 s, and from
		// 0.5 s the hold sprite fades out while the tap sprite fades in. It is kept alive for
		// Restart.
		tap = new Sequence();
		tap.Insert( 0f, HOTween.To( tapMsg, 1f, new TweenParms().Prop( "color", new Color( 1f, 1f, 1f, 0.75f ) ) ) );
		tap.Insert( 0.5f, HOTween.To( holdSprite, 0.5f, new TweenParms().Prop( "color", whiteTransparent ) ) );
		tap.Insert( 0.5f, HOTween.To( tapSprite, 0.5f, new TweenParms().Prop( "color", whiteOpaque ).Ease( anim ) ) );
		tap.autoKillOnComplete = false;
		
		if( GearConnector.Instance != null )
		{
			GearConnector.Instance.registerListener( this );
			
			// A device that is already connected is sent READY at start, while state stays NONE.
			if( GearConnector.Instance.isGearConnected() )
			{
				GearConnector.Instance.sendToGear( "READY" );
			}
		}
	}
	
	void OnDestroy()
	{
		if( GearConnector.Instance != null )
		{
			GearConnector.Instance.unregisterListener( this );
		}
	}
	
	public bool isDiceGameReady()
	{
		return state == State.GAME;
	}
	
	void Update()
	{
		if( GearConnector.Instance != null )
		{
			// Only toggles the two prompt objects each frame; no LED timing is involved.
			if( state == State.PRESS_READY )
			{
				pressReady.SetActive( true );
				getReady.SetActive( false );
			}
			else
			if( state == State.GET_READY )
			{
				pressReady.SetActive( false );
				getReady.SetActive( true );
			}
		}
	}
	
	/// <summary>
	/// Chooses the get-ready or connecting scene from the connector's connection flag; from
	/// CONNECTING, onConnectionEstablished later moves on to GET_READY.
	/// </summary>
	public void readyGEAR()
	{
		if( GearConnector.Instance.isGearConnected() )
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
	
	public void disreadyGEAR()
	{
		state = State.NONE;
	}
	
	public override void onConnectionLost()
	{
		if( state == State.NONE )
			return;
		
		// Pushed during play, replaced during setup.
		if( state == State.GAME )
			SceneManager.Instance.pushScene( disconnectedScene );
		else
			SceneManager.Instance.replaceScene( disconnectedScene );
		
		state = State.DISCONNECTED;
	}

	public override void onConnectionEstablished()
	{
		if( state == State.NONE )
			return;
		
		SceneManager.Instance.replaceScene( getReadyScene );
		
		state = State.GET_READY;
	}

	public override void onReceiveFromGear(string msg)
	{}

	public override void onAccelerometerReadout( Vector3 v )
	{
		if( state == State.NONE )
			return;
		
		if( state == State.GAME )
		{
			if( !controlsEnabled )
				return;
			
			// Axes are used as given, with no swap or negation: x and y are each scaled by
			// controlMultiply/1000 and clamped to [-1,1], so v.x = 300 gives 0.498.
			plane.nacc = new Vector3( Mathf.Clamp( v.x * controlMultiply / 1000f, -1f, 1f ), Mathf.Clamp( v.y * controlMultiply / 1000f, -1f, 1f ), 0f );
		}
		else
		if( ( state == State.GET_READY ) || ( state == State.PRESS_READY ) )
		{
			State oldState = state;
			
			// Face-down means within 30° of -Z, that is, a dot product above about 0.866.
			if( Vector3.Dot( v.normalized, -Vector3.forward ) > COS_PI_BY_6 )
			{
				state = State.PRESS_READY;
			}
			else
			{
				state = State.GET_READY;
			}
			
			if( oldState != state )
			{
				if( state == State.PRESS_READY )
				{
					// Messages go out only on a transition and only while connected, so the device
					// receives one READY or FACE per change.
					if( GearConnector.Instance.isGearConnected() )
					{
						GearConnector.Instance.sendToGear( "READY" );
					}

					tap.Restart();
				}
				else
				{
					if( GearConnector.Instance.isGearConnected() )
					{
						GearConnector.Instance.sendToGear( "FACE" );
					}

					// After pausing, the tutorial colours are reset to their Start values.
					tap.Pause();
					tapMsg.color = new Color( 1f, 1f, 1f, 0.25f );
					holdSprite.color = whiteOpaque;
					tapSprite.color = whiteTransparent;
				}
			}
		}
	}
	
	/// <summary>
	/// Face 1 maps to 1 and face 4 to 8.
	/// </summary>
	private int wallToMask( int face )
	{
		return 1 << (face - 1);
	}

	public void handleReadyTap()
	{
		if( state == State.PRESS_READY )
		{
			// No LED command is sent here; only the ASK tutorial starts.
			state = State.GAME;
			
			TutorialManager.RunTutorial( TutorialManager.TutorialElements.ASK );
		}
	}
	
	public override void OnGearLongPress(bool isPressed)
	{
		if( state == State.NONE )
			return;
		
		if( !controlsEnabled )
			return;
		
		if( isPressed )
		{
			if( MainLogic.Instance.getState() == MainLogic.State.FLIGHT )
			{
				weapons.triggerPrimary( true );
			}
		}
		else
		{
			// Release always stops primary fire, even outside flight.
			weapons.triggerPrimary( false );
		}
	}
	
	public override void OnGearTap()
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
	
	protected void OnGearShake()
	{
		if( state == State.NONE )
			return;
		
		if( !controlsEnabled )
			return;
		
		if( loadingScene )
			SceneManager.Instance.replaceScene( loadingScene );

		// Waits one frame before loading the main game scene.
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
	
	private float COS_PI_BY_6 = Mathf.Cos( Mathf.PI / 6 );
	public float controlMultiply = 1.66f;
}
