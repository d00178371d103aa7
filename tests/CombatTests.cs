/*
 * Drives combat through the game's own components. Parts builds planes, guns, indicators and
 * bursting shells. Each CombatTests case either plays the real level (Play, then Program.TakeOff)
 * or builds a small scene inside Build. It then advances time with Host or Program and asserts on
 * shells, ammo text, camera targets, damage, crashes and statistics. Parts.Live and Count find
 * what is alive by type or by name, which is how fired, burst and reused shells and crash effects
 * are counted.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;
using static Constants;
using static TimeWatcher;

// Scene pieces the combat and ground tests build from the game's components.
static class Parts
{
	/// <summary>
	/// A bare plane with gravity off, so only PlanePhysics moves it; speed sets the forward
	/// component x of its speed.
	/// </summary>
	public static PlanePhysics Plane(string name, float speed = 0f)
	{
		GameObject go = Levels.Go(name);
		go.AddComponent<Rigidbody>().useGravity = false;
		PlanePhysics plane = go.AddComponent<PlanePhysics>();
		plane.speed.x = speed;
		return plane;
	}

	/// <summary>
	/// The gun fires from rack, or from the carrying object itself when no rack is given; each gun
	/// gets its own Temp object as tempParent.
	/// </summary>
	public static Weapon Gun(Component on, GameObject projectile, Transform rack = null)
	{
		Weapon w = on.gameObject.AddComponent<Weapon>();
		w.weapon = projectile;
		w.weaponRacks = new[] { rack ?? on.transform };
		w.tempParent = Levels.Go("Temp").transform;
		return w;
	}

	// An indicator object with a renderer (and a text for an AmmoTextIndicator).
	public static T Shown<T>(string name) where T : MonoBehaviour
	{
		GameObject go = Levels.Go(name);
		go.AddComponent<MeshRenderer>().sharedMaterial = new Material();
		T shown = go.AddComponent<T>();
		// Only an AmmoTextIndicator gets a TextMesh, which the ammo tests read back as the shown
		// count.
		if (shown is AmmoTextIndicator ammo)
			ammo.text = go.AddComponent<TextMesh>();
		return shown;
	}

	// A shell of the player's bursting on target (a direct hit), outside a frame.
	public static void Hit(Component target, float force)
	{
		// The shell is on the player projectile layer at the target's position, and its
		// explosionForce is what the tests read back as damage: blasts of 30 and 2 add up to 32.
		GameObject shell = new GameObject("Shell") { layer = Layer.PlayerProjectiles };
		shell.transform.position = target.transform.position;
		shell.AddComponent<Missile>().explosionForce = force;
		// SendMessage calls the shell's collision handler directly, so it bursts at once with no
		// physics contact; the tests step a frame before reading damage.
		shell.SendMessage("OnCollisionEnter", new Collision { collider = target.GetComponent<Collider>() });
	}

	public static List<T> Live<T>() where T : Object
	{
		return Object.FindObjectsOfType(typeof(T)).Cast<T>().ToList();
	}

	/// <summary>
	/// Reads one game statistic, such as the aircraft kill count, from the TimeWatcher singleton.
	/// </summary>
	public static int Stat(StatElements e) { return TimeWatcher.Instance.getStatistic(e); }
}

public class CombatTests : GameTest
{
	[Fact]
	public void Fire1ShootsPooledShellsWithThePlanesSpeedCameraFollows()
	{
		Play();
		Program.TakeOff();
		Weapon gun = Levels.gun;
		TextMesh text = gun.ammoIndicatorGameObject.GetComponent<TextMesh>();
		ActionCamera cam = GlobalVariables.Instance.CameraAction;
		float speed = Levels.plane.speed.x;
		Host.SetButton("Fire1", true);
		Program.Run(1.5f);
		List<Missile> shells = Parts.Live<Missile>();
		// 1.5 s of Fire1 leaves 19 to 21 shells alive, and the text shows 100 minus that count, so
		// each live shell is one round of a magazine of 100.
		Assert.InRange(shells.Count, 19, 21);
		Assert.Equal((100 - shells.Count).ToString(), text.text);
		foreach (Missile m in shells)
		{
			// Taking away the muzzle speed (fireSpeed along the shell's forward) leaves what the
			// shell took from the plane: a z between the plane's speed at the start and now, and
			// almost nothing sideways or up.
			Vector3 carried = m.rigidbody.velocity - gun.fireSpeed * m.transform.forward;
			Assert.InRange(carried.z, speed, Levels.plane.speed.x);
			Assert.True(Mathf.Abs(carried.x) + Mathf.Abs(carried.y) < 0.01f);
		}
		Assert.True(cam.gameObject.activeSelf && cam.actionCameraRenderer.enabled);
		// The action camera is shown and follows the newest shell.
		Assert.Same(shells.Last().transform, cam.smoothFollow.target);

		// Released: the shells burst on their fuzes, the camera hides after the last, the magazine refills.
		Host.SetButton("Fire1", false);
		// 3.1 s after release is enough for every fuze to burn out, the camera to hide and the
		// magazine to read 100 again.
		Program.Run(3.1f);
		Assert.Empty(Parts.Live<Missile>());
		Assert.False(cam.gameObject.activeSelf || cam.actionCameraRenderer.enabled);
		Assert.Equal("100", text.text);

		// A new shot reuses a burst shell, its fuze started again.
		Program.Press("Fire1", 0.1f);
		Missile again = Parts.Live<Missile>().First();
		// The new shell is one of those fired before, so shells are pooled; still active a second
		// later, its fuze has restarted.
		Assert.Contains(again, shells);
		Program.Run(1f);
		Assert.True(again.gameObject.activeSelf);
	}

	[Fact]
	public void TracersEveryFifthAndLastFourteenAmmoStopsAtZeroAndReloads()
	{
		Weapon gun = null;
		Build(() =>
		{
			gun = Parts.Gun(Parts.Plane("Plane"), Levels.Projectile("Plain", Layer.PlayerProjectiles));
			gun.weaponTrailed = Levels.Projectile("Tracer", Layer.PlayerProjectiles);
			gun.unlimitedAmmo = false;
			gun.ammoCapacity = gun.ammoCount = 20;
			gun.ammoLoadTime = 2f;
			gun.ammoIndicatorGameObject = Parts.Shown<AmmoTextIndicator>("Ammo").transform;
		});
		TextMesh text = gun.ammoIndicatorGameObject.GetComponent<TextMesh>();
		gun.triggered = true;
		var names = new List<string>();
		var seen = new HashSet<Missile>();
		// 180 steps stand for the 3 s the trigger is held; the HashSet keeps each shell once, so
		// names lists the shots in firing order.
		for (int i = 0; i < 180; i++)
		{
			Host.Step();
			names.AddRange(Parts.Live<Missile>().Where(seen.Add).Select(m => m.name));
		}
		// Held for 3 s: 20 shots, no reload while held.
		Assert.Equal(20, names.Count);
		Assert.Equal("0", text.text);
		// Among the first six shots tracers come every fifth: either at 0 and 5, or one tracer
		// only, wherever the count starts.
		int[] tracers = Enumerable.Range(0, 6).Where(i => names[i] == "Tracer(Clone)").ToArray();
		Assert.Equal(tracers[0] == 0 ? new[] { 0, 5 } : new[] { tracers[0] }, tracers);
		// The last 14 of the 20 shots are all tracers.
		Assert.All(names.Skip(6), n => Assert.Equal("Tracer(Clone)", n));

		gun.triggered = false;
		Host.Run(1f);
		// With ammoLoadTime 2 s for 20 rounds, 9 or 10 are back after 1 s, and after 2.2 s the
		// text reads full.
		Assert.InRange(gun.ammoCount, 9, 10);
		Host.Run(1.2f);
		Assert.Equal("20", text.text);
	}

	[Fact]
	public void BombFromTheBayFallsAtGOntoThePointerAlsoInBulletTimeIndicatorShowsDistance()
	{
		Play();
		Program.TakeOff();
		Weapon bay = Levels.player.GetComponent<PlaneWeapons>().secondary;
		TrajectorySimulation sim = null;
		Build(() =>
		{
			// The simulation aims from the bay and puts the impact at pointer; the indicator's
			// alpha is the rack-to-pointer distance over distanceTreshold.
			sim = Levels.player.AddComponent<TrajectorySimulation>();
			sim.rack = bay.transform;
			sim.pointer = Levels.Go("Pointer").transform;
			sim.distanceIndicator = Parts.Shown<AlphaIndicator>("Distance");
			sim.distanceTreshold = 1000f;
		});
		Material tint = sim.distanceIndicator.renderer.material;
		// Fire2 drops one bomb at the plane with its velocity; it falls at g (BombPhysics) to the
		// sea (y 0) where the pointer was.
		System.Action drop = () =>
		{
			// Each drop needs the bay's single bomb loaded and leaves it empty.
			Assert.Equal(1, bay.ammoCount);
			Program.Press("Fire2", 0f);
			BombPhysics bomb = null;
			// The bomb may appear a frame or more after the press, so frames run until it exists.
			while (bomb == null)
			{
				Program.Frame();
				bomb = (BombPhysics)Object.FindObjectOfType(typeof(BombPhysics));
			}
			Assert.True((bomb.transform.position - Levels.player.transform.position).magnitude < 0.01f);
			Assert.True((bomb.rigidbody.velocity - Levels.player.rigidbody.velocity).magnitude < 0.01f);
			Assert.Equal(0, bay.ammoCount);
			Vector3 mark = sim.pointer.position, from = sim.rack.position;
			// For example, a rack 500 from the pointer gives an alpha of 0.5 with the threshold of
			// 1000.
			Assert.Equal((from - mark).magnitude / 1000f, tint.GetColor("_TintColor").a, 2);
			float vy = bomb.rigidbody.velocity.y, t = Time.fixedTime;
			Program.Run(0.2f);
			// Over 0.2 s the vertical speed changes by gravity times the fixed time that passed,
			// so nothing else acts on the bomb vertically.
			Assert.Equal(vy + Physics.gravity.y * (Time.fixedTime - t), bomb.rigidbody.velocity.y, 3);
			while (bomb.transform.position.y > 0f)
				Program.Frame();
			Vector3 miss = bomb.transform.position - mark;
			Assert.True(new Vector2(miss.x, miss.z).magnitude < 1.5f);
			Assert.Single(Parts.Live<BombPhysics>());
			// Destroyed so the next drop's FindObjectOfType finds the new bomb.
			Object.Destroy(bomb.gameObject);
		};
		drop();
		// The bay reloads its one bomb.
		Program.Run(3f);
		// The b key starts bullet time; 1.5 s later the fixed step is 0.01, and the second drop
		// must still land on the pointer.
		Program.Press("b", 0f);
		Program.Run(1.5f);
		Assert.Equal(0.01f, Time.fixedDeltaTime, 4);
		drop();

		// Below the target height there is no impact: the indicator shows nothing.
		sim.height = 1000f;
		Host.Run(0.1f);
		Assert.Equal(0f, tint.GetColor("_TintColor").a);
	}

	[Fact]
	public void CarrierOnWaterBecomesALevelTorpedoOtherContactsReturnIt()
	{
		Weapon gun = null;
		PlaneWeapons weapons = null;
		ActionCamera cam = null;
		Collider water = null, deck = null;
		Build(() =>
		{
			// An action camera tagged as such, which the carrier and the torpedo are followed by.
			GameObject c = Levels.Go("Action Camera");
			c.tag = Tags.ActionCamera;
			c.AddComponent<Camera>();
			(cam = c.AddComponent<ActionCamera>()).smoothFollow = c.AddComponent<SmoothFollow>();
			cam.actionCameraRenderer = c.AddComponent<MeshRenderer>();
			Levels.Go("Logic").AddComponent<GlobalVariables>();
			GameObject body = Levels.Go("Carrier");
			body.AddComponent<Rigidbody>();
			body.AddComponent<BoxCollider>();
			// The carrier body is the gun's projectile; on water it becomes a torpedo whose
			// Missile has MoveSpeed 15.
			TorpedoCarrier carrier = body.AddComponent<TorpedoCarrier>();
			carrier.torpedoPrefab = Levels.Projectile("Torpedo", Layer.PlayerProjectiles);
			carrier.torpedoPrefab.GetComponent<Missile>().MoveSpeed = 15f;
			PlanePhysics plane = Parts.Plane("Plane", 50f);
			// Pitched 20 and yawed 40, so a level torpedo must run at yaw 40 with no climb.
			plane.transform.rotation = Quaternion.Euler(20f, 40f, 0f);
			gun = Parts.Gun(plane, Host.Prefab(body));
			gun.oneShootWeapon = true;
			gun.fireSpeed = 0f;
			weapons = plane.gameObject.AddComponent<PlaneWeapons>();
			weapons.secondary = Parts.Gun(plane, null);
			weapons.secondary.ammoIndicatorGameObject = Parts.Shown<AmmoTextIndicator>("Bombs").transform;
			weapons.secondaryWeapons = new[] { weapons.secondary, null, gun };
			// Carrier and gun share one ActionCameraRunner, which starts from the plane.
			carrier.acr = gun.acr = plane.gameObject.AddComponent<ActionCameraRunner>();
			gun.acr.startPosition = plane.transform;
			(water = Levels.Go("Water").AddComponent<BoxCollider>()).gameObject.layer = Layer.WaterProjectilesCollider;
			deck = Levels.Go("Deck").AddComponent<BoxCollider>();
		});
		Renderer bombs = weapons.secondary.ammoIndicatorGameObject.renderer;
		Assert.True(bombs.enabled);
		// Choosing the torpedo slot hides the bomb indicator.
		weapons.setSecondary(PlaneWeapons.WeaponType.TORPEDO);
		Assert.False(bombs.enabled);
		System.Func<Collider, bool, TorpedoCarrier> fire = (surface, lookAway) =>
		{
			weapons.triggerSecondary(true);
			Host.Run(0.1f);
			var carrier = (TorpedoCarrier)Object.FindObjectOfType(typeof(TorpedoCarrier));
			Assert.Same(carrier.transform, cam.smoothFollow.target);
			if (lookAway)
				cam.smoothFollow.target = deck.transform;
			// The contact goes straight to the carrier's handler, so the surface alone decides
			// what happens.
			carrier.SendMessage("OnCollisionEnter", new Collision { collider = surface });
			return carrier;
		};
		// Checks velocity within 0.05 of 15 along heading y; yaw 40 gives about (9.64, 0, 11.49).
		System.Func<Missile, float, bool> runs = (m, y) => (m.rigidbody.velocity - Quaternion.Euler(0f, y, 0f) * Vector3.forward * 15f).magnitude < 0.05f;
		TorpedoCarrier first = fire(water, false);
		Missile torpedo = Parts.Live<Missile>().Single();
		Assert.True(runs(torpedo, 40f));
		// The torpedo runs at height 0.1 and takes the camera.
		Assert.Equal(0.1f, torpedo.transform.position.y, 4);
		Assert.Same(torpedo.transform, cam.smoothFollow.target);

		// The deck only takes it back; reused, it runs on the new heading; a camera elsewhere stays.
		gun.transform.rotation = Quaternion.Euler(20f, -60f, 0f);
		// A deck contact hands back the same carrier and makes no torpedo.
		Assert.Same(first, fire(deck, false));
		Assert.Single(Parts.Live<Missile>());
		// With the camera looking away first, the torpedo runs on the new heading of -60 and the
		// camera stays on the deck.
		Assert.Same(first, fire(water, true));
		Assert.True(runs(Parts.Live<Missile>().Last(), -60f));
		Assert.Same(deck.transform, cam.smoothFollow.target);
	}

	// A plane of the given collider logic as the levels make it, with crash effects as prefabs.
	static T Plane<T>(string name) where T : PlaneColliderLogic
	{
		// The crash and splash effects are prefabs, so each crash makes clones named Boom(Clone)
		// or Splash(Clone) that Count finds.
		T logic = (T)Levels.Plane<T>(Levels.Go(name), Levels.Projectile("Shell", Layer.PlayerProjectiles));
		logic.GetComponent<Weapon>().tempParent = Levels.Go("Temp").transform;
		logic.crashExplosions = new[] { Host.Prefab(Levels.Go("Boom")).transform };
		logic.waterCrashExplosions = new[] { Host.Prefab(Levels.Go("Splash")).transform };
		return logic;
	}

	/// <summary>
	/// Counts live objects by exact name, such as a prefab's clone.
	/// </summary>
	static int Count(string name) { return Parts.Live<GameObject>().Count(g => g.name == name); }

	[Fact]
	public void HitsAddDamageIndicatorsFollowOverTheLimitThePlayerCrashes()
	{
		PlayerPlaneColliderLogic logic = null;
		Transform needle = null;
		Collider sea = null;
		ParticleSystem smoke = null;
		Build(() =>
		{
			Levels.Go("Music").AddComponent<MusicManager>();
			// MainLogic starts in FLIGHT so a crash can move it to CRASHED.
			Levels.Go("Logic").AddComponent<MainLogic>().state = MainLogic.State.FLIGHT;
			logic = Plane<PlayerPlaneColliderLogic>("Player");
			logic.transform.rotation = Quaternion.Euler(0f, 90f, 0f);
			GameObject cam = Levels.Go("Main Camera");
			(logic.cameraScript = cam.AddComponent<CameraScript>()).target = logic.transform;
			cam.AddComponent<CameraShake>();
			GameObject dial = Levels.Go("Dial");
			dial.AddComponent<DamageIndicator>().indicators = needle = Levels.Go("Needle", dial).transform;
			PlaneSmoke ps = dial.AddComponent<PlaneSmoke>();
			ps.smokes = new[] { smoke = dial.AddComponent<ParticleSystem>() };
			ps.color = new Gradient();
			logic.damageIndicators = new[] { dial.transform };
			PlaneWeapons weapons = logic.gameObject.AddComponent<PlaneWeapons>();
			weapons.primary = logic.GetComponent<Weapon>();
			weapons.secondary = Parts.Gun(logic, weapons.primary.weapon);
			(sea = Levels.Go("Sea").AddComponent<BoxCollider>()).gameObject.layer = Layer.Water;
		});
		// Off measures the camera's distance from 12 behind and 3 above the plane, along the
		// plane's turned axes.
		Transform cam = logic.cameraScript.transform, p = logic.transform;
		Weapon[] guns = logic.GetComponents<Weapon>();
		// The main camera follows behind and above, turned with the plane; a hit shakes it, and it settles.
		float Off() => (cam.position - (p.position - p.forward * 12f + p.up * 3f)).magnitude;
		Assert.True(Off() < 1e-3f && cam.rotation == p.rotation);
		// Two blasts in one frame both count.
		Parts.Hit(logic, 30f);
		Parts.Hit(logic, 2f);
		Host.Step();
		// 30 + 2 = 32, both blasts counted in the same frame.
		Assert.Equal(32f, logic.damage);
		// The watch vibrates harder for the harder hit.
		Assert.Equal(new[] { "vibrate-hithard", "vibrate-hit" }, GearConnector.Instance.sent);
		// The needle turns 30 plus 300 degrees per 100 damage: 32 damage gives 126.
		Assert.Equal(30f + 300f * 0.32f, needle.localRotation.eulerAngles.z, 2);
		Assert.True(smoke.isPlaying);
		// The shake moves the camera by at most 0.52, and it settles within 0.6 s.
		Assert.InRange(Off(), 1e-3f, 0.52f);
		Host.Run(0.6f);
		Assert.True(Off() < 1e-3f);

		// Both guns fire so the crash can be seen to release them.
		guns[0].triggered = guns[1].triggered = true;
		// 70 more takes damage to 102, over the limit: the plane crashes and the needle stops at
		// 330, that is 30 + 300.
		Parts.Hit(logic, 70f);
		Host.Step();
		Assert.True(logic.plane.crashed && logic.rigidbody.useGravity && logic.fire.activeSelf);
		Assert.Equal(MainLogic.State.CRASHED, MainLogic.Instance.state);
		Assert.Equal(CameraScript.State.CRASHED, logic.cameraScript.updateRotation);
		Assert.Contains("vibrate-crash", GearConnector.Instance.sent);
		Assert.False(guns[0].triggered || guns[1].triggered);
		Assert.Equal(330f, needle.localRotation.eulerAngles.z, 2);
		Assert.Equal(1, Count("Boom(Clone)"));
		// The wreck falling into the sea splashes.
		logic.SendMessage("OnTriggerEnter", sea);
		Assert.Equal(1, Count("Splash(Clone)"));
		Parts.Hit(logic, 30f);
		Host.Step();
		// Once crashed, a further hit of 30 adds nothing: damage stays 102.
		Assert.Equal(102f, logic.damage);
	}

	[Fact]
	public void OnlyNonWheelContactsCrashTheWreckSplashesOnceAndAKillCountsOnce()
	{
		EnemyPlaneColliderLogic a = null, b = null;
		Collider wheel = null, ground = null, sea = null, shell = null;
		Build(() =>
		{
			Levels.Go("Music").AddComponent<MusicManager>();
			a = Plane<EnemyPlaneColliderLogic>("A");
			(b = Plane<EnemyPlaneColliderLogic>("B")).transform.position = new Vector3(100f, 0f, 0f);
			(wheel = Levels.Go("Wheel", a.gameObject).AddComponent<SphereCollider>()).tag = Tags.Wheels;
			ground = Levels.Go("Ground").AddComponent<BoxCollider>();
			(sea = Levels.Go("Sea").AddComponent<BoxCollider>()).gameObject.layer = Layer.Water;
			(shell = Levels.Go("Shell").AddComponent<SphereCollider>()).gameObject.layer = Layer.Projectiles;
		});
		int kills = Parts.Stat(StatElements.AIRCRAFTS);
		// Builds a one-contact collision naming which of the plane's colliders touched which other
		// collider.
		System.Func<Collider, Collider, Collision> touch = (mine, other) => new Collision
		{
			collider = other,
			contacts = new[] { new ContactPoint { thisCollider = mine, otherCollider = other } }
		};
		// A wheel on the ground and the body touching a projectile-layer collider do not crash the
		// plane.
		a.SendMessage("OnCollisionEnter", touch(wheel, ground));
		a.SendMessage("OnCollisionEnter", touch(a.collider, shell));
		Host.Step();
		Assert.False(a.plane.crashed);
		// Ground drag from the first ground contact on.
		Assert.Equal(0.5f, a.rigidbody.drag);
		// The body itself on the ground crashes the plane, with one explosion.
		a.SendMessage("OnCollisionEnter", touch(a.collider, ground));
		Assert.True(a.plane.crashed && a.fire.activeSelf);
		a.SendMessage("OnTriggerEnter", sea);
		// A second sea contact makes no second splash.
		a.SendMessage("OnTriggerEnter", sea);
		Assert.Equal(1, Count("Boom(Clone)"));
		Assert.Equal(1, Count("Splash(Clone)"));
		// Only a kill counts, once: B shot down burns and falls; a later hit adds nothing.
		Assert.Equal(kills, Parts.Stat(StatElements.AIRCRAFTS));
		Parts.Hit(b, 100f);
		Host.Step();
		// The second 100 lands on a plane already crashed, so the count rises by one only.
		Parts.Hit(b, 100f);
		Host.Step();
		Assert.True(b.plane.crashed && b.fire.activeSelf && b.rigidbody.useGravity);
		Assert.Equal(kills + 1, Parts.Stat(StatElements.AIRCRAFTS));
	}

	[Fact]
	public void EnemyFiresInItsConeSteersToTheLeadAndDivesOutOfAStall()
	{
		// The example's dogfight start: in flight, the enemy shown head-on 400 m ahead.
		Play();
		Program.TakeOff();
		Transform p = Levels.player.transform, e = Levels.enemy.transform;
		// 400 ahead and facing the player, it is inside its cone and fires enemy-layer shells
		// within 0.1 s.
		e.position = p.position + p.forward * 400f;
		e.rotation = Quaternion.LookRotation(-p.forward);
		Levels.enemy.SetActive(true);
		Weapon gun = Levels.enemy.GetComponent<Weapon>();
		Program.Run(0.1f);
		Assert.True(gun.triggered);
		Assert.Contains(Parts.Live<Missile>(), m => m.gameObject.layer == Layer.Projectiles);

		// Behind the player and 200 m to its left, flying its way: outside the cone, it turns in.
		e.position = p.position - p.forward * 500f - p.right * 200f;
		Levels.enemy.GetComponent<PlaneControlls>().eulerAngles = p.eulerAngles;
		Program.Run(0.05f);
		Assert.False(gun.triggered);
		// aim is the cosine between the enemy's nose and the direction to the player; after 1.5 s
		// of turning with nacc.x over 0.1 it must grow by 0.02.
		float aim = Vector3.Dot(e.forward, (p.position - e.position).normalized);
		Program.Run(1.5f);
		Assert.True(Levels.enemyPlane.nacc.x > 0.1f);
		Assert.True(Vector3.Dot(e.forward, (p.position - e.position).normalized) > aim + 0.02f);

		// At speed 5 the enemy pushes nacc.y to 1 to dive out of the stall.
		Levels.enemyPlane.speed.x = 5f;
		Program.Run(0.05f);
		Assert.Equal(1f, Levels.enemyPlane.nacc.y, 3);
	}

	[Fact]
	public void MarkerShowsWhereAPlayersShellMeetsTheEnemy()
	{
		EnemyMarker marker = null;
		Transform player = null;
		Build(() =>
		{
			player = Parts.Plane("Player", 50f).transform;
			PlanePhysics enemy = Parts.Plane("Enemy", 120f);
			enemy.transform.position = new Vector3(300f, 100f, 600f);
			enemy.transform.rotation = Quaternion.Euler(0f, -90f, 0f);
			// Both kinematic, so physics moves neither during the 0.1 s.
			player.rigidbody.isKinematic = enemy.rigidbody.isKinematic = true;
			// The predictor on the enemy tracks the player, and the marker shows where a shell
			// meets the enemy.
			enemy.gameObject.AddComponent<Predictor>().tracked = player;
			marker = enemy.gameObject.AddComponent<EnemyMarker>();
			marker.marker = Levels.Go("Marker").transform;
			marker.crosshair = Levels.Go("Crosshair").AddComponent<HudSection>();
		});
		Host.Run(0.1f);
		Vector3 lead = marker.marker.position;
		// t is the time the enemy, at 120, takes to reach the lead point; it must be 0.5 to 1 s.
		float t = (lead - marker.enemy.position).magnitude / marker.plane.getSpeed().magnitude;
		Assert.InRange(t, 0.5f, 1f);
		// The lead point lies 890 units per second of t from the player, to the nearest unit.
		Assert.Equal(890f * t, (lead - player.position).magnitude, 0);
		// The crosshair sits 2000 from the player toward the lead point.
		Assert.True((marker.crosshair.transform.position - player.position - (lead - player.position).normalized * 2000f).magnitude < 0.01f);
	}
}
