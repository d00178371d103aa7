/*
 * Shows the current ammo count as text and ignores cmax. The three-argument form also shows or
 * hides the text's renderer.
 */
using UnityEngine;

public class AmmoTextIndicator : MonoBehaviour, IIndicator {

	public TextMesh text;
	
	//GENERAL
	public void updateState(int c, int cmax) {
		text.text = c.ToString();
	}
	
	//GENERAL
	public void updateState(int c, int cmax, bool _enable) {
		text.text = c.ToString();
		text.renderer.enabled = _enable;
	}
}
