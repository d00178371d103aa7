/*
 * Each frame, including in edit mode, writes horizObl and vertObl into the camera's projection
 * matrix to shift the view off-centre.
 */
using UnityEngine;

[ExecuteInEditMode]
public class CameraObliquess : MonoBehaviour {
	public float horizObl;
	public float vertObl;
	
	void Start () {
	}
	
	void Update () {
		var m = camera.projectionMatrix;
		m[0, 2] = horizObl;
		m[1, 2] = vertObl;
		camera.projectionMatrix = m;  
	}
}
