/*
 * Flight tests run either on bare planes made inside Build or on the full game level reached
 * through Play. Axis input, debug keys and Fire1 are given through Host and Program, and the tests
 * check the state of PlanePhysics, MainLogic, the gun and the arresting wire. Wire puts a trigger
 * wire at the player and, once, a hook on the plane. Hooking depends on the game state, the crash
 * flag and the wire's heading. The bullet-time tests check the time scale, the physics step, music
 * pitch and field of view as they ease in and out, and check that a pause holds the scale where it
 * was.
 */
using UnityEngine;
using Xunit;

// Flight, carrier take-off and landing, bullet time.
public class FlightTests : GameTest
{
	// A bare plane in the air, for the physics rules (inside Build).
	static PlanePhysics Plane(float speed, float thrust)
	{
		GameObject go = Levels.Go("Plane");
		// Gravity is off, so only PlanePhysics moves the plane.
		go.AddComponent<Rigidbody>().useGravity = false;
		PlanePhysics plane = go.AddComponent<PlanePhysics>();
		// speed.x is the forward speed that the tests set and read.
		plane.speed.x = speed;
		plane.thrust = thrust;
		return plane;
	}

	[Fact]
	public void AxesClimbTurnAndRollThePlaneAndInvertFlipsPitch()
	{
		Play();
		Program.TakeOff();
		// After take-off the player is at least 125 along z and the plane may lift off.
		Assert.True(Levels.player.transform.position.z >= 125f && Levels.plane.mayTakeoff());
		Transform p = Levels.player.transform;
		float y = p.position.y, speed = Levels.plane.speed.x;
		Host.SetAxis("Vertical", -1f);
		Program.Run(1f);
		// Full back stick for 1 s pitches the nose to 285 degrees (75 up). The plane climbs more
		// than 25 m and loses more than 3 of speed.
		Assert.Equal(285f, p.eulerAngles.x, 1f);
		Assert.True(p.position.y > y + 25f && Levels.plane.speed.x < speed - 3f);
		Host.SetAxis("Vertical", 0f);
		Host.SetAxis("Horizontal", 1f);
		Program.Run(1f);
		// Full right for 1 s turns the heading to 45 degrees and rolls to 300 (60 the other way).
		Assert.Equal(45f, p.eulerAngles.y, 1f);
		Assert.Equal(300f, p.eulerAngles.z, 1f);

		Host.SetAxis("Horizontal", 0f);
		// With the Y axis inverted, the same back stick pitches the nose to 75 degrees down and
		// the plane descends.
		MusicManager.Instance.InvertYAxis = true;
		y = p.position.y;
		Host.SetAxis("Vertical", -1f);
		Program.Run(1f);
		Assert.Equal(75f, p.eulerAngles.x, 1f);
		Assert.True(p.position.y < y - 25f);
	}

	[Fact]
	public void ThrustSettlesAtTheDragLimitAndSpeedIsCapped()
	{
		PlanePhysics slow = null, fast = null;
		Build(() => { slow = Plane(0f, 1f); fast = Plane(300f, 1f); });
		Host.Step(0.02f);
		// After one 0.02 s step from 300, the fast plane's speed is 170.64.
		Assert.Equal(170.64f, fast.speed.x, 0.01f);
		Host.Run(250f, 0.25f);
		// From 0 and from 300, both planes end at the same speed under full thrust.
		Assert.Equal(142.2f, slow.speed.x, 0.5f);
		Assert.Equal(142.2f, fast.speed.x, 0.5f);
	}

	[Fact]
	public void StalledPlaneSinksAndRecoversAboveStallSpeed()
	{
		PlanePhysics stall = null, still = null;
		Build(() => { stall = Plane(5f, 0f); stall.allowStall = true; still = Plane(5f, 0f); });
		Host.Run(1f);
		float sink = stall.speed.y;
		// After 1 s the stalling plane sinks at about 4.9 and has lost more than 2 m of height.
		// The plane without allowStall keeps zero vertical speed and stays level.
		Assert.Equal(-4.9f, sink, 0.2f);
		Assert.True(stall.transform.position.y < -2f);
		Assert.Equal(0f, still.speed.y);
		Assert.Equal(0f, still.transform.position.y, 3);
		stall.speed.x = 50f;
		Host.Run(1f);
		// Back at 50, the sink rate shrinks to between a fifth and a half of what it was.
		Assert.InRange(stall.speed.y, sink * 0.5f, sink * 0.2f);
	}

