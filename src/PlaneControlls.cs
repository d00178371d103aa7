/*
 * Rotates the plane every physics step from its control input, keeping Euler angles in a field and
 * writing them to the transform at the end. getAcc (overridable, plane.nacc by default) turns yaw
 * at a fixed rate and eases roll and pitch toward targets. The branch taken, chosen from
 * plane.grounded and plane.mayTakeoff, sets those targets.
 */
using UnityEngine;


public class PlaneControlls : MonoBehaviour
{
    public PlaneState plane;
    public Vector3 eulerAngles;
    Transform trans;
    public float yawSpeed = -45,
                 pitchSpeed = -45,
                 smoothRoll = 5,
                 smoothPitch = 5;
                
    void Awake()
    {
        trans = transform;
        
    }
    public virtual void Start()
    {
        if (plane == null)
        {
            plane = GetComponent<PlaneState>();
        }
        eulerAngles = trans.eulerAngles;
    }

    protected virtual Vector3 getAcc()
    {
        return plane.nacc;
    }
    public virtual void FixedUpdate()
    {

        if (plane.crashed)
        {
            return;
        }
        
        Vector3 acc = getAcc();


        if (plane.grounded == 0)
        {


            eulerAngles.y += yawSpeed * -acc.x * Time.fixedDeltaTime;

            // The step is the remaining gap times smoothRoll times the step time, so roll slows as
            // it nears its target. For example, acc.x of -1 gives a target of 60; from 0, with
            // smoothRoll 5 and a 0.02 s step, the first step is 6 degrees.
            eulerAngles.z = Mathf.MoveTowardsAngle(eulerAngles.z, 60 * -acc.x, Mathf.Abs((60 * -acc.x - Utils.convertTo_m180_180(eulerAngles.z)) * smoothRoll * Time.fixedDeltaTime));

            eulerAngles.x = Mathf.MoveTowardsAngle(eulerAngles.x, 75 * acc.y, Mathf.Abs((75 * acc.y - Utils.convertTo_m180_180(eulerAngles.x)) * smoothPitch * Time.fixedDeltaTime));
        }
        else if (plane.mayTakeoff())
        {
            // Yaw is scaled by speed.x/5, capped at 1, so there is no turning when stopped and
            // half rate at 2.5.
            eulerAngles.y += yawSpeed * -acc.x * Mathf.Min(plane.speed.x / 5, 1) * Time.fixedDeltaTime;

            eulerAngles.z = Mathf.MoveTowardsAngle(eulerAngles.z, 0, Mathf.Abs((0 - Utils.convertTo_m180_180(eulerAngles.z)) * smoothRoll * Time.fixedDeltaTime));


            // The pitch target is capped at 0, but the step size still uses the uncapped 75 *
            // acc.y.
            eulerAngles.x = Mathf.MoveTowardsAngle(eulerAngles.x, Mathf.Min(75 * acc.y, 0), Mathf.Abs((75 * acc.y - Utils.convertTo_m180_180(eulerAngles.x)) * smoothPitch * Time.fixedDeltaTime));
        }
        else
        {
            eulerAngles.y += yawSpeed * -acc.x * Mathf.Min(plane.speed.x / 5, 1) * Time.fixedDeltaTime;

            eulerAngles.z = Mathf.MoveTowardsAngle(eulerAngles.z, 0, Mathf.Abs((0 - Utils.convertTo_m180_180(eulerAngles.z)) * smoothRoll * Time.fixedDeltaTime));


            eulerAngles.x = Mathf.MoveTowardsAngle(eulerAngles.x, -10, Mathf.Abs((-10 - Utils.convertTo_m180_180(eulerAngles.x)) * smoothPitch * Time.fixedDeltaTime));
        }

        trans.eulerAngles = eulerAngles;
    }

}
