/*
 * Draws one camera-facing sprite quad from a shared animation sheet. runAnimation picks the
 * animation and the start frame, then moves to the next frame every 0.1 seconds. Init registers
 * the section with the renderer the hub holds for its type, and that renderer calls writeVertices
 * and writeTriangles whenever it rebuilds its mesh.
 */
using UnityEngine;

public class AnimationSection : Section {
	public Color32 color32 = Color.white;
	public SectionRendererHub.Type type = SectionRendererHub.Type.SOLDIER;

	private int currentAnim = 0;
	private int currentFrame = 0;
	private bool clamp = false;

	private CustomTrailSectionRenderer ctr;
	private SectionAnimator sectionAnimator;

	public void runAnimation(string animationName, bool clamp) {
		// A clamped run plays once from frame 0, and a looping run starts on a random frame from 0
		// to frameCount - 1.
		if (clamp)
			currentFrame = 0;
		else
			currentFrame = Random.Range(0, SectionAnimator.Instance.frameCount);
		currentAnim = SectionAnimator.Instance.getAnimationIdx(animationName);
		this.clamp = clamp;
		// Cancelling first stops a repeated call from adding a second repeating invoke, which
		// would double the frame rate.
		CancelInvoke("animate");

		InvokeRepeating("animate", .1f, .1f);
	}

	void animate() {
		// With frameCount 8, a clamped run stops on frame 7, and a looping run wraps from 7 back
		// to 0.
		if (clamp && (currentFrame + 1 >= SectionAnimator.Instance.frameCount))
		{
			CancelInvoke("animate");
		}
		else
			currentFrame = (currentFrame + 1) % SectionAnimator.Instance.frameCount;
	}

	public override bool Init()
	{
		ctr = SectionRendererHub.Instance.getRenderer(type);
		if(ctr != null)
		{
			sectionAnimator = SectionAnimator.Instance;
			ctr.registerTrailSection(this);
			initialized = true;
		}
		return initialized;
	}

	void OnDestroy()
	{
		if(ctr != null)
			ctr.unregisterTrailSection(this);
	}

	/// <summary>
	/// trimRect is a fraction of the scale, measured from the left and top edges. With scale.x 2,
	/// offsets.x 0.25 and width 0.5, the quad spans -0.5 to 0.5 along cam.right.
	/// </summary>
	public override void writeVertices (Vector3[] vertices, Vector2[] uvs, Color32[] colors, int i, Transform cam)
	{
		SectionAnimator.Frame frame = sectionAnimator.getFrame(trans, cam, currentAnim, currentFrame);
		Rect rect = frame.uv;
		Rect offsets = frame.trimRect;

		Vector3 position = trans.position;
		Vector3 scale = trans.lossyScale;
		Vector3 offsetRight = cam.right * -.5f * scale.x + cam.right * scale.x * offsets.x;
		Vector3 offsetRight2 = cam.right * -.5f * scale.x + cam.right * scale.x * (offsets.x + offsets.width);
		Vector3 offsetUp = cam.up * .5f * scale.y - cam.up * scale.y * offsets.y;
		Vector3 offsetUp2 = cam.up * .5f * scale.y - cam.up * scale.y * (offsets.y + offsets.height);

		vertices[i] = position + offsetRight + offsetUp;
		vertices[i + 1] = position + offsetRight2 + offsetUp;
		vertices[i + 2] = position + offsetRight + offsetUp2;
		vertices[i + 3] = position + offsetRight2 + offsetUp2;

		// Vertices go top-left, top-right, bottom-left, bottom-right, so the two top vertices take
		// the upper UV edge.
		uvs[i] = new Vector2(rect.x, rect.y + rect.height);
		uvs[i + 1] = new Vector2(rect.x + rect.width, rect.y + rect.height);
		uvs[i + 2] = new Vector2(rect.x, rect.y);
		uvs[i + 3] = new Vector2(rect.x + rect.width, rect.y);

		colors[i] = color32;
		colors[i + 1] = color32;
		colors[i + 2] = color32;
		colors[i + 3] = color32;
	}

	public override void writeTriangles(int[] triangles, int t, int v)
	{
		triangles[t] = v;
		triangles[t + 1] = v + 1;
		triangles[t + 2] = v + 2;
		triangles[t + 3] = v + 2;
		triangles[t + 4] = v + 1;
		triangles[t + 5] = v + 3;
	}

	/// <summary>
	/// The renderer moves its write offsets by these counts, so they must match the 4 vertices and
	/// 6 indices written above.
	/// </summary>
	public override int getVertexCount()
	{
		return 4;
	}

	public override int getTriangleCount()
	{
		return 2;
	}
}
