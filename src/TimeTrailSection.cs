/*
 * Draws a camera-facing ribbon along the path covered in the last time seconds. A ring buffer of
 * sectionCount+1 slots holds recent positions and the frame time leading to each, curr being the
 * newest; each writeVertices call pushes a slot, so it must run once per frame, then walks back
 * through slots to place each sample at its share of time.
 */
using UnityEngine;

public class TimeTrailSection : Section, IPoolable {
	
	public Gradient color;
	public AnimationCurve thickness;
	public float time = 0.075f;
	
	public int sectionCount = 1;
	
	private Vector3[] positions;
	private float[] timeFractions;
	private int curr;
	
	public SectionRendererHub.Type type = SectionRendererHub.Type.TRAIL;
	
	private CustomTrailSectionRenderer ctr;
	
	public override bool Init() {
		ctr = SectionRendererHub.Instance.getRenderer(type);
		if(ctr!=null) {
			timeFractions = new float[sectionCount+1];
			positions = new Vector3[sectionCount+1];
			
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
			for(int i=0; i<sectionCount+1; i++) {
				// Every slot holding the current position and a frame time of float.MaxValue makes
				// a fresh trail zero length: the walk stops at frame 0 with f near 0.
				timeFractions[i] = float.MaxValue;
				positions[i] = trans.position;
			}
		}
	}
	
	public void Deactivate() {
		if(ctr != null) {
			ctr.unregisterTrailSection(this);
		}
	}
	
	private int getIdx(int i) {
		// Slot i frames before curr; adding sectionCount+1 keeps the operand non-negative, so with
		// 4 slots and curr 1, getIdx(2) is 3.
		return (sectionCount+1 + curr - i)%(sectionCount+1);
	}
	
	public override void writeVertices(Vector3[] vertices, Vector2[] uvs, Color32[] colors, int v, Transform cam) {
		// Read before curr advances, so this is last frame's step; its cross with the view
		// direction gives the ribbon's width axis, zero when unmoved.
		Vector3 movement = positions[curr] - trans.position;
		curr = (curr + 1) % (sectionCount + 1);
		positions[curr] = trans.position;
		timeFractions[curr] = Time.deltaTime;
		
		Vector3 vec = Vector3.Cross( movement, trans.position - cam.position).normalized;
		
		float per = 0;
		int frame = 0;
		float cur_time = 0;
		for(int i=0; i< sectionCount+1; i++) {
			per = (float)i/sectionCount;
			
			// Step back whole frames until the next one would pass time*per. Example: time 0.075,
			// sectionCount 3 at 60 fps: per 1/3 targets 0.025 s, stopping at frame 1 with f 0.5.
			while(cur_time + timeFractions[getIdx(frame)] < time * per && frame < sectionCount + 1) {
				cur_time += timeFractions[getIdx(frame)];
				frame++;
			}
			
			// One frame older than frame, clamped to the oldest slot.
			int olderFrame = Mathf.Min(frame + 1, sectionCount);
			float f = timeFractions[getIdx(frame)] > 0 ? (time * per - cur_time)/timeFractions[getIdx(frame)] : 0; 
			
			Vector3 point = Vector3.Lerp(positions[getIdx(frame)], positions[getIdx(olderFrame)], f);
			float th = thickness.Evaluate(per);
			vertices[v + i*2] = point + vec * th;
			vertices[v + 1 + i*2] = point + vec * -th;
			uvs[v + i*2] = new Vector2(0,per);
			uvs[v + 1 + i*2] = new Vector2(1,per);
			Color32 c32 = color.Evaluate(per);
			colors[v + i*2] = c32;
			colors[v + 1 + i*2] = c32;
		}
	}
	public override void writeTriangles(int[] triangles, int t, int v) {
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
		return 2*(sectionCount+1);
	}
	
	public override int getTriangleCount() {
		return 2*sectionCount;
	}
}
