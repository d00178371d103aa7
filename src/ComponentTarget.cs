/*
 * Combines child targets into one state. Children register themselves, and every child state
 * change recomputes this target's state from all registered children. Any FAILED child makes it
 * FAILED; otherwise any child not yet SUCCESS makes it PROGRESS; otherwise it is SUCCESS.
 */
using UnityEngine;
using System.Collections.Generic;

public class ComponentTarget : Target
{
    HashSet<Target> targets = new HashSet<Target>();

    public override void registerTarget(Target target) {
        // A copy is edited and then swapped in rather than changing the set in place, so an
        // enumeration already running over the old set stays valid.
        var tmp = new HashSet<Target>(targets);
        tmp.Add(target);
        targets = tmp;
    }

    public override void unregisterTarget(Target target) {
        var tmp = new HashSet<Target>(targets);
        tmp.Remove(target);
        targets = tmp;
    }

    public override void childStateChanged(State state) {
        refreshState();
    }

    void refreshState() {
        var fail = 0;
        var success = 0;
        var progress = 0;
        foreach (var target in targets)
        {
            switch (target.state)
            {
            case Target.State.SUCCESS:
                ++success;
                break;
            case Target.State.FAILED:
                ++fail;
                break;
            default:
                ++progress;
                break;
            }
        }

        // Children SUCCESS, FAILED and PROGRESS give FAILED. With no registered children all
        // counts are zero, so the result is SUCCESS.
        if (fail > 0)
        {
            setState(Target.State.FAILED);
        }
        else if (progress > 0)
        {
            setState(Target.State.PROGRESS);
        }
        else
        {
            setState(Target.State.SUCCESS);
        }
    }
}
