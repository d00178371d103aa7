/*
 * Base class for targets arranged in a tree. Each target registers with its parent at Start, and
 * every setState forwards the state upward. An actual change enables indicators only in PROGRESS
 * and sends the new state to each listener.
 */
using UnityEngine;

public class Target : MonoBehaviour
{
    public enum State { FAILED=0, SUCCESS, PROGRESS };
    public State state = Target.State.PROGRESS;
    public SpriteSection[] indicators;
    public Target parent;
    public Transform[] listeners;

    public virtual void registerTarget(Target target) { }
    public virtual void unregisterTarget(Target target) { }

    void Start()
    {
        if (parent != null)
            parent.registerTarget(this);
    }

    public void setState(State state)
    {
        // stateChanged runs before the field is updated, so overrides still read the old state.
        // The parent is notified even when nothing changed.
        if (this.state != state)
            stateChanged(state);
        this.state = state;
        if (parent != null)
            parent.childStateChanged(state);
    }

    public virtual void stateChanged(State state)
    {
        foreach (var indicator in indicators)
        {
            indicator.enabled = state == State.PROGRESS;
        }

        foreach (var lst in listeners)
        {
            // Each listener receives the OnTargetStateChanged message with the new state.
            lst.SendMessage("OnTargetStateChanged",state);
        }
    }

    public virtual void childStateChanged(State state)
    {}
}
