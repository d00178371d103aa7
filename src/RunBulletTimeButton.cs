/*
 * Toggles bullet time when a TapGesture on the same object reaches Recognized; without that
 * component Start subscribes to nothing.
 */
using UnityEngine;

public class RunBulletTimeButton
    : MonoBehaviour
{

    // Use this for initialization
    void Start()
    {
        
        if(GetComponent<TouchScript.Gestures.TapGesture>() != null)
        {
            GetComponent<TouchScript.Gestures.TapGesture>().StateChanged += onTap;
        }
    }

    void onTap(object sender, TouchScript.Events.GestureStateChangeEventArgs gestureStateChangeEventArgs)
    {
        if (gestureStateChangeEventArgs.State == TouchScript.Gestures.Gesture.GestureState.Recognized)
        {
            BulletTime.Instance.ToggleBulletTime();
        }
    }
}
