/*
 * Each LateUpdate, aims this object along the target's forward direction with the chosen axis
 * component set to zero. For example, AXIS_Y keeps only the heading in the horizontal plane. With
 * no target, the object is left unchanged.
 */
using UnityEngine;

public class FollowRotation : MonoBehaviour {
	public Transform target;
	
	public Axis axis = Axis.AXIS_Y;
	
	void Start() {
		updateRotation();
	}
	
	void LateUpdate () {
 		updateRotation();
	}
	
	public enum Axis {
		AXIS_X,
		AXIS_Y,
		AXIS_Z,
	}
	
	private void updateRotation() {
		if(!target)
	        return;

	    Vector3 rot = target.forward;
		
		if(axis == Axis.AXIS_X) {
			rot.x = 0;
		} else
		if(axis == Axis.AXIS_Y) {
			rot.y = 0;
		} else 
		if(axis == Axis.AXIS_Z) {
			rot.z = 0;
		}
		
		transform.rotation = Quaternion.FromToRotation(Vector3.forward, rot);
	}
		
}
