/*
 * Sends a configured Flurry event built from parallel keys and values arrays. It is sent either as
 * an optionally timed event or as the end of a timed one.
 */
using UnityEngine;
using System.Collections.Generic;

public class FlurryLogProvider : MonoBehaviour {
    public string eventName = string.Empty;
    public bool timed;

    public string[] keys;
    public string[] values;

    public bool endEvent;

    public void log() {
        Dictionary<string, string> data = new Dictionary<string, string>();
        for(int i = 0; i < keys.Length; i++) {
            // A key beyond values.Length gets an empty value, and a repeated key makes
            // Dictionary.Add throw.
            data.Add(keys[i], i <  values.Length ? values[i] : string.Empty);
        }
        if (endEvent) {
            FlurryAgent.Instance.endTimedEvent(eventName, data);
        } else {
            FlurryAgent.Instance.logEvent(eventName, data, timed);
        }
    }
}
