/*
 * Initializes the social platform singleton when this object starts.
 */
using UnityEngine;

public class EnableGameCenter : MonoBehaviour {
	void Start () {
		GameSocialPlatformSingleton.Instance.Initialize();
	}
}
