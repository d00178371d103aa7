/*
 * Zero sleep thresholds in Awake keep the rigidbody from being put to sleep for moving slowly.
 */
using UnityEngine;

public class SetupRigidbody : MonoBehaviour
{
    private void Awake()
    {
        this.rigidbody.sleepVelocity = 0f;
        this.rigidbody.sleepAngularVelocity = 0f;
    }
}
