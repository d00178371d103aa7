/*
 * Tests the batched section renderer and the HUD components by building a scene inside Build, then
 * reading back the merged mesh's vertices, uvs, colours and triangle indices, or the transforms,
 * materials and texts the components set. Static helpers make named objects, cameras and sprite
 * sections. Rig sets up the cameras, GlobalVariables and map handler that HUD and map sections
 * project through. After the first build a test changes components and calls Host.Step, which
 * rebuilds the mesh before the next asserts.
 */
using System.Linq;
using UnityEngine;
using Xunit;

// HUD batch rendering, instruments and HUD helpers.
public class HudTests : GameTest
{
	/// <summary>
	/// Renderer under test, assigned inside the Build callbacks so the test body can read its mesh
	/// afterwards.
	/// </summary>
	CustomTrailSectionRenderer r;

	internal static Vector3 V(float x, float y, float z) => new Vector3(x, y, z);

	/// <summary>
	/// Compares by the length of the difference vector, so the tolerance bounds the whole distance
	/// rather than each axis.
	/// </summary>
	internal static void Near(Vector3 want, Vector3 got, float tol = 1e-3f) => Assert.True((want - got).magnitude < tol, $"want {want}, got {got}");

	internal static GameObject Go(string name, Vector3 pos = default, Transform parent = null)
	{
		// A null parent Transform becomes a null parent GameObject, which puts the object at the
		// scene root.
		var go = Levels.Go(name, parent == null ? null : parent.gameObject);
		go.transform.position = pos;
		return go;
	}

	internal static T Add<T>(Vector3 pos = default, Transform parent = null) where T : Component => Go(typeof(T).Name, pos, parent).AddComponent<T>();

	/// <summary>
	/// orthographicSize only takes effect when ortho is true.
	/// </summary>
	internal static Camera Cam(string tag, float depth, bool ortho = false, float size = 5)
	{
		var c = Add<Camera>();
		c.tag = tag;
		c.depth = depth;
		c.orthographic = ortho;
		c.orthographicSize = size;
		return c;
	}

	// The level's cameras (HUD renders last), map handler, GlobalVariables and a batch renderer.
	internal static CustomTrailSectionRenderer Rig(SectionRendererHub.Type type, bool hudAndMap = true)
	{
		// The main camera stays at the origin only when the HUD and map are rigged, and the
		// projection asserts in HudBoarderAndMapProjections measure from there.
		Cam("MainCamera", 0).transform.position = hudAndMap ? Vector3.zero : V(0, 10, 0);
		Add<GlobalVariables>();
		if (hudAndMap) {
			// An orthographic half-height of 360 makes the HUD view 720 tall, which is the scale
			// the HUD projection asserts use.
			Cam("HUDCamera", 1, true, 360);
			// Looks straight down from y 100 with a half-size of 100; the map handler at (10, 20),
			// scaled 50, is where map icons are placed.
			var map = Cam("MapCamera", -1, true, 100).transform;
			map.position = V(0, 100, 0);
			map.rotation = Quaternion.Euler(90, 0, 0);
			var handler = Go("Map", V(10, 20, 0));
			handler.tag = "MapHandler";
			handler.transform.localScale = V(50, 50, 1);
		}
		// The renderer shares its object with the MeshFilter that MeshOf reads.
		var r = Add<MeshFilter>().gameObject.AddComponent<CustomTrailSectionRenderer>();
		r.gameObject.AddComponent<MeshRenderer>();
		r.type = type;
		return r;
	}

	/// <summary>
	/// Every sprite gets one uv rect (u 0.5 to 0.75, v 0 to 0.5) and a full trim rect; tests
	/// overwrite entries where they need another.
	/// </summary>
	static T Sprite<T>(Vector3 pos, Vector3 scale, Transform parent = null) where T : SpriteSection
	{
		var s = Add<T>(pos, parent);
		s.transform.localScale = scale;
		s.uvArr = new[] { new Rect(0.5f, 0, 0.25f, 0.5f) };
		s.trimRectArr = new[] { new Rect(0, 0, 1, 1) };
		return s;
	}

	internal static Mesh MeshOf(Component c) => c.GetComponent<MeshFilter>().sharedMesh;

	// Triangles that are not the (0,0,0) filler.
	internal static int Drawn(Mesh m) => m.triangles.Chunk(3).Count(t => t.Sum() > 0);

	/// <summary>
	/// Mean of four consecutive vertices, which is the centre of the quad that starts at i.
	/// </summary>
	static Vector3 Centre(Vector3[] v, int i) => (v[i] + v[i + 1] + v[i + 2] + v[i + 3]) * 0.25f;

