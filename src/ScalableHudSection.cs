/*
 * Draws a nine-slice sprite as a 4x4 grid of 16 vertices whose inner lines sit at fixed border
 * widths, so borders keep their size while the middle stretches with scale. Init builds grid
 * offsets and UVs once from the sprite rect, writeVertices places the grid at the HUD-space
 * position each call, and writeTriangles emits cells flagged in quads.
 */
using UnityEngine;

public class ScalableHudSection : SpriteSection {
	public Vector2 left = Vector2.zero;
	public Vector2 right = Vector2.zero;
	public Vector2 up = Vector2.zero;
	public Vector2 down = Vector2.zero;

	private float[] offset_x;
	private float[] offset_y;
	private float[] uv_x;
	private float[] uv_y;
	
	private Vector3 scale;
	
	/// <summary>
	/// Two per enabled cell in quads, summed in Init; it must match how many triangles
	/// writeTriangles writes.
	/// </summary>
	public int triangles;
	
	private Vector3 viewPos;
	private float farClipPlane;
	
	private Vector3[,] offset_cache = new Vector3[4,4];
	private Vector2[,] uvs_cache = new Vector2[4,4];
	
	public bool[] quads = new bool[9];
	
	public override int getVertexCount() {
		return 16;
	}
	
	public override bool Init() {
		if(base.Init()) {
			foreach(bool b in quads) {
				triangles += b?2:0;
			}
			
			scale = trans.lossyScale;
			// Border .x values are world sizes and .y values UV fractions; rows run top to bottom.
			// With scale.x 4, left.x 1 and right.x 1 the columns are 0, 1, 3, 4, recentred below
			// to -2, -1, 1, 2.
			float[] offx = { 0, left.x, scale.x - right.x, scale.x };
			float[] offy = { scale.y, scale.y - up.x, down.x, 0 };
			float[] uvx = { 0, left.y, 1-right.y, 1 };
			float[] uvy = { 1, 1-up.y, down.y, 0 };
			
			Rect r = uvArr[rectIdx];
			
			for(int i=0; i<4; i++) {
				for(int j=0; j<4; j++) {
					offset_cache[i,j] = new Vector3(-scale.x*0.5f + offx[j], -scale.y*0.5f + offy[i], 0);
					uvs_cache[i,j] = new Vector2(r.x + r.width * uvx[j], r.y + r.height * uvy[i]);
				}
			}
		}
		
		return initialized;
	}
	
	public override int getTriangleCount() {
		return triangles;
	}
	
	public override void prepareCache() {
		base.prepareCache();
		farClipPlane = GlobalVariables.Instance.CameraHUD.farClipPlane;
	}
	
	public override void writeVertices(Vector3[] vertices, Vector2[] uvs, Color32[] colors, int v, Transform cam_right) {
		Vector3 pos = GlobalVariables.Instance.worldToHUD.MultiplyPoint(trans.position);
		// Depth becomes the sign of the distance to the HUD camera's far plane, so z is 1 in front
		// of or on it and -1 beyond it.
		pos.z = Mathf.Sign(farClipPlane - pos.z);
		
		Quaternion rot = trans.localRotation;
		for(int i=0; i<4; i++) {
			for(int j=0; j<4; j++) {
				vertices[v + i*4 + j] = pos + rot*offset_cache[i,j];
				uvs[v + i*4 + j] = uvs_cache[i,j];
				colors[v + i*4 + j] = color32;
			}
		}
	}
	
	public override void writeTriangles(int[] triangles, int t, int v) {
		int q = 0;
		for(int i=0; i<3; i++) {
			for(int j=0; j<3; j++) {
				if(quads[i*3 + j]) { //if the quad needs rendering
					triangles[t + q*6] = v + j + i*4;
					triangles[t + q*6 + 1] = v + j + i*4 + 1;
					triangles[t + q*6 + 2] = v + j + i*4 + 4;
					triangles[t + q*6 + 3] = v + j + i*4 + 1;
					triangles[t + q*6 + 4] = v + j + i*4 + 5;
					triangles[t + q*6 + 5] = v + j + i*4 + 4;
					q++;
				}
			}
		}
	}
}
