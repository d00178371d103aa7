using UnityEngine;

/// <summary>
/// Follows target from distance behind and height above, easing its heading and height toward the
/// target's, and looks at it.
/// </summary>
public class SmoothFollow : MonoBehaviour {
	
	public Transform target;
	public float distance = 10f;
	public float height = 5f;
	// Easing rates per second; higher follows more tightly.
	public float heightDamping = 2f;
	public float rotationDamping = 3f;
	
	void LateUpdate() {
		if(target == null)
			return;
		
		float yaw = Mathf.LerpAngle(transform.eulerAngles.y, target.eulerAngles.y, rotationDamping * Time.deltaTime);
		float y = Mathf.Lerp(transform.position.y, target.position.y + height, heightDamping * Time.deltaTime);
		
		// Behind the target along the eased heading, at the eased height.
		Vector3 position = target.position - Quaternion.Euler(0f, yaw, 0f) * Vector3.forward * distance;
		position.y = y;
		transform.position = position;
		transform.LookAt(target.position);
	}
}
