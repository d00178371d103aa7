/*
 * Tests for visual effects and debug helpers, each built inside Build and then stepped through
 * Host. Trail sections are drawn by one CustomTrailSectionRenderer, and the tests check its mesh
 * vertex by vertex. Pooled objects come from ObjectPoolManager, and the trail tests check that a
 * reused copy starts its effect fresh. The other tests cover the action camera, per-camera looks,
 * decals, skid marks, particles and the debug scripts, each through the state the scripts leave
 * behind. The fields r, prefab and shell are set inside the Build lambdas and then read by the
 * test body.
 */
using System.Reflection;
using Edelweiss.DecalSystem;
using UnityEngine;
using Xunit;
using static HudTests;

// Trails, cameras and looks, effects, debug aids.
public class EffectsTests : GameTest
{
	/// <summary>
	/// The trail renderer under test; each test reads its mesh through MeshOf after a step.
	/// </summary>
	CustomTrailSectionRenderer r;
	/// <summary>
	/// prefab is a pool prefab, and shell is the copy taken from the pool, which the reuse asserts
	/// compare by reference.
	/// </summary>
	GameObject prefab, shell;

	// 1 thick and red at the head, 0 and blue at the foot.
	internal static T Trail<T>(GameObject go, int sections) where T : Section
	{
		// Going through dynamic lets the same member names be set on whatever section type T is; a
		// member T lacks fails only at run time.
		dynamic t = go.AddComponent<T>();
		t.sectionCount = sections;
		// Tangents of -1 at both keys make the curve a straight line from 1 to 0, so a ring half
		// way along has thickness 0.5. The assertions read this value as the ribbon's half width.
		t.thickness = new AnimationCurve(new Keyframe(0, 1, -1, -1), new Keyframe(1, 0, -1, -1));
		// Red at the head to blue at the foot, so a ring half way along the trail is half red and
		// half blue.
		t.color = Grad(new Color(1, 0, 0), Color.blue);
		return (T)t;
	}

	static Gradient Grad(Color from, Color to)
	{
		var g = new Gradient();
		// A single alpha key of 1 keeps the whole gradient opaque, which is why every Color32
		// asserted has alpha 255.
		g.SetKeys(new[] { new GradientColorKey(from, 0), new GradientColorKey(to, 1) }, new[] { new GradientAlphaKey(1, 0) });
		return g;
	}

	/// <summary>
	/// The midpoint of a ring's two edge vertices is the point on the trail's centre line for that
	/// ring.
	/// </summary>
	static Vector3 Mid(Vector3[] v, int i) => (v[i] + v[i + 1]) * 0.5f;

	/// <summary>
	/// Takes a copy from the object pool, at a position and with no rotation.
	/// </summary>
	static GameObject Pooled(GameObject prefab, Vector3 at) => ObjectPoolManager.CreatePooled(prefab, at, Quaternion.identity);

	[Fact]
	public void SmokeTrailFollowsAndRestartsWhenReusedFromThePool()
	{
		Build(() => {
			// The second argument to Rig is false here and in the other trail test.
			r = Rig(SectionRendererHub.Type.TRAIL, false);
			prefab = Host.Prefab(Go("Smoke"));
			// Two sections give three rings of two vertices: vertices 0 to 1 at the head, 2 to 3
			// at the middle and 4 to 5 at the foot.
			Trail<SmokeTrailSection>(prefab, 2);
			shell = Pooled(prefab, Vector3.zero);
		});
		// Moving 4 along z in one frame stretches the trail from the start point to z = 4.
		shell.transform.position = V(0, 0, 4);
		Host.Step();
		var m = MeshOf(r);
		var v = m.vertices;
		// Head at the object, foot at the start, across the view from above.
		Near(V(-1, 0, 4), v[0]);
		// The middle ring sits at z = 2 with half width 0.5 (thickness 0.5), so its second edge is
		// at x = 0.5.
		Near(V(0.5f, 0, 2), v[3]);
		// The foot has thickness 0, so both of its vertices fall on the start point.
		Near(Vector3.zero, v[4]);
		// Head ring colour: pure red.
		Assert.Equal(new Color32(255, 0, 0, 255), m.colors32[1]);
		// Middle ring colour: half way between red and blue.
		Assert.Equal(new Color32(127, 0, 127, 255), m.colors32[2]);
		shell.transform.position = V(0, 0, 30);
		Host.Step();
		// After the jump to z = 30, the foot's centre is at z = 20, 10 behind the head, not back
		// at the old position.
		Near(V(0, 0, 20), Mid(MeshOf(r).vertices, 4));
		// Turned to +x, it trails straight back along -x, its width across that and the view.
		shell.transform.rotation = Quaternion.Euler(0, 90, 0);
		Host.Step();
		// The offset from the head (0, 0, 30) is (0, 0.9487, 0.3162), which has length 1 (0.9 +
		// 0.1 under the root) and no x part, so it lies across the -x trail direction.
		Near(V(0, 0.9487f, 30.3162f), MeshOf(r).vertices[0]);

		ObjectPoolManager.DestroyPooled(shell);
		Host.Step();
		// Once the copy is back in the pool, nothing of its trail is drawn.
		Assert.Equal(0, Drawn(MeshOf(r)));
		// The pool hands back the same object, so the assert after it checks that a reused trail
		// restarts.
		Assert.Same(shell, Pooled(prefab, V(100, 0, 0)));
		Host.Step();
		// The foot of the reused trail is at the new spot, not stretched back to (0, 0, 30).
		Near(V(100, 0, 0), MeshOf(r).vertices[5]);
	}