	[Fact]
	public void OnTheGroundThePlaneRollsFlatWithGroundEffectAndBrakes()
	{
		PlanePhysics ground = null, air = null;
		Build(() =>
		{
			ground = Plane(0f, 1f);
			// grounded = 1 marks the plane as on the ground, and the pitch of -20 checks that it
			// is levelled.
			ground.grounded = 1;
			ground.transform.eulerAngles = new Vector3(-20f, 0f, 0f);
			air = Plane(0f, 1f);
		});
		Host.Run(1f);
		// Ground effect gives the rolling plane 1.75 times the speed of the plane in the air after
		// 1 s.
		Assert.Equal(1.75f * air.speed.x, ground.speed.x, 0.05f);
		// The body's vertical velocity is 0 on the ground despite the pitch.
		Assert.Equal(0f, ground.rigidbody.velocity.y);
		ground.thrust = 0f;
		float v = ground.speed.x;
		Host.Step(0.02f);
		// With thrust off, one 0.02 s step divides the ground speed by 1.01.
		Assert.Equal(v / 1.01f, ground.speed.x, 0.01f);
		Host.Run(4f);
		// Within 4 s the braking brings the plane to exactly 0.
		Assert.Equal(0f, ground.speed.x);
	}

	[Fact]
	public void DebugKeysChangeThrustSpeedDamageLimitAndHeightAndAToggleTheArrows()
	{
		Play();
		PlanePhysics plane = Levels.plane;
		// Keys 9, -, = and 0 set thrust to 1, lower it by 0.1, raise it by 0.1 and set it to 0.
		Program.Press("9", 0f);
		Assert.Equal(1f, plane.thrust);
		Program.Press("-", 0f);
		Assert.Equal(0.9f, plane.thrust, 3);
		Program.Press("=", 0f);
		Assert.Equal(1f, plane.thrust, 3);
		Program.Press("0", 0f);
		Assert.Equal(0f, plane.thrust);
		float x = plane.speed.x;
		// ] and [ add and take away 10 of speed; h sets the damage limit to 200, and t lifts the
		// player by 500.
		Program.Press("]", 0f);
		Assert.Equal(x + 10f, plane.speed.x, 0.1f);
		Program.Press("[", 0f);
		Assert.Equal(x, plane.speed.x, 0.1f);
		Program.Press("h", 0f);
		Assert.Equal(200f, Levels.player.GetComponent<PlayerPlaneColliderLogic>().damageLimit);
		float y = Levels.player.transform.position.y;
		Program.Press("t", 0f);
		Assert.Equal(y + 500f, Levels.player.transform.position.y, 0.1f);

		// With the first a, Fire1 leaves the state at START_ENGINE and the right stick leaves
		// nacc.x at 0. A second a brings nacc.x back to 1.
		Program.Press("a", 0f);
		Host.SetAxis("Horizontal", 1f);
		Program.Press("Fire1", 0f);
		Assert.Equal(0f, plane.nacc.x);
		Assert.Equal(MainLogic.State.START_ENGINE, MainLogic.Instance.state);
		Program.Press("a", 0f);
		Assert.Equal(1f, plane.nacc.x);
	}

	[Fact]
	public void Fire1StartsTheEngineAndReleasesTheHooksThenFires()
	{
		Play();
		LineRenderer wire = Wire(0f);
		// Held by a wire, still rolling.
		Levels.plane.speed.x = 5f;
		// A rolling plane held on the wire, as after a landing.
		Levels.plane.lineHooked = true;
		Levels.plane.attachHook(wire.GetComponent<ArrestingGear>());
		Program.Press("Fire1", 0f);
		Assert.Equal(1f, Levels.plane.thrust);
		Assert.Equal(MainLogic.State.FLIGHT, MainLogic.Instance.state);
		Assert.False(Levels.plane.lineHooked);
		// Releasing the hooks puts the wire back on the gear's rest positions.
		Assert.Equal(wire.GetComponent<ArrestingGear>().positions, wire.positions);
		// The press that starts the engine does not fire the gun; holding Fire1 fires it on the
		// next frame, and releasing it stops.
		Assert.False(Levels.gun.triggered);
		Host.SetButton("Fire1", true);
		Program.Frame();
		Assert.True(Levels.gun.triggered);
		Host.SetButton("Fire1", false);
		Program.Frame();
		Assert.False(Levels.gun.triggered);
	}

