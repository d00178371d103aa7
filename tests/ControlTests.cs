/*
 * Checks each control (tilt, touch pad, touch fire and bullet time, a connected die and a watch)
 * against the plane of the running level. Most cases go to the game level with Program.ToGame,
 * pick a control with Choose, pass its connect and ready scenes (the top scene's name is asserted
 * at each step), then Fly closes the question and starts the engine. Input moves Levels.plane.nacc
 * only after that, and Pitches checks that a held input has turned the plane. Die and watch
 * readouts come in through the connector singletons' Send methods.
 */
using System.Collections.Generic;
using UnityEngine;
using TouchScript;
using TouchScript.Gestures;
using Xunit;

// Tilt, touch, die and watch control.
public class ControlTests : GameTest
{
	/// <summary>
	/// The first live object of type T.
	/// </summary>
	static T Find<T>() where T : Object { return (T)Object.FindObjectOfType(typeof(T)); }

	// In the game level (ToGame done): the control chosen on the controls scene, as the touch one is.
	static void Choose(ControlManager.ControlType type)
	{
		GameObject choice = null;
		// The new button copies coactivate from the touch choice, so choosing it works like
		// choosing touch with only the type changed.
		Build(() => choice = Levels.Button<ChangeControls>("Choice", Levels.controls,
			b => { b.type = type; b.coactivate = Levels.touchChoice.GetComponent<ChangeControls>().coactivate; }));
		Program.Tap(choice);
	}

	// The question closed and the engine started with Fire1: the keys are shown with every control.
	static void Fly()
	{
		Program.Tap(Levels.noTutorial);
		Program.Press("Fire1", 0f);
		Assert.Equal(1f, Levels.plane.thrust);
		Assert.Equal(MainLogic.State.FLIGHT, MainLogic.Instance.state);
	}

	// The control's input, once a frame (a readout, a finger's move; the tilt is read in its Update,
	// after the keys'), still steers while the keys rewrite nacc from the axes in each Update: after
	// a second the plane has pitched to it.
	static void Pitches(System.Action input, float pitch)
	{
		for (int i = 0; i < 60; i++)
		{
			input();
			Program.Frame();
		}
		// Pitch to within 1 degree; eulerAngles wraps, so 300 is -60 and 285 is -75.
		Assert.Equal(pitch, Levels.player.transform.eulerAngles.x, 1f);
	}

	// The level's own bomb bay.
	static Weapon Bay() { return Levels.player.GetComponent<PlaneWeapons>().secondary; }

	[Fact]
	public void TiltSteersFromTheCalibratedPositionClampedAndOnlyInGame()
	{
		Program.ToGame();
		CalibrateAccelerometer calibrate = null;
		Build(() =>
		{
			ControlButton control = (ControlButton)Levels.touchChoice.GetComponent<ChangeControls>().coactivate;
			// The calibration button goes in the accelerometer scene of the control that the touch
			// choice brings up.
			calibrate = Levels.Button<CalibrateAccelerometer>("Calibrated", control.accScene.gameObject).GetComponent<CalibrateAccelerometer>();
			calibrate.control = Levels.Go("Tilt").AddComponent<AccControl>();
		});
		Choose(ControlManager.ControlType.ACCELEROMETER);
		Assert.Equal("Calibrate", Program.Top());
		// Calibrated lying flat at (0, 0, -1).
		Host.acceleration = new Vector3(0f, 0f, -1f);
		Program.Tap(calibrate.gameObject);
		Assert.Equal("Ask", Program.Top());
		Host.acceleration = new Vector3(0.2f, 0f, -0.98f);
		Host.Step();
		// Before flight, tilt steers nothing.
		Assert.Equal(Vector3.zero, Levels.plane.nacc);

		Fly();
		Host.acceleration = new Vector3(0f, 0f, -1f);
		Host.Step();
		Assert.Equal(0f, Levels.plane.nacc.magnitude, 4);
		Host.acceleration = new Vector3(0.2f, 0f, -0.98f);
		Host.Step();
		// A tilt of 0.2 in x from the calibrated position gives nacc.x 0.4 and no pitch.
		Assert.Equal(0.4f, Levels.plane.nacc.x, 3);
		Assert.Equal(0f, Levels.plane.nacc.y, 3);
		Host.acceleration = new Vector3(0.8f, -0.4f, -0.45f);
		Host.Step();
		// A larger x clamps at 1; the y part gives -0.8.
		Assert.Equal(1f, Levels.plane.nacc.x, 3);
		Assert.Equal(-0.8f, Levels.plane.nacc.y, 3);
		// Holding that last tilt pitches the plane to 300 within a second.
		Pitches(() => { }, 300f);
	}

