using UnityEngine;

public class InitialScene : MonoBehaviour {

	// Use this for initialization
	void Start () {
		// Registers this scene's root as the first on the scene stack.
		SceneManager.Instance.pushScene(transform);
	}
}
