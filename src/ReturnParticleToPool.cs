/*
 * Each time the pooled object is enabled it emits particles and returns itself to the pool one
 * second later.
 */
using UnityEngine;
using System.Collections;

public class ReturnParticleToPool  : MonoBehaviour
{
    void OnEnable()
    {
        particleEmitter.Emit();
        StartCoroutine(returnToPool());
    }

    IEnumerator returnToPool()
    {
        yield return new WaitForSeconds(1);
        ObjectPoolManager.DestroyPooled(gameObject);
    }
}
