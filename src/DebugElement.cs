using UnityEngine;

public class DebugElement : MonoBehaviour {
	void Awake () {
		// Only shown in development builds.
		gameObject.SetActive(Debug.isDebugBuild);
	}
}