	[Fact]
	public void OneBatchOfEnabledSectionsSortedByQueueThenZ()
	{
		SpriteSection a = null;
		ProgressSpriteSection b = null;
		Build(() => {
			r = Rig(SectionRendererHub.Type.HUD);
			r.sortSprites = true;
			a = Sprite<SpriteSection>(V(1, 2, 5), V(2, 2, 1));
			a.trimRectArr[0] = new Rect(0.25f, 0, 0.5f, 1);
			a.color = new Color(1, 0, 0);
			b = Sprite<ProgressSpriteSection>(V(0, 0, 10), V(4, 1, 1));
			b.queue = 500;
			b.progress = 0.5f;
			var c = Sprite<XYScalableSprite>(V(0, 0, 1), V(4, 2, 1), Go("Panel").transform);
			c.left = c.right = c.up = c.down = new Vector2(1, 0.25f);
			var line = Add<LineSection>(V(0, -3, 0));
			line.type = SectionRendererHub.Type.HUD;
			line.queue = 2000;
			line.positions = new[] { Vector3.zero, Vector3.forward, Vector3.forward * 2 };
			// A soldier seen 100 degrees off its front: direction 1 of 2.
			var anim = Add<SectionAnimator>();
			anim.animations = new[] { "Run" };
			anim.directions = 2;
			anim.frameCount = 1;
			anim.frames = new[] {
				new SectionAnimator.Frame { uv = new Rect(0, 0, 0.5f, 1), trimRect = new Rect(0, 0, 1, 1) },
				new SectionAnimator.Frame { uv = new Rect(0.5f, 0, 0.5f, 1), trimRect = new Rect(0, 0, 1, 1) } };
			var s = Add<AnimationSection>(V(0, 0, 20));
			s.type = SectionRendererHub.Type.HUD;
			s.queue = 3000;
			s.transform.rotation = Quaternion.Euler(0, 80, 0);
		});
		var m = MeshOf(r);
		var v = m.vertices;
		Assert.Equal(34, v.Length);
		Assert.Equal(26, Drawn(m));
		// Progress 0.5 (queue 500) first: its left half cut, in place and in uv.
		Near(V(0, 0.5f, 10), v[0]);
		// u starts at 0.5 + 0.5 × 0.25 = 0.625, and the top edge takes v 0.5, the rect's upper
		// bound.
		Assert.Equal(new Vector2(0.625f, 0.5f), m.uv[0]);
		// Queue 1000: the nine-slice (no centre cell) at z 1, then the sprite at z 5.
		Near(V(-2, 1, 1), v[4]);
		// Grid vertex 6 (row 1, column 2): one-unit borders put the inner columns at x ±1, and
		// both inner rows fall at y 0 because the height is only 2.
		Near(V(1, 0, 1), v[10]);
		// Grid vertex 5 sits a quarter into the uv rect: u 0.5 + 0.25 × 0.25 = 0.5625 and v 0.5 −
		// 0.25 × 0.5 = 0.375.
		Assert.Equal(new Vector2(0.5625f, 0.375f), m.uv[9]);
		// With the centre cell left out, index 30 starts the fifth cell written, the right-middle
		// one, whose first corner is grid vertex 6.
		Assert.Equal(10, m.triangles[30]);
		// The trim keeps the middle half in x, so scale 2 gives x 0.5 to 1.5 around x 1 and y 1 to
		// 3; this is the top-left corner.
		Near(V(0.5f, 3, 5), v[20]);
		Assert.Equal(new Color32(255, 0, 0, 255), m.colors32[21]);
		// The line, facing the camera, then the soldier.
		Near(V(0.25f, -3, 0), v[24]);
		Near(V(-0.25f, -3, 2), v[29]);
		// Its v runs 0, 1, 0 along the points.
		Assert.Equal(new Vector2(0, 0), m.uv[24]);
		Assert.Equal(new Vector2(1, 1), m.uv[27]);
		// At 80 degrees of yaw the second frame is used, so the soldier's first vertex takes that
		// frame's u of 0.5.
		Assert.Equal(new Vector2(0.5f, 1), m.uv[30]);

		// Disabling a takes its two triangles out of the drawn count, from 26 to 24.
		a.enabled = false;
		// Progress 0.75 moves the left edge to −2 + 0.75 × 4 = 1.
		b.progress = 0.75f;
		Host.Step();
		m = MeshOf(r);
		Assert.Equal(24, Drawn(m));
		Near(V(1, 0.5f, 10), m.vertices[0]);
		// Trimmed to the middle half, progress cuts half of what is drawn.
		b.trimRectArr[0] = new Rect(0.25f, 0, 0.5f, 1);
		b.progress = 0.5f;
		Host.Step();
		// The trimmed quad spans x −1 to 1, so progress 0.5 starts it at 0.
		Near(V(0, 0.5f, 10), MeshOf(r).vertices[0]);
	}