	[Fact]
	public void LeavingDeckOrPadInTheAirIsFlightWhileRollingStays()
	{
		Play();
		GameObject wheel = Levels.wheel, player = Levels.player;
		Collider deck = Levels.deck.collider, pad = Levels.pad.collider;
		wheel.SendMessage("OnTriggerEnter", pad);
		// The wheel touching the pad leaves grounded at 0.
		Assert.Equal(0, Levels.plane.grounded);
		wheel.SendMessage("OnTriggerEnter", deck);
		player.SendMessage("OnTriggerEnter", pad);
		wheel.SendMessage("OnTriggerExit", deck);
		// The player is still on the pad, so leaving the deck keeps START_ENGINE.
		Assert.Equal(MainLogic.State.START_ENGINE, MainLogic.Instance.state);
		wheel.SendMessage("OnTriggerEnter", deck);
		player.SendMessage("OnTriggerExit", pad);
		// The wheel is on the deck again, so leaving the pad keeps START_ENGINE too.
		Assert.Equal(MainLogic.State.START_ENGINE, MainLogic.Instance.state);
		wheel.SendMessage("OnTriggerExit", deck);
		// With neither deck nor pad under it, the plane is in FLIGHT.
		Assert.Equal(MainLogic.State.FLIGHT, MainLogic.Instance.state);

		MainLogic.Instance.setState(MainLogic.State.START_ENGINE);
		player.SendMessage("OnTriggerEnter", pad);
		// Leaving the pad without touching the deck also gives FLIGHT.
		player.SendMessage("OnTriggerExit", pad);
		Assert.Equal(MainLogic.State.FLIGHT, MainLogic.Instance.state);
	}

	// A carrier's arresting wire at the player, turned by yaw from its heading; the plane gets a hook.
	static LineRenderer Wire(float yaw)
	{
		LineRenderer line = null;
		Build(() =>
		{
			// The hook is created once, at the player's origin, and later calls reuse it.
			if (Levels.plane.arrestingHook == null)
				(Levels.plane.arrestingHook = Levels.Go("Hook", Levels.player).transform).localPosition = Vector3.zero;
			GameObject go = Levels.Go("Wire");
			// The layer, the tag and a trigger collider are how the wire is recognised when the
			// player touches it.
			go.layer = Constants.Layer.TagCompared;
			go.tag = Constants.Tags.LandingLine;
			go.AddComponent<BoxCollider>().isTrigger = true;
			line = go.AddComponent<LineRenderer>();
			// Four points: two ends and two middle points that bend to the hook.
			line.SetVertexCount(4);
			go.AddComponent<ArrestingGear>();
			go.transform.position = Levels.player.transform.position;
			// The wire's heading is the player's heading turned by yaw.
			go.transform.eulerAngles = new Vector3(0f, Levels.player.transform.eulerAngles.y + yaw, 0f);
		});
		return line;
	}

	[Fact]
	public void WireCaughtInFlightBendsStopsRepairsAndCountsALanding()
	{
		Play();
		Program.TakeOff();
		LineRenderer wire = Wire(0f);
		PlayerPlaneColliderLogic logic = Levels.player.GetComponent<PlayerPlaneColliderLogic>();
		// 40 of damage, which the landing is expected to repair to 0.
		logic.damage = 40f;
		int landings = TimeWatcher.Instance.getStatistic(TimeWatcher.StatElements.NAVAL_LANDING);
		Levels.player.SendMessage("OnTriggerEnter", wire.collider);
		Assert.True(Levels.plane.lineHooked);
		Assert.Equal(0f, Levels.plane.thrust);
		// Catching the wire cuts thrust and sends "vibrate-arrested".
		Assert.Contains("vibrate-arrested", GearConnector.Instance.sent);
		Program.Run(0.2f);
		Vector3 hook = wire.transform.InverseTransformPoint(Levels.plane.arrestingHook.position);
		Assert.Equal(hook.z, wire.positions[1].z, 0.5f);
		// Middle points 1 and 2 follow the hook more than 3 along the wire's z, so the wire is
		// bent.
		Assert.True(hook.z > 3f && wire.positions[2].z == wire.positions[1].z);

		Program.Run(2f);
		// After 2 s more the plane has stopped, is off the hook, is repaired and has a naval
		// landing counted. The state is back to START_ENGINE, and the wire's points are reset.
		Assert.Equal(0f, Levels.plane.speed.x);
		Assert.False(Levels.plane.lineHooked);
		Assert.Equal(0f, logic.damage);
		Assert.Equal(landings + 1, TimeWatcher.Instance.getStatistic(TimeWatcher.StatElements.NAVAL_LANDING));
		Assert.Equal(MainLogic.State.START_ENGINE, MainLogic.Instance.state);
		Assert.Equal(wire.GetComponent<ArrestingGear>().positions, wire.positions);
	}

