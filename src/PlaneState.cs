/*
 * Abstract base holding the plane's flight constants and the state flags shared by the physics and
 * collider components. It also keeps the list of arrestor gears currently holding the hook.
 */
using UnityEngine;
using System.Collections.Generic;

public abstract class PlaneState : MonoBehaviour, IWeaponHandler {
	
	public Vector3 nacc= Vector3.zero;
	
	public const float gravity = 9.8f;
	public const float mass = 2600f;
	public const float maxSpeed= 142.2f;
	public float startSpeed = 36.011078f;
	public const float force = 6329f;
	public const float normalAirDensity = 1.168f;
	public const float wingArea = 24.155f;
	public const float dragArea = 0.5f;
	
	public AnimationCurve nlitfCoef;
	
	public bool inBounds = true;
	/// <summary>
	/// Zero means airborne; PlanePhysics treats any other value as being on the ground.
	/// </summary>
	public int grounded =  0;
	public Transform landingArea;
	public bool lineHooked =  false;
	public bool crashed = false;
	public float thrust = 0f;
	public float thrustMultiplier =  1f;
	public Vector2 speed; // x = frontal, y = vertical
	public Transform trans;
	public Transform arrestingHook;
	
	List<ArrestingGear> hooks = new List<ArrestingGear>();
	
	public bool mayLand()
	{
		return true;
	}
	
	public bool mayTakeoff()
	{
		// Speed must be strictly above startSpeed; an equal speed does not allow takeoff.
		return speed.x>startSpeed;
	}
	
	public void attachHook(ArrestingGear hook)
	{
		hooks.Add(hook);
		hook.attachHook(arrestingHook);
	}
	
	public void detachHooks()
	{
		// Resets every attached gear and empties the list, so a later attach starts fresh.
		foreach (ArrestingGear h in hooks) {
			h.resetHook();
		}
		hooks.Clear();
	}
	
	public abstract Vector3 getSpeed();
}
