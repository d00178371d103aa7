/*
 * Turns explosion hits and physical contacts into damage, crash effects and drag changes for a
 * plane. Each frame, Update adds the force of pending hits to damage and sends the fraction damage
 * / damageLimit to every indicator. Reaching the limit runs shootDownEffect and crash. Collisions
 * that are not wheel-only, and entering water, also call crash, which sets the plane's crashed
 * flag once. Water and terrain contact state is kept so applyDrag can pick the rigidbody drag.
 */
using UnityEngine;

public class PlaneColliderLogic : ExplosionTriggeredMonoBehaviour {
    public float damage;
    public PlaneState plane;
    public Transform[] damageIndicators;
    /// <summary>
    /// Damage at or above this value shoots the plane down, and indicators receive damage divided
    /// by it.
    /// </summary>
    public float damageLimit = 100.0f;
    public Transform[] crashExplosions;
    public Transform[] waterCrashExplosions;
    public GameObject fire;
    public AudioClip waterExplosion;
    public AudioClip otherExplosion;
    public AudioClip beenHit;
    public AudioSource fireSource;
    /// <summary>
    /// Limits the water splash and sound to one time, separate from the crashed flag, so a plane
    /// already down on land still splashes once when it hits water.
    /// </summary>
    private bool waterCrashed = false;
    public GameObject[] disableOnCrash;
    
    /// <summary>
    /// Set while inside a water trigger, and takes priority over terrain contact in applyDrag.
    /// </summary>
    protected bool waterContact;
    /// <summary>
    /// Number of non-projectile collisions currently touching, raised on enter and lowered on exit.
    /// </summary>
    protected int terrainContact;
    
    public virtual void    Start()
    {
        // Falls back to a PlaneState on the same object when none was assigned.
        if (plane == null)
            plane = GetComponent<PlaneState>();
        MusicManager.Instance.PlayLoopingEffect(audio);
        // Indicators start at the current fraction, so damage 40 with a limit of 100 sends 0.4.
        foreach (Transform indicator in damageIndicators) {
            indicator.SendMessage(Constants.Events.UpdateState, damage / damageLimit, SendMessageOptions.DontRequireReceiver);
        }
    }
    
    void    OnDestroy() {
        // Stopping is skipped when no MusicManager instance exists.
        if (MusicManager.Instance != null) {
            MusicManager.Instance.StopLoopingEffect(audio);
            MusicManager.Instance.StopLoopingEffect(fireSource);
        }
    }
    
    /// <summary>
    /// Resets damage and indicators to 0 and leaves the crashed state as it is.
    /// </summary>
    public  void    repair() {
        damage = 0;
        foreach (Transform indicator in damageIndicators) {
            indicator.SendMessage(Constants.Events.UpdateState, damage / damageLimit, SendMessageOptions.DontRequireReceiver);
        }
    }
    
	private	void			Update () {
        // Once the plane has crashed, pending hits are no longer processed.
        if (plane.crashed) return;
        if (hits.Count > 0) {
            // Example: hits of force 30 and 80 on damage 0 give 110, which reaches the limit of
            // 100 and shoots the plane down.
            foreach (ExplosionHit hit in hits.Values) {
                hitEffect(hit);
                damage += hit.force;
            }
            foreach (Transform indicator in damageIndicators) {
                indicator.SendMessage(Constants.Events.UpdateState, damage / damageLimit, SendMessageOptions.DontRequireReceiver);
            }
            
            if (damage >= damageLimit) {
                shootDownEffect();
                crash(false);
                applyDrag();
            } else {
                if (MusicManager.Instance.EffectsEnabled)
                    audio.PlayOneShot(beenHit);
                // Hits are cleared only below the limit, because after a shoot-down the crashed
                // flag stops Update from reading them again.
                hits.Clear();
            }
        }
    }
    
    public virtual void shootDownEffect() {}
    public virtual void hitEffect(ExplosionHit hit) {}
    
    public virtual void	crashEffect() {
        foreach (GameObject obj in disableOnCrash) {
            obj.SetActive(false);
        }
	}
    