	[Fact]
	public void HudBoarderAndMapProjections()
	{
		var target = V(50, 20, 100);
		Build(() => {
			r = Rig(SectionRendererHub.Type.HUD);
			r.updateWorldToHud = true;
			Sprite<HudSection>(target, V(20, 10, 1));
			// Only the first and last of the nine cells are drawn, two triangles each.
			Sprite<ScalableHudSection>(target, V(20, 10, 1)).quads = new[] { true, false, false, false, false, false, false, false, true };
			foreach (Vector3 p in new[] { V(30, 0, -50), V(0, 0, 50), V(-500, 0, 100) })
				Sprite<HudBoarderSection>(p, Vector3.one * 32);
			Sprite<MapSection>(V(50, 0, 0), Vector3.one);
			Sprite<MapSection>(V(300, 0, 0), Vector3.one);
		});
		var m = MeshOf(r);
		var v = m.vertices;
		// The 14 drawn triangles are 2 for the HudSection, 4 for the two scalable cells, 4 for two
		// boarder markers and 4 for the map icons; the marker straight ahead at z 50 draws none.
		Assert.Equal(36, v.Length);
		Assert.Equal(14, Drawn(m));
		// Where the main camera sees the target, on the HUD camera's 1280x720 view.
		var vp = GlobalVariables.Instance.CameraMain.WorldToViewportPoint(target);
		// Viewport 0 to 1 maps to −640 to 640 and −360 to 360, and HUD sections take z 1.
		var hud = V((vp.x * 2 - 1) * 640, (vp.y * 2 - 1) * 360, 1);
		Near(hud, Centre(v, 0));
		// The scalable section's first vertex is its top-left corner, half of its 20 by 10 scale
		// away from the centre.
		Near(hud + V(-10, 5, 0), v[4]);
		// Off-screen markers sit 64 inside the edge they point to, behind the camera mirrored.
		Near(V(576, 0, 10), Centre(v, 20));
		Near(V(-576, 0, 10), Centre(v, 24));
		// Map icons: 50 of the map's 100 is half way to the rim; 300 is pulled onto it.
		Near(V(22.5f, 20, 0), Centre(v, 28));
		Near(V(35, 20, 0), Centre(v, 32));

		// With the map handler inactive the two map icons drop out, leaving 14 − 4 = 10.
		GlobalVariables.Instance.mapHandler.gameObject.SetActive(false);
		Host.Step();
		Assert.Equal(10, Drawn(MeshOf(r)));
	}

	[Fact]
	public void InstrumentsAndFollowersFollowThePlane()
	{
		Altimeter alt = null;
		ShadowScript shadow = null;
		var f = new FollowRotation[2];
		DamageIndicator damage = null;
		AlphaIndicator alpha = null;
		TextMesh text = null;
		Build(() => {
			alt = Add<Altimeter>();
			alt.plane = Add<PlanePhysics>(V(0, 250, 0));
			alt.plane.enabled = false;
			alt.plane.transform.rotation = Quaternion.Euler(-30, 90, 0);
			shadow = Add<ShadowScript>(V(0, -10, 0));
			shadow.plane = alt.plane.transform;
			for (int i = 0; i < 2; i++) {
				f[i] = Add<FollowRotation>();
				f[i].target = shadow.plane;
				f[i].axis = (FollowRotation.Axis)i;
			}
			alt.indicators = new[] { Go("100").transform, Go("1000").transform };
			alt.multiplayer = new[] { 0.001f, 0.01f };
			damage = Add<DamageIndicator>();
			damage.indicators = Go("Needle").transform;
			alpha = Add<MeshRenderer>().gameObject.AddComponent<AlphaIndicator>();
			alpha.renderer.sharedMaterial = new Material();
			alpha.renderer.sharedMaterial.SetColor("_TintColor", new Color(0.2f, 0.4f, 0.6f, 1));
			alpha.max = 0.5f;
			text = Add<MeshRenderer>().gameObject.AddComponent<TextMesh>();
			text.gameObject.AddComponent<AmmoTextIndicator>().text = text;
		});
		// Altitude 250 × 0.001 turns the first needle a quarter turn, and 250 × 0.01 turns the
		// second 2.5 turns, which leaves it pointing down.
		Near(Vector3.right, alt.indicators[0].up);
		Near(Vector3.down, alt.indicators[1].up);
		// The shadow looks down along the heading; followers drop x, then y, of the plane's forward.
		Near(Vector3.down, shadow.transform.forward);
		Near(Vector3.right, shadow.transform.up);
		// The plane points 30 degrees up along +x, with forward (0.866, 0.5, 0); dropping x leaves
		// +y for the first follower, and dropping y leaves +x for the second.
		Near(Vector3.up, f[0].transform.forward);
		Near(Vector3.right, f[1].transform.forward);
		alt.plane.transform.position = V(0, -50, 0);
		Host.Step();
		// At y −50 the first needle is upright again, the same as at zero.
		Near(Vector3.up, alt.indicators[0].up);

		damage.SendMessage(Constants.Events.UpdateState, 0.5f);
		// State 0.5 turns the needle half way round.
		Near(Vector3.down, damage.indicators.up);
		alpha.updateState(0.8f);
		// The 0.8 state is capped at max 0.5, and the colour channels other than alpha are kept.
		Assert.Equal(new Color(0.2f, 0.4f, 0.6f, 0.5f), alpha.renderer.material.GetColor("_TintColor"));
		alpha.updateState(0.3f);
		Assert.Equal(0.3f, alpha.renderer.material.GetColor("_TintColor").a);

		// Reached through the IIndicator interface on the TextMesh's object, where
		// AmmoTextIndicator was added.
		var ammo = text.GetComponent(typeof(IIndicator)) as IIndicator;
		ammo.updateState(5, 10);
		Assert.Equal("5", text.text);
		// With the third argument false, the text renderer is switched off.
		ammo.updateState(0, 10, false);
		Assert.False(text.renderer.enabled);
	}

