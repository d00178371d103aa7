/*
 * Repairable gun building that ties Building damage to barracks crews. When destroyed it shuts off
 * its Tracker and, if repairable, drops its crew to zero and asks BarracksManager for crewNeeded
 * soldiers. Soldiers entering its trigger while it is down become crew until the count reaches
 * crewNeeded, which removes the fire and restarts it. Only repairable turrets register as soldier
 * targets.
 */
using System;
using UnityEngine;

public class Turret : Building
{
    public Tracker tracker;

    public bool repairable = true;

    public Baracks[] baracks = new Baracks[1];

    public int crewNeeded = 4;

    public int currentCrew = 4;

    private void Start()
    {
        if (this.tracker == null)
        {
            // Falls back to a Tracker on the same object.
            this.tracker = transform.GetComponent<Tracker>();
        }
        if (this.repairable)
        {
            BarracksManager.Instance.registerTarget(this.trans);
        }
    }

    private void OnDestroy()
    {
        // Unregisters even if never registered; List.Remove then does nothing.
        BarracksManager.Instance.unregisterTarget(this.trans);
    }

    private void OnTriggerEnter(Collider other)
    {
        if (other.gameObject.layer == Constants.Layer.Soldiers)
        {
            if (!this.operating && this.repairable && this.currentCrew < this.crewNeeded)
            {
                // After damage the crew is 0, so with crewNeeded 4 the fourth arriving soldier
                // restores the turret.
                this.currentCrew++;
                if (this.currentCrew >= this.crewNeeded)
                {
                    if (this.enabledFire)
                    {
                        Destroy(this.enabledFire.gameObject);
                        this.enabledFire = null;
                    }
                    this.operating = true;
                    this.tracker.enabled = true;
                    BroadcastMessage(Constants.Events.TargetFixed, SendMessageOptions.DontRequireReceiver);
                }
                // Each soldier counted as crew is consumed.
                Destroy(other.gameObject);
            }
            else
            {
                Soldier soldier = other.transform.GetComponent<Soldier>();
                // A soldier that isn't needed stays; if it was sent here, it is passed this
                // turret's transform through setOtherTarget.
                if (soldier.getTarget() == this.trans)
                {
                    soldier.setOtherTarget(this.trans);
                }
            }
        }
    }

    public override void ApplyDamage()
    {
        base.ApplyDamage();
        this.tracker.enabled = false;
        this.tracker.weapons.triggered = false;
        if (this.repairable)
        {
            this.currentCrew = 0;
            // The manager may supply fewer soldiers than asked if the barracks run short.
            BarracksManager.Instance.callSoldiers(this.trans, this.crewNeeded);
        }
    }

    public void OnCrewMemberDied()
    {
        // Asks for one replacement soldier.
        BarracksManager.Instance.callSoldiers(this.trans, 1);
    }
}
