/*
 * Draws a ribbon that faces the camera and trails behind this object's transform, using a renderer
 * fetched from SectionRendererHub for the chosen type. Init fills per-row tables of a 0..1
 * parameter, thickness, UVs and colour from the curve and gradient, then registers with that
 * renderer. writeVertices writes two vertices per row, and writeTriangles writes two triangles per
 * segment between rows. getVertexCount and getTriangleCount must agree with those writes. The tail
 * starts at the position captured on Activate and is held to at most trailLength away.
 */
using UnityEngine;

public class FireTrailSection : Section, IPoolable {
	
	public Vector3 firstPosition;
	
	public float trailLength = 10;
	public int sectionCount = 1;
	
	public SectionRendererHub.Type type = SectionRendererHub.Type.TRAIL;
	private CustomTrailSectionRenderer ctr;
	
	private float[] percentage;
	private float[] thickness_cache;
	private Vector2[] uvs1_cache, uvs2_cache;
	private Color32[] color32_cache;
	
	public Gradient color;
	public AnimationCurve thickness;
	
	public bool rocket;
	
	public override bool Init() {
		ctr = SectionRendererHub.Instance.getRenderer( type );
		// With no renderer for the type, the tables stay unallocated, nothing is registered and
		// the current initialized value is returned.
		if( ctr != null ){
			
			percentage = new float[ sectionCount + 1 ];
			thickness_cache = new float[ sectionCount + 1 ];
			uvs1_cache = new Vector2[ sectionCount + 1 ];
			uvs2_cache = new Vector2[ sectionCount + 1 ];
			color32_cache = new Color32[ sectionCount + 1 ];
			
			// The loop builds sectionCount + 1 rows because each segment needs a row at both ends.
			// For example, sectionCount 4 gives parameters 0, 0.25, 0.5, 0.75 and 1.
			for( int i= 0; i < sectionCount + 1; i++ ){
				
				percentage[i] = (float) i / sectionCount;
				thickness_cache[i] = thickness.Evaluate( percentage[i] );
				uvs1_cache[i] = new Vector2( 0, percentage[i] );
				uvs2_cache[i] = new Vector2( 1, percentage[i] );
				color32_cache[i] = color.Evaluate( percentage[i] );
			}
			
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
			// The position at registration becomes the fixed anchor that the tail stretches back
			// to.
			firstPosition = trans.position;
		}
	}
	
	public void Deactivate() {
		if( ctr != null ){
			ctr.unregisterTrailSection( this );
	    }
	}
	
	public override void writeVertices( Vector3[] vertices, Vector2[] uvs, Color32[] colors, int v, Transform cam) {
		Vector3 lastFirstPosition;
		Vector3 footPositionDelta = firstPosition - trans.position;
		// Squared lengths are compared to avoid a square root. With trailLength 10 and the object
		// 11 units from the anchor, 100 < 121, so the tail is placed 10 units behind along forward
		// instead of at the anchor. Rockets always use the forward-based tail.
		if( rocket || trailLength*trailLength < footPositionDelta.sqrMagnitude ){
			lastFirstPosition = trans.position - trans.forward * trailLength;
		}else{
			lastFirstPosition = firstPosition;
		}
		// The cross product of the trail direction and the tail-to-camera vector is perpendicular
		// to both, so the ribbon widens sideways as seen from the camera. Normalising makes each
		// thickness value an offset in world units on each side.
		Vector3 cameraTrailVector = Vector3.Cross(
			lastFirstPosition - trans.position,
			lastFirstPosition - cam.position
		).normalized;
		
		for( int i = 0; i < sectionCount + 1; i++){
			// Row 0 sits at the object and the last row at the tail.
			Vector3 position = Vector3.Lerp( trans.position, lastFirstPosition, percentage[i] );
			
			vertices[ v +   i*2  ] = position + cameraTrailVector * thickness_cache[i];
			vertices[ v + 1 + i*2] = position + cameraTrailVector * -thickness_cache[i];
			uvs[ v +   i*2  ] = uvs1_cache[i];
			uvs[ v + 1 + i*2] = uvs2_cache[i];
			colors[ v +   i*2  ] = color32_cache[i];
			colors[ v + 1 + i*2] = color32_cache[i];
		}
	}
	
	public override void writeTriangles( int[] triangles, int t, int v) {
		for (int i= 0; i < sectionCount; i++){
			// Segment i joins vertices 2i to 2i+3. With sectionCount 2 this gives (0,1,2),
			// (2,1,3), (2,3,4) and (4,3,5).
			triangles[ t + i*6 + 0] = v + i*2 + 0;
			triangles[ t + i*6 + 1] = v + i*2 + 1;
			triangles[ t + i*6 + 2] = v + i*2 + 2;
			
			triangles[ t + i*6 + 3] = v + i*2 + 2;
			triangles[ t + i*6 + 4] = v + i*2 + 1;
			triangles[ t + i*6 + 5] = v + i*2 + 3;
		}
	}

	public override int getVertexCount() {
		return 2 * (sectionCount+1);
	}
	
	public override int getTriangleCount() {
		return 2 * sectionCount;
	}

}
