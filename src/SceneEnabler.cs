/*
 * On Start, pushes defaultScene onto SceneManager when set, otherwise unpauses BulletTime.
 */
using UnityEngine;

public class SceneEnabler : MonoBehaviour {

    
    public Transform defaultScene;

	// Use this for initialization
	void Start () {
        if (defaultScene != null)
        {
            SceneManager.Instance.pushScene(defaultScene);
        }
        else
        {
            BulletTime.Instance.Pause = false;
        }
	}
}
