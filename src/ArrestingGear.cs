/*
 * Draws the arresting cable as a four-point line in local space. attachHook makes Update drag the
 * two middle points to the hook. resetHook clears the hook and restores the points from positions.
 */
using UnityEngine;

public class ArrestingGear : MonoBehaviour {
	
	Transform hook;
	
	LineRenderer lineRenderer;
	
	Transform trans;
	
	public Vector3[] positions = new Vector3[] {
		new Vector3(-13.5f,0,0),
		new Vector3(-12.0f,0,0 ),
		new Vector3(12.0f,0,0 ),
		new Vector3(13.5f,0,0)
	};
	
	public void attachHook(Transform hook) {
		this.hook = hook;
	}
	
	public void resetHook() {
		hook = null;
		
		// Expects the LineRenderer to have four points and positions to hold at least four
		// entries.
		for(int i=0; i<4; i++){
			lineRenderer.SetPosition(i,positions[i]);
		}
	}
	
	// Use this for initialization
	void Start () {		
		lineRenderer = GetComponent<LineRenderer>();
		trans = transform;
	}
	
	// Update is called once per frame
	void Update () {
		if(hook != null) {
			// The hook's heading and its position relative to the gear are both flattened to the
			// horizontal plane and normalized, so only their directions are compared.
			Vector3 d = trans.InverseTransformDirection(hook.forward);
			d.y = 0;
			d.Normalize();
			
			Vector3 p = trans.InverseTransformPoint(hook.position);
			p.y = 0;
			p.Normalize();
			
			// The middle points follow only while the hook is heading away from the gear's origin;
			// otherwise the cable keeps its last shape. The two points sit 0.1 either side of the
			// hook along the gear's right axis.
			if(Vector3.Dot(d,p) > 0) {
				lineRenderer.SetPosition(1,trans.InverseTransformPoint(hook.position-trans.right*0.1f));
				lineRenderer.SetPosition(2,trans.InverseTransformPoint(hook.position+trans.right*0.1f));
			}
		}
	}
}
