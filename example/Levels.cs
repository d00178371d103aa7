// The two levels of the game, built in code from the game's own components (what the scenes
// would hold in Unity), with blank art.
using System;
using UnityEngine;
using TouchScript.Gestures;

public static class Levels
{
	/// <summary>
	/// Register hands these two names to Host.AddLevel, and the menu's Play button carries Game as
	/// its sceneName, so a renamed level stays consistent through these constants.
	/// </summary>
	public const string Menu = "0menu", Game = "1main-gamescene";

	// Level 0: the menu.
	public static GameObject play;

	// The game level.
	public static GameObject player, wheel, enemy, deck, pad, keys, bullet;
	/// <summary>
	/// Filled by BuildGame so that Program can tap these buttons, move the planes and read their
	/// state after the level is built.
	/// </summary>
	public static GameObject controls, ask, pause, touchChoice, noTutorial, back;
	public static PlanePhysics plane, enemyPlane;
	public static Weapon gun;

	/// <summary>
	/// Registers the menu first and the game second, each name paired with the method that builds
	/// that level.
	/// </summary>
	public static void Register()
	{
		Host.AddLevel(Menu, BuildMenu);
		Host.AddLevel(Game, BuildGame);
	}

	/// <summary>
	/// A parented object is placed at its parent's origin; Plane then moves its Rack child to (0,
	/// 0, 6). An unparented object keeps the position a new GameObject gets.
	/// </summary>
	public static GameObject Go(string name, GameObject parent = null, bool active = true)
	{
		GameObject go = new GameObject(name);
		if (parent != null)
		{
			go.transform.parent = parent.transform;
			go.transform.localPosition = Vector3.zero;
		}
		// Activity is set only after parenting, so an inactive child is still attached to its
		// parent.
		go.SetActive(active);
		return go;
	}

	public static GameObject Button<T>(string name, GameObject scene, Action<T> set = null) where T : TouchButton
	{
		GameObject go = Go(name, scene);
		go.AddComponent<TapGesture>();
		T button = go.AddComponent<T>();
		if (set != null)
			set(button);
		return go;
	}

	static void BuildMenu()
	{
		GameObject music = Go("Music");
		music.AddComponent<MusicManager>();
		music.AddComponent<DontDestoryOnLoad>();

		GameObject menu = Go("Menu");
		menu.AddComponent<InitialScene>();
		// Starts inactive; the Play button gets its transform as loadingScene.
		GameObject loading = Go("Loading", null, false);
		play = Button<ChangeScene>("Play", menu, b => { b.sceneName = Game; b.loadingScene = loading.transform; });

		GameObject app = Go("Application");
		app.AddComponent<ApplicationManager>();
		app.AddComponent<Analytics>();
		app.AddComponent<EnableGameCenter>();
		Go("Debug Info").AddComponent<DebugElement>();
		ResolutionTextureSwitcher res = Go("Textures").AddComponent<ResolutionTextureSwitcher>();
		res.hiRes = Go("Hi Res", res.gameObject);
		res.lowRes = Go("Low Res", res.gameObject);
		res.treshold = new Vector2(1024, 600);
	}

	/// <summary>
	/// The tag is set here because GlobalVariables finds the main, HUD and action cameras by tag in
	/// its Awake.
	/// </summary>
	static GameObject Camera(string name, string tag)
	{
		GameObject go = Go(name);
		go.tag = tag;
		go.AddComponent<Camera>();
		return go;
	}

	// A plane of the game: physics, audio, damage, and a gun firing the given projectile.
	public static PlaneColliderLogic Plane<TLogic>(GameObject go, GameObject projectile) where TLogic : PlaneColliderLogic
	{
		go.AddComponent<Rigidbody>().useGravity = false;
		go.AddComponent<AudioSource>();
		go.AddComponent<PlanePhysics>();
		PlaneColliderLogic logic = go.AddComponent<TLogic>();
		// The same radius is copied to the SphereCollider below, so the two stay equal.
		// Program.Frame uses the collider's radius for its shell hit test.
		logic.colliderRadius = 6f;
		logic.fire = Go("Fire", go, false);
		logic.fireSource = logic.fire.AddComponent<AudioSource>();
		go.AddComponent<SphereCollider>().radius = logic.colliderRadius;

		GameObject rack = Go("Rack", go);
		// Placed 6 units ahead on local z, the same distance as colliderRadius, so rounds leave
		// from the front edge of the collider sphere.
		rack.transform.localPosition = new Vector3(0, 0, 6);
		Weapon weapon = go.AddComponent<Weapon>();
		weapon.weapon = projectile;
		weapon.weaponRacks = new[] { rack.transform };
		return logic;
	}

