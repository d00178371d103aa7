/*
 * Draws one textured quad that moves and rotates with the object. Init registers with the hub
 * renderer for type and calls prepareCache, which turns scale, trim rect and UV rect into four
 * corner offsets (be) and UVs (bf), ordered top-left, top-right, bottom-left, bottom-right;
 * writeVertices then only rotates and translates them.
 */
using UnityEngine;

public class SpriteSection : Section {
	
	public string spriteName;
	public Rect[] uvArr = new Rect[2];
	public Rect[] trimRectArr = new Rect[2];
	public Color32 color32 = Color.white;
	public Color color {
		get {
			return color32;
		}
		set {
			color32 = value;
		}
	}
	
	public SectionRendererHub.Type type = SectionRendererHub.Type.HUD;
	private CustomTrailSectionRenderer ctr;
	
	protected Vector3[] be = new Vector3[4];
	protected Vector2[] bf = new Vector2[4];
	
	protected int rectIdx;
	
	public override bool Init() {
		ctr = SectionRendererHub.Instance.getRenderer(type);
		if(ctr != null) {
			ctr.registerTrailSection(this);
			rectIdx = 0;
			prepareCache();
			initialized = true;
		}
		
		return initialized;
	}
	
	/// <summary>
	/// Must run again after scale, trim rect or rectIdx change, because writeVertices reads only
	/// the cached corners.
	/// </summary>
	public virtual void prepareCache() {
		Vector3 size;
		Rect uv = uvArr[rectIdx];
		Rect trimRect = trimRectArr[rectIdx];
		size = trans.lossyScale;
		// trimRect is in fractions of the quad, x from the left and y from the top: scale.x 2,
		// trim x 0.25 and width 0.5 give left -0.5 and right 0.5.
		float left = -size.x*0.5f + size.x*trimRect.x;
		float right = -size.x*0.5f + size.x*(trimRect.x+trimRect.width);
		float up = size.y*0.5f - size.y*trimRect.y;
		float down = size.y*0.5f - size.y*(trimRect.y+trimRect.height);
		
		be[0] = new Vector3(left, up, 0);
		be[1] = new Vector3(right, up, 0);
		be[2] = new Vector3(left, down, 0);
		be[3] = new Vector3(right, down, 0);
		
		// Top corners take uv.y+uv.height because UV v grows upward while be starts at the top.
		bf[0] = new Vector2(uv.x, uv.y+uv.height);
		bf[1] = new Vector2(uv.x+uv.width, uv.y+uv.height);
		bf[2] = new Vector2(uv.x, uv.y);
		bf[3] = new Vector2(uv.x+uv.width, uv.y);
		
	}
	
	void OnDestroy() {
		if(ctr != null) {
			ctr.unregisterTrailSection(this);
		}
	}
	
	public override void writeVertices(Vector3[] vertices, Vector2[] uvs, Color32[] colors, int i, Transform cam_right) {
		Vector3 position = trans.position;
		Quaternion rotation = trans.rotation;
		
		vertices[i] = position + rotation * be[0];
		vertices[i+1] = position + rotation * be[1];
		vertices[i+2] = position + rotation * be[2];
		vertices[i+3] = position + rotation * be[3];
		
		uvs[i] = bf[0];
		uvs[i+1] = bf[1];
		uvs[i+2] = bf[2];
		uvs[i+3] = bf[3];
		
		colors[i] = color32;
		colors[i+1] = color32;
		colors[i+2] = color32;
		colors[i+3] = color32;
	}
	
	public override void writeTriangles(int[] triangles, int t, int v) {
		triangles[t] = v;
		triangles[t+1] = v+1;
		triangles[t+2] = v+2;
		
		triangles[t+3] = v+2;
		triangles[t+4] = v+1;
		triangles[t+5] = v+3;
	}
	
	public override int getVertexCount() {
		return 4;
	}
	
	public override int getTriangleCount() {
		return 2;
	}
}
