/*
 * Drives a secondary camera whose picture is shown on actionCameraRenderer. The renderer is
 * visible only while the camera object is active. A coroutine started by name hides the camera
 * after a delay, and StopDisableCamera cancels that delay when a new follow begins.
 */
using UnityEngine;
using System.Collections;

public class ActionCamera : MonoBehaviour {

	public Renderer actionCameraRenderer;

	public SmoothFollow smoothFollow;
	
	// Use this for initialization
	void Start () {
		// Deactivating the object here also runs OnDisable, so the renderer starts hidden.
		this.gameObject.SetActive(false);
		// The aspect ratio matches the renderer's scale: for example, x 4 and y 3 give 1.33.
		camera.aspect = actionCameraRenderer.transform.localScale.x/actionCameraRenderer.transform.localScale.y;
 	}
	
	IEnumerator disableCamera(float time) {
		yield return new WaitForSeconds(time);
		this.gameObject.SetActive(false);
	}
	
	public void StopDisableCamera() {
		ActionCamera camera = GlobalVariables.Instance.CameraAction;
		// Stopping a coroutine by name affects only coroutines that were started with the same
		// string, as StartDisableCamera does.
		camera.StopCoroutine("disableCamera");
	}
	
	public void StartDisableCamera(Transform target, float time) {
		// If the target passed in is no longer the one being followed, the call does nothing.
		if(target == smoothFollow.target) {
			ActionCamera camera = GlobalVariables.Instance.CameraAction;
			camera.StartCoroutine("disableCamera", time);
		}
	}
	
	void OnEnable() {
	 	if(actionCameraRenderer != null) {
			 actionCameraRenderer.enabled = true;
		 }
	}

	void OnDisable() {
		if(actionCameraRenderer != null) {
			 actionCameraRenderer.enabled = false;
		}
	}
}
