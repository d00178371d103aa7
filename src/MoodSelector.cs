/*
 * Pushes fog, skybox, halo and flare settings plus a mood-chosen ambient and directional colour
 * into RenderSettings and this object's light, at Start and again on every frame while updateNow
 * is set.
 */
using UnityEngine;

public class MoodSelector : MonoBehaviour {
	public Material skybox;
	public Color fogColor = new Color( 0.53333336f, 0.6666667f, 0.7176471f, 0.019607844f);
	public bool updateNow;
	
	/// <summary>
	/// mood indexes both ambients and directional, so it must be a valid index in each (0 to 2 with
	/// the default arrays).
	/// </summary>
	public int mood = 0;
	public float haloStrength = 0.5f;
	public float flareStrength = 2.0f;

	public Color[] ambients = new Color[] {
		new Color(0.54901963f, 0.5176471f, 0.38039216f, 1),
		new Color(0.41960785f, 0.45490196f, 0.6627451f, 1),
		new Color(0.4f, 0.44313726f, 0.49803922f, 1)
	};
	public Color[] directional = new Color[] {
		new Color(0.49803922f, 0.49803922f, 0.49803922f, 1),
		new Color(1f, 0.75686276f, 0.28627452f, 1),
		new Color(0.80784315f, 0.75686276f, 0.65882355f, 1)
	};

	void Start () {
		setRenderSettings();
	}
	
	public void setRenderSettings(){
		setMood();
		RenderSettings.fogColor = fogColor;
		RenderSettings.skybox = skybox;
		RenderSettings.haloStrength = haloStrength;
		RenderSettings.flareStrength = flareStrength;
	}
	
	void Update () {
		if( updateNow ){
			setRenderSettings();
		}
	}
	
	void setMood(){
		RenderSettings.ambientLight = ambients[ mood ];
		// This needs a Light on the same GameObject.
		light.color = directional[ mood ];
	}
}
