using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Stack of the level's scene roots; only the top one is shown. While any is shown the game is
/// paused and the controls are off.
/// </summary>
public class SceneManager : MonoBehaviour {

	private static SceneManager instance;
	public static SceneManager Instance {
		get {
			// Each level has its own; the old one dies with its level.
			if (instance == null) {
				instance = (SceneManager)FindObjectOfType(typeof(SceneManager));
				if (instance == null) {
					instance = new GameObject("SceneManager").AddComponent<SceneManager>();
				}
			}
			return instance;
		}
	}

	public Stack<Transform> scenes = new Stack<Transform>();

	public void pushScene(Transform scene) {
		if (scenes.Count > 0) {
			scenes.Peek().gameObject.SetActive(false);
		} else {
			pause(true);
		}
		scenes.Push(scene);
		scene.gameObject.SetActive(true);
	}

	public void popScene() {
		scenes.Pop().gameObject.SetActive(false);
		if (scenes.Count > 0) {
			scenes.Peek().gameObject.SetActive(true);
		} else {
			pause(false);
		}
	}

	public void replaceScene(Transform scene) {
		if (scenes.Count == 0) {
			pushScene(scene);
			return;
		}
		scenes.Pop().gameObject.SetActive(false);
		scenes.Push(scene);
		scene.gameObject.SetActive(true);
	}

	/// <summary>
	/// Pauses the game and switches every IControl of the level off, or resumes and switches them
	/// on.
	/// </summary>
	private void pause(bool paused) {
		BulletTime.Instance.Pause = paused;
		foreach (MonoBehaviour mb in FindObjectsOfType(typeof(MonoBehaviour))) {
			IControl control = mb as IControl;
			if (control != null) {
				control.EnableControls(!paused);
			}
		}
	}
}
