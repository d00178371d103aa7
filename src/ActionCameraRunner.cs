/*
 * Hands the shared action camera a projectile to chase. It activates the camera, can snap it to
 * startPosition, then copies this runner's follow settings into SmoothFollow and sets the target
 * last.
 */
using UnityEngine;

public class ActionCameraRunner : MonoBehaviour {
	public Transform startPosition;
	
	public float distance = 20.0f;
	public float height = 15.0f;
	public float heightDamping = 2.0f;
	public float rotationDamping = 3.0f;
	
	public void followProjectile(Transform projectile, bool setTransform = true) {
		ActionCamera camera = GlobalVariables.Instance.CameraAction;
		
		// Any pending hide is cancelled first, so a hide scheduled for an earlier projectile does
		// not switch off this new view.
		camera.StopDisableCamera();
		camera.gameObject.SetActive(true);
		
		if(setTransform) {
			camera.transform.position = startPosition.position;
			camera.transform.rotation = startPosition.rotation;
		}

		camera.smoothFollow.distance = distance;
		camera.smoothFollow.height = height;
		camera.smoothFollow.heightDamping = heightDamping;
		camera.smoothFollow.rotationDamping = rotationDamping;
		camera.smoothFollow.target = projectile;
	}
}
