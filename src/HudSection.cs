/*
 * Draws a sprite on the HUD at this object's position, projected through the worldToHUD matrix and
 * using the prepared corner offsets, UVs and the transform's local rotation.
 */
using UnityEngine;

public class HudSection : SpriteSection {
	
	private Vector3 viewPos;
	private float farClipPlane;
	
	public override void prepareCache(){
		base.prepareCache();
		

		// The HUD camera's far plane is cached here and compared on every write.
		farClipPlane = GlobalVariables.Instance.CameraHUD.farClipPlane;
	}
	
	public override void writeVertices( Vector3[] vertices, Vector2[] uvs, Color32[] colors, int i, Transform cam_right) {
		Vector3 hudPos = GlobalVariables.Instance.worldToHUD.MultiplyPoint( trans.position );
		// z becomes +1 when the projected depth is nearer than the far plane (or equal to it) and
		// -1 when beyond.
		hudPos.z = Mathf.Sign( farClipPlane - hudPos.z );
		
		Quaternion rotation = trans.localRotation;
		
		vertices[ i   ] = hudPos + rotation * be[0];
		vertices[ i+1 ] = hudPos + rotation * be[1];
		vertices[ i+2 ] = hudPos + rotation * be[2];
		vertices[ i+3 ] = hudPos + rotation * be[3];
		
		uvs[ i   ] = bf[0];
		uvs[ i+1 ] = bf[1];
		uvs[ i+2 ] = bf[2];
		uvs[ i+3 ] = bf[3];
		
		colors[ i ] = color32;
		colors[ i+1 ] = color32;
		colors[ i+2 ] = color32;
		colors[ i+3 ] = color32;
	}

}
