/*
 * Fires pooled projectiles from racks, taken in turn or at random, while triggered, at one shot
 * per firePeriod. Each shot gets a small random spread plus the shooter's own velocity from its
 * IWeaponHandler. Ammo is spent per shot and refilled by a coroutine: a steady trickle while not
 * firing, or one round per shot for one-shot weapons, with the indicator updated on each change.
 * Every fifth projectile, or every one when limited ammo falls under 15, uses the trailed prefab.
 * When a predictor is set, it times each missile's fuze.
 */
using UnityEngine;
using System.Collections;

public class Weapon : MonoBehaviour {
	public GameObject weapon;
	public GameObject weaponTrailed = null;
	public AudioClip sound;
	public Transform weaponRack;
	public Transform[] weaponRacks;
	private int rackNumber;
	public float fireSpeed = 890.0f;
    public float firePeriod = 0.08f;
	public ActionCameraRunner acr;
	public int ammoCapacity = 100;
	public int ammoCount = 0;
	public Transform ammoIndicatorGameObject;
	public IIndicator ammoIndicator;
	
	public Transform tempParent;	
	public Transform plane;
	IWeaponHandler wHandler;
	float shootOffset;
	public float spreadAngle = 0.1f;
	public float spreadTime = 0.01f;
	public bool randomRack;
	float nextShoot = 0f;
	public bool unlimitedAmmo = true;
	public bool oneShootWeapon = false;
	public bool triggered = false;
	public float ammoLoadTime = 5f;
	public TimeWatcher.StatElements stat =  TimeWatcher.StatElements.NONE;
	
	public SpriteSection image;
	
	public Transform[] flashes;
	
	int projectileCount;
	public bool lightDicePlus = false;
	
	public Predictor predictor;

	void Awake(){
		if(weaponTrailed==null)
			weaponTrailed = weapon;
		
		if(ammoIndicatorGameObject!=null)
		{
			ammoIndicator = ammoIndicatorGameObject.GetComponent(typeof(IIndicator)) as IIndicator;
		}

		// A random phase in [0, firePeriod) so identical weapons do not fire in lockstep.
		shootOffset = Random.Range(0f, firePeriod);
		// The counter starts at 0 to 4, so the first trailed round comes within the first five
		// shots.
		projectileCount = Random.Range(0, 5);
		
		if(plane==null)
			wHandler = GetComponent(typeof(IWeaponHandler))  as IWeaponHandler;
		else
			wHandler = plane.GetComponent(typeof(IWeaponHandler))  as IWeaponHandler;
		
		if(tempParent==null){
			tempParent = GameObject.FindWithTag("TempParent").transform;
		}
		if(!oneShootWeapon)
			StartCoroutine(loadAmmoContinously());
	}
	
	void FixedUpdate () {
		// nextShoot advances by firePeriod per shot, so with firePeriod 0.08 and a 0.02 fixed step
		// a held trigger fires every fourth step.
		if (triggered && nextShoot < (Time.fixedTime+shootOffset)) {
			if(ammoCount > 0 || unlimitedAmmo){
				nextShoot += firePeriod;
				weaponRack = weaponRacks[rackNumber];
				if(!randomRack)
					rackNumber = (rackNumber+1)%weaponRacks.Length;
				else
					rackNumber = Random.Range(0, weaponRacks.Length);
				Quaternion rot = weaponRack.rotation;
				Quaternion spreadRotation = Quaternion.Euler(Random.Range(-spreadAngle, spreadAngle), Random.Range(-spreadAngle, spreadAngle), 0f);
				bool  lightAmmo = projectileCount%5==0 || (ammoCount < 15 && !unlimitedAmmo);
				GameObject ammo = ObjectPoolManager.CreatePooled(lightAmmo ? weaponTrailed : weapon, weaponRack.position, spreadRotation * rot, predictor==null);
				ammo.rigidbody.velocity = wHandler.getSpeed() + fireSpeed * ammo.transform.forward;
                ammo.rigidbody.angularVelocity = Vector3.zero;
				ammo.transform.parent = tempParent;
				if(predictor){
					// Fuze time is predictor.time scaled by a random factor within 1 plus or minus
					// spreadTime.
					ammo.GetComponent<Missile>().fuzeTime = (1f+Random.Range(-spreadTime, spreadTime)) * predictor.time;
					ammo.BroadcastMessage("Activate", SendMessageOptions.DontRequireReceiver);
				}
				TimeWatcher.Instance.incrementStatistic(stat, false);
				StartCoroutine(muzzleFlash());
				if (sound) {
					MusicManager.Instance.PlayOneShootEffect(audio, sound, 0.7f);
				}
				ammoCount--;
				if(ammoIndicator!=null)
				{
					ammoIndicator.updateState(ammoCount, ammoCapacity);
				}
				
				if(oneShootWeapon)
					StartCoroutine(loadAmmo());
				projectileCount++;
				if(acr!=null)
					acr.followProjectile(ammo.transform, true);
				if(DicePlusConnectionManager.Instance!=null && lightDicePlus){
					foreach (DicePlus d in DicePlusConnectionManager.Instance.getConnectedDice()) {
						d.runFadeAnimation(DicePlusConnector.LedFace.All, 10, new Color(1f, 0.5f, 0f), 500, 0);
					}
				}
			}
		}
		// While the trigger is released, nextShoot catches up to the current time, so idle time
		// cannot be banked into a burst.
		if(!triggered)
			nextShoot = Mathf.Max(Time.fixedTime, nextShoot);
		
		// One-shot weapons clear the trigger, so each press fires at most once.
		if(oneShootWeapon){
			triggered = false;
		}
	}
	
	public void enable(bool enable)
	{
		if(image!=null)
			image.enabled = enable;
		
		if(ammoIndicator!=null)
		{
			ammoIndicator.updateState(ammoCount, ammoCapacity, enable);
		}
	}
	
	IEnumerator loadAmmoContinously(){
		for(;;){
			if(!triggered && ammoCount<ammoCapacity) {
				// Refills evenly: 5 seconds over 100 rounds gives one round every 0.05 s, a full
				// load in 5 s.
				yield return new WaitForSeconds(ammoLoadTime/ammoCapacity);
				ammoCount++;
				if(ammoIndicator!=null)
				{
					ammoIndicator.updateState(ammoCount, ammoCapacity);
				}
			}
			else
				yield return null;
		}
	}
	
	IEnumerator loadAmmo(){
		yield return new WaitForSeconds(ammoLoadTime);
		ammoCount++;
		if(ammoIndicator!=null)
		{
			ammoIndicator.updateState(ammoCount, ammoCapacity);
 		}				
	}
		
	IEnumerator muzzleFlash(){
		foreach (Transform t in flashes) {
			// Each flash gets a random roll and shows for 0.125 s.
			t.localRotation = Quaternion.Euler(0f, 180f, Random.Range(0f,360f));
			t.renderer.enabled = true;
		}
		yield return new WaitForSeconds(0.125f);
		foreach (Transform t in flashes) {
			t.renderer.enabled = false;
		}
	}
}
