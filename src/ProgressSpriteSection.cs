/*
 * A sprite whose left edge moves right as progress grows: full width at 0 and zero width at 1.
 * Corner offsets and UVs are rebuilt only when progress differs from the last write.
 */
using UnityEngine;

public class ProgressSpriteSection : SpriteSection {
	
	public float progress = 0.0f;
	/// <summary>
	/// -1 differs from any progress in the normal range, so the first write always rebuilds.
	/// </summary>
	private float lastProgress = -1f;
	
	public override void prepareCache(){
		Rect uv = uvArr[ rectIdx ];
		Rect trim = trimRectArr[ rectIdx ];
		
		Vector3 scale = trans.lossyScale;
		
		// With scale.x 2, trim.x 0, trim.width 1 and progress 0.5, xls = -1 + 0 + 1 = 0 and xrs =
		// 1, so only the right half stays.
		float xls = -scale.x*0.5f + scale.x*trim.x + progress*scale.x*trim.width;
		float xrs = -scale.x*0.5f + scale.x*( trim.x + trim.width );
		float yus = scale.y*0.5f - scale.y*trim.y;
		float yds = scale.y*0.5f - scale.y*( trim.y + trim.height );
		
		be[0] = new Vector3(xls, yus, 0);
		be[1] = new Vector3(xrs, yus, 0);
		be[2] = new Vector3(xls, yds, 0);
		be[3] = new Vector3(xrs, yds, 0);

		// The left U moves by the same fraction, so the texture is cropped, not squeezed.
		bf[0] = new Vector2(uv.x + uv.width*progress, uv.y + uv.height);
		bf[1] = new Vector2(uv.x + uv.width, uv.y + uv.height);
		bf[2] = new Vector2(uv.x + uv.width*progress, uv.y);
		bf[3] = new Vector2(uv.x + uv.width, uv.y);
	}
	
	public override void writeVertices( Vector3[] vertices, Vector2[] uvs, Color32[] colors, int i, Transform cam_right) {
		
		if( progress != lastProgress ){
			prepareCache();
			lastProgress = progress;
		}
		
		base.writeVertices( vertices, uvs, colors, i, cam_right );
	}
}
