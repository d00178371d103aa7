/*
 * Target that becomes SUCCESS on TargetDestroyed and returns to PROGRESS on TargetFixed, logging
 * through whichever Flurry provider is assigned.
 */
using UnityEngine;

public class DestoryTarget : Target {
    public FlurryLogProvider flurryLogDestoryed;
    public FlurryLogProvider flurryLogFixed;

    void TargetDestroyed()
    {
        setState(Target.State.SUCCESS);
        if (flurryLogDestoryed != null)
            flurryLogDestoryed.log();
    }

    void TargetFixed()
    {
        setState(Target.State.PROGRESS);
        if (flurryLogFixed != null)
            flurryLogFixed.log();
    }
}
