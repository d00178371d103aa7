/*
 * Drives the menus through taps, simulated die and gear connections and InputManager events, then
 * checks SceneManager's stack of scene roots, which roots are active, Time.timeScale, stored
 * PlayerPrefs and analytics log lines. Shown ties the first three together: the stack must equal
 * the given roots with the top first, only the top root may be active, and time runs only when the
 * stack is empty. Record hooks a listener into InputManager's lists for the span of one action, so
 * a test can read the press and release sequence a control produced.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;
using Type = ControlManager.ControlType;
using Key = InputManager.Button;

// Menus, settings, the control choice, the tutorial, the die in menus, pause.
public class MenuTests : GameTest
{
	/// <summary>
	/// Builds the MusicManager that the settings and tutorial tests reach through
	/// MusicManager.Instance.
	/// </summary>
	static void Music() { Levels.Go("Music").AddComponent<MusicManager>(); }

	static T Button<T>(string name, GameObject parent = null) where T : TouchButton
	{
		// Levels.Button returns the created button, and the component of type T is fetched from
		// it.
		return Levels.Button<T>(name, parent).GetComponent<T>();
	}

	/// <summary>
	/// Part and Text add a named child to c's object, for the fields that buttons and animations
	/// point at.
	/// </summary>
	static Transform Part(Component c, string name) { return Levels.Go(name, c.gameObject).transform; }
	static TextMesh Text(Component c) { return Levels.Go("Text", c.gameObject).AddComponent<TextMesh>(); }

	/// <summary>
	/// Scene roots of the current test, set inside Build and read by Shown.
	/// </summary>
	static GameObject[] roots;

	static void Shown(params GameObject[] stack)
	{
		// Order matters: scenes is compared element by element, with the top of the stack first.
		Assert.Equal(stack.Select(s => s.transform), SceneManager.Instance.scenes);
		foreach (GameObject root in roots)
			Assert.Equal(stack.Length > 0 && root == stack[0], root.activeSelf);
		// Any shown scene pauses the game (timeScale 0), and an empty stack runs it at 1.
		Assert.Equal(stack.Length > 0 ? 0f : 1f, Time.timeScale);
	}

	// Menu navigation.
	[Fact]
	public void SceneButtonsPushReplaceAndPopTheShownRoot()
	{
		ReplaceSceneButton toB = null, toA = null; SwitchSceneButton toC = null; BackButton back = null;
		Build(() =>
		{
			Music();
			// The roots start inactive, as the first Shown requires.
			roots = new[] { Levels.Go("A", null, false), Levels.Go("B", null, false), Levels.Go("C", null, false) };
			toB = Button<ReplaceSceneButton>("To B"); toB.scene = roots[1].transform;
			toC = Button<SwitchSceneButton>("To C"); toC.scene = roots[2].transform;
			toA = Button<ReplaceSceneButton>("To A"); toA.scene = roots[0].transform;
			back = Button<BackButton>("Back");
		});
		Shown();
		Program.Tap(toB.gameObject);   // on an empty stack replace pushes (and pauses)
		Shown(roots[1]);
		Program.Tap(toC.gameObject);
		// Switch pushes C above B.
		Shown(roots[2], roots[1]);
		Program.Tap(toA.gameObject);
		// Replace swaps the top C for A and keeps B below it.
		Shown(roots[0], roots[1]);
		Program.Tap(back.gameObject);
		// Back pops one level at a time, and emptying the stack resumes time.
		Shown(roots[1]);
		Program.Tap(back.gameObject);
		Shown();
	}

	[Fact]
	public void PlayShowsTheLoadingRootThenLoadsTheGameLevel()
	{
		Levels.Register();
		DicePlusConnector.Create();
		Host.LoadLevel(Levels.Menu);
		Host.Step();
		GameObject loading = Levels.play.GetComponent<ChangeScene>().loadingScene.gameObject, menu = Levels.play.transform.parent.gameObject;
		// Right after the release the loading root is shown and the menu hidden; the game level
		// only loads on the next step, and Controls tops the stack one step after that.
		int touch = TouchScript.TouchManager.Instance.BeginTouch(Levels.play, Vector3.zero);
		Host.Step();
		TouchScript.TouchManager.Instance.EndTouch(touch);
		Assert.True(loading.activeSelf);
		Assert.False(menu.activeSelf);
		Host.Step();
		Assert.Equal(Levels.Game, Application.loadedLevelName);
		Host.Step();
		Assert.Equal("Controls", Program.Top());
	}

	[Fact]
	public void ResetReloadsTheGameLevelAndUrlButtonOpensTheUrl()
	{
		Play();
		ResetButton reset = null; OpenUrlTouchButton url = null;
		Build(() => { reset = Button<ResetButton>("Reset"); url = Button<OpenUrlTouchButton>("Url"); });
		// Console output is captured to read the OpenURL line, and it is restored in finally so a
		// failing tap does not leave it redirected.
		StringWriter output = new StringWriter();
		TextWriter console = Console.Out;
		Console.SetOut(output);
		try { Program.Tap(url.gameObject); }
		finally { Console.SetOut(console); }
		Assert.Contains("OpenURL: http://studio.example", output.ToString());
		GameObject player = Levels.player;
		Program.Tap(reset.gameObject);
		// Unity's overloaded == reports the player destroyed by the reload as null.
		Assert.True(player == null);
		Assert.Equal(Levels.Game, Application.loadedLevelName);
		Assert.Equal("Controls", Program.Top());
	}

	// Settings.
	[Fact]
	public void SettingButtonsFlipTheSettingItsLabelAndCheck()
	{
		ToggleMusicButton music = null; ToggleEffectsButton effects = null; InvertYAxis invert = null;
		Build(() =>
		{
			Music();
			music = Button<ToggleMusicButton>("Music"); music.val = Text(music); music.check = Part(music, "Check").gameObject;
			effects = Button<ToggleEffectsButton>("Effects"); effects.val = Text(effects); effects.check = Part(effects, "Check").gameObject;
			invert = Button<InvertYAxis>("Invert"); invert.val = Text(invert); invert.check = Part(invert, "Check").gameObject;
		});
		// State joins the three labels, the three check marks, whether music plays and the three
		// stored prefs, where −1 means not yet stored.
		string State() => string.Join(" ", music.val.text, effects.val.text, invert.val.text,
			music.check.activeSelf, effects.check.activeSelf, invert.check.activeSelf, MusicManager.Instance.audio.isPlaying,
			PlayerPrefs.GetInt(Constants.PlayerPrefKeys.Music, -1), PlayerPrefs.GetInt(Constants.PlayerPrefKeys.Effects, -1),
			PlayerPrefs.GetInt(Constants.PlayerPrefKeys.InvertYAxis, -1));
		// Before any tap nothing is stored, although music and effects show ON.
		Assert.Equal("ON ON NO True True False True -1 -1 -1", State());
		foreach (TouchButton b in new TouchButton[] { music, effects, invert }) Program.Tap(b.gameObject);
		// One tap on each flips every setting and stores it: music and effects 0, invert 1.
		Assert.Equal("OFF OFF YES False False True False 0 0 1", State());
		foreach (TouchButton b in new TouchButton[] { music, effects, invert }) Program.Tap(b.gameObject);
		// A second tap restores the starting state and now stores the opposite values.
		Assert.Equal("ON ON NO True True False True 1 1 0", State());
	}

	// Stored settings are read at start; effects off silence the clicks and the loops.
	[Fact]
	public void EffectsOffSilenceClicksAndLoops()
	{
		// The prefs are written before Build, so the manager and the button read them at start.
		PlayerPrefs.SetInt(Constants.PlayerPrefKeys.Music, 0);
		PlayerPrefs.SetInt(Constants.PlayerPrefKeys.Effects, 0);
		ToggleEffectsButton effects = null; AudioSource engine = null;
		Build(() =>
		{
			Music();
			effects = Button<ToggleEffectsButton>("Effects"); effects.val = Text(effects);
			engine = Levels.Go("Engine").AddComponent<AudioSource>();
		});
		// A looping effect asked for while effects are off does not start.
		MusicManager.Instance.PlayLoopingEffect(engine);
		Assert.False(MusicManager.Instance.audio.isPlaying);
		Assert.False(engine.isPlaying);
		Assert.Equal("OFF", effects.val.text);
		// Turning effects on starts the waiting loop and plays one click.
		Program.Tap(effects.gameObject);
		Assert.True(engine.isPlaying);
		Assert.Equal(1, effects.audio.oneShots);
		// Turning them off stops the loop, and this tap adds no click.
		Program.Tap(effects.gameObject);
		Assert.False(engine.isPlaying);
		Assert.Equal(1, effects.audio.oneShots);
	}

	// Choosing the control.
	[Fact]
	public void EachControlGoesToItsSceneAndDropsTheOtherDevices()
	{
		Program.ToGame();
		ChangeControls choice = Levels.touchChoice.GetComponent<ChangeControls>();
		// Choose makes the controls scene the only one again, picks the type, taps, and returns
		// the name of the scene the tap led to.
		string Choose(Type type)
		{
			SceneManager.Instance.replaceScene(Levels.controls.transform);
			choice.type = type;
			Program.Tap(Levels.touchChoice);
			Assert.Equal(type, ControlManager.Instance.Type);
			Assert.Single(SceneManager.Instance.scenes);
			return Program.Top();
		}
		// A die connected before choosing the accelerometer is disconnected by that choice.
		DicePlusConnector.Instance.Connect();
		Assert.Equal("Calibrate", Choose(Type.ACCELEROMETER));
		Assert.Empty(DicePlusConnectionManager.Instance.getConnectedDice());
		// Dice with none connected opens Connecting and starts a scan; once one is connected, the
		// same choice goes straight to Get Ready.
		Assert.Equal("Connecting", Choose(Type.DICE));
		Assert.True(DicePlusConnectionManager.Instance.scanning);
		DicePlusConnector.Instance.Connect();
		Assert.Equal("Get Ready", Choose(Type.DICE));
		// Choosing the gear drops the connected die.
		Assert.Equal("Connecting", Choose(Type.GEAR));
		Assert.Empty(DicePlusConnectionManager.Instance.getConnectedDice());
		GearConnector.Instance.Connect();
		Assert.Equal("Get Ready", Choose(Type.GEAR));
		// Touch leads to the tutorial question, hides controls, shows keys, logs the choice and
		// disconnects the gear.
		Assert.Equal("Ask", Choose(Type.TOUCH));
		Assert.False(Levels.controls.activeSelf);
		Assert.True(Levels.keys.activeSelf);
		Assert.Contains("Flurry: event ControlTypeSelected {ControlType=TOUCH, Invert=False}", FlurryAgent.Instance.log);
		Assert.False(GearConnector.Instance.connected);
		// The last choice survives loading the game level again.
		Choose(Type.ACCELEROMETER);
		Host.LoadLevel(Levels.Game);
		Host.Step();
		Assert.Equal(Type.ACCELEROMETER, ControlManager.Instance.Type);
	}

	[Fact]
	public void EnableElementsShowsOnlyTheChosenTypesElements()
	{
		EnableElements hud = null; GameObject touch = null, die = null, watch = null, tilt = null, both = null;
		Build(() =>
		{
			// Starts inactive; for each type the object is toggled off and on so that it reads the
			// type again.
			hud = Levels.Go("HUD", null, false).AddComponent<EnableElements>();
			touch = Levels.Go("Touch"); die = Levels.Go("Die"); watch = Levels.Go("Watch"); tilt = Levels.Go("Tilt"); both = Levels.Go("Both");
			hud.touchElements = new[] { touch, both }; hud.diceElements = new[] { die };
			hud.gearElements = new[] { watch }; hud.touchAccelerometer = new[] { tilt, both };
		});
		foreach (Type type in Enum.GetValues(typeof(Type)))
		{
			ControlManager.Instance.setControlType(type);
			hud.gameObject.SetActive(false);
			hud.gameObject.SetActive(true);
			// Both is listed under touch and under touchAccelerometer, so it shows for either
			// type.
			Assert.Equal(new[] { type == Type.TOUCH, type == Type.DICE, type == Type.GEAR, type == Type.ACCELEROMETER, type == Type.TOUCH || type == Type.ACCELEROMETER },
				new[] { touch, die, watch, tilt, both }.Select(e => e.activeSelf));
		}
	}

	// Tutorial.
	[Fact]
	public void ClosingTheTutorialQuestionRunsTheGame()
	{
		Program.ToGame();
		AccControl tilt = null;
		Build(() => tilt = Levels.Go("Tilt").AddComponent<AccControl>());
		// Calibrated at straight down, then tilted 0.3 along x.
		Host.acceleration = Vector3.down;
		tilt.Calibrate();
		Host.acceleration = new Vector3(0.3f, -1f, 0f);
		Program.Tap(Levels.touchChoice);
		Assert.Equal(new[] { Levels.ask.transform }, SceneManager.Instance.scenes);
		// While the question is shown the game is paused, and the plane's input stays at 0.
		Assert.Equal(0f, Time.timeScale);
		Assert.Equal(0f, Levels.plane.nacc.x);
		Program.Tap(Levels.noTutorial);
		Assert.Empty(SceneManager.Instance.scenes);
		Assert.False(Levels.ask.activeSelf);
		Assert.False(TutorialManager.Instance.Tutorial);
		Assert.Equal(1f, Time.timeScale);
		// Closing the question clears the stack, leaves tutorial mode off and resumes time, after
		// which the tilt reaches the plane as nacc.x 0.6.
		Assert.Equal(0.6f, Levels.plane.nacc.x, 4);
	}

	[Fact]
	public void TutorialButtonWithAnElementRunsItInTutorialModeUntilClosed()
	{
		Program.ToGame();
		ReplaceTutorialScene yes = null;
		Build(() => { yes = Button<ReplaceTutorialScene>("Yes", Levels.controls); yes.tutorial = TutorialManager.TutorialElements.ASK; });
		// Tapping hides the controls root, shows ask, pauses and turns tutorial mode on.
		Program.Tap(yes.gameObject);
		Assert.Equal(new[] { Levels.ask.transform }, SceneManager.Instance.scenes);
		Assert.False(Levels.controls.activeSelf);
		Assert.True(TutorialManager.Instance.Tutorial);
		Assert.Equal(0f, Time.timeScale);
		// Closing through the same no-tutorial button also ends tutorial mode.
		Program.Tap(Levels.noTutorial);
		Assert.False(TutorialManager.Instance.Tutorial);
		Assert.Empty(SceneManager.Instance.scenes);
	}

	static bool AtRest(Transform t)
	{
		// Position must be exactly zero, while rotation may differ by less than 0.01 degree.
		return t.localPosition == Vector3.zero && Quaternion.Angle(t.localRotation, Quaternion.identity) < 0.01f;
	}

	// They run on unscaled time; the Y-axis ones swap sequence and label as invert flips (either way); hidden, all rest.
	[Fact]
	public void TutorialAnimationsMoveWhilePausedFollowInvertAndRestWhenHidden()
	{
		GameObject root = null; List<Transform> moving = null; TextMesh[] texts = null; Transform[] planes = null;
		Build(() =>
		{
			Music();
			root = Levels.Go("Tutorial", null, false);
			// Each animation goes on its own child of the inactive Tutorial root.
			T Anim<T>() where T : MonoBehaviour { return Levels.Go(typeof(T).Name, root).AddComponent<T>(); }
			var yt = Anim<YAxisTouchAnimation>(); yt.circle = Part(yt, "C"); yt.plane = Part(yt, "P"); yt.text = Text(yt); yt.yAxis = "Y"; yt.yAxisInverted = "-Y";
			var ya = Anim<YAxisAccAnimation>(); ya.tablet = Part(ya, "T"); ya.plane = Part(ya, "P"); ya.text = Text(ya); ya.yAxis = "Y"; ya.yAxisInverted = "-Y";
			var yd = Anim<YAxisDiceAnimation>(); yd.dice = Part(yd, "D"); yd.plane = Part(yd, "P"); yd.text = Text(yd); yd.yAxis = "Y"; yd.yAxisInverted = "-Y";
			var xt = Anim<XAxisTouchAnimation>(); xt.circle = Part(xt, "C"); xt.plane = Part(xt, "P");
			var xd = Anim<XAxisDiceAnimation>(); xd.dice = Part(xd, "D"); xd.plane = Part(xd, "P");
			texts = new[] { yt.text, ya.text, yd.text };
			planes = new[] { yt.plane, ya.plane, yd.plane };
			// Everything expected to move; the three Y-axis planes are added afterwards.
			moving = new List<Transform> { yt.circle, ya.tablet, yd.dice, xt.circle, xt.plane, xd.dice, xd.plane,
				Anim<SteerAnimation>().transform, Anim<SteerAccAnimation>().transform, Anim<SteerTouchAnimation>().transform, Anim<RotateDice>().transform };
			moving.AddRange(planes);
		});
		// Lists the three labels, then the sign of each Y-axis plane's z angle; DeltaAngle maps 0
		// to 360 onto −180 to 180, so small negative tilts read as −.
		string Y() => string.Join(" ", texts.Select(x => x.text).Concat(planes.Select(p => Mathf.DeltaAngle(0f, p.localRotation.eulerAngles.z) > 0 ? "+" : "-")));
		SceneManager.Instance.pushScene(root.transform);
		// Pushing the root shows it and pauses time, yet after 1.5 s every part has moved.
		Assert.Equal(0f, Time.timeScale);
		Host.Run(1.5f);
		Assert.All(moving, t => Assert.False(AtRest(t), t.parent.name + "/" + t.name));
		Assert.Equal("Y Y Y - - -", Y());
		// Inverting swaps both label and tilt within a second, and turning it back swaps them
		// again.
		MusicManager.Instance.InvertYAxis = true;
		Host.Run(1f);
		Assert.Equal("-Y -Y -Y + + +", Y());
		MusicManager.Instance.InvertYAxis = false;
		Host.Run(1f);
		Assert.Equal("Y Y Y - - -", Y());
		SceneManager.Instance.popScene();
		// Popping hides the root, and every part is back at rest.
		Assert.All(moving, t => Assert.True(AtRest(t), t.parent.name + "/" + t.name));
	}

	// The die in menus.
	class Recorder : InputHandler
	{
		/// <summary>
		/// Each press logs "+" and each release "-" before the button name.
		/// </summary>
		public readonly List<string> events = new List<string>();
		public void OnButtonPressed(Key button, InputManager.Type type) { events.Add("+" + button); }
		public void OnButtonReleased(Key button, InputManager.Type type) { events.Add("-" + button); }
	}

	static List<string> Record(Action act)
	{
		Recorder r = new Recorder();
		// Added at int.MinValue, the lowest priority, so its group shadows all other listeners
		// while the action runs; it is removed in finally whatever happens.
		InputManager.Instance.OnButtonPressedList.Add(r, int.MinValue);
		InputManager.Instance.OnButtonReleasedList.Add(r, int.MinValue);
		try { act(); }
		finally
		{
			InputManager.Instance.OnButtonPressedList.Remove(r, int.MinValue);
			InputManager.Instance.OnButtonReleasedList.Remove(r, int.MinValue);
		}
		return r.events;
	}

	// Pressed past 0.9, held down to 0.7; the die connects after the control started.
	[Fact]
	public void TiltPressesEachDirectionOnceAndReleasesBelowTheLowerEdge()
	{
		DicePlusConnector.Create();
		Build(() => Levels.Go("Die").AddComponent<DiceMenuControl>());
		DicePlus die = DicePlusConnector.Instance.Connect();
		var events = Record(() =>
		{
			// Negative x presses UP; −500 after −600 keeps it held, −400 releases it, and the next
			// −500 stays under the press edge; +600 then presses DOWN.
			foreach (float x in new[] { -600f, -500f, -600f, -400f, -500f, 600f })
				die.SendAccelerometer(0, new Vector3(x, 0f, 0f));
			// Moving the tilt to −y releases DOWN and presses RIGHT; +y then presses LEFT before
			// RIGHT is released.
			die.SendAccelerometer(0, new Vector3(0f, -600f, 0f));
			die.SendAccelerometer(0, new Vector3(0f, 600f, 0f));
		});
		Assert.Equal(new[] { "+UP", "-UP", "+DOWN", "-DOWN", "+RIGHT", "+LEFT", "-RIGHT" }, events);
	}

	[Fact]
	public void DieLongPressPressesAAndShakePressesB()
	{
		DicePlus die = DicePlusConnector.Create().Connect();
		Build(() =>
		{
			GameObject go = Levels.Go("Die");
			go.AddComponent<DiceMenuControl>();
			go.AddComponent<DiceLongPressGesture>().eventMessageName = "OnDicePress";
			go.AddComponent<DiceShakeGesture>();
		});
		var events = Record(() =>
		{
			// A touch held for a second and then released presses A, and the 3000 jolt along z
			// then presses B; no releases are recorded.
			die.SendTouch(0, 1, 1);
			Host.Run(1f);
			die.SendTouch(1000, 0, 1);
			Host.Step();
			die.SendAccelerometer(1000, new Vector3(0f, 0f, 3000f));
		});
		Assert.Equal(new[] { "+A", "+B" }, events);
	}

	// A lower priority group shadows the others, also when none of it takes the button; an emptied group is dropped.
	[Fact]
	public void OnlyTheLowestPriorityGroupGetsTheButton()
	{
		SwitchSceneButton front = null, behind = null;
		Build(() =>
		{
			Music();
			roots = new[] { Levels.Go("Front Scene", null, false), Levels.Go("Behind Scene", null, false) };
			// front has priority −1, below behind's, and answers only B.
			front = Button<SwitchSceneButton>("Front"); front.priority = -1; front.button = Key.B; front.scene = roots[0].transform;
			behind = Button<SwitchSceneButton>("Behind"); behind.button = Key.A; behind.scene = roots[1].transform;
		});
		void Press(Key key) { InputManager.Instance.OnButtonPressedList.OnButtonPressed(key, InputManager.Type.DICE); }
		// The front group does not take A, yet behind never sees it.
		Press(Key.A);
		Shown();
		Press(Key.B);
		Shown(roots[0]);
		// Deactivating front empties its group, which is dropped, so A now reaches behind, whose
		// scene is stacked above the front scene.
		front.gameObject.SetActive(false);
		Press(Key.A);
		Shown(roots[1], roots[0]);
	}

	// Pause.
	[Fact]
	public void Fire4PausesTheFlightOnceAndBackResumesIt()
	{
		Play();
		Program.TakeOff();
		Transform player = Levels.player.transform;
		// The first Fire4 pauses; a second one while paused pushes nothing more, and a second of
		// Program.Run leaves the player where it was.
		Program.Press("Fire4", 0f);
		Assert.Equal(new[] { Levels.pause.transform }, SceneManager.Instance.scenes);
		Assert.Equal(0f, Time.timeScale);
		Vector3 at = player.position;
		Program.Press("Fire4", 0f);
		Program.Run(1f);
		Assert.Single(SceneManager.Instance.scenes);
		Assert.Equal(at, player.position);
		// Back pops the pause and resumes time, and the player moves on.
		Program.Tap(Levels.back);
		Assert.Empty(SceneManager.Instance.scenes);
		Assert.Equal(1f, Time.timeScale);
		Assert.NotEqual(at, player.position);
	}

	// Key a switches the arrows and buttons off, the pause button with them.
	[Fact]
	public void Fire4PausesOnlyWithTheButtonsOn()
	{
		Play();
		// Key a switches the buttons off, so Fire4 does nothing; a second a turns them back on.
		Program.Press("a", 0f);
		Program.Press("Fire4", 0f);
		Assert.Empty(SceneManager.Instance.scenes);
		Program.Press("a", 0f);
		Program.Press("Fire4", 0f);
		Assert.Single(SceneManager.Instance.scenes);
	}

	[Fact]
	public void SceneEnablerWithoutADefaultSceneUnpauses()
	{
		// Starts paused; without a default scene the enabler leaves the stack empty and sets time
		// back to 1.
		Time.timeScale = 0f;
		Build(() => Levels.Go("Logic").AddComponent<SceneEnabler>());
		Assert.Equal(1f, Time.timeScale);
		Assert.Empty(SceneManager.Instance.scenes);
	}
}
