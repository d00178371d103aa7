/*
 * Gives the object a random roll of 20 to 70 degrees around Z and keeps its other angles.
 */
using UnityEngine;

public class MenuPlane : MonoBehaviour {
    void Start() {
        var euler = transform.rotation.eulerAngles;
        euler.z = Random.Range(20f, 70f);
        transform.rotation = Quaternion.Euler(euler);
    }
}
