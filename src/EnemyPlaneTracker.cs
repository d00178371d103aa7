/*
 * Steers and fires an AI plane against the target its Predictor tracks. Each fixed step it pulls
 * the trigger when the predicted aim point lies in a cone that narrows to nothing at maxFireRange.
 * It then scores several manoeuvres: ground or obstacle ahead, closing on the target, stall, being
 * in the target's line of fire, and pursuit. destToNacc turns them into stick values. Pitch and
 * yaw each come from the first active manoeuvre in a fixed order, and the result is blended into
 * plane.nacc with a smoothing weight that some manoeuvres cut or zero.
 */
using UnityEngine;

public class EnemyPlaneTracker : MonoBehaviour {


    public float multiplayer = 1f;

    /// <summary>
    /// These divide π into cone half-angles that Start turns into cosines, e.g. 24 gives cos(π/24)
    /// ≈ 0.991.
    /// </summary>
    public float partOfPi = 24f;
    public float partOfPiAttack = 15f;
    public float evadeStaticPredictionTime = 1f;
    public float evadeDynamicPredictionTime = 1f;
    /// <summary>
    /// Weight of the previous nacc against Time.deltaTime in the final blend; larger values make
    /// steering change more slowly.
    /// </summary>
    public float inertia = 1f;
    /// <summary>
    /// Layers that the floor ray and the forward sphere cast treat as obstacles.
    /// </summary>
    int staticLayers = Constants.LayerToMask(Constants.Layer.Default) | Constants.LayerToMask(Constants.Layer.Terrain) | Constants.LayerToMask(Constants.Layer.Water);
    public float maxFireRange = 1000f;

    public float staticCollisionBaseWeight = 8f;
    public float dynamicCollisionBaseWeight = 4f;
    public float preventStallBaseWeight = 2f;

    private Predictor predictor;
    private Transform trans;
    private PlanePhysics plane;
    private Weapon weapons;
    private PlaneColliderLogic colliderLogic;

    private float cos;
    private float cosAttack;
    private float evadeTime;

    // Use this for initialization
    void Start()
    {
        cos = Mathf.Cos(Mathf.PI / partOfPi);
        cosAttack = Mathf.Cos(Mathf.PI / partOfPiAttack);
        trans = transform;
        if (plane == null) plane = GetComponent<PlanePhysics>();
        if (predictor == null) predictor = transform.GetComponent<Predictor>();
        if (weapons == null) weapons = GetComponent<Weapon>();
        if (colliderLogic == null) colliderLogic = GetComponent<PlaneColliderLogic>();
    }

