/*
 * Draws a camera-facing ribbon from the object back toward its position when Activate last ran, at
 * most trailLength long. Init fetches the hub renderer and caches, for each of the sectionCount+1
 * samples, its fraction along the trail, half-width, UVs and colour, so writeVertices only places
 * two vertices per sample. Activate and Deactivate register and unregister with the renderer, and
 * Activate also resets the start point.
 */
using UnityEngine;

public class SmokeTrailSection : Section, IPoolable {

	public Gradient color;
	public AnimationCurve thickness;
	public float trailLength = 10.0f;
		
	public int sectionCount = 1;
	
	public Vector3 firstPosition;
	
	public SectionRendererHub.Type type = SectionRendererHub.Type.TRAIL;
	
	private CustomTrailSectionRenderer ctr;
	
	protected float[] percentage;
	protected float[] thickness_cache;
	protected Vector2[] uvs1_cache;
	protected Vector2[] uvs2_cache;
	protected Color32[] color32_cache;
	
	public override bool Init() {
		ctr = SectionRendererHub.Instance.getRenderer(type);
		if(ctr!=null) {
			percentage = new float[sectionCount+1];
			thickness_cache = new float[sectionCount+1];
			uvs1_cache = new Vector2[sectionCount+1];
			uvs2_cache = new Vector2[sectionCount+1];
			color32_cache = new Color32[sectionCount+1];
			for(int i=0; i<sectionCount+1; i++) {
				// sectionCount must be at least 1, since 0 gives 0/0. With 4 the fractions are 0,
				// 0.25, 0.5, 0.75, 1.
				percentage[i] = (float)i/sectionCount;
				thickness_cache[i] = thickness.Evaluate(percentage[i]);
				uvs1_cache[i] = new Vector2(0,percentage[i]);
				uvs2_cache[i] = new Vector2(1,percentage[i]);
				color32_cache[i] = color.Evaluate(percentage[i]);
			}
			Activate();
			initialized = true;
		}
		
		return initialized;
	}
	
	void OnDestroy() {
		Deactivate();
	}
	
	public void Activate() {
		if(ctr != null) {
			ctr.registerTrailSection(this);
			firstPosition = trans.position;
		}
	}
	
	public void Deactivate() {
		if(ctr != null) {
			ctr.unregisterTrailSection(this);
		}
	}
	
	public override void writeVertices(Vector3[] vertices, Vector2[] uvs, Color32[] colors, int v, Transform cam) {
		Vector3 lastp;
		
		Vector3 direction = firstPosition - trans.position;
		// Beyond trailLength from the start, the far end trails along -forward rather than toward
		// the start: length 10 and 15 units moved put it 10 units behind.
		if(trailLength * trailLength < direction.sqrMagnitude) {
			lastp = trans.position - trans.forward * trailLength;
		} else {
			lastp = firstPosition;
		}
		
		
		// This is perpendicular to both the drawn trail and the view direction, so the ribbon faces
		// the camera. It is zero while the object has not left its start.
		Vector3 vec = Vector3.Cross( lastp - trans.position, lastp - cam.position).normalized;
		
		for(int i=0; i< sectionCount+1; i++) {
			Vector3 pos = Vector3.Lerp(trans.position, lastp, (float)i/sectionCount);
			vertices[v + i*2] = pos + vec * thickness_cache[i];
			vertices[v + 1 + i*2] = pos + vec * -thickness_cache[i];
			uvs[v + i*2] = uvs1_cache[i];
			uvs[v + 1 + i*2] = uvs2_cache[i];
			colors[v + i*2] = color32_cache[i];
			colors[v + 1 + i*2] = color32_cache[i];
		}
	}
	public override void writeTriangles(int[] triangles, int t, int v) {
		// Sample n owns vertices 2n (uv x 0) and 2n+1 (uv x 1); each quad to sample n+1 splits
		// into (2n, 2n+1, 2n+2) and (2n+2, 2n+1, 2n+3).
		for(int n=0; n< sectionCount; n++) {
			triangles[t+n*6] = v + n*2;
			triangles[t+1+n*6] = v + 1 + n*2;
			triangles[t+2+n*6] = v + 2 + n*2;
			
			triangles[t+3+n*6] = v + 2 + n*2;
			triangles[t+4+n*6] = v + 1 + n*2;
			triangles[t+5+n*6] = v + 3 + n*2;
		}
	}
	
	public override int getVertexCount() {
		return 2 * (sectionCount + 1);
	}
	
	public override int getTriangleCount() {
		return 2*sectionCount;
	}
}
