using UnityEngine;

public class DamageIndicator : MonoBehaviour {

	public Transform indicators;
	
	public float offset = 30.0f;
	public float range = 300.0f;
	
	public void updateState(float damage) {
		// Damage 0 points at offset; damage 1 at offset+range, 330 degrees with the defaults.
		indicators.localRotation = Quaternion.AngleAxis(offset+range*damage, Vector3.forward);
	}
}
