/*
 * Handles the player plane's trigger contacts. On the TagCompared layer, tags mark entering or
 * leaving the landing pad, the landing area that PlanePhysics uses to slow the approach, and the
 * arrestor line. The water layer crashes the plane. Crash and hit effects add camera shake,
 * controller vibration messages and game state changes on top of the base behavior.
 */
using UnityEngine;

public class PlayerPlaneColliderLogic : PlaneColliderLogic
{
    public CameraScript cameraScript;

    public override void OnTriggerEnter(Collider coll)
    {
        if (coll.gameObject.layer == Constants.Layer.TagCompared)
        {
            if (coll.gameObject.tag == Constants.Tags.LandingPad)
            {
                plane.inBounds = true;
            }
            if (coll.gameObject.tag == Constants.Tags.LandingArea)
            {
                plane.landingArea = coll.transform;
            }
            // A line hooks only in FLIGHT state, only when the plane is not crashed, and only when
            // it heads along the line in either direction (absolute dot) beyond the threshold.
            if (coll.gameObject.tag == Constants.Tags.LandingLine
                && MainLogic.Instance.state == MainLogic.State.FLIGHT 
                && Mathf.Abs(Vector3.Dot(coll.transform.forward, plane.trans.forward)) > Utils.cosPIdiv4 
                && plane.mayLand() && !plane.crashed)
            {
                GearConnector.Instance.sendToGear("vibrate-arrested");
                plane.lineHooked = true;
                // Cutting thrust lets the hook branch in PlanePhysics bring the plane to a stop.
                plane.thrust = 0;
                plane.attachHook(coll.GetComponent<ArrestingGear>());
            }
        }
        else if (coll.gameObject.layer == Constants.Layer.Water)
        {
            // Water contact counts as a crash; the flag is set before crash and applyDrag are
            // called.
            waterContact = true;
            crash(true);
            applyDrag();
        }
    }

    public override void OnTriggerExit(Collider coll)
    {
        if (coll.gameObject.layer == Constants.Layer.TagCompared)
        {
            if (coll.gameObject.tag == Constants.Tags.LandingPad)
            {
                plane.inBounds = false;
                // Leaving the pad while airborne returns the game to FLIGHT.
                if (plane.grounded == 0 && !plane.inBounds)
                {
                    MainLogic.Instance.setState(MainLogic.State.FLIGHT);
                }
            }
            if (coll.gameObject.tag == Constants.Tags.LandingArea)
            {
                plane.landingArea = null;
            }
        }
        else if (coll.gameObject.layer == Constants.Layer.Water)
        {
            waterContact = false;
            applyDrag();
        }
    }

    public override void crashEffect()
    {
        base.crashEffect();
        cameraScript.updateRotation = CameraScript.State.CRASHED;
        GetComponent<PlaneWeapons>().triggerPrimary(false);
        GetComponent<PlaneWeapons>().triggerSecondary(false);
        cameraScript.GetComponent<CameraShake>().Shake();
        GearConnector.Instance.sendToGear("vibrate-crash");
        MainLogic.Instance.setState(MainLogic.State.CRASHED);
        // Clears any arrest so the gears are reset after a crash.
        plane.detachHooks();
        plane.lineHooked = false;
        plane.thrust = 0;
        BulletTime.Instance.DisableBulletTime();
    }

    public override void hitEffect(ExplosionHit hit)
    {
        // Hits with force above 2 shake harder and send the hard vibration message.
        cameraScript.GetComponent<CameraShake>().Shake(hit.force > 2 ? 0.3f : 0.1f);
		GearConnector.Instance.sendToGear(hit.force > 2 ? "vibrate-hithard" : "vibrate-hit");
    }
}
