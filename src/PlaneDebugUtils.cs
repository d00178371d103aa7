/*
 * Stores the last enabled PlaneState component found on its game object.
 */
using UnityEngine;

public class PlaneDebugUtils : MonoBehaviour {
    PlaneState plane;
    
    void    Start() {
        foreach (PlaneState plane in gameObject.GetComponents<PlaneState>())
            if (plane.enabled)
                this.plane = plane;
    }
}
