/*
 * A soldier that walks forward each fixed step while it has a target and dies in the first frame
 * that has explosion hits. Targets are either ordered through setTarget or drawn at random from
 * BarracksManager. Ordered targets get OnCrewMemberDied on death. Steering compares actual
 * movement since the last step with the expected step to tell walking freely from being held back.
 */
using UnityEngine;

public class Soldier  : ExplosionTriggeredMonoBehaviour
{
    public float MoveSpeed = 0.3f;
    public float RotationSpeed = 0.5f;   
    public int ImpactForce = 1000;
    public int UpForce;

    /// <summary>
    /// Dot-product threshold: the soldier keeps turning toward its target until its heading is
    /// within the angle whose cosine this is.
    /// </summary>
    private float cosPiby10 = 0.95105654f;
    private Transform target;
    private bool orderedTarget;
    public AnimationSection anim;

    public bool dead;
    private float moveCheckPreCalc;

    void Start()
    {
        anim.runAnimation("Run", false); 
        // Square of 90% of MoveSpeed; FixedUpdate scales it by fixedDeltaTime² to compare with a
        // squared step length.
        moveCheckPreCalc = MoveSpeed * MoveSpeed * 0.9f * 0.9f;
    }

    public Transform getTarget()
    {
        return target;
    }

    public void setTarget(Transform tar)
    {
        // Only a non-null target counts as ordered; null falls back to a random target, or to the
        // idle animation when none comes back.
        orderedTarget = tar != null;

        if (orderedTarget)
        {
            target = tar;
        }
        else
        {
            target = BarracksManager.Instance.randomTarget(null);

            if (target == null)
            {
                anim.runAnimation("NiceIdle", true); 
            }
        }
    }

    public void setOtherTarget(Transform tar)
    {
        orderedTarget = false;
        // Clears the ordered flag, so the replacement target gets no death message.
        target = BarracksManager.Instance.randomTarget(tar);

        if (target == null)
        {
            anim.runAnimation("NiceIdle", true);
        }
    }

    private Vector3 lastPos;

    void FixedUpdate()
    {
        if (target != null)
        {
            var deltaLastPos = trans.position - lastPos; 
            // True when at least 90% of the expected step was covered; MoveSpeed 0.3 over 0.02 s
            // expects 0.006 and needs 0.0054.
            if (deltaLastPos.sqrMagnitude > (moveCheckPreCalc * Time.fixedDeltaTime * Time.fixedDeltaTime))
            {
                var dir = target.position - trans.position;
                dir.Normalize();
                // RotateTowards takes degrees, so RotationSpeed is degrees per second.
                if (Vector3.Dot(trans.forward, dir) < cosPiby10)
                {
                    trans.rotation = Quaternion.RotateTowards(trans.rotation, Quaternion.LookRotation(dir), RotationSpeed * Time.fixedDeltaTime);
                }
            }
            else
            {
                // Moved less than expected, so it turns toward where it actually went.
                trans.rotation = Quaternion.RotateTowards(trans.rotation, Quaternion.LookRotation(deltaLastPos), RotationSpeed * Time.fixedDeltaTime);
            }
            lastPos = trans.position;
            
            // Moves along its current facing, not straight at the target.
            trans.position += trans.forward * MoveSpeed * Time.fixedDeltaTime;
        }
    }

    void Update()
    {
        // Any number of hits in a frame leads to a single ApplyDamage call.
        if (hits.Count > 0)
        { 
            ApplyDamage();
            hits.Clear();
        }
    }

    public virtual void ApplyDamage()
    {
        TimeWatcher.Instance.incrementStatistic(TimeWatcher.StatElements.SOLDIERS, false);

        // The integer Random.Range excludes 2, so each dying animation is picked half the time.
        if (Random.Range(0,2) == 0)
        {
            anim.runAnimation("DyingA", true);
        }
        else
        {
            anim.runAnimation("DyingB", true);
        }

        if (orderedTarget)
        {
            target.SendMessage("OnCrewMemberDied",SendMessageOptions.DontRequireReceiver);
        }

        // Detached with a random yaw, the dying model stays in the scene after the soldier's
        // object is destroyed.
        anim.trans.parent = null;
        anim.trans.rotation = Quaternion.AngleAxis(Random.Range(0f, 360f), Vector3.up);

        Destroy(gameObject);
    }
}
