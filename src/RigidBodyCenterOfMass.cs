/*
 * Overrides the attached rigidbody's center of mass with an inspector value on Start, and shows
 * that point as a blue sphere when selected.
 */
using UnityEngine;

public class RigidBodyCenterOfMass : MonoBehaviour
{
    public Vector3 centerOfMass;

    private void Start()
    {
        this.rigidbody.centerOfMass = this.centerOfMass;
    }

    private void OnDrawGizmosSelected()
    {
        Gizmos.color = Color.blue;
        // The local offset is rotated into world space without scaling; the sphere radius is 1.
        Gizmos.DrawSphere(transform.position + transform.TransformDirection(this.centerOfMass), 1f);
    }
}