	public static GameObject Projectile(string name, int layer)
	{
		GameObject go = Go(name);
		// Missile.explode checks this layer to mark player shells, and Program.Frame checks it to
		// test player shells only.
		go.layer = layer;
		go.AddComponent<Rigidbody>().useGravity = false;
		// Shells burst after two seconds if they hit nothing.
		Missile shell = go.AddComponent<Missile>();
		shell.fuzeTime = 2f;
		// This is damage to each target in the blast, twice the Missile default of 10.
		shell.explosionForce = 20f;
		return Host.Prefab(go);
	}

	static void BuildGame()
	{
		Go("Splash Check").AddComponent<RunFromSplash>();
		Go("TempParent").tag = "TempParent";

		GameObject mainCamera = Camera("Main Camera", Constants.Tags.MainCamera);
		CameraScript follow = mainCamera.AddComponent<CameraScript>();
		mainCamera.AddComponent<CameraShake>();
		Camera("HUD Camera", Constants.Tags.HUDCamera).camera.orthographic = true;
		GameObject actionCamera = Camera("Action Camera", Constants.Tags.ActionCamera);
		ActionCamera action = actionCamera.AddComponent<ActionCamera>();
		action.smoothFollow = actionCamera.AddComponent<SmoothFollow>();
		GameObject screen = Go("Action Screen");
		screen.transform.localScale = new Vector3(4, 3, 1);
		action.actionCameraRenderer = screen.AddComponent<MeshRenderer>();

		// The carrier: its deck (ground) and the take-off pad.
		deck = Go("Deck");
		// The box is centred on the origin and 250 long, so the deck runs from z = -125 to z =
		// 125. The player starts at z = -100, and Program's take-off loop runs until z reaches
		// 125.
		deck.AddComponent<BoxCollider>().size = new Vector3(30, 1, 250);
		pad = Go("Pad");
		pad.layer = Constants.Layer.TagCompared;
		pad.tag = Constants.Tags.LandingPad;
		pad.AddComponent<BoxCollider>().isTrigger = true;

		// Built before the player, because Plane needs the projectile its gun fires.
		bullet = Projectile("Bullet", Constants.Layer.PlayerProjectiles);
		player = Go("Player");
		player.tag = Constants.Tags.Player;
		player.layer = Constants.Layer.Player;
		player.transform.position = new Vector3(0, 20, -100);
		// The cast holds because TLogic is PlayerPlaneColliderLogic, so Plane added that exact
		// type.
		PlayerPlaneColliderLogic playerLogic = (PlayerPlaneColliderLogic)Plane<PlayerPlaneColliderLogic>(player, bullet);
		playerLogic.cameraScript = follow;
		follow.target = player.transform;
		player.AddComponent<PlayerPlaneControlls>();
		// Plane already added PlanePhysics and Weapon to the player, so these lookups find them.
		plane = player.GetComponent<PlanePhysics>();
		gun = player.GetComponent<Weapon>();
		gun.unlimitedAmmo = false;
		// Limited ammo, starting with a full load.
		gun.ammoCount = gun.ammoCapacity;
		PlaneWeapons weapons = player.AddComponent<PlaneWeapons>();
		weapons.primary = gun;
		// The second weapon: bombs, one at a time.
		GameObject bomb = Go("Bomb");
		bomb.AddComponent<Rigidbody>().useGravity = false;
		bomb.AddComponent<BombPhysics>();
		// Left at its default fuzeTime of 0, so the bomb bursts on contact only.
		bomb.AddComponent<Missile>();
		// A child of the player at its origin, so bombs drop from the plane's centre rather than
		// from the forward rack.
		GameObject bay = Go("Bomb Bay", player);
		weapons.secondary = bay.AddComponent<Weapon>();
		weapons.secondary.plane = player.transform;
		weapons.secondary.weapon = Host.Prefab(bomb);
		weapons.secondary.weaponRacks = new[] { bay.transform };
		weapons.secondary.fireSpeed = 0f;
		// With capacity and count both 1, only one bomb can be loaded at a time.
		weapons.secondary.oneShootWeapon = true;
		weapons.secondary.ammoCount = 1;
		weapons.secondary.ammoCapacity = 1;
		wheel = Go("Wheel", player);
		wheel.AddComponent<Wheel>().plane = plane;
		GameObject ammo = Go("Ammo");
		ammo.AddComponent<MeshRenderer>();
		ammo.AddComponent<AmmoTextIndicator>().text = ammo.AddComponent<TextMesh>();
		gun.ammoIndicatorGameObject = ammo.transform;
		ActionCameraRunner runner = gun.gameObject.AddComponent<ActionCameraRunner>();
		runner.startPosition = mainCamera.transform;
		gun.acr = runner;

		// The enemy shows up later in the flight.
		enemy = Go("Enemy", null, false);
		// Enemy shells use the Projectiles layer, so Program.Frame's hit test skips them.
		Plane<EnemyPlaneColliderLogic>(enemy, Projectile("Enemy Shell", Constants.Layer.Projectiles));
		enemyPlane = enemy.GetComponent<PlanePhysics>();
		enemyPlane.thrust = 1f;
		enemyPlane.speed.x = 60f;
		enemy.AddComponent<PlaneControlls>();
		enemy.AddComponent<Predictor>().tracked = player.transform;
		enemy.AddComponent<EnemyPlaneTracker>();

		// Scenes: roots shown one at a time by the SceneManager.
		controls = Go("Controls", null, false);
		ask = Go("Ask", null, false);
		pause = Go("Pause", null, false);
		GameObject calibrate = Go("Calibrate", null, false);
		GameObject connecting = Go("Connecting", null, false);
		GameObject getReady = Go("Get Ready", null, false);
		GameObject disconnected = Go("Disconnected", null, false);

		GameObject logic = Go("Logic");
		logic.AddComponent<MainLogic>();
		logic.AddComponent<GlobalVariables>();
		logic.AddComponent<BulletTime>().cameras = new[] { mainCamera.camera };
		logic.AddComponent<TutorialManager>().scenes = new[] { ask.transform };
		logic.AddComponent<SceneEnabler>().defaultScene = controls.transform;

		// Hints returns the control it was given, so the add and the hint setup fit in one
		// expression.
		DiceControl dice = Hints(Go("Dice Control").AddComponent<DiceControl>());
		GearControl gear = Hints(Go("Gear Control").AddComponent<GearControl>());
		// The chained assignments give the die and the watch the same scene transforms.
		dice.connectingScene = gear.connectingScene = connecting.transform;
		dice.getReadyScene = gear.getReadyScene = getReady.transform;
		dice.disconnectedScene = gear.disconnectedScene = disconnected.transform;
		// Parented to the Logic object rather than to a scene root, so it is active from the
		// start. The Touch choice below reaches its ControlButton through coactivate.
		GameObject controlButton = Button<ControlButton>("Control Button", logic, b => { b.accScene = calibrate.transform; b.diceControl = dice; b.gearControl = gear; });
		touchChoice = Button<ChangeControls>("Touch", controls, b => { b.type = ControlManager.ControlType.TOUCH; b.coactivate = controlButton.GetComponent<ControlButton>(); });
		Button<ReadyButton>("Ready", getReady, b => { b.diceControl = dice; b.gearControl = gear; });

		// The keyboard (engine start, debug keys, pause), shown with every control type's elements by
		// the question scene.
		keys = Go("Keys");
		keys.AddComponent<KeysControl>().scene = pause.transform;
		EnableElements elements = ask.AddComponent<EnableElements>();
		// The chained assignment stores one single-element array in all four fields. Changing an
		// element through one field changes it for all four.
		elements.touchElements = elements.touchAccelerometer = elements.diceElements = elements.gearElements = new[] { keys };
		noTutorial = Button<ReplaceTutorialScene>("No", ask);
		back = Button<BackButton>("Back", pause);
	}

