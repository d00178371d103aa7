/*
 * Integrates a simple flight model each fixed step. Engine thrust, quadratic drag and the gravity
 * component along the nose set the forward speed. On top of that come an optional stall sink, a
 * slowdown over the landing area, ground acceleration and braking, and deceleration on the
 * arrestor line. The forward and vertical speeds live in the shared PlaneState fields and are
 * written to the rigidbody as its velocity at the end of every step.
 */
using UnityEngine;
using System;

public class PlanePhysics : PlaneState
{   
    private float draqCoef;
	public float stallSpeed = 10f;
	public float breaksDragFactor = 1.01f;
	public float lineHookDragFactor = 1.1f;
	public float groundEffectFactor = 1.75f;
	public bool allowStall;
	private float liftCoef;
	
	public void Awake()
	{
		trans = transform;
		draqCoef = 0.3129939f;
		liftCoef = (mass*gravity)/(startSpeed*startSpeed);
	}
	
	void FixedUpdate()
	{
		if(crashed)
			return;
		
		// Drag grows with the square of forward speed: at 100 it is about 3130, against a full
		// thrust of 6329.
		float drag = draqCoef * speed.x * speed.x;
		
		float deltaSpeed = force * thrust - drag;
		if (grounded == 0)
		{
		    float localEuX = -trans.eulerAngles.x * Mathf.Deg2Rad;
		    float localEuY = -trans.eulerAngles.x * Mathf.Deg2Rad;    		
		    
			// The angle is negated so a raised nose gives a positive sine, and gravity then slows
			// the climb.
			speed.x += (deltaSpeed / mass- gravity*Mathf.Sin(localEuX)) * Time.fixedDeltaTime;
			speed.x = Mathf.Max(speed.x, 0);
			
			if (!crashed)
				speed.x = Math.Min(speed.x, 170.64f);
			
			if(landingArea!=null && Vector3.Dot(landingArea.forward, trans.forward) > Utils.cosPIdiv4 && speed.x>startSpeed){
				speed.x = Mathf.MoveTowards(speed.x, startSpeed, (speed.x-startSpeed)*Time.fixedDeltaTime);
			}
			//you know, in a aircraft experiencing a stall, the nose pitches down and the airplane begins to lose altitude until enough speed is regained for the wings to become fully effective.
			if(allowStall){
				// Below stallSpeed the sink grows with the shortfall: at speed 4 with stallSpeed
				// 10 the factor is 0.6.
				if (speed.x < stallSpeed) {
					float speedFactor =  (stallSpeed-speed.x)/stallSpeed;
					speed.y-= speedFactor * gravity * Time.fixedDeltaTime;
				}
				else {
					// While speed.y is negative, the step -speed.y times the time step is positive
					// and shrinks the sink rate back toward zero.
					speed.y = Mathf.MoveTowards(speed.y, 0f, -speed.y * Time.fixedDeltaTime);
				}
			}
		}
		else if (deltaSpeed / mass > 0)//ground effect
		{
			speed.x += (deltaSpeed / mass) * groundEffectFactor * Time.fixedDeltaTime;
		}
		else if(speed.x>1){
			// Braking divides the speed by 1.01 each fixed step until it falls to 1, then the
			// plane stops.
			speed.x /= breaksDragFactor;
		}
		else
			speed.x = 0f;
		
		if(lineHooked){
			if(speed.x>1){
				speed.x = speed.x / lineHookDragFactor;
			}
			else
			{
				speed.x = 0f;
				MainLogic.Instance.setState(MainLogic.State.START_ENGINE);
				lineHooked = false;
				detachHooks();
				GetComponent<PlaneColliderLogic>().repair();
				TimeWatcher.Instance.incrementStatistic(TimeWatcher.StatElements.NAVAL_LANDING, true);
			}
		}
		if (grounded ==0) {
			rigidbody.velocity = getSpeed ();
		}
		else {
			// On the ground the nose direction is flattened to horizontal, so the plane moves
			// level at its forward speed.
			Vector3 horiz = trans.forward;
			horiz.y = 0f;
			horiz.Normalize();
			
			rigidbody.velocity = horiz * speed.x;
		}
	}	
	
	public override  Vector3 getSpeed() // lo paso a world-space para poder moverme directamente
	{
		return trans.forward * speed.x + Vector3.up*speed.y;
	}
}
