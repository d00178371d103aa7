/*
 * Draws a camera-facing ribbon through positions given in this transform's local space, registered
 * with a hub renderer like the trail sections. Each point gets two vertices, and each pair of
 * neighbouring points is joined by two triangles. One width direction, taken from the segment
 * between points 1 and 2, is shared by every point.
 */
using UnityEngine;

public class LineSection : Section, IPoolable {
	
	public Vector3[] positions;
	private int sectionCount = 1;
	
	public SectionRendererHub.Type type = SectionRendererHub.Type.LINE;
	private CustomTrailSectionRenderer ctr;
	
	public float thickness = 0.25f;
	public Color32 color = Color.white;
	
	public override bool Init() {
		ctr = SectionRendererHub.Instance.getRenderer( type );
		if( ctr != null ){
			// sectionCount is fixed to the point count at Init. writeVertices reads positions[2],
			// so at least three points are needed.
			sectionCount = positions.Length;
			
			Activate();
			initialized = true;
		}
		return initialized;
	}
	
	void OnDestroy (){
		Deactivate();
	}
	
	public void Activate() {
		if( ctr != null ){
			ctr.registerTrailSection( this );
		}
	}
	
	public void Deactivate() {
		if( ctr != null ){
			ctr.unregisterTrailSection( this );
	    }
	}
	
	public override void writeVertices( Vector3[] vertices, Vector2[] uvs, Color32[] colors, int v, Transform cam) {
		
		// This crosses the segment from point 1 to point 2 with the vector from the camera to that
		// segment's midpoint, then normalises it, so thickness is a world-unit half-width.
		Vector3 cameraTrailVector = Vector3.Cross(
			trans.localToWorldMatrix.MultiplyPoint3x4( positions[2] ) - trans.localToWorldMatrix.MultiplyPoint3x4( positions[1] ),
			( trans.localToWorldMatrix.MultiplyPoint3x4( positions[2] ) + trans.localToWorldMatrix.MultiplyPoint3x4( positions[1] ) ) * 0.5f - cam.position
		).normalized;
		
		
		for( int i = 0; i < sectionCount; i++){
			Vector3 position = trans.localToWorldMatrix.MultiplyPoint3x4( positions[i] );
			
			vertices[ v + i*2 + 0 ] = position + cameraTrailVector * thickness;
			vertices[ v + i*2 + 1 ] = position + cameraTrailVector * -thickness;
			
			// V alternates 0, 1, 0, 1 along the points, so the texture runs once per segment,
			// reversing direction each time.
			uvs[ v + i*2 + 0 ] = new Vector2(0, i%2 );
			uvs[ v + i*2 + 1 ] = new Vector2(1, i%2 );
			
			colors[ v + i*2 + 0 ] = color;
			colors[ v + i*2 + 1 ] = color;
		}
	}
	
	public override void writeTriangles( int[] triangles, int t, int v) {
		// Four points give three segments, six triangles and eight vertices.
		for (int i= 0; i < sectionCount-1; i++){
			triangles[ t + i*6 + 0] = v + i*2 + 0;
			triangles[ t + i*6 + 1] = v + i*2 + 1;
			triangles[ t + i*6 + 2] = v + i*2 + 2;
			
			triangles[ t + i*6 + 3] = v + i*2 + 2;
			triangles[ t + i*6 + 4] = v + i*2 + 1;
			triangles[ t + i*6 + 5] = v + i*2 + 3;
		}
	}
	
	public override int getVertexCount() {
		return 2 * sectionCount;
	}
	
	public override int getTriangleCount() {
		return 2 * (sectionCount-1);
	}
}
