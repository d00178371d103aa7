/*
 * Contract for objects that report a speed as a Vector3.
 */
using UnityEngine;

public interface IWeaponHandler {

    Vector3 getSpeed();
}
