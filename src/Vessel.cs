/*
 * Ship target with the same per-frame hit handling as Building, but destruction records a SHIPS
 * statistic, broadcasts TargetDestroyed and starts a sinking coroutine instead of spawning fire.
 */
using System;
using System.Collections;
using UnityEngine;

public class Vessel : ExplosionTriggeredMonoBehaviour
{
    public float sinkSpeed = 10f;

    public float sinkRotSpeed = 1f;

    public float sinkDepth = -25f;

    private void Update()
    {
        if (this.hits.Count > 0)
        {
            if (this.operating)
            {
                this.ApplyDamage();
            }
            this.hits.Clear();
        }
    }

    public virtual void ApplyDamage()
    {
        TimeWatcher.Instance.incrementStatistic(TimeWatcher.StatElements.SHIPS, true);
        BroadcastMessage(Constants.Events.TargetDestroyed, SendMessageOptions.DontRequireReceiver);
        // Later hits are ignored, so the sink coroutine starts only once.
        this.operating = false;
        StartCoroutine(this.sink());
    }

    private IEnumerator sink()
    {
        // The target tilt is a random pitch within ±22.5 degrees plus an integer roll from -90 to
        // 89, applied on top of the current rotation.
        Quaternion rot = Quaternion.Euler(UnityEngine.Random.Range(-22.5f, 22.5f), this.trans.rotation.y, UnityEngine.Random.Range(-90, 90)) * this.trans.rotation;
        while (this.trans.position.y > this.sinkDepth)
        {
            // Translate without a Space argument moves in local space, so the descent follows the
            // hull's own down as it tilts; the loop ends once y reaches sinkDepth.
            this.trans.Translate(this.sinkSpeed * Vector3.down * Time.deltaTime);
            this.trans.rotation = Quaternion.RotateTowards(this.trans.rotation, rot, this.sinkRotSpeed * Time.deltaTime);
            yield return null;
        }
    }
}