	[Fact]
	public void TouchPadSteersByTheOffsetOverRangeWithPowAndLiftingRecentres()
	{
		Program.ToGame();
		TouchPadControl pad = null;
		Build(() =>
		{
			GameObject go = Levels.Go("Pad");
			go.AddComponent<PanGesture>();
			pad = go.AddComponent<TouchPadControl>();
			pad.bigCircle = Levels.Go("Big", go).AddComponent<SpriteSection>();
			pad.smallCircle = Levels.Go("Small", go).AddComponent<SpriteSection>();
			pad.bigCircle.enabled = pad.smallCircle.enabled = false;
			pad.range = 100f;
			pad.pow = 2f;
		});
		Program.ChooseTouch();
		Fly();
		TouchManager touch = TouchManager.Instance;
		PlanePhysics plane = Levels.plane;
		int id = touch.BeginTouch(pad.gameObject, Vector3.zero);
		touch.MoveTouch(id, new Vector3(4f, 0f, 0f));
		// A 4-unit drag does not yet show the pad; at 10 it does.
		Assert.False(pad.bigCircle.enabled);
		touch.MoveTouch(id, new Vector3(10f, 0f, 0f));
		Assert.True(pad.bigCircle.enabled && pad.smallCircle.enabled);
		// The big circle appears where the drag reached, 10, and steering is measured from there.
		Assert.Equal(new Vector3(10f, 0f, 0f), pad.bigCircle.trans.position);
		touch.MoveTouch(id, new Vector3(60f, 0f, 0f));
		// The offset 60 - 10 = 50 over range 100 is 0.5, and squared by pow 2 it is 0.25; the
		// small circle sits at 10 + 25 = 35.
		Assert.Equal(0.25f, plane.nacc.x, 4);
		Assert.Equal(35f, pad.smallCircle.trans.position.x, 3);
		touch.MoveTouch(id, new Vector3(10f, -300f, 0f));
		// The offset (0, -310) is past the range, so nacc is clamped to -1 on y.
		Assert.Equal(new Vector3(0f, -1f, 0f), plane.nacc);
		Pitches(() => touch.MoveTouch(id, new Vector3(10f, -300f, 0f)), 285f);
		touch.EndTouch(id);
		// Lifting the finger recentres the pad and hides both circles.
		Assert.Equal(Vector3.zero, plane.nacc);
		Assert.False(pad.bigCircle.enabled || pad.smallCircle.enabled);

		// With the pause scene pushed, drags steer nothing.
		SceneManager.Instance.pushScene(Levels.pause.transform);
		id = touch.BeginTouch(pad.gameObject, Vector3.zero);
		touch.MoveTouch(id, new Vector3(60f, 0f, 0f));
		touch.MoveTouch(id, new Vector3(100f, 0f, 0f));
		Assert.Equal(Vector3.zero, plane.nacc);
	}

	[Fact]
	public void TouchFiresPrimaryWhileHeldAndSecondaryOnTapInFlightOnlyAndButtonTogglesBulletTime()
	{
		Play();
		Weapon gun = Levels.gun, bombs = Bay();
		GameObject fire = null, slow = null;
		Build(() =>
		{
			fire = Levels.Go("Fire");
			fire.AddComponent<PressGesture>();
			fire.AddComponent<ReleaseGesture>();
			fire.AddComponent<TapGesture>();
			fire.AddComponent<TouchControl>();
			slow = Levels.Go("Slow");
			slow.AddComponent<TapGesture>();
			slow.AddComponent<RunBulletTimeButton>();
		});
		int id = TouchManager.Instance.BeginTouch(fire, Vector3.zero);
		// Before flight a press does not fire and a release drops no bomb.
		Assert.False(gun.triggered);
		TouchManager.Instance.EndTouch(id);
		Assert.False(bombs.triggered);

		MainLogic.Instance.setState(MainLogic.State.FLIGHT);
		id = TouchManager.Instance.BeginTouch(fire, Vector3.zero);
		// In flight the press fires the gun while held; its release triggers neither weapon.
		Assert.True(gun.triggered);
		Program.Run(1f);
		TouchManager.Instance.EndTouch(id);
		Assert.False(gun.triggered || bombs.triggered);
		Program.Tap(fire);
		// A tap drops exactly one bomb.
		Assert.Single(Parts.Live<BombPhysics>());

		Program.Tap(slow);
		Program.Run(1.5f);
		// The bullet-time button brings the time scale to 0.5 within 1.5 s.
		Assert.Equal(0.5f, Time.timeScale);
	}

