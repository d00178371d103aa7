/*
 * Places a marker for this object on a minimap HUD element, drawing only while the map handler's
 * object is active. prepareCache stores a scale by the inverse of the map camera's orthographic
 * size and a matrix onto the handler's position and half scale. writeVertices sends the world
 * position through the map camera's view, that scale, a clamp into the unit circle and then onto
 * the handler.
 */
using UnityEngine;

public class MapSection : SpriteSection {

	Matrix4x4 scaleMatrix;
	Matrix4x4 hudProjection;
	public bool rotate = true;
	
	GameObject mapObject;

	public override bool isRenderingEnabled( bool recalculate ){
		return render && mapObject.activeInHierarchy;
	}
	
	public override void prepareCache() {
		base.prepareCache();
		// A point one orthographicSize from the view centre lands at distance 1, and the zero z
		// scale drops depth.
		scaleMatrix = Matrix4x4.Scale( new Vector3( 1 / GlobalVariables.Instance.CameraMap.orthographicSize, 1 / GlobalVariables.Instance.CameraMap.orthographicSize, 0 ) );
		// Half scale is used because the unit range -1..1 spans two units.
		hudProjection = Matrix4x4.TRS( GlobalVariables.Instance.mapHandler.position, Quaternion.identity, new Vector3(1,1,1) ) * Matrix4x4.Scale( GlobalVariables.Instance.mapHandler.localScale*0.5f );
		mapObject = GlobalVariables.Instance.mapHandler.gameObject;
	}
	public override void writeVertices( Vector3[] vertices, Vector2[] uvs, Color32[] colors, int i, Transform cam_right) {
		Vector3 pos;
		Quaternion rotation;
		// The view matrix is read on every call, so map camera movement is followed, while the
		// scale comes from prepareCache.
		Matrix4x4 completeMapMatrix = scaleMatrix * GlobalVariables.Instance.CameraMap.worldToCameraMatrix;
		
		Vector3 tempPos = completeMapMatrix.MultiplyPoint( trans.position );
		
		// Points outside the unit circle are pulled to its edge, so (3, 4) becomes (0.6, 0.8).
		if ( tempPos.sqrMagnitude > 1 ){
			tempPos.Normalize();
		}
		
		pos = hudProjection.MultiplyPoint( tempPos );
		if( rotate ){
			// The heading is found by sending forward through the same two matrices.
			Vector3 tempRotation = completeMapMatrix.MultiplyVector( trans.forward );
			tempRotation = hudProjection.MultiplyVector( tempRotation );
			rotation = Quaternion.FromToRotation( Vector3.up, tempRotation );
		}else{
			rotation = Quaternion.identity;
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
}
