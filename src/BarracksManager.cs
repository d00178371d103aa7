/*
 * Process-wide registry of barracks, turret targets and soldiers, reached through Instance and
 * created once when the class loads. Barracks and turrets add and remove themselves. callSoldiers
 * spreads one soldier request over the barracks in registration order, and randomTarget picks a
 * registered target other than the one given.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class BarracksManager
{
    private static BarracksManager instance = new BarracksManager();

    private HashSet<Soldier> soldiers = new HashSet<Soldier>();

    private List<Transform> targets = new List<Transform>();

    private List<Baracks> barracks = new List<Baracks>();

    public static BarracksManager Instance
    {
        get
        {
            return BarracksManager.instance;
        }
    }

    public void registerTarget(Transform target)
    {
        this.targets.Add(target);
    }

    public void unregisterTarget(Transform target)
    {
        this.targets.Remove(target);
    }

    public void registerBarrack(Baracks barrack)
    {
        this.barracks.Add(barrack);
    }

    public void unregisterBarrack(Baracks barrack)
    {
        this.barracks.Remove(barrack);
    }

    public void registerSoldier(Soldier soldier)
    {
        this.soldiers.Add(soldier);
    }

    public void unregisterSoldier(Soldier soldier)
    {
        this.soldiers.Remove(soldier);
    }

    public void callSoldiers(Transform target, int count)
    {
        foreach (Baracks barrack in this.barracks)
        {
            // Each barrack gives what it can: asking for 4 from barracks holding 1 and then 10
            // sends 1, then 3, and the loop stops.
            count -= barrack.callSoldiers(target, count);
            if (count <= 0)
            {
                break;
            }
        }
    }

    public Transform randomTarget(Transform otherTr)
    {
        int count = this.targets.Count;
        // A random start spreads picks over the list: with 5 targets and start 3, the order is 3,
        // 4, 0, 1, 2.
        int start = UnityEngine.Random.Range(0, count);
        for (int i = 0; i < count; i++)
        {
            Transform target = this.targets[(i + start) % count];
            if (target != otherTr)
            {
                return target;
            }
        }
        // Reached when the list is empty or holds only otherTr.
        return null;
    }
}
