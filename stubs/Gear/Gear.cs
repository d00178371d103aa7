// Stand-in for the Gear smartwatch link (GearConnector, GearListener): no watch; the host connects it and sends its readouts and gestures.
using System.Collections.Generic;
using UnityEngine;

public class GearListener : MonoBehaviour
{
    public virtual void onConnectionLost() { }
    public virtual void onConnectionEstablished() { }
    public virtual void onReceiveFromGear(string msg) { }
    public virtual void onAccelerometerReadout(Vector3 v) { }
    public virtual void OnGearLongPress(bool isPressed) { }
    public virtual void OnGearTap() { }
}

public class GearConnector
{
    // Always there; Reset puts a fresh one in its place.
    public static GearConnector Instance { get; private set; } = new GearConnector();
    public static void Reset() { Instance = new GearConnector(); }

    public readonly List<GearListener> listeners = new List<GearListener>();
    public readonly List<string> sent = new List<string>();   // every sendToGear message, in order
    public bool connected, scanning;

    public void registerListener(GearListener l) { if (!listeners.Contains(l)) listeners.Add(l); }
    public void unregisterListener(GearListener l) { listeners.Remove(l); }
    public bool isGearConnected() { return connected; }
    public void sendToGear(string msg) { sent.Add(msg); }
    public void enableScanning() { scanning = true; }
    public void disableScanning() { scanning = false; }

    // Also the host's: a connected watch goes away, listeners get onConnectionLost.
    public void disconnect()
    {
        if (!connected) return;
        connected = false;
        foreach (var l in Live()) l.onConnectionLost();
    }

    // Host side.
    public void Connect()
    {
        connected = true;
        foreach (var l in Live()) l.onConnectionEstablished();
    }
    public void SendAccelerometer(Vector3 v) { foreach (var l in Live()) l.onAccelerometerReadout(v); }
    public void SendLongPress(bool isPressed) { foreach (var l in Live()) l.OnGearLongPress(isPressed); }
    public void SendTap() { foreach (var l in Live()) l.OnGearTap(); }
    public void SendShake() { foreach (var l in Live()) l.SendMessage("OnGearShake", SendMessageOptions.DontRequireReceiver); }

    List<GearListener> Live() { return listeners.FindAll(l => l != null); }
}
