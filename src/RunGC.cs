/*
 * Every val seconds of real time, checked in each fixed step, it runs one cleanup. It alternates
 * Resources.UnloadUnusedAssets, first since ping starts false, with GC.Collect; val 0 turns it
 * off.
 */
using UnityEngine;
using System;

public class RunGC
    : MonoBehaviour
{
    public float val = 10;

    private float lastTime;

    private int genertion;

    private bool ping;

    void Start()
    {
        lastTime = Time.realtimeSinceStartup;
    }

    void FixedUpdate()
    {
        if (val != 0 && (lastTime + val) < Time.realtimeSinceStartup)
        {
            if(ping)
            {
                System.GC.Collect();
            }
            else
            {
                Resources.UnloadUnusedAssets(); 
            }
            ping  = !ping;
            lastTime = Time.realtimeSinceStartup;
        }
    }
}
