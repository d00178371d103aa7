/*
 * Merges every registered section into one mesh that is rebuilt just before each render. Awake
 * creates two meshes and registers with the hub under its type, and sections add and remove
 * themselves. OnWillRenderObject sizes the buffers and has each enabled section write its data at
 * running offsets. It then loads the result into whichever mesh is next in turn.
 */
using UnityEngine;
using System.Collections.Generic;


[RequireComponent(typeof(MeshFilter))]
public class CustomTrailSectionRenderer : MonoBehaviour {

	private bool dirty = true;
	private List<Section> sections = new List<Section>();
	private MeshFilter meshFilter;
	/// <summary>
	/// Chooses which of meshA and meshB is filled next, and flips on each rebuild.
	/// </summary>
	private bool ping = false;
	private Mesh meshA;
	private Mesh meshB;
	public SectionRendererHub.Type type = SectionRendererHub.Type.MISC;
	public bool sortSprites = false;
	private Vector3 position;
	private Mesh mesh;

	private Vector3[] vertices;
	private Color32[] colors;
	private Vector2[] uvs;
	private int[] triangles;
	public Transform mainCamera;


	private Bounds infBounds = new Bounds(Vector3.zero, new Vector3(float.PositiveInfinity, float.PositiveInfinity, float.PositiveInfinity));
	/// <summary>
	/// These are the capacities of the buffer arrays, which only grow.
	/// </summary>
	private int vBuffersCount = 0;
	private int tBuffersCount = 0;

	public bool updateWorldToHud = false;

	void Awake(){
		meshFilter = GetComponent(typeof(MeshFilter)) as MeshFilter;
		meshA = new Mesh();
		meshB = new Mesh();
		meshFilter.sharedMesh = (ping) ? meshA : meshB;
		ping = !ping;

		SectionRendererHub.Instance.registerRenderer(type, this);
	}

	void OnDestroy()
	{
		SectionRendererHub.Instance.unregisterRenderer(type);
	}

	/// <summary>
	/// Orders sections by queue, then by world z ascending. Comparing the z difference by its sign
	/// keeps a gap such as 0.3 from being cut to 0.
	/// </summary>
	void sortSections()
	{
		sections.Sort((p1, p2) => {
			int result = p1.queue - p2.queue;
			if(result == 0) {
				float f = p1.trans.position.z - p2.trans.position.z;
				return (f > 0) ? 1 : (f < 0) ? -1 : 0;
			} else return result;
		});
	}

	public void registerTrailSection(Section trailSection){
		sections.Add(trailSection);
		dirty = true;
	}

	public void unregisterTrailSection(Section trailSection){
		sections.Remove(trailSection);
	}

	void LateUpdate() {
		meshFilter.sharedMesh.bounds = new Bounds(GlobalVariables.Instance.CameraMain.transform.position, new Vector3(float.PositiveInfinity, float.PositiveInfinity,float.PositiveInfinity));
	}

	void OnWillRenderObject() {

		if(sortSprites && dirty){
			sortSections();
			dirty = false;
		}

		if (updateWorldToHud)
		{
			// Read right to left, a world point goes through the main camera's view and
			// projection, then back out through the HUD camera's inverse projection and
			// camera-to-world, landing where it shows on the HUD.
			GlobalVariables.Instance.worldToHUD = GlobalVariables.Instance.CameraHUD.cameraToWorldMatrix * GlobalVariables.Instance.CameraHUD.projectionMatrix.inverse * GlobalVariables.Instance.CameraMain.projectionMatrix * GlobalVariables.Instance.CameraMain.worldToCameraMatrix;
		}

		int vBuffers = 0;
		int tBuffers = 0;
		foreach(Section section in sections){
			if(section.isRenderingEnabled(true)){
				vBuffers += section.getVertexCount();
				tBuffers += section.getTriangleCount();
			}
		}

		if(vBuffersCount < vBuffers){
			vertices = new Vector3[vBuffers];
			uvs = new Vector2[vBuffers];
			colors = new Color32[vBuffers];
			vBuffersCount = vBuffers;
		}
		if(tBuffersCount < tBuffers){
			// Counts are in triangles of three indices each, so ten quads give 20 triangles and 60
			// ints.
			triangles = new int[tBuffers * 3];
			tBuffersCount = tBuffers;
		}

		int p = 0;
		int l = 0;
		foreach(Section section in sections){

			if(!section.isRenderingEnabled(false)){
				continue;
			}

			// Each section writes at offsets p and l, which then advance by its counts, so after
			// two quads p is 8 and l is 12.
			section.writeVertices(vertices, uvs, colors, p, Camera.current.transform);
			section.writeTriangles(triangles, l, p);

			p += section.getVertexCount();
			l += section.getTriangleCount() * 3;
		}
		// Unused tail indices become 0, so the spare triangles are degenerate.
		for(; l < tBuffersCount * 3; l ++){
			triangles[l] = 0;
		}

		meshFilter.sharedMesh = (ping) ? meshA : meshB;
		ping = !ping;

		meshFilter.sharedMesh.Clear();
		meshFilter.sharedMesh.vertices = vertices;
		meshFilter.sharedMesh.colors32 = colors;
		meshFilter.sharedMesh.uv = uvs;
		meshFilter.sharedMesh.triangles = triangles;
		// Assigning triangles recalculates the bounds, so the bounds are set again last.
		meshFilter.sharedMesh.bounds = new Bounds(GlobalVariables.Instance.CameraMain.transform.position, new Vector3(float.PositiveInfinity, float.PositiveInfinity,float.PositiveInfinity));

	}
}
