/*
 * Copies this component's fog values into the global RenderSettings just before its camera
 * renders, and sets spherical per-layer cull distances on that camera each frame.
 */
using UnityEngine;

public class FogSettingsPerCamera : MonoBehaviour {
	public bool fog = true;
	public FogMode fogMode = FogMode.ExponentialSquared;
	public float fogDensity = 0.0075f;
	public float fogStartDistance = 1000;
	public float fogEndDistance = 4000;
	/// <summary>
	/// There is one cull distance per Unity layer, and a value of 0 keeps the camera's far clip
	/// plane for that layer.
	/// </summary>
	public float[] distances = new float[32];
	void OnPreRender(){
		RenderSettings.fog = fog;
		RenderSettings.fogMode = fogMode;
		RenderSettings.fogDensity = fogDensity;
		RenderSettings.fogStartDistance = fogStartDistance;
		RenderSettings.fogEndDistance = fogEndDistance;
	}
	void Update(){
		camera.layerCullSpherical = true;
		camera.layerCullDistances = distances;	
		
	}
}
