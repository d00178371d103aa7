/*
 * Aims and fires a stationary turret at the Predictor's lead point. Within trackDistance it turns
 * the cannon horizontally at trainRate and tilts the muzzle at elevationRate. Within shootDistance
 * it fires only while the muzzle points inside a cone of π/partOfPi; otherwise the trigger stays
 * released.
 */
using UnityEngine;

public class Tracker
    : MonoBehaviour, IWeaponHandler
{
    public Predictor predictor;

    public Transform cannon;
    public Transform muzzle;
    public Weapon weapons;
    private float cos;

    public float damping = 6f;
    public float partOfPi = 24f;
    public float trackDistance = 4000f;
    public float shootDistance = 1800f;
    /// <summary>
    /// Overwritten in Start from trackDistance and shootDistance, then compared with squared
    /// lengths.
    /// </summary>
    private float trackDistanceSqr = 4000f*4000f;
    private float shootDistanceSqr = 1800f*1800f;
    
    public float elevationRate = 12f;
    public float trainRate = 16f;



    // Use this for initialization
    void Start()
    {

        cos = Mathf.Cos(Mathf.PI / partOfPi);

        if (predictor == null) predictor = transform.GetComponent<Predictor>();
        if (weapons == null) weapons = GetComponent<Weapon>();

        trackDistanceSqr = trackDistance * trackDistance;
        shootDistanceSqr = shootDistance * shootDistance;
    
    }

    /// <summary>
    /// Reports zero velocity through IWeaponHandler.
    /// </summary>
    public Vector3 getSpeed()
    {
        return Vector3.zero;
    }

    // Update is called once per frame
    void FixedUpdate()
    {
        var dir = predictor.predicted(weapons.fireSpeed) - muzzle.position;

        // Reset every step, so firing stops as soon as any check fails.
        weapons.triggered = false;
        if (dir.sqrMagnitude < trackDistanceSqr)
        {
            if (dir.sqrMagnitude < shootDistanceSqr)
            {
                dir.Normalize();
                if (Vector3.Dot(dir, muzzle.forward) > cos)
                {
                    weapons.triggered = true;
                }
            }


            // The heading goes to the cannon and the elevation, folded onto the z-y plane, to the
            // muzzle; FromToRotation ignores length, so dir may be unnormalized.
            var localDirCannon = new Vector3(0, dir.y, 0);
            dir.y = 0;
            localDirCannon.z = dir.magnitude;
            var destEuler = Quaternion.FromToRotation(Vector3.forward, dir);
            var destLocEuler = Quaternion.FromToRotation(Vector3.forward, localDirCannon);

            // trainRate 16 turns the cannon at most 0.32° in a 0.02 s step.
            cannon.rotation = Quaternion.RotateTowards(cannon.rotation, destEuler, Time.fixedDeltaTime * trainRate);
            muzzle.localRotation = Quaternion.RotateTowards(muzzle.localRotation, destLocEuler, Time.fixedDeltaTime * elevationRate);
            

        }
    }
}