	[Fact]
	public void DieConnectsGetsReadyFaceUpAndSteersFiresShakeReloadsAndIsLost()
	{
		Program.ToGame();
		DiceControl dice = Find<DiceControl>();
		Build(() =>
		{
			dice.gameObject.AddComponent<DiceLongPressGesture>();
			dice.gameObject.AddComponent<DiceTapGesture>();
			dice.gameObject.AddComponent<DiceShakeGesture>();
		});
		Choose(ControlManager.ControlType.DICE);
		Assert.Equal("Connecting", Program.Top());
		DicePlus die = DicePlusConnector.Instance.Connect();
		Assert.Equal("Get Ready", Program.Top());
		Host.Step();
		// Once connected, the die gets a fade animation on SIDE_4.
		Assert.StartsWith("fade SIDE_4", die.animations[die.animations.Count - 1]);
		// Ready is taken only while the die lies face up (within 30 degrees).
		GameObject ready = Find<ReadyButton>().gameObject;
		Program.Tap(ready);
		Assert.Equal("Get Ready", Program.Top());
		// Lying face up, after 0.6 s the die blinks SIDE_3 and pressReady shows.
		die.SendAccelerometer(1, new Vector3(0f, 0f, -1000f));
		Host.Run(0.6f);
		Assert.StartsWith("blink SIDE_3", die.animations[die.animations.Count - 1]);
		Assert.True(dice.pressReady.activeSelf && !dice.getReady.activeSelf);
		// (0, 700, -700) is 45 degrees from face up, so Ready is refused; (0, 400, -900) is about
		// 24 degrees, so it is taken.
		die.SendAccelerometer(2, new Vector3(0f, 700f, -700f));
		Program.Tap(ready);
		Assert.Equal("Get Ready", Program.Top());
		die.SendAccelerometer(3, new Vector3(0f, 400f, -900f));
		Program.Tap(ready);
		Assert.Equal("Ask", Program.Top());
		Assert.Equal("standard SIDE_ALL 10 PLAIN", die.animations[die.animations.Count - 1]);
		die.SendAccelerometer(4, new Vector3(300f, -200f, -900f));
		Assert.Equal(Vector3.zero, Levels.plane.nacc);

		Fly();
		die.SendAccelerometer(4, new Vector3(300f, -200f, -900f));
		// (300, -200, -900) gives nacc (0.332, -0.498); the watch maps the same x and y the other
		// way round.
		Assert.Equal(0.332f, Levels.plane.nacc.x, 4);
		Assert.Equal(-0.498f, Levels.plane.nacc.y, 4);
		// A readout with x -700 pitches the plane to 75.
		Pitches(() => die.SendAccelerometer(5, new Vector3(-700f, 0f, -900f)), 75f);
		// A held touch fires the primary within 0.7 s and its release stops it; a touch and
		// release with 4 triggers the bay.
		die.SendTouch(6, 1, 1);
		Program.Run(0.7f);
		Assert.True(Levels.gun.triggered);
		die.SendTouch(7, 0, 1);
		Assert.False(Levels.gun.triggered);
		die.SendTouch(8, 4, 4);
		Host.Step();
		die.SendTouch(9, 0, 4);
		Assert.True(Bay().triggered);

		// Shaken, the level reloads after a frame; the die lost meanwhile pauses on the disconnected scene.
		GameObject player = Levels.player;
		// A shake, then the die lost: the disconnected scene is alone on the stack and time stops.
		die.SendAccelerometer(10, new Vector3(3000f, 0f, 0f));
		DicePlusConnector.Instance.Disconnect(die);
		Assert.Equal("Disconnected", Program.Top());
		Assert.Single(SceneManager.Instance.scenes);
		Assert.Equal(0f, Time.timeScale);
		Host.Step();
		Host.Step();
		// The old player is gone and a new one exists, so the level reloaded; the top scene is
		// Controls.
		Assert.True(player == null && Levels.player != null);
		Assert.Equal("Controls", Program.Top());
	}

