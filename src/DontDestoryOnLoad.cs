using UnityEngine;

public class DontDestoryOnLoad : MonoBehaviour {
	// Use this for initialization
	void Start () {
		// Keeps this object across scene loads.
		DontDestroyOnLoad (gameObject);
	}
}
