/*
 * Applies gravity and horizontal drag by hand on each physics step.
 */
using UnityEngine;

public class BombPhysics : MonoBehaviour {

	public float drag = 0.01f;

	void FixedUpdate () {
		var vel = rigidbody.velocity;
		vel.y += Physics.gravity.y * Time.fixedDeltaTime;
		// Drag is set per base physics step. With drag 0.01 and the step halved by bullet time,
		// the exponent is 0.5, so the bomb keeps about 99.5% of its speed per step.
		vel.x *= Mathf.Pow(1.0f - drag, Time.fixedDeltaTime / BulletTime.fixedDeltaTime);
		vel.z *= Mathf.Pow(1.0f - drag, Time.fixedDeltaTime / BulletTime.fixedDeltaTime);
		rigidbody.velocity = vel;
	}
}
