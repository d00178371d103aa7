/*
 * Holds a primary and a selectable secondary weapon, enables them at Start and forwards the
 * trigger state to them.
 */
using UnityEngine;

public class PlaneWeapons : MonoBehaviour {

	public enum WeaponType{
		BOMBS = 0,
		ROCKETS,
		TORPEDO
	};
	public Weapon primary;
	public Weapon secondary;
	public Weapon[] secondaryWeapons;
	public WeaponType defaultType;

	// Use this for initialization
	void Start () {
		if(primary)
			primary.enable(true);
		if(secondary)
			secondary.enable(true);
	}
	
	public void setSecondary(WeaponType type){
		if(secondary)
			secondary.enable(false);
		// The enum value indexes secondaryWeapons; a null entry leaves no secondary enabled.
		secondary = secondaryWeapons[(int)type];
		if(secondary)
			secondary.enable(true);
	}
	
	public void triggerPrimary(bool triggered){
		primary.triggered = triggered;
	}
	
	public void triggerSecondary(bool triggered){
		secondary.triggered = triggered;
	}
}