	static AnimationCurve Linear()
	{
		// Both keys have tangent 1, so the curve is the straight line value = time on 0..1. For
		// example, it gives 0.5 at 0.5.
		return new AnimationCurve(new Keyframe(0, 0, 1, 1), new Keyframe(1, 1, 1, 1));
	}

	// The die's and the watch's get-ready hints: texts and sprites that fade.
	static T Hints<T>(T control) where T : MonoBehaviour
	{
		// The same set of children is built for any type. Only a DiceControl or a GearControl gets
		// them assigned, each with its own new curve. Any other type keeps the children, but none
		// of its fields are set.
		GameObject go = control.gameObject;
		TextMesh hold = Go("Hold", go).AddComponent<TextMesh>(), tap = Go("Tap", go).AddComponent<TextMesh>();
		SpriteSection holdSprite = Go("Hold Sprite", go).AddComponent<SpriteSection>(), tapSprite = Go("Tap Sprite", go).AddComponent<SpriteSection>();
		// These two hints start hidden.
		GameObject pressReady = Go("Press Ready", go, false), getReady = Go("Get Ready Hint", go, false);
		if (control is DiceControl d)
		{
			d.holdMsg = hold; d.tapMsg = tap; d.holdSprite = holdSprite; d.tapSprite = tapSprite;
			d.pressReady = pressReady; d.getReady = getReady; d.anim = Linear();
		}
		else if (control is GearControl g)
		{
			g.holdMsg = hold; g.tapMsg = tap; g.holdSprite = holdSprite; g.tapSprite = tapSprite;
			g.pressReady = pressReady; g.getReady = getReady; g.anim = Linear();
		}
		return control;
	}
}
