using UnityEngine;

/// <summary>
/// Main camera chasing the player plane. After a crash it stays where it is and watches the wreck.
/// </summary>
public class CameraScript : MonoBehaviour {
	
	public enum State { FOLLOW, CRASHED }
	
	public Transform target;
	// Behind and above the plane, in the plane's own axes.
	public float distance = 12f;
	public float height = 3f;
	public State updateRotation = State.FOLLOW;
	
	void LateUpdate() {
		if(target == null)
			return;
		if(updateRotation == State.FOLLOW) {
			// Turns with the plane, looking along its nose.
			transform.position = target.position - target.forward * distance + target.up * height;
			transform.rotation = target.rotation;
		} else {
			// Crash view: no more following, only looking at the wreck.
			transform.LookAt(target.position);
		}
	}
}