	[Fact]
	public void TrailsRunBehindTheirObjectsAndTimeTrailRestartsWhenReused()
	{
		var t = new Transform[3];
		Build(() => {
			r = Rig(SectionRendererHub.Type.TRAIL, false);
			prefab = Host.Prefab(Go("Tracer"));
			// A tracer trail covers 0.05 s of movement; the rocket and the torpedo have a fixed
			// length of 20 instead.
			Trail<TimeTrailSection>(prefab, 4).time = 0.05f;
			t[0] = Pooled(prefab, Vector3.zero).transform;
			t[1] = Go("Rocket", V(-50, 0, 0)).transform;
			var fire = Trail<FireTrailSection>(t[1].gameObject, 1);
			fire.rocket = true;
			fire.trailLength = 20;
			t[2] = Go("Torpedo", V(50, 0, 0)).transform;
			Trail<TorpedoTrailSection>(t[2].gameObject, 1).trailLength = 20;
		});
		// 60 units a second: the tracer's trail reaches 3 back, a rocket's always its length.
		for (int i = 1; i <= 10; i++) {
			foreach (Transform x in t)
				x.position = V(x.position.x, 0, i);
			Host.Step();
		}
		var v = MeshOf(r).vertices;
		// The tracer has 4 sections and reaches 3 back, so its five ring centres are 0.75 apart: z
		// = 10, 9.25, 8.5, 7.75 and 7.
		for (int i = 0; i <= 4; i++)
			Near(V(0, 0, 10 - 0.75f * i), Mid(v, 2 * i));
		// The rocket's ring (vertices 10 to 13) follows the tracer's vertices 0 to 9.
		Near(V(-1, 0, 10), v[0]);
		// The rocket's foot is at z = -10, a full 20 behind the head even though it started at z =
		// 0.
		Near(V(-50, 0, -10), Mid(v, 12));
		// The torpedo's ribbon lies flat whatever the view.
		Near(V(49, 0, 10), v[14]);
		// The torpedo has moved only 10, less than its length, so its foot stays at its start.
		Near(V(50, 0, 0), Mid(v, 16));

		ObjectPoolManager.DestroyPooled(t[0].gameObject);
		Host.Step();
		Pooled(prefab, V(0, 0, 500));
		Host.Step();
		// From here the rocket and torpedo come first in the mesh, and vertex 17 is the tracer's
		// last. It sits at the new spot, so the reused tracer restarted rather than joining back
		// to z = 10.
		Near(V(0, 0, 500), MeshOf(r).vertices[17]);
		// A rocket turned to +x trails straight back along -x, its width across that and the view;
		// so does a torpedo past its length, lying flat.
		t[1].rotation = t[2].rotation = Quaternion.Euler(0, 90, 0);
		t[2].position = V(50, 0, 30);
		Host.Step();
		// The rocket is now vertices 0 to 3. Its head offset (0, 0.7071, 0.7071) has length 1 and
		// no x part.
		Near(V(-50, 0.7071f, 10.7071f), MeshOf(r).vertices[0]);
		// Torpedo head at (50, 0, 30), heading +x: its flat edge is 1 along +z, with no height.
		Near(V(50, 0, 31), MeshOf(r).vertices[4]);
		// Paused, the tracer records a frame of no time and its trail stays whole.
		Time.timeScale = 0;
		Host.Step();
		// A frame with no time must not leave NaN coordinates in the tracer's rings.
		Assert.DoesNotContain(MeshOf(r).vertices, x => float.IsNaN(x.x));
	}

