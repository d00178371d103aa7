/*
 * Reports scene lifetime to Flurry. Start opens a session with FLURRY_API and logs the loaded
 * scene's name, each pause or resume is logged with its state, and OnDestroy ends the session.
 */
using UnityEngine;
using System.Collections.Generic;

public class Analytics : MonoBehaviour {

	public static string FLURRY_API = "YOUR_FLURRY_API_KEY";

	// Use this for initialization
	void Start () {
		FlurryAgent.Instance.onStartSession(FLURRY_API);
		
		var data = new Dictionary<string, string> {
       		{ "SceneName", Application.loadedLevelName },
       	};
		FlurryAgent.Instance.logEvent("OnSceneStarted", data);
	}
	
	void OnApplicationPause(bool pauseStatus) {
		var data = new Dictionary<string, string> {
       		{ "pauseStatus", pauseStatus.ToString() },
       	};
		FlurryAgent.Instance.logEvent("OnApplicationPause", data);
	}
	
	void OnDestroy() {
		FlurryAgent.Instance.onEndSession();
	}
}
