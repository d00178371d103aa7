/*
 * Each LateUpdate, aims this object straight down, using the plane's forward as up.
 */
using UnityEngine;

public class ShadowScript : MonoBehaviour {
	private Transform trans;

	public Transform plane;

	void Start () {
		trans = transform;
	}
	
	void LateUpdate () {
		trans.LookAt (trans.position + Vector3.down, plane.forward);
	}
}