	[Fact]
	public void ActionCameraShowsWhileFollowingAndHidesForItsTargetOnly()
	{
		ActionCamera action = null;
		ActionCameraRunner runner = null;
		Transform shell = null, shell2 = null;
		Build(() => {
			action = Cam("ActionCamera", 1).gameObject.AddComponent<ActionCamera>();
			action.smoothFollow = action.gameObject.AddComponent<SmoothFollow>();
			action.actionCameraRenderer = Add<MeshRenderer>();
			action.actionCameraRenderer.transform.localScale = V(4, 3, 1);
			Add<GlobalVariables>();
			runner = Add<ActionCameraRunner>();
			runner.startPosition = Cam("MainCamera", 0).transform;
			shell = Go("Shell", V(0, 0, 50)).transform;
			shell2 = Go("Shell", V(0, 0, 50)).transform;
			shell2.rotation = Quaternion.Euler(0, 90, 0);
		});
		// Before anything is followed, both the camera object and its screen renderer are off.
		Assert.False(action.gameObject.activeSelf || action.actionCameraRenderer.enabled);
		// The camera's aspect ratio follows the renderer's 4 by 3 scale.
		Assert.Equal(4 / 3f, action.camera.aspect, 4);

		runner.followProjectile(shell);
		Assert.True(action.actionCameraRenderer.enabled);
		// Asks for the camera to be hidden 0.5 s after the shell, which is the current target.
		action.StartDisableCamera(shell, 0.5f);
		Host.Run(0.25f);
		// A new projectile cancels the hide; a stale target cannot schedule one.
		runner.followProjectile(shell2);
		action.StartDisableCamera(shell, 0.1f);
		// Three seconds is well past both delays, yet the camera is still shown.
		Host.Run(3);
		Assert.True(action.gameObject.activeSelf);
		// shell2 faces +x, and the camera settles 20 behind it along -x and 15 up.
		Near(V(-20, 15, 50), action.transform.position, 0.1f);

		action.StartDisableCamera(shell2, 0.5f);
		// At 0.4 s the 0.5 s delay has not run out; by 0.6 s the camera and its renderer are both
		// off.
		Host.Run(0.4f);
		Assert.True(action.gameObject.activeSelf);
		Host.Run(0.2f);
		Assert.False(action.gameObject.activeSelf || action.actionCameraRenderer.enabled);
	}

