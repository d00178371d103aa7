using UnityEngine;

/// <summary>
/// Pooled shell, bomb or torpedo. It explodes on contact, or when its fuze runs out, damaging every
/// ExplosionTriggeredMonoBehaviour in its blast, and goes back to the pool.
/// </summary>
public class Missile : MonoBehaviour, IPoolable {
	
	// Running speed; TorpedoCarrier sets a launched torpedo's velocity from it.
	public float MoveSpeed = 20f;
	// Seconds of game time from activation to the burst; 0 or less is no fuze (contact only).
	// Weapon sets it for predictor-guided flak.
	public float fuzeTime = 0f;
	public float explosionRadius = 2f;
	// Damage the blast does to each target it reaches (ExplosionHit.force).
	public float explosionForce = 10f;
	// Pooled effect spawned at the blast (optional).
	public GameObject explosionEffect;
	// How long the action camera keeps watching the blast before it hides.
	public float actionCameraDelay = 1f;
	
	static int lastBombId;
	float flightTime;
	
	public void Activate() {
		flightTime = 0f;
	}
	
	public void Deactivate() {
	}
	
	void FixedUpdate() {
		if(fuzeTime > 0f) {
			flightTime += Time.fixedDeltaTime;
			if(flightTime >= fuzeTime)
				explode(null, null);
		}
	}
	
	void OnCollisionEnter(Collision collision) {
		explode(collision.gameObject, collision.collider);
	}
	
	void OnTriggerEnter(Collider other) {
		explode(other.gameObject, other);
	}
	
	/// <summary>
	/// Blast at the missile's position. A target is reached when the distance to its
	/// trans.position + colliderOffset is below explosionRadius + its colliderRadius; the object
	/// hit (null for the fuze) is always reached, as a direct hit. A DecalDynamicObject on the
	/// hit collider's object gets a decal.
	/// </summary>
	void explode(GameObject hitObject, Collider hitCollider) {
		Vector3 position = transform.position;
		int bombId = ++lastBombId;
		bool playerShell = gameObject.layer == Constants.Layer.PlayerProjectiles;
		
		foreach(ExplosionTriggeredMonoBehaviour target in FindObjectsOfType(typeof(ExplosionTriggeredMonoBehaviour))) {
			bool direct = target.gameObject == hitObject;
			float reach = explosionRadius + target.colliderRadius;
			if(direct || (target.trans.position + target.colliderOffset - position).sqrMagnitude < reach * reach) {
				target.SendMessage(Constants.Events.Triggered, new ExplosionHit(direct, explosionRadius, position, explosionForce, bombId, playerShell), SendMessageOptions.DontRequireReceiver);
			}
		}
		
		if(hitCollider != null) {
			DecalDynamicObject decals = hitCollider.GetComponent<DecalDynamicObject>();
			if(decals != null)
				decals.addDecal(position, explosionRadius, hitCollider);
		}
		
		if(explosionEffect != null)
			ObjectPoolManager.CreatePooled(explosionEffect, position, Quaternion.identity);
		
		// The action camera, if it follows this missile, shows the blast a moment and hides.
		if(GlobalVariables.Instance != null && GlobalVariables.Instance.CameraAction != null)
			GlobalVariables.Instance.CameraAction.StartDisableCamera(transform, actionCameraDelay);
		
		ObjectPoolManager.DestroyPooled(gameObject);
	}
}
