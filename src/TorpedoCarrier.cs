/*
 * Pooled carrier that turns into a torpedo on contact with the water-projectile collider layer.
 * Activate, run on Start and when reused, caches a flattened heading and arms collision handling;
 * Deactivate disarms it. The first handled collision returns the carrier to the pool whatever it
 * hit, and spawns a pooled torpedo only for that layer.
 */
using System;
using UnityEngine;

public class TorpedoCarrier : MonoBehaviour, IPoolable
{
    public GameObject torpedoPrefab;

    public ActionCameraRunner acr;

    private Vector3 forwardCache;

    public bool handleTrigger = true;

    private void Start()
    {
        this.Activate();
    }

    public void Activate()
    {
        // The heading is fixed at activation with y removed, so the torpedo runs level whatever
        // the carrier's pitch at impact.
        this.forwardCache = transform.forward;
        this.forwardCache.y = 0f;
        this.forwardCache.Normalize();
        this.handleTrigger = true;
        this.collider.enabled = true;
    }

    public void Deactivate()
    {
        this.handleTrigger = false;
        this.collider.enabled = false;
    }

    private void OnCollisionEnter(Collision collision)
    {
        if (this.handleTrigger)
        {
            if (collision.gameObject.layer == Constants.Layer.WaterProjectilesCollider)
            {
                Vector3 position = transform.position;
                // The torpedo starts at a fixed height of 0.1.
                position.y = 0.1f;
                Quaternion rotation = Quaternion.FromToRotation(Vector3.forward, this.forwardCache);
                Transform torpedo = ObjectPoolManager.CreatePooled(this.torpedoPrefab, position, rotation).transform;
                // The action camera moves to the torpedo only if it was following this carrier.
                if (this.acr != null && GlobalVariables.Instance.CameraAction.smoothFollow.target == transform)
                {
                    this.acr.followProjectile(torpedo, false);
                }
                torpedo.rigidbody.velocity = torpedo.GetComponent<Missile>().MoveSpeed * torpedo.forward;
                torpedo.rigidbody.angularVelocity = Vector3.zero;
            }
            ObjectPoolManager.DestroyPooled(gameObject);
            // Any further collision on this instance is ignored until Activate runs again.
            this.handleTrigger = false;
        }
    }
}