	[Fact]
	public void CamerasLightsAndMaterialsGetTheirLooks()
	{
		Camera a = null, b = null;
		MoodSelector mood = null;
		MeshRenderer quad = null;
		var shared = new Material();
		Build(() => {
			a = Cam("A", 0);
			var obl = a.gameObject.AddComponent<CameraObliquess>();
			// The two settings are expected in projection matrix entries [0, 2] and [1, 2].
			obl.horizObl = 0.2f;
			obl.vertObl = -0.1f;
			var fog = a.gameObject.AddComponent<FogSettingsPerCamera>();
			fog.fogDensity = fog.fogStartDistance = 5;
			// Cull distance for layer 3, expected on the camera's layerCullDistances.
			fog.distances[3] = 100;
			// The mask 1 << 5 is 32, which the camera's eventMask then holds.
			a.gameObject.AddComponent<DisableMouse>().mask = 1 << 5;
			b = Cam("B", 1);
			b.gameObject.AddComponent<FogSettingsPerCamera>().fog = false;
			mood = Add<Light>().gameObject.AddComponent<MoodSelector>();
			mood.mood = 1;
			quad = Add<MeshRenderer>();
			quad.sharedMaterials = new[] { shared, shared };
			quad.gameObject.AddComponent<RenderQueue>();
		});
		Assert.Equal(0.2f, a.projectionMatrix[0, 2]);
		Assert.Equal(-0.1f, a.projectionMatrix[1, 2]);
		Assert.Equal(32, a.eventMask);
		Assert.Equal(100, a.layerCullDistances[3]);
		// Each camera applies its fog before it renders: B renders last.
		Assert.False(RenderSettings.fog);
		// With B off, only A renders in the next step, so A's fog settings are what remain.
		b.enabled = false;
		Host.Step();
		Assert.True(RenderSettings.fog);
		Assert.Equal(5, RenderSettings.fogDensity);
		Assert.Equal(5, RenderSettings.fogStartDistance);

		Assert.Equal(mood.ambients[1], RenderSettings.ambientLight);
		Assert.Equal(mood.directional[1], mood.light.color);
		// Changing the mood number on its own leaves the look alone until updateNow is set.
		mood.mood = 2;
		Host.Step();
		Assert.Equal(mood.ambients[1], RenderSettings.ambientLight);
		mood.updateNow = true;
		Host.Step();
		Assert.Equal(mood.ambients[2], RenderSettings.ambientLight);

		// The renderer's own material copies get queue 4001, while the shared material keeps 2000.
		Assert.All(quad.materials, m => Assert.Equal(4001, m.renderQueue));
		Assert.Equal(2000, shared.renderQueue);
	}

