using UnityEngine;

/// <summary>
/// Short shake of the camera's position, fading to nothing over duration. The offset is added in
/// LateUpdate, after CameraScript has placed the camera, and taken back in the next Update.
/// </summary>
public class CameraShake : MonoBehaviour {
	
	public float duration = 0.5f;
	
	float amount;
	float timeLeft;
	Vector3 offset;
	
	// The crash shake.
	public void Shake() {
		Shake(0.5f);
	}
	
	public void Shake(float amount) {
		this.amount = amount;
		timeLeft = duration;
	}
	
	void Update() {
		transform.position -= offset;
		offset = Vector3.zero;
	}
	
	void LateUpdate() {
		if(timeLeft > 0f) {
			timeLeft -= Time.deltaTime;
			float strength = amount * Mathf.Max(timeLeft, 0f) / duration;
			offset = new Vector3(Random.Range(-1f, 1f), Random.Range(-1f, 1f), Random.Range(-1f, 1f)) * strength;
			transform.position += offset;
		}
	}
}
