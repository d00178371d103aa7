/*
 * Predicts where a target carried by a Rigidbody will be when a shot from this object reaches it,
 * for other components' aiming. HitTime solves the intercept, predicted turns it into a point and
 * stores the time in the public field, and getObservedSpeed reads the cached Rigidbody velocity.
 * tracked must be set before Start caches that Rigidbody.
 */
using UnityEngine;

public class Predictor
    : MonoBehaviour
{
    public Transform tracked;
    private Rigidbody trackedRB;
    public Transform trans;
    private Vector3 previousPoition;

    public Transform predictionMarker;

    public float time;

    // Use this for initialization
    void Start()
    {
        if (trans == null)
        {
            trans = transform;
        }

        trackedRB = tracked.rigidbody;


    }

    /// <summary>
    /// Solves |dir + vel·t| = speed·t and returns -1 without a real root; a still target gives a =
    /// −speed², b = 0 and t = |dir|/speed.
    /// </summary>
    public float HitTime(Transform targ, Vector3 vel, float speed)
    {
        var dir = targ.position - trans.position;
        var a = Vector3.Dot(vel, vel) - (speed * speed);
        var b = 2 * Vector3.Dot(vel, dir);
        var c = Vector3.Dot(dir, dir);
        var d = (b * b) - 4 * a * c;

        if (d >= 0)
        {
            return (2 * c) / (Mathf.Sqrt(d) - b);
        }
        else // fallback mode
        {
            return -1;
        }
    }

    public Vector3 predicted(float projectileSpeed)
    {
        time = HitTime(tracked, getObservedSpeed(), projectileSpeed);

        // Fallback, also when the target outruns the shot, treats the target as still: distance
        // over projectile speed.
        if (time < 0)
        {
            time = (trans.position - tracked.position).magnitude / projectileSpeed;
        }

        // The optional marker shows the same point that is returned.
        if (predictionMarker != null) predictionMarker.position = tracked.position + getObservedSpeed() * time;

        return tracked.position + getObservedSpeed() * time;
    }

    /// <summary>
    /// Straight-line extrapolation over a given time; unlike predicted it leaves the time field
    /// untouched.
    /// </summary>
    public Vector3 predictedAfter(float time)
    {
        return tracked.position + getObservedSpeed() * time;
    }

    public Vector3 getObservedSpeed()
    {
        return trackedRB.velocity;
    }
}