	/// <summary>
	/// Records each OnDiceTurn message the gesture sends, in order.
	/// </summary>
	class TurnLog : MonoBehaviour
	{
		public List<DiceTurnGesture.TurnDirection> turns = new List<DiceTurnGesture.TurnDirection>();
		void OnDiceTurn(DiceTurnGestureEventArgs e) { turns.Add(e.TurnDirection); }
	}

	[Fact]
	public void TurnsOfTheTopFaceAreRecognisedAndStaleReadoutsIgnored()
	{
		DicePlusConnector.Create();
		TurnLog log = null;
		Build(() =>
		{
			GameObject go = Levels.Go("Die");
			go.AddComponent<DiceTurnGesture>();
			log = go.AddComponent<TurnLog>();
		});
		DicePlus die = DicePlusConnector.Instance.Connect();
		// Readout 50 comes after 200 but is older and is expected to be ignored, as is the
		// repeated face 2; four turns are expected in all.
		die.SendFace(100, 2);
		die.SendFace(200, 2);
		die.SendFace(50, 6);
		die.SendFace(300, 0);
		die.SendFace(400, 4);
		die.SendFace(500, 1);
		die.SendFace(600, 6);
		die.SendFace(700, 3);
		Assert.Equal(new[] {
			DiceTurnGesture.TurnDirection.Left, DiceTurnGesture.TurnDirection.Up,
			DiceTurnGesture.TurnDirection.Right, DiceTurnGesture.TurnDirection.Right }, log.turns);
	}

	[Fact]
	public void WatchConnectsGetsReadyAndSteersFiresAndShakeReloads()
	{
		Program.ToGame();
		GearControl gear = Find<GearControl>();
		GearConnector watch = GearConnector.Instance;
		Choose(ControlManager.ControlType.GEAR);
		Assert.Equal("Connecting", Program.Top());
		// Choosing the watch starts a scan.
		Assert.True(watch.scanning);
		watch.Connect();
		Assert.Equal("Get Ready", Program.Top());
		watch.SendAccelerometer(new Vector3(0f, 0f, -1000f));
		Host.Step();
		// A face-up readout shows pressReady; turned away, getReady shows again and Ready is
		// refused.
		Assert.True(gear.pressReady.activeSelf && !gear.getReady.activeSelf);
		watch.SendAccelerometer(new Vector3(1000f, 0f, 0f));
		Host.Step();
		Assert.True(!gear.pressReady.activeSelf && gear.getReady.activeSelf);
		GameObject ready = Find<ReadyButton>().gameObject;
		Program.Tap(ready);
		Assert.Equal("Get Ready", Program.Top());
		watch.SendAccelerometer(new Vector3(0f, 0f, -1000f));
		// The watch was sent READY, then FACE when it turned away, then READY again.
		Assert.Equal(new[] { "READY", "FACE", "READY" }, watch.sent);
		Program.Tap(ready);
		Assert.Equal("Ask", Program.Top());

		Fly();
		watch.SendAccelerometer(new Vector3(300f, -200f, 0f));
		// (300, -200, 0) gives nacc (0.498, -0.332), the die's values with x and y swapped.
		Assert.Equal(0.498f, Levels.plane.nacc.x, 4);
		Assert.Equal(-0.332f, Levels.plane.nacc.y, 4);
		Pitches(() => watch.SendAccelerometer(new Vector3(0f, -700f, 0f)), 285f);
		watch.SendLongPress(true);
		Assert.True(Levels.gun.triggered);
		watch.SendLongPress(false);
		Assert.False(Levels.gun.triggered);
		watch.SendTap();
		Assert.True(Bay().triggered);

		GameObject player = Levels.player;
		watch.SendShake();
		Host.Step();
		Host.Step();
		// A shake reloads the level after two frames: a new player exists.
		Assert.True(player == null && Levels.player != null);
	}
}
