/*
 * Damageable structure that drains, once per frame, the explosion hits gathered by its base class
 * and, while operating, treats them as its destruction.
 */
using System;
using UnityEngine;

public class Building : ExplosionTriggeredMonoBehaviour
{
    public Transform firePrefab;

    protected Transform enabledFire;

    private void Update()
    {
        if (this.hits.Count > 0)
        {
            if (this.operating)
            {
                this.ApplyDamage();
            }
            // Hits are cleared even when not operating, so they can't count later.
            this.hits.Clear();
        }
    }

    public virtual void ApplyDamage()
    {
        // Fire spawns only once; Turret clears enabledFire on repair so a later hit lights it
        // again.
        if (this.enabledFire == null && this.firePrefab != null)
        {
            this.enabledFire = Instantiate(this.firePrefab, this.trans.position, Quaternion.identity) as Transform;
        }
        TimeWatcher.Instance.incrementStatistic(TimeWatcher.StatElements.GROUND_TARGETS, false);
        BroadcastMessage(Constants.Events.TargetDestroyed, SendMessageOptions.DontRequireReceiver);
        // Later hits in Update are ignored until something sets operating back.
        this.operating = false;
    }
}
