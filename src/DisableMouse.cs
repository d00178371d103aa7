using UnityEngine;

public class DisableMouse : MonoBehaviour {

	/// <summary>
	/// Sets which layers this camera sends mouse events to; 0 sends none.
	/// </summary>
	public LayerMask mask = 0;
	
	// Use this for initialization
	void Start () {
		camera.eventMask = mask;
	}
}
