using UnityEngine;

/// <summary>
/// One mesh of all skid marks, in world space (the object stays at the origin). A mark joined to
/// an earlier one (lastIndex) draws a quad from it, markWidth wide across the direction of travel.
/// Marks live in a ring buffer of maxMarks, so the oldest are overwritten.
/// </summary>
[RequireComponent(typeof(MeshFilter))]
public class Skidmarks : MonoBehaviour {
	public int maxMarks = 256;
	public float markWidth = 0.3f;

	private class Mark {
		public Vector3 pos, posl, posr;
		public byte alpha;
		public int lastIndex;
	}

	private Mark[] marks;
	private int markCount = 0;
	private bool updated = false;

	private Mesh mesh;
	private Vector3[] vertices;
	private int[] triangles;
	private Color32[] colors;
	private Vector2[] uvs;

	void Awake() {
		marks = new Mark[maxMarks];
		vertices = new Vector3[maxMarks * 4];
		triangles = new int[maxMarks * 6];
		colors = new Color32[maxMarks * 4];
		uvs = new Vector2[maxMarks * 4];
		mesh = new Mesh();
		GetComponent<MeshFilter>().sharedMesh = mesh;
	}

	// Stores a mark, returns its index; intensity (0..1) is its alpha. A mark with lastIndex -1
	// starts a strip: its quad has no area.
	public int AddSkidMark(Vector3 pos, Vector3 normal, float intensity, int lastIndex) {
		int index = markCount % maxMarks;
		markCount++;

		Mark mark = new Mark();
		mark.pos = mark.posl = mark.posr = pos;
		mark.alpha = (byte)(Mathf.Clamp01(intensity) * 255);
		mark.lastIndex = lastIndex;
		marks[index] = mark;

		Mark last = (lastIndex == -1) ? mark : marks[lastIndex];
		if (last != mark) {
			// Cross(travel, normal) points to the left of the travel.
			Vector3 side = Vector3.Cross(mark.pos - last.pos, normal).normalized * markWidth * .5f;
			mark.posl = mark.pos + side;
			mark.posr = mark.pos - side;
			// The first mark of a strip takes its sides from the first piece of travel.
			if (last.lastIndex == -1) {
				last.posl = last.pos + side;
				last.posr = last.pos - side;
			}
		}

		// Last left, last right, this left, this right; clockwise seen from above.
		int v = index * 4;
		int t = index * 6;
		vertices[v] = last.posl;
		vertices[v + 1] = last.posr;
		vertices[v + 2] = mark.posl;
		vertices[v + 3] = mark.posr;
		colors[v] = colors[v + 1] = new Color32(255, 255, 255, last.alpha);
		colors[v + 2] = colors[v + 3] = new Color32(255, 255, 255, mark.alpha);
		uvs[v] = new Vector2(0, 0);
		uvs[v + 1] = new Vector2(1, 0);
		uvs[v + 2] = new Vector2(0, 1);
		uvs[v + 3] = new Vector2(1, 1);
		triangles[t] = v;
		triangles[t + 1] = triangles[t + 3] = v + 2;
		triangles[t + 2] = triangles[t + 5] = v + 1;
		triangles[t + 4] = v + 3;
		updated = true;
		return index;
	}

	void LateUpdate() {
		if (!updated)
			return;
		updated = false;
		mesh.Clear();
		mesh.vertices = vertices;
		mesh.colors32 = colors;
		mesh.uv = uvs;
		mesh.triangles = triangles;
	}
}
