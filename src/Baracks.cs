/*
 * Keeps a stock of soldiers and spawns them around the building, either on request from
 * BarracksManager or all at once when the building is damaged. It registers with the manager on
 * Start and leaves it on OnDestroy, so only live barracks are asked for soldiers.
 */
using System;
using System.Collections;
using UnityEngine;

public class Baracks : Building
{
    public Soldier soldierPrefab;

    public int soldierCount = 30;

    public float delay = 0.25f;

    private void Start()
    {
        BarracksManager.Instance.registerBarrack(this);
    }

    private void OnDestroy()
    {
        BarracksManager.Instance.unregisterBarrack(this);
    }

    public override void ApplyDamage()
    {
        base.ApplyDamage();
        // The truncating cast halves the stock downward: 30 becomes 15, and 1 becomes 0.
        this.soldierCount = (int)(this.soldierCount * 0.5f);
        for (int i = 0; i < this.soldierCount; i++)
        {
            StartCoroutine(this.sendSoldier(null, i * this.delay / 4f));
        }
        // Emptying the stock makes every later callSoldiers on this barrack return 0.
        this.soldierCount = 0;
    }

    public int callSoldiers(Transform target, int count)
    {
        int sent = Mathf.Min(count, this.soldierCount);
        for (int i = 0; i < sent; i++)
        {
            // With delay 0.25 and four soldiers, spawns happen at 0, 0.25, 0.5 and 0.75 seconds.
            StartCoroutine(this.sendSoldier(target, i * this.delay));
        }
        // The stock drops at once, before the delayed spawns happen.
        this.soldierCount -= sent;
        return sent;
    }

    private IEnumerator sendSoldier(Transform target, float delay)
    {
        yield return new WaitForSeconds(delay);
        Soldier soldier = Instantiate(soldierPrefab, trans.position + colliderOffset + new Vector3(UnityEngine.Random.Range(-colliderRadius, colliderRadius), 0f, UnityEngine.Random.Range(-colliderRadius, colliderRadius)), trans.rotation) as Soldier;
        soldier.setTarget(target);
        soldier.gameObject.SetActive(true);
    }
}
