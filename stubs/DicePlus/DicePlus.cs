// Stand-in for the DICE+ Bluetooth die SDK (DicePlus, DicePlusConnector, ...): no Bluetooth; the host connects dice and makes them send readouts.
using System.Collections.Generic;
using UnityEngine;

// A die. Subscriptions are the die's: a readout kind is sent once anyone subscribed to it,
// to every listener registered on the die.
public class DicePlus
{
    public string name;
    public readonly List<EmptyDicePlusListener> listeners = new List<EmptyDicePlusListener>();
    public bool accelerometerSubscribed, touchSubscribed, faceSubscribed;
    public DicePlusConnector.AccelerometerReadoutType accelerometerType;
    // LED animations asked for, e.g. "blink SIDE_3 10 RGBA(0.000, 1.000, 0.000, 1.000) 250 500 1"; nothing lights.
    public readonly List<string> animations = new List<string>();

    public DicePlus(string name) { this.name = name; }

    public void registerListener(EmptyDicePlusListener l) { if (!listeners.Contains(l)) listeners.Add(l); }
    public void unregisterListener(EmptyDicePlusListener l) { listeners.Remove(l); }

    public void subscribeAccelerometerReadouts(int frequency, DicePlusConnector.AccelerometerReadoutType type) { accelerometerSubscribed = true; accelerometerType = type; }
    public void subscribeTouchReadouts() { touchSubscribed = true; }
    public void subscribeFaceReadouts() { faceSubscribed = true; }

    public void runBlinkAnimation(DicePlusConnector.LedFace face, int priority, Color color, int onTime, int cycleTime, int blinks)
    { animations.Add(string.Join(" ", "blink", face, priority, color, onTime, cycleTime, blinks)); }
    public void runFadeAnimation(DicePlusConnector.LedFace face, int priority, Color color, int fadeTime, int pauseTime)
    { animations.Add(string.Join(" ", "fade", face, priority, color, fadeTime, pauseTime)); }
    public void runStandardAnimation(DicePlusConnector.LedFace face, int priority, DicePlusConnector.AnimationType type)
    { animations.Add(string.Join(" ", "standard", face, priority, type)); }

    // Host side: readouts (time in milliseconds) to the registered listeners, if subscribed.
    public void SendAccelerometer(long time, Vector3 v)
    { if (accelerometerSubscribed) foreach (var l in Live()) l.onAccelerometerReadout(this, time, v, (int)accelerometerType, null); }
    // current: faces touched now (face n -> bit n-1); change: the bits that changed.
    public void SendTouch(long time, int current, int change)
    { if (touchSubscribed) foreach (var l in Live()) l.onTouchReadout(this, time, current, change, null); }
    public void SendFace(long time, int face)
    { if (faceSubscribed) foreach (var l in Live()) l.onFaceReadout(this, time, face, null); }

    List<EmptyDicePlusListener> Live() { return listeners.FindAll(l => l != null); }
}

public class EmptyDicePlusListener : MonoBehaviour
{
    public virtual void onAccelerometerReadout(DicePlus dicePlus, long time, Vector3 v, int type, string errorMsg) { }
    public virtual void onFaceReadout(DicePlus dicePlus, long time, int face, string errorMsg) { }
    public virtual void onTouchReadout(DicePlus dicePlus, long time, int current, int change, string errorMsg) { }
}

public interface IDicePlusConnectorListener
{
    void onConnectionEstablished(DicePlus dicePlus);
    void onConnectionLost(DicePlus dicePlus);
}

public class DicePlusConnector
{
    public enum LedFace { SIDE_1 = 1, SIDE_2, SIDE_3, SIDE_4, SIDE_5, SIDE_6, SIDE_ALL, All }
    public enum AccelerometerReadoutType { RAW, DOUBLE_PRECISION_FLOAT, GRAVITY }
    public enum AnimationType { PLAIN }
    public enum BluetoothState { OFF, ON }

    // Null until the host calls Create.
    public static DicePlusConnector Instance;
    public readonly List<IDicePlusConnectorListener> listeners = new List<IDicePlusConnectorListener>();

    public void registerListener(IDicePlusConnectorListener l) { if (!listeners.Contains(l)) listeners.Add(l); }
    public void unregisterListener(IDicePlusConnectorListener l) { listeners.Remove(l); }

    public void disconnectAll() { foreach (DicePlus d in DicePlusConnectionManager.Instance.getConnectedDice()) Disconnect(d); }

    // Host side: makes Instance and DicePlusConnectionManager.Instance (no dice connected).
    public static DicePlusConnector Create()
    {
        Instance = new DicePlusConnector();
        DicePlusConnectionManager.Instance = new DicePlusConnectionManager();
        return Instance;
    }

    // Host side: both Instances back to null.
    public static void Remove() { Instance = null; DicePlusConnectionManager.Instance = null; }

    // Host side: a die connects; the manager lists it, listeners get onConnectionEstablished.
    public DicePlus Connect(string name = "DICE+")
    {
        DicePlus d = new DicePlus(name);
        DicePlusConnectionManager.Instance.dice.Add(d);
        foreach (var l in Live()) l.onConnectionEstablished(d);
        return d;
    }

    // Host side: a die goes away; listeners get onConnectionLost, its subscriptions end.
    public void Disconnect(DicePlus d)
    {
        if (!DicePlusConnectionManager.Instance.dice.Remove(d)) return;
        foreach (var l in Live()) l.onConnectionLost(d);
        d.accelerometerSubscribed = d.touchSubscribed = d.faceSubscribed = false;
    }

    List<IDicePlusConnectorListener> Live() { return listeners.FindAll(l => !(l is UnityEngine.Object o) || o != null); }
}

public class DicePlusConnectionManager
{
    // Null until the host calls DicePlusConnector.Create.
    public static DicePlusConnectionManager Instance;
    internal readonly List<DicePlus> dice = new List<DicePlus>();
    public bool roller, scanning;

    // A copy: callers may disconnect while going through it.
    public List<DicePlus> getConnectedDice() { return new List<DicePlus>(dice); }
    public void enableRoller() { roller = true; }
    public void disableRoller() { roller = false; }
    public void enableScanning() { scanning = true; }
    public void disableScanning() { scanning = false; }
}