	[Fact]
	public void DecalsGoOnTheHitMeshAndTheOldestGoPast50()
	{
		DecalDynamicObject d = null;
		Build(() => {
			var ground = Add<MeshCollider>();
			ground.sharedMesh = new Mesh();
			ground.sharedMesh.vertices = new[] { V(-5, 0, -5), V(-5, 0, 5), V(5, 0, 5), V(5, 0, -5) };
			ground.sharedMesh.triangles = new[] { 0, 1, 2, 0, 2, 3 };
			d = ground.gameObject.AddComponent<DecalDynamicObject>();
			// m_DecalsPrefab is not public, so it is set through reflection with the prefab's
			// DS_Decals.
			typeof(DecalDynamicObject).GetField("m_DecalsPrefab", BindingFlags.NonPublic | BindingFlags.Instance)
				.SetValue(d, Host.Prefab(Go("Decals")).AddComponent<DS_Decals>());
			shell = Add<Missile>(V(3, 0, 3)).gameObject;
		});
		// A missile at (3, 0, 3) hitting the ground collider places the first decal.
		shell.SendMessage("OnCollisionEnter", new Collision { collider = d.collider });
		// The projector list is read from the private m_DecalsMesh, and the same list object is
		// checked after more decals are added.
		var projectors = ((DecalsMesh)typeof(DecalDynamicObject).GetField("m_DecalsMesh", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(d)).Projectors;
		// Radius 2: a 1 by 1 projector under the hit.
		DecalProjector first = Assert.Single(projectors);
		Near(V(1, 2, 1), first.Scale);
		Near(V(3, -0.5f, 3), first.Position);
		// 51 more decals on top of the first make 52, so the cap of 50 drops the oldest two, the
		// first hit among them.
		for (int i = 0; i < 51; i++)
			d.addDecal(Vector3.zero, 2, d.collider);
		Assert.Equal(50, projectors.Count);
		Assert.DoesNotContain(first, projectors);
	}

	[Fact]
	public void SkidMarksJoinWhileWheelsTouch()
	{
		Skidmarks skid = null;
		SkidMarker plane = null;
		Collider l = null, r2 = null;
		Build(() => {
			skid = Add<MeshFilter>().gameObject.AddComponent<Skidmarks>();
			plane = Add<SkidMarker>();
			plane.skidmarks = skid;
			l = Add<SphereCollider>(Vector3.zero, plane.transform);
			r2 = Add<SphereCollider>(Vector3.zero, plane.transform);
		});
		// Each touch reports both wheels at once, left at x = 0 and right at x = 2, at depth z,
		// then steps one frame.
		System.Action<string, float> touch = (message, z) => {
			plane.SendMessage(message, new Collision { contacts = new[] {
				new ContactPoint { thisCollider = l, point = V(0, 0, z) },
				new ContactPoint { thisCollider = r2, point = V(2, 0, z) } } });
			Host.Step();
		};
		touch("OnCollisionEnter", 0);
		touch("OnCollisionStay", 1);
		// The exit breaks contact, so the next touch at z = 2 starts new marks instead of joining
		// the earlier ones.
		plane.SendMessage("OnCollisionExit", new Collision());
		touch("OnCollisionStay", 2);
		var m = MeshOf(skid);
		var v = m.vertices;
		// Marks 2 and 3 join each wheel's first mark, 0.3 wide, fading in; marks 4 and 5 start anew.
		Near(V(-0.15f, 0, 0), v[8]);
		// The mark is 0.3 wide, 0.15 each side of the wheel's line x = 0, and runs from z = 0 to z
		// = 1.
		Near(V(0.15f, 0, 1), v[11]);
		Near(V(1.85f, 0, 0), v[12]);
		// The joined mark fades in, from alpha 0 at its start to 255 at its end.
		Assert.Equal(0, m.colors32[8].a);
		Assert.Equal(255, m.colors32[10].a);
		Near(V(0, 0, 2), v[16]);
	}

	[Fact]
	public void ParticlesEmitAndReturnToThePoolAndSmokeShowsDamage()
	{
		PlaneSmoke smoke = null;
		Build(() => {
			prefab = Host.Prefab(Add<ParticleEmitter>().gameObject);
			prefab.AddComponent<ReturnParticleToPool>();
			smoke = Add<PlaneSmoke>();
			smoke.smokes = new[] { Add<ParticleSystem>(), Add<ParticleSystem>() };
			smoke.color = Grad(Color.white, new Color(0, 0, 0));
		});
		var sparks = Pooled(prefab, Vector3.one);
		// Taking the copy from the pool makes it emit once.
		Assert.Equal(1, sparks.particleEmitter.emitted);
		Host.Run(0.9f);
		Assert.True(sparks.activeSelf);
		Host.Run(0.2f);
		// The copy goes back to the pool between 0.9 s and 1.1 s.
		Assert.False(sparks.activeSelf);
		Assert.Same(sparks, Pooled(prefab, Vector3.up));
		// The reused copy emits again, so the count reaches 2, and it returns to the pool after
		// another 1.1 s.
		Assert.Equal(2, sparks.particleEmitter.emitted);
		Host.Run(1.1f);
		Assert.False(sparks.activeSelf);

		// A state of -1 stops the smoke.
		smoke.SendMessage(Constants.Events.UpdateState, -1f);
		Assert.False(smoke.smokes[0].isPlaying);
		smoke.SendMessage(Constants.Events.UpdateState, 0.5f);
		// At 0.5 the white-to-black gradient gives (0.5, 0.5, 0.5), which is Color.gray, on both
		// systems.
		Assert.All(smoke.smokes, s => Assert.True(s.isPlaying && s.startColor == Color.gray));
	}

	[Fact]
	public void DebugAidsRun()
	{
		var planes = new MenuPlane[2];
		Build(() => {
			Cam("MainCamera", 0).gameObject.AddComponent<FPSGraph>().mat = new Material();
			var plane = Add<PlanePhysics>().gameObject;
			plane.AddComponent<Rigidbody>().isKinematic = true;
			plane.AddComponent<PlaneDebugUtils>();
			// Each RunGC is expected to force extra generation-2 collections within the 2 s run.
			Add<RunGC>().val = 0.5f;
			for (int i = 0; i < 2; i++) {
				planes[i] = Add<MenuPlane>();
				planes[i].transform.rotation = Quaternion.Euler(10, 30, 0);
			}
		});
		int collections = System.GC.CollectionCount(2);
		Host.Run(2);
		Assert.True(System.GC.CollectionCount(2) > collections);
		Assert.All(planes, p => {
			var e = p.transform.eulerAngles;
			// Each menu plane keeps its x and y angles, and its roll stays between 20 and 70
			// degrees.
			Assert.True(Mathf.Abs(e.x - 10) < 0.01f && Mathf.Abs(e.y - 30) < 0.01f && e.z >= 20 && e.z <= 70);
		});
		// The two planes start the same, yet their rolls differ.
		Assert.NotEqual(planes[0].transform.eulerAngles.z, planes[1].transform.eulerAngles.z);
	}
}