    // Update is called once per frame
    void FixedUpdate()
    {
        if (plane.crashed) return;

        // === Attack section ===
        var dir = predictor.predicted(weapons.fireSpeed) - trans.position;
        var angle = Vector3.Dot(dir.normalized, trans.forward);
        var dist = dir.magnitude;

        // The threshold slides from cos at distance 0 to 1 at maxFireRange, e.g. 0.991 becomes
        // about 0.996 at half range.
        if (angle > Mathf.Lerp(cos, 1f, dist / (maxFireRange)) && dist < maxFireRange)
        {
            weapons.triggered = true;
        }
        else
        {
            weapons.triggered = false;
        }

        float staticFloorWeight = 0f;
        Vector3 staticFloorDest = new Vector3(0f, -1f, 0f);
        RaycastHit hit;
        // Ray length grows with downward speed: radius 10 while falling at 20 gives 35, while
        // climbing it stays 15.
        float staticFloorPredictionTime =  colliderLogic.colliderRadius * 1.5f - Mathf.Min(plane.getSpeed().y,0);
        if (Physics.Raycast(trans.position, -Vector3.up, out hit, staticFloorPredictionTime, staticLayers))
        {
            // Weight rises linearly from 0 at the ray's end to the full base weight at contact.
            staticFloorWeight = staticCollisionBaseWeight * (staticFloorPredictionTime - hit.distance) / staticFloorPredictionTime;
        }

        // === Safe section ===

        float staticCollisionWeight = 0f;
        Vector3 avoidStaticDest = new Vector3(0f, -1f, 0f);
        // Look-ahead is the distance flown in evadeStaticPredictionTime seconds, swept with a
        // sphere twice the collider radius.
        float staticPredictionTime = plane.getSpeed().magnitude * evadeStaticPredictionTime;

        if (Physics.SphereCast(trans.position + colliderLogic.colliderOffset, colliderLogic.colliderRadius * 2f, plane.getSpeed(), out hit, staticPredictionTime, staticLayers))
        {
            staticCollisionWeight = staticCollisionBaseWeight * (staticPredictionTime - hit.distance) / staticPredictionTime;
        }

        float evadeWeight = 0f;
        Vector3 evadeDest = Vector3.zero;
        var dirDirTemp = trans.position - predictor.tracked.position;
        var horDistTemp = dirDirTemp.magnitude - 2 * colliderLogic.colliderRadius;

        // Rotating by quat puts the target-to-plane line on +z, so the z component of the relative
        // velocity is how fast the target closes in.
        var quat = Quaternion.FromToRotation(dirDirTemp, Vector3.forward);
        var trackedSpeedUsed = predictor.getObservedSpeed() - plane.getSpeed();
        var rotTrackedSpeedUsed =  quat * trackedSpeedUsed;

        // Fires when the gap left after two collider radii is under one second of closing; e.g.
        // gap 30 and closing 60 gives weight 0.5.
        if (horDistTemp < rotTrackedSpeedUsed.z)
        {
            evadeWeight = (rotTrackedSpeedUsed.z - horDistTemp) / rotTrackedSpeedUsed.z;
            // Steering point lies on the target-to-plane line, the closing speed away from the
            // target.
            var localEvadeDest = predictor.tracked.position + dirDirTemp.normalized * rotTrackedSpeedUsed.z;
            evadeDest = destToNacc(localEvadeDest);
        }

        float preventStallWeight = 0f;
        Vector3 preventStallDest = new Vector3(0f, 1f, 0f);
        if (plane.speed.x < plane.stallSpeed)
        {
            // Weight grows from zero at stall speed as the plane slows, so any speed below stall,
            // zero or backward included, counts as positive.
            preventStallWeight = preventStallBaseWeight * (plane.stallSpeed - plane.speed.x) / plane.stallSpeed;
        }

        // === Attack section ===

        float weaponsWeight = 0f;
        Vector3 weaponsDest = Vector3.zero;
        var targetDist1 = (trans.position - predictor.tracked.position).magnitude;
        // Flight time of a shot across the current distance, used to project this plane's own
        // position ahead.
        var weaponsPredictionTime = targetDist1 / weapons.fireSpeed;
        var target2 = trans.position + plane.getSpeed() * weaponsPredictionTime;
        var dir2 = target2 - predictor.tracked.position;
        // Tests whether that future own position sits inside the target's forward cone, with the
        // same narrowing threshold as the firing check.
        var angle2 = Vector3.Dot(dir2.normalized, predictor.tracked.forward);
        var dist2 = dir2.magnitude;
      

        if (angle2 > Mathf.Lerp(cos, 1f, dist2 / (maxFireRange)) && dist2 < maxFireRange)
        {
            weaponsWeight = 1f;

            // Dropping local z keeps only the offset sideways to the target's nose, so the
            // steering point lies off its line of fire at dist2.
            var localFireDest = predictor.tracked.InverseTransformDirection(dir2);
            localFireDest.z = 0;
            var globalFireDest = predictor.tracked.TransformDirection(localFireDest);
            var destFireDir = predictor.tracked.position + globalFireDest.normalized * dist2;
            weaponsDest = destToNacc(destFireDir);
        }

        // Pursuit weight is always 1, so pursuit is the final fallback on both axes.
        float bulletTimeWeight = 1f;
        Vector3 bulletTimeDest = Vector3.zero;

            Vector3 pos; 
            // In front of the target it heads for a point behind it, as far back as its own speed
            // magnitude; otherwise it chases its own shots' lead point.
            if (predictor.tracked.InverseTransformPoint(trans.position).z > 0)
            {
                pos = predictor.tracked.position - predictor.tracked.forward * plane.getSpeed().magnitude;
            }
            else
            {
                pos = predictor.predicted(weapons.fireSpeed);
            }

            bulletTimeDest = destToNacc(pos);

        Vector3 acc = new Vector3();

        float imp = inertia;
   
        // Floor and obstacle both take staticFloorDest.y; imp 0 makes nacc jump straight to acc,
        // and 0.25 speeds up the blend.
        if (staticFloorWeight > 0 || staticCollisionWeight > 0)
        {
            acc.y = staticFloorDest.y;
            imp = 0;
        }
        else if (evadeWeight > 0)
        {
            acc.y = evadeDest.y;
            imp *= 0.25f;
        }
        else if (preventStallWeight > 0)
        {
            acc.y = preventStallDest.y;
            imp = 0f;
        }
        else if (weaponsWeight > 0)
        {
            acc.y = weaponsDest.y;
            imp *= 0.25f;
        }
        else if (bulletTimeWeight > 0)
        {
            acc.y = bulletTimeDest.y;

            // Pursuit blends faster only inside the wider attack cone given by partOfPiAttack.
            if(angle > Mathf.Lerp(cosAttack, 1f, dist / (maxFireRange)) && dist < maxFireRange)
            {
                imp *= 0.25f;
            }
        }

       
        // Yaw has its own order without the floor, obstacle and stall cases; with pursuit weight
        // fixed at 1 one branch always applies.
        if(evadeWeight > 0)
        {
            acc.x = evadeDest.x;
        }
        else if(weaponsWeight > 0)
        {
            acc.x = weaponsDest.x;
        }
        else if(bulletTimeWeight > 0)
        {
            acc.x = bulletTimeDest.x;
        }
		// With imp 1 and deltaTime 0.02 this gives (nacc + 0.02·acc)/1.02, about 2% toward acc per
		// step; the 0.0001 floor keeps the divisor positive when imp is 0.
		plane.nacc = (plane.nacc * imp + acc * Mathf.Max(Time.deltaTime, 0.0001f)) / (imp + Mathf.Max(Time.deltaTime, 0.0001f));
        
    }

