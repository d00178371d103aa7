/*
 * At Start, applies the inspector's targetFramerate as Unity's target frame rate.
 */
using UnityEngine;

public class ApplicationManager : MonoBehaviour {

    public int targetFramerate = 30;
	
	void Start () {
        Application.targetFrameRate = targetFramerate;
	}
}
