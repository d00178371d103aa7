/*
 * On Awake, activates hiRes when the screen is strictly wider and taller than treshold, and
 * activates lowRes otherwise.
 */
using UnityEngine;

public class ResolutionTextureSwitcher : MonoBehaviour {
	
	public GameObject hiRes;
	public GameObject lowRes;
    public Vector2 treshold;
	
	// Use this for initialization
	void Awake () {
        var useHires = ( Screen.width > treshold.x) && ( Screen.height > treshold.y);
        hiRes.SetActive(useHires);
        lowRes.SetActive(!useHires);
	}
}