	[Fact]
	public void WireNotCaughtBeforeFlightWhenCrashedOrAcrossButCaughtReversed()
	{
		Play();
		PlanePhysics plane = Levels.plane;
		// Wires at 0, 60 and 170 degrees from the player's heading.
		LineRenderer along = Wire(0f), across = Wire(60f), reversed = Wire(170f);
		// Play leaves the state at START_ENGINE, and the wire is not caught before FLIGHT.
		Levels.player.SendMessage("OnTriggerEnter", along.collider);
		Assert.False(plane.lineHooked);
		MainLogic.Instance.setState(MainLogic.State.FLIGHT);
		// 60 degrees across: not caught.
		Levels.player.SendMessage("OnTriggerEnter", across.collider);
		Assert.False(plane.lineHooked);
		plane.crashed = true;
		// A crashed plane catches nothing.
		Levels.player.SendMessage("OnTriggerEnter", along.collider);
		Assert.False(plane.lineHooked);
		plane.crashed = false;
		Levels.player.SendMessage("OnTriggerEnter", reversed.collider);
		// 170 degrees, nearly reversed, is caught.
		Assert.True(plane.lineHooked);
	}

	/// <summary>
	/// Counts the time-scale changes it is told about.
	/// </summary>
	class Listener : BulletTime.TimeScaleChangeListener
	{
		public int told;
		public void OnTimeScaleChange() { told++; }
	}

	[Fact]
	public void BulletTimeEasesTimePhysicsPitchAndFovToSlowAndBack()
	{
		Play();
		Listener listener = new Listener();
		BulletTime.Instance.registerListener(listener);
		Program.Press("b", 0f);
		Program.Run(0.5f);
		// Half a second in, the scale is easing: between 0.9 and 0.6.
		Assert.InRange(Time.timeScale, 0.6f, 0.9f);
		Program.Run(1f);
		Assert.Equal(0.5f, Time.timeScale);
		// The physics step and music pitch follow the scale: 0.02 × 0.5 = 0.01 and pitch 0.5. The
		// field of view narrows from 75 to 67.5.
		Assert.Equal(0.01f, Time.fixedDeltaTime, 5);
		Assert.Equal(0.5f, MusicManager.Instance.audio.pitch);
		Camera cam = GameObject.FindGameObjectWithTag(Constants.Tags.MainCamera).camera;
		Assert.Equal(67.5f, cam.fieldOfView, 3);
		// The listener is told more than 20 times during the ease.
		Assert.True(listener.told > 20);

		Program.Press("Fire3", 0f);
		Program.Run(1.5f);
		Assert.Equal(1f, Time.timeScale);
		// Fire3 eases everything back within 1.5 s: scale 1, step 0.02, pitch 1, view 75.
		Assert.Equal(0.02f, Time.fixedDeltaTime, 5);
		Assert.Equal(1f, MusicManager.Instance.audio.pitch);
		Assert.Equal(75f, cam.fieldOfView, 3);
	}

	[Fact]
	public void PauseHoldsBulletTimeWhereItWas()
	{
		Play();
		Program.Press("b", 0f);
		Program.Run(0.3f);
		Program.Press("Fire4", 0f);
		float scale = BulletTime.Instance.scale;
		// Fire4 pauses the game with timeScale 0.
		Assert.Equal(0f, Time.timeScale);
		Program.Run(2f);
		// While paused, bullet time's own scale does not move.
		Assert.Equal(scale, BulletTime.Instance.scale, 2);
		Program.Tap(Levels.back);
		// Tapping back resumes at the held scale or up to 0.1 below it, and the ease then goes on
		// to 0.5.
		Assert.InRange(Time.timeScale, scale - 0.1f, scale);
		Program.Run(1.5f);
		Assert.Equal(0.5f, Time.timeScale);
	}
}