    /// <summary>
    /// Maps a world point to stick values in -1..1: x from the horizontal bearing, y from the
    /// elevation gap between target direction and nose.
    /// </summary>
    Vector3 destToNacc(Vector3 dest)
    {
        Vector3 dir = dest - trans.position;
        var angle = Vector3.Dot(dir.normalized, trans.forward); // < 0 - turn around, > 0 - normal turn
        // Target direction folded into a vertical plane: height kept, horizontal length put on z.
        var localDirHor = new Vector3(0, dir.y, 0);
        dir.y = 0;
        localDirHor.z = dir.magnitude;
        localDirHor.Normalize();
        dir.Normalize();

        var forwardVector = trans.forward;
        forwardVector.y = 0;
        // The y component gives the turn side; a target due right, dir (1,0,0) against nose
        // (0,0,1), gives −1, so x becomes +1.
        var cross = Vector3.Cross(dir, forwardVector);
        // A target behind gets a full-strength turn to the side the sign picks.
        if (angle < 0)
        {
            cross.y = Mathf.Sign(cross.y);
            if(cross.y == 0)
            {
                cross.y = 1;
            }
        }
        var localForvardVector = new Vector3(0, trans.forward.y, 0);
        localForvardVector.z = forwardVector.magnitude;


        // Only x is non-zero here; a target 45° up with a level nose gives 0.707, so y =
        // −0.707·multiplayer.
        var localCross2 = Vector3.Cross(localDirHor, localForvardVector);
        return new Vector3(Mathf.Clamp(multiplayer * -cross.y, -1f, 1f), Mathf.Clamp(multiplayer * -localCross2.x, -1f, 1f), 0);
    }
}