	[Fact]
	public void PropellerMeshesCrossFadeWithThrust()
	{
		PlanePhysics plane = null;
		var blades = new Renderer[3];
		Build(() => {
			plane = Add<PlanePhysics>();
			plane.gameObject.AddComponent<Rigidbody>().isKinematic = true;
			for (int i = 0; i < 3; i++) {
				blades[i] = Add<MeshRenderer>(Vector3.zero, plane.transform);
				blades[i].sharedMaterials = new[] { new Material(), new Material() };
			}
			var p = plane.gameObject.AddComponent<Propeler>();
			p.propelerMeshes = System.Array.ConvertAll(blades, b => b.transform);
			p.ranges = new[] { 0f, 10f, 20f };
			p.multiplier = 30;
		});
		// Thrust 0.25 × multiplier 30 = 7.5, which lies three quarters of the way from range 0 to
		// 10, so the first blade fades to alpha 0.25, the second to 0.75, and the third stays off.
		plane.thrust = 0.25f;
		Host.Run(2);
		Assert.True(blades[0].enabled && blades[1].enabled && !blades[2].enabled);
		Assert.Equal(0.25f, blades[0].material.color.a, 3);
		Assert.Equal(0.75f, blades[1].materials[1].color.a, 3);

		// 0.5 × 30 = 15, half way from 10 to 20, so the first blade switches off and the other two
		// share alpha 0.5.
		plane.thrust = 0.5f;
		Host.Run(2);
		Assert.True(!blades[0].enabled && blades[1].enabled && blades[2].enabled);
		Assert.Equal(0.5f, blades[1].materials[1].color.a, 3);
		Assert.Equal(0.5f, blades[2].materials[1].color.a, 3);
	}

	[Fact]
	public void AnchorsPlaceAtCameraEdgesAndTextWraps()
	{
		Anchor a = null, b = null;
		MultilineText text = null;
		Build(() => {
			a = Add<Anchor>();
			b = Add<Anchor>();
			a.cam = b.cam = Cam("HUD", 0, true);
			a.hori = Anchor.HorizontalAligment.LEFT;
			a.vert = Anchor.VerticalAligment.TOP;
			b.hori = Anchor.HorizontalAligment.RIGHT;
			b.vert = Anchor.VerticalAligment.BOTTOM;
			a.distance = V(1, -1, 7);
			text = Add<TextMesh>().gameObject.AddComponent<MultilineText>();
			text.text = "hello big world of planes";
			text.lineLength = 9;
			text.upperCase = true;
		});
		// A half-height of 5 and a 16:9 aspect put the left edge at −5 × 16 / 9; a's distance adds
		// 1 in x and −1 in y, and its z of 7 does not reach localPosition.
		Near(V(-5 * 16 / 9f + 1, 4, 0), a.transform.localPosition);
		Near(V(5 * 16 / 9f, -5, 0), b.transform.localPosition);
		// Words are joined up to 9 characters per line, and "HELLO BIG" is exactly 9.
		Assert.Equal("HELLO BIG\nWORLD OF\nPLANES", text.GetComponent<TextMesh>().text);
		text.upperCase = false;
		// A word longer than the limit gets a line of its own, and the double space leaves no
		// empty line.
		text.setKey("a  extraordinarily b c");
		Assert.Equal("a\nextraordinarily\nb c", text.GetComponent<TextMesh>().text);
	}
}