    /// <summary>
    /// TargetDestroyed is broadcast on every call, including the repeated calls from
    /// OnCollisionStay, while the effects behind the crashed check run only once.
    /// </summary>
    protected void  crash(bool water) {
        BroadcastMessage(Constants.Events.TargetDestroyed, SendMessageOptions.DontRequireReceiver);
        if (!plane.crashed) {
            crashEffect();
            plane.crashed = true;
            rigidbody.useGravity = true;
            MusicManager.Instance.StopLoopingEffect(audio);
            // A land crash starts the fire, sets indicators to 1.0 and spawns crash explosions at
            // the plane's position, and a water crash skips all of these.
            if (!water) {
                MusicManager.Instance.PlayLoopingEffect(fireSource);
                fire.SetActive(true);
                foreach (Transform indicator in damageIndicators) {
                    indicator.SendMessage(Constants.Events.UpdateState, 1.0f, SendMessageOptions.DontRequireReceiver);
                }
                if (MusicManager.Instance.EffectsEnabled)
                    audio.PlayOneShot(otherExplosion);
                foreach (Transform explosionTransform in crashExplosions) {
                  Instantiate(explosionTransform, this.trans.position, Quaternion.identity);
                }
            }
        }
        if (water && !waterCrashed) {
            foreach (Transform explosionTransform in waterCrashExplosions) {
              Instantiate(explosionTransform, this.trans.position, this.trans.rotation);
            }
            if (MusicManager.Instance.EffectsEnabled)
                audio.PlayOneShot(waterExplosion);
            waterCrashed = true;
        }
    }

    public virtual void    OnTriggerEnter(Collider coll) {
        if (coll.gameObject.layer == Constants.Layer.Water) {
            waterContact = true;
            crash(true);
            applyDrag();
        }
    }
    
    public virtual void    OnTriggerExit(Collider coll) {
        if (coll.gameObject.layer == Constants.Layer.Water) {
            waterContact = false;
            applyDrag();
        }
    }

    void    OnCollisionEnter (Collision collision) {
        if (
                collision.gameObject.layer == Constants.Layer.PlayerProjectiles 
             || collision.gameObject.layer == Constants.Layer.Projectiles)
            return;
        
        // If wheels are hitting something, ignore that situation
		bool wheelsContactOnly = true;
        // Stays true only if every contact has a Wheels-tagged collider on either side, and a
        // collision with no contacts also counts as wheel-only.
        foreach (ContactPoint contact in collision.contacts) {
            wheelsContactOnly = wheelsContactOnly && (
                    contact.thisCollider.tag == Constants.Tags.Wheels || contact.otherCollider.tag == Constants.Tags.Wheels
                );
        }
        if (!wheelsContactOnly) {
            crash(false);
        }
        // Counted even for wheel-only contacts, so a plane rolling on its wheels gets ground drag.
        ++terrainContact;
        applyDrag();
    }
    
    void    OnCollisionStay (Collision collision) {
        if (
                collision.gameObject.layer == Constants.Layer.PlayerProjectiles ||
                collision.gameObject.layer == Constants.Layer.Projectiles)
            return;
        
        // If wheels are hitting something, ignore that situation
        bool wheelsContactOnly = true;
        foreach (ContactPoint contact in collision.contacts) {
            wheelsContactOnly = wheelsContactOnly && (
                    contact.thisCollider.tag == Constants.Tags.Wheels || contact.otherCollider.tag == Constants.Tags.Wheels
                );
        }
        // Checked again on every frame of contact, so a touch that moves off the wheels still
        // crashes the plane.
        if (!wheelsContactOnly) {
            crash(false);
        }
    }

    void OnCollisionExit(Collision collision) {
        // Projectile collisions are also skipped on enter, which keeps enter and exit counts
        // paired.
        if (
                collision.gameObject.layer == Constants.Layer.PlayerProjectiles ||
                collision.gameObject.layer == Constants.Layer.Projectiles)
            return;
        
        --terrainContact;
        applyDrag();
    }

    /// <summary>
    /// Water takes priority over terrain, and terrain over air, so a plane touching ground while in
    /// water keeps water drag.
    /// </summary>
    protected void  applyDrag() {
        if (waterContact) {
            applyWaterDrag();
        } else if (terrainContact > 0) {
            applyGroundDrag();
        } else {
            applyAirDrag();
        }
    }
    
    protected void  applyGroundDrag() {
        rigidbody.angularDrag = 0.5f;
        rigidbody.drag = 0.5f;
    }
    
    protected void  applyAirDrag() {
        rigidbody.angularDrag = 0.1f;
        rigidbody.drag = 0.05f;
    }
    
    /// <summary>
    /// Water drag is a hundred times the air drag (5 against 0.05), so the plane slows down quickly
    /// once it is in water.
    /// </summary>
    protected void  applyWaterDrag() {
        rigidbody.angularDrag = 1.0f;
        rigidbody.drag = 5f;
    }
}
