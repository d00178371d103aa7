/*
 * Shows a value as the alpha of the material's _TintColor, capped at max. Start caches the
 * material and colour that updateState needs.
 */
using UnityEngine;

public class AlphaIndicator : MonoBehaviour {

	private Material mat;
	
	private Color col;

	public float max = 1.0f;
	
	// Use this for initialization
	void Start () {
		mat = renderer.material;
		col = mat.GetColor("_TintColor");
	}
		
	//GENERAL
	public void updateState(float ivalue) {
		col.a = Mathf.Min(max, ivalue);
		mat.SetColor("_TintColor", col);
	}
}
