/*
 * Tests for ground targets: a flak turret with its crew barracks, soldiers, ships and grouped
 * mission targets, each built in Build and stepped through Host. Level puts the player at 866 ×
 * 500, which is 1000 m at 30 degrees. Walk stands in for the physics trigger, so returning
 * soldiers reach the turret. Turret and barracks are kept in fields so the tests can hit them and
 * read their state. Parts.Stat reads the statistics counters before and after each hit, so only
 * the change is asserted.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;
using static Target;
using static TimeWatcher;

public class GroundTests : GameTest
{
	/// <summary>
	/// Set by Level and used by Walk and the tests.
	/// </summary>
	Turret turret;
	/// <summary>
	/// The turret's crew house; soldierCount is how many are still inside.
	/// </summary>
	Baracks barracks;

	// A flak turret at the origin facing north, the player 1000 m east 30 degrees up, barracks 15 m south.
	void Level(int soldiers)
	{
		Build(() =>
		{
			GameObject cam = Levels.Go("Main Camera");
			cam.tag = Constants.Tags.MainCamera;
			cam.AddComponent<Camera>();
			Levels.Go("Logic").AddComponent<GlobalVariables>();
			Levels.Go("Soldier Renderer").AddComponent<CustomTrailSectionRenderer>().type = SectionRendererHub.Type.SOLDIER;
			SectionAnimator frames = Levels.Go("Animator").AddComponent<SectionAnimator>();
			// Four animations of three frames each, with one direction, give 12 frames.
			frames.animations = new[] { "Run", "NiceIdle", "DyingA", "DyingB" };
			frames.directions = 1;
			frames.frameCount = 3;
			// Each frame's uv starts at x = its index, so a soldier's shown frame can be read back
			// from uv.x.
			frames.frames = Enumerable.Range(0, 12).Select(i => new SectionAnimator.Frame { uv = new Rect(i, 0f, 1f, 1f) }).ToArray();
			Transform player = Levels.Go("Player").transform;
			// 866 and 500 are 1000 × cos 30 and 1000 × sin 30.
			player.position = new Vector3(866f, 500f, 0f);
			player.gameObject.AddComponent<Rigidbody>().isKinematic = true;

			GameObject t = Levels.Go("Turret");
			t.AddComponent<SphereCollider>();
			Tracker tracker = t.AddComponent<Tracker>();
			tracker.cannon = t.transform;
			tracker.muzzle = Levels.Go("Muzzle", t).transform;
			t.AddComponent<Predictor>().tracked = player;
			Parts.Gun(t.transform, Levels.Projectile("Flak", Constants.Layer.Projectiles), tracker.muzzle).predictor = t.GetComponent<Predictor>();
			(turret = t.AddComponent<Turret>()).colliderRadius = 3f;
			t.AddComponent<DestoryTarget>();

			GameObject s = Levels.Go("Soldier");
			s.layer = Constants.Layer.Soldiers;
			s.AddComponent<SphereCollider>().isTrigger = true;
			Soldier soldier = s.AddComponent<Soldier>();
			soldier.MoveSpeed = 5f;
			soldier.RotationSpeed = 90f;
			soldier.anim = Levels.Go("Body", s).AddComponent<AnimationSection>();
			// The soldier is made a prefab, so the barracks sends out copies of it.
			Host.Prefab(s);
			GameObject b = Levels.Go("Barracks");
			b.transform.position = new Vector3(0f, 0f, -15f);
			b.AddComponent<SphereCollider>();
			barracks = b.AddComponent<Baracks>();
			barracks.soldierPrefab = soldier;
			barracks.soldierCount = soldiers;
			// Radius 1 for the barracks collider.
			barracks.colliderRadius = 1f;
		});
	}

	// The host's physics: soldiers within 2 m of the turret enter its trigger.
	void Walk(float seconds)
	{
		// Steps at 60 Hz. Any live soldier closer than 2 m to the origin is sent to the turret's
		// trigger each frame.
		for (float t = 0; t < seconds; t += 1f / 60f)
		{
			Host.Step();
			foreach (Soldier s in Parts.Live<Soldier>())
				if (s.transform.position.magnitude < 2f)
					turret.SendMessage("OnTriggerEnter", s.collider);
		}
	}

	[Fact]
	public void TurretTracksFiresFuzedFlakAndIsRepairedByItsCrew()
	{
		Level(6);
		Tracker tracker = turret.GetComponent<Tracker>();
		Weapon gun = turret.GetComponent<Weapon>();
		DestoryTarget mission = turret.GetComponent<DestoryTarget>();
		Host.Run(1f);
		// After 1 s the turret has turned to 16 degrees and the muzzle is 12 up (348), not yet
		// firing.
		Assert.Equal(16f, turret.transform.eulerAngles.y, 0);
		Assert.Equal(360f - 12f, tracker.muzzle.localRotation.eulerAngles.x, 0);
		Assert.False(gun.triggered);
		Host.Run(5f);
		Assert.True(gun.triggered);
		// Each flak shell in flight has a fuze time within 1% of 1000/890, about 1.124 s, 1000
		// being the player's distance.
		Assert.All(Parts.Live<Missile>(), m => Assert.InRange(m.fuzeTime, 1000f / 890f * 0.99f, 1000f / 890f * 1.01f));

		int targets = Parts.Stat(StatElements.GROUND_TARGETS);
		// A hit stops the turret and its tracking, marks the mission a success and counts one
		// ground target. The barracks sends out four of its six.
		Parts.Hit(turret, 10f);
		Host.Step();
		Assert.False(turret.operating || tracker.enabled);
		Assert.Equal(State.SUCCESS, mission.state);
		Assert.Equal(targets + 1, Parts.Stat(StatElements.GROUND_TARGETS));
		Assert.Equal(2, barracks.soldierCount);
		// The wreck holds its fire (a shot takes a round, a round reloads only while the trigger is
		// released); the crew of four runs over and brings the gun back, and it fires again.
		int ammo = gun.ammoCount;
		Walk(1f);
		// The ammo count rises while the wrecked gun is idle.
		Assert.True(gun.ammoCount > ammo);
		Walk(5f);
		// By about 6 s the crew has reached the turret and entered it. The turret runs again, and
		// the mission is back in progress.
		Assert.True(turret.operating && tracker.enabled);
		Assert.Equal(State.PROGRESS, mission.state);
		Assert.Empty(Parts.Live<Soldier>());
		ammo = gun.ammoCount;
		Host.Run(1f);
		Assert.True(gun.ammoCount < ammo);

		// Out of the shoot range (1800 m) but within the track range, it holds its fire.
		turret.GetComponent<Predictor>().tracked.position *= 2.8f;
		Host.Step();
		ammo = gun.ammoCount;
		Host.Run(1f);
		Assert.True(gun.ammoCount > ammo);
	}

	[Fact]
	public void TurretTracersDrawOneRibbonEachFreshOrReusedFromThePool()
	{
		Level(0);
		CustomTrailSectionRenderer trails = null;
		Build(() =>
		{
			Weapon gun = turret.GetComponent<Weapon>();
			// Both weapon slots fire the tracer prefab, which carries a two-section trail.
			gun.weapon = gun.weaponTrailed = Levels.Projectile("Tracer", Constants.Layer.Projectiles);
			EffectsTests.Trail<TimeTrailSection>(gun.weapon, 2);
			trails = Levels.Go("Trails").AddComponent<MeshFilter>().gameObject.AddComponent<CustomTrailSectionRenderer>();
			trails.gameObject.AddComponent<MeshRenderer>();
			trails.type = SectionRendererHub.Type.TRAIL;
		});
		// Firing from about 5 s; the first tracers burst and go back to the pool a second later.
		for (int frame = 0; frame < 8 * 60; frame++)
		{
			Host.Step();
			// Every frame, the drawn count must match four per live tracer, so no ribbon is
			// missing or left over from a returned copy.
			Assert.Equal(4 * Parts.Live<TimeTrailSection>().Count, HudTests.Drawn(HudTests.MeshOf(trails)));
		}
		// Over 20 shots from a full magazine, with at most 14 tracers in the air: copies were reused.
		Assert.True(turret.GetComponent<Weapon>().ammoCount < 80);
	}

	[Fact]
	public void HitSoldierDiesAnimatedIsReplacedHitBarracksScatter()
	{
		Level(10);
		// With a delay of 1 s before the replacement.
		barracks.delay = 1f;
		Parts.Hit(turret, 10f);
		Host.Run(1.2f);
		Soldier first = Parts.Live<Soldier>().First();
		AnimationSection body = first.anim;
		int dead = Parts.Stat(StatElements.SOLDIERS);
		Parts.Hit(first, 10f);
		Host.Step();
		// The dead soldier's body is kept, set free of its parent, to play its death.
		Assert.True(first == null && body != null && body.transform.parent == null);
		Assert.Equal(dead + 1, Parts.Stat(StatElements.SOLDIERS));
		// The barracks had 6 after sending out the crew and sends one more to replace the dead
		// soldier.
		Assert.Equal(5, barracks.soldierCount);
		// Dying A or B (frames 6-8 or 9-11) from its first frame, held on its last.
		var uv = new Vector2[4];
		body.writeVertices(new Vector3[4], uv, new Color32[4], 0, turret.transform);
		// uv[2].x is the frame index: 6 or 9 is the first frame of animation 2 or 3.
		Assert.Contains(uv[2].x, new[] { 6f, 9f });
		Host.Run(1f);
		body.writeVertices(new Vector3[4], uv, new Color32[4], 0, turret.transform);
		// One second later the frame is held on 8 or 11, the last of the three.
		Assert.Contains(uv[2].x, new[] { 8f, 11f });

		// With the crew well away, a blast on the barracks sends half of those left out; none stay.
		Host.Run(2.5f);
		int before = Parts.Live<Soldier>().Count;
		Parts.Hit(barracks, 10f);
		Host.Run(1.5f);
		// The blast empties the barracks, and two more soldiers are out.
		Assert.Equal(0, barracks.soldierCount);
		Assert.Equal(before + 2, Parts.Live<Soldier>().Count);
	}

	[Fact]
	public void HitShipCountsReportsAndSinksTiltingToItsDepth()
	{
		Vessel ship = null;
		Build(() =>
		{
			(ship = Levels.Go("Ship").AddComponent<Vessel>()).gameObject.AddComponent<BoxCollider>();
			ship.gameObject.AddComponent<DestoryTarget>();
		});
		int ships = Parts.Stat(StatElements.SHIPS);
		Parts.Hit(ship, 10f);
		Host.Step();
		// The second hit, one step after the first.
		Parts.Hit(ship, 10f);
		Host.Run(3f);
		Assert.Equal(ships + 1, Parts.Stat(StatElements.SHIPS));
		Assert.Equal(State.SUCCESS, ship.GetComponent<DestoryTarget>().state);
		Vector3 sunk = ship.transform.position;
		// Within 3 s the ship is counted once and marked a success, and it sinks to between 25 and
		// 25.2 down.
		Assert.InRange(sunk.y, -25.2f, -25f);
		// Tilted about 2.5 degrees (1 a second): w = cos(angle / 2).
		Assert.InRange(ship.transform.rotation.w, 0.9996f, 0.99999f);
		Host.Run(1f);
		// Once at its depth, the ship stays put.
		Assert.Equal(sunk, ship.transform.position);
	}

	class Listener : MonoBehaviour
	{
		public List<State> heard = new List<State>();
		/// <summary>
		/// Records each state change it receives.
		/// </summary>
		void OnTargetStateChanged(State s) { heard.Add(s); }
	}

	[Fact]
	public void GroupFollowsChildrenListenersIndicatorsAndLogs()
	{
		ComponentTarget group = null;
		DestoryTarget a = null, b = null;
		Listener screen = null;
		Build(() =>
		{
			group = Levels.Go("Mission").AddComponent<ComponentTarget>();
			group.listeners = new[] { (screen = Levels.Go("Screen").AddComponent<Listener>()).transform };
			group.indicators = new[] { Levels.Go("Marker").AddComponent<SpriteSection>() };
			a = Levels.Go("Bunker A").AddComponent<DestoryTarget>();
			b = Levels.Go("Bunker B").AddComponent<DestoryTarget>();
			// Both bunkers belong to the group, which succeeds only when both do.
			a.parent = b.parent = group;
			FlurryLogProvider down = a.flurryLogDestoryed = a.gameObject.AddComponent<FlurryLogProvider>();
			down.eventName = "Down";
			down.keys = new[] { "Name", "Wave" };
			// Wave has no value, so it is logged empty.
			down.values = new[] { "A" };
			(a.flurryLogFixed = a.gameObject.AddComponent<FlurryLogProvider>()).eventName = "Up";
			a.flurryLogFixed.endEvent = true;
		});
		a.SendMessage("TargetDestroyed");
		Assert.Equal(State.SUCCESS, a.state);
		// The group stays in progress until the second bunker falls.
		Assert.Equal(State.PROGRESS, group.state);
		Assert.Contains("Flurry: event Down {Name=A, Wave=}", FlurryAgent.Instance.log);
		b.SendMessage("TargetDestroyed");
		Assert.Equal(State.SUCCESS, group.state);
		// The group's success turns its indicator off; fixing a turns it back on and logs the end
		// of the timed event.
		Assert.False(group.indicators[0].enabled);
		a.SendMessage("TargetFixed");
		Assert.Equal(State.PROGRESS, group.state);
		Assert.True(group.indicators[0].enabled);
		Assert.Contains("Flurry: end timed event Up {}", FlurryAgent.Instance.log);
		b.setState(State.FAILED);
		// The listener hears success, then progress, then failure, the last after b alone fails.
		Assert.Equal(new[] { State.SUCCESS, State.PROGRESS, State.FAILED }, screen.heard);
	}

	[Fact]
	public void ShotsCountInTheirElementNoneCountsNothing()
	{
		Weapon counted = null, plain = null;
		Build(() =>
		{
			PlanePhysics plane = Parts.Plane("Plane");
			GameObject shell = Levels.Projectile("Shell", Constants.Layer.PlayerProjectiles);
			(counted = Parts.Gun(plane, shell)).stat = StatElements.GROUND_TARGETS;
			plain = Parts.Gun(plane, shell);
		});
		var all = System.Enum.GetValues(typeof(StatElements)).Cast<StatElements>();
		// Every statistic is read before firing, so any change can be caught.
		int[] before = all.Select(Parts.Stat).ToArray();
		plain.triggered = true;
		Host.Run(0.5f);
		plain.triggered = false;
		int shots = Parts.Live<Missile>().Count;
		Assert.True(shots > 0);
		// Shots from a gun with no stat set leave every statistic as it was.
		Assert.Equal(before, all.Select(Parts.Stat));
		counted.triggered = true;
		Host.Run(0.5f);
		shots = Parts.Live<Missile>().Count - shots;
		// before[1] is taken as the GROUND_TARGETS count, so the check relies on that member being
		// second in the enum.
		Assert.Equal(before[1] + shots, Parts.Stat(StatElements.GROUND_TARGETS));
	}
}
