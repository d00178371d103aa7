/*
 * Spins a propeller and crossfades three meshes by speed: slow, middle and fast, with ranges as
 * the switch points. Speed eases toward the enabled PlaneState's thrust each fixed step, and one
 * shared rotation is applied to every visible mesh.
 */
using UnityEngine;

public class Propeler : MonoBehaviour {
	
	private PlaneState plane;
	private float speed;
	private Quaternion rot;
	
	public Transform[] propelerMeshes = new Transform[3];
	private Material[] material = new Material[3];
	public float[] ranges = new float[3];
	public float multiplier = 50.25f;
	public float speedChangeDamping = 0.25f;

	// Use this for initialization
	void Start () {
		// If more than one PlaneState is enabled, the last one found is used.
		foreach( PlaneState pS in gameObject.GetComponents<PlaneState>() ){
			if( pS.enabled ){
				plane = pS;
			}
		}
		
		material[0] = propelerMeshes[0].renderer.material;
		// Meshes 1 and 2 fade through their second material slot.
		material[1] = propelerMeshes[1].renderer.materials[1];
		material[2] = propelerMeshes[2].renderer.materials[1];
		
		rot = propelerMeshes[1].localRotation;
	}
	
	void FixedUpdate () {
		// Each step closes speedChangeDamping of the gap, so 0.25 moves a quarter of the way.
		speed = Mathf.Lerp( speed, plane.thrust*multiplier, speedChangeDamping );
		
		// With ranges 0, 10, 20 and speed 15, alpha1 is 1.5 and alpha2 is 0.5. Mesh 0 hides, and
		// meshes 1 and 2 both show at alpha 0.5. Time.timeScale 0 makes both alphas 0.
		float alpha1 = ( speed - ranges[0] ) / ( ranges[1] - ranges[0] )*Time.timeScale;
		float alpha2 = ( speed - ranges[1] ) / ( ranges[2] - ranges[1] )*Time.timeScale;
		
		// Speed is in turns per second, and 360 converts it to degrees.
		rot = rot * Quaternion.Euler( Vector3.up * Time.deltaTime*speed * 360 );
		
		if( alpha1 < 1 ){
			propelerMeshes[0].renderer.enabled = true;
			propelerMeshes[0].localRotation = rot;
			material[0].color = new Color( 1f, 1f, 1f, 1 - alpha1 );
		} else {
			propelerMeshes[0].renderer.enabled = false;
		}
		
		if( alpha1 > 0 || alpha2 < 1 ){
			propelerMeshes[1].renderer.enabled = true;
			propelerMeshes[1].localRotation = rot;

			if( speed < ranges[1] ){
				material[1].color = new Color( 0f, 0f, 0f, alpha1 );
			}else{
				material[1].color = new Color( 0f, 0f, 0f, 1 - alpha2 );
			}
		} else {
			propelerMeshes[1].renderer.enabled = false;
		}
		
		if( alpha2 > 0 ){
			propelerMeshes[2].renderer.enabled = true;
			propelerMeshes[2].localRotation = rot;
			material[2].color = new Color( 0f, 0f, 0f, alpha2 );
		} else {
			propelerMeshes[2].renderer.enabled = false;
		}
		
	}
}
