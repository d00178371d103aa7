/*
 * Draws a marker sprite on the HUD camera at the screen border, pointing toward this object when
 * the main camera can't see it. isRenderingEnabled(true) maps the main-camera viewport to -1..1
 * and enables drawing only when the object is off-screen or behind the camera. writeVertices
 * clamps that point onto the border, turns it into an HUD world point and pulls it inward by
 * offsetPix. writeVertices reads the viewPos stored by isRenderingEnabled, so a recalculating call
 * must come first.
 */
using UnityEngine;

public class HudBoarderSection : SpriteSection {
	
	public bool rotating = true;
	public float offsetPix = 64;
	private Vector3 viewPos;

	protected static Vector3 vector110 = new Vector3(1,1,0);
	public override void writeVertices( Vector3[] vertices, Vector2[] uvs, Color32[] colors, int i, Transform cam_right) {
		float absy = Mathf.Abs(viewPos.y);
		float absx = Mathf.Abs(viewPos.x);
		// To clamp, the larger axis is set to ±1 and the other is scaled by the same factor. For
		// example, (3, 1.5) becomes (1, 0.5).
		if( viewPos.z > 0 ){
			if ( absx < 1 && absy < 1){
				//on screen
			}else if ( absx > absy ){
				viewPos.y = viewPos.y / absx;
				viewPos.x = Mathf.Sign( viewPos.x );
			}else {
				viewPos.x = viewPos.x / absy;
				viewPos.y = Mathf.Sign( viewPos.y );
			}
		}else{
			// Behind the camera the projected point is mirrored, so x and y are flipped before
			// clamping.
			viewPos.x = -viewPos.x;
			viewPos.y = -viewPos.y;
			if ( absx > absy ){
				viewPos.y = viewPos.y / absx;
				viewPos.x = Mathf.Sign( viewPos.x );
			}else {
				viewPos.x = viewPos.x / absy;
				viewPos.y = Mathf.Sign( viewPos.y );
			}
		}
		Vector3 difPosN = viewPos;
		difPosN.z = 0;
		// This is the unit direction from the screen centre to the marker, used for both the
		// inward offset and the rotation.
		difPosN.Normalize();
		
		// This maps -1..1 back to the 0..1 viewport range that ViewportToWorldPoint expects.
		viewPos = viewPos+vector110;
		viewPos = viewPos*0.5f;
		
		Vector3 pos = GlobalVariables.Instance.CameraHUD.ViewportToWorldPoint( viewPos );
		
		
		Vector3 offset2D = new Vector3( difPosN.x*offsetPix, difPosN.y*offsetPix );
		pos -= offset2D;
		pos.z = 10;
		
		Quaternion rotation;
		if( rotating ){
			// The sprite's up axis is turned to point toward the off-screen object.
			rotation = Quaternion.FromToRotation( Vector3.up , difPosN );
		}else{
			rotation = trans.localRotation;
		}
		
		
		vertices[ i   ] = pos + rotation * be[0];
		vertices[ i+1 ] = pos + rotation * be[1];
		vertices[ i+2 ] = pos + rotation * be[2];
		vertices[ i+3 ] = pos + rotation * be[3];
		
		uvs[ i   ] = bf[0];
		uvs[ i+1 ] = bf[1];
		uvs[ i+2 ] = bf[2];
		uvs[ i+3 ] = bf[3];
		
		colors[ i ] = color32;
		colors[ i+1 ] = color32;
		colors[ i+2 ] = color32;
		colors[ i+3 ] = color32;
	}
	
	public override bool isRenderingEnabled( bool recalculate ){
		if( recalculate ){
			viewPos = GlobalVariables.Instance.CameraMain.WorldToViewportPoint( trans.position );
			// This maps 0..1 to -1..1 around the screen centre, so viewport 0.5 becomes 0.
			viewPos = viewPos*2 - vector110;
		}
		
		return render && ( viewPos.z < 0 || Mathf.Abs(viewPos.x) > 1f || Mathf.Abs(viewPos.y) > 1f );
	}
}
