/*
 * Reuses the smoke trail's ribbon but lays it flat: the width axis is the cross of trail direction
 * with Vector3.down, which is horizontal, so it ignores the camera and has zero width when the
 * trail is vertical or has no length.
 */
using UnityEngine;

public class TorpedoTrailSection : SmokeTrailSection, IPoolable {
	public override void writeVertices(Vector3[] vertices, Vector2[] uvs, Color32[] colors, int v, Transform cam) {
		Vector3 lastp;
		
		Vector3 direction = firstPosition - trans.position;
		if(trailLength * trailLength < direction.sqrMagnitude) {
			lastp = trans.position - trans.forward * trailLength;
		} else {
			lastp = firstPosition;
		}
		
		
		Vector3 vec = Vector3.Cross( lastp - trans.position, Vector3.down).normalized;
		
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
}
