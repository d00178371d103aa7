using UnityEngine;

/// <summary>
/// Shows the tutorial scenes of the game level.
/// </summary>
public class TutorialManager : MonoBehaviour {

	public enum TutorialElements {
		ASK,
		// Stays last: it means no tutorial.
		COUNT
	}

	public static TutorialManager Instance;

	public bool Tutorial;

	/// <summary>
	/// A scene root per element.
	/// </summary>
	public Transform[] scenes;

	void Awake() {
		Instance = this;
	}

	/// <summary>
	/// Replaces the top scene with the element's scene.
	/// </summary>
	public static void RunTutorial(TutorialElements element, bool tutorial = false) {
		Instance.Tutorial = tutorial;
		SceneManager.Instance.replaceScene(Instance.scenes[(int)element]);
	}
}
