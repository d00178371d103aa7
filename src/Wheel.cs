/*
 * Counts in plane.grounded how many Default-layer colliders this trigger touches. When the last
 * one is left and the plane is not inBounds, the game is switched to FLIGHT.
 */
using UnityEngine;

public class Wheel : MonoBehaviour {

    public PlaneState plane;

    void OnTriggerEnter(Collider coll)
    {
        if (coll.gameObject.layer == Constants.Layer.Default)
        {
            plane.grounded++;
        }
    }

    void OnTriggerExit(Collider coll)
    {
        if (coll.gameObject.layer == Constants.Layer.Default)
        {
            plane.grounded--;
            if(plane.grounded == 0 && !plane.inBounds)
            {
                MainLogic.Instance.setState(MainLogic.State.FLIGHT);
            }
        }
    }
}
