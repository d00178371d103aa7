// Stand-in for the TouchScript gesture library (TouchScript, .Gestures, .Events): gesture components and a touch manager the host feeds with touches on objects.
using System;
using System.Collections.Generic;
using UnityEngine;
using TouchScript.Events;
using TouchScript.Gestures;

namespace TouchScript
{
    // One finger on an object; positions are world points.
    public class TouchPoint
    {
        public int Id;
        public GameObject Target;
        public Vector3 StartPosition, Position;
        public float StartTime;
    }

    // Host side: begin, move and end touches; the gestures on the touched object react.
    public class TouchManager
    {
        public static readonly TouchManager Instance = new TouchManager();
        readonly Dictionary<int, TouchPoint> touches = new Dictionary<int, TouchPoint>();
        int nextId = 1;

        // Returns the touch's id.
        public int BeginTouch(GameObject target, Vector3 worldPoint)
        {
            TouchPoint t = new TouchPoint { Id = nextId++, Target = target, StartPosition = worldPoint, Position = worldPoint, StartTime = Time.realtimeSinceStartup };
            touches[t.Id] = t;
            foreach (Gesture g in Gestures(t)) g.TouchBegan(t);
            return t.Id;
        }

        public void MoveTouch(int id, Vector3 worldPoint)
        {
            touches[id].Position = worldPoint;
            foreach (Gesture g in Gestures(touches[id])) g.TouchMoved(touches[id]);
        }

        public void EndTouch(int id)
        {
            TouchPoint t = touches[id];
            touches.Remove(id);
            foreach (Gesture g in Gestures(t)) g.TouchEnded(t);
        }

        // The enabled gestures of the touched object, if it is active.
        static List<Gesture> Gestures(TouchPoint t)
        {
            if (t.Target == null || !t.Target.activeInHierarchy) return new List<Gesture>();
            return new List<Gesture>(t.Target.GetComponents<Gesture>()).FindAll(g => g.enabled);
        }
    }
}

namespace TouchScript.Events
{
    public class GestureStateChangeEventArgs : EventArgs
    {
        public Gesture.GestureState State { get; private set; }
        public GestureStateChangeEventArgs(Gesture.GestureState state) { State = state; }
    }
}

namespace TouchScript.Gestures
{
    public abstract class Gesture : MonoBehaviour
    {
        public enum GestureState { Possible, Began, Changed, Ended, Failed, Recognized = Ended }

        public event EventHandler<GestureStateChangeEventArgs> StateChanged;
        public GestureState State { get; private set; }
        protected TouchPoint touch;   // the touch this gesture follows

        protected void SetState(GestureState state)
        {
            State = state;
            if (StateChanged != null) StateChanged(this, new GestureStateChangeEventArgs(state));
            // A finished gesture is ready for the next touch.
            if (state == GestureState.Ended || state == GestureState.Failed) State = GestureState.Possible;
        }

        // Switched off mid-touch, the gesture fails and forgets the touch: it starts clean when enabled again.
        void OnDisable() { if (touch != null) { touch = null; SetState(GestureState.Failed); } }

        internal virtual void TouchBegan(TouchPoint t) { if (touch == null) touch = t; }
        internal virtual void TouchMoved(TouchPoint t) { }
        internal virtual void TouchEnded(TouchPoint t) { if (touch == t) touch = null; }
        protected static float Moved(TouchPoint t) { return (t.Position - t.StartPosition).magnitude; }
    }

    // Recognized when a touch goes down.
    public class PressGesture : Gesture
    {
        internal override void TouchBegan(TouchPoint t) { SetState(GestureState.Recognized); }
    }

    // Recognized when a touch goes up.
    public class ReleaseGesture : Gesture
    {
        internal override void TouchEnded(TouchPoint t) { SetState(GestureState.Recognized); }
    }

    // Recognized when a touch ends within TimeLimit seconds, having moved at most DistanceLimit.
    public class TapGesture : Gesture
    {
        public float TimeLimit = 0.5f;
        public float DistanceLimit = 10f;

        internal override void TouchEnded(TouchPoint t)
        {
            if (touch != t) return;
            touch = null;
            if (Time.realtimeSinceStartup - t.StartTime <= TimeLimit && Moved(t) <= DistanceLimit) SetState(GestureState.Recognized);
        }
    }

    // Recognized once a touch is held TimeToPress seconds (checked each frame) without moving past DistanceLimit.
    public class LongPressGesture : Gesture
    {
        public float TimeToPress = 1f;
        public float DistanceLimit = 10f;
        bool done;

        internal override void TouchBegan(TouchPoint t) { if (touch == null) { touch = t; done = false; } }

        void Update()
        {
            if (touch == null || done) return;
            if (Moved(touch) > DistanceLimit) done = true;
            else if (Time.realtimeSinceStartup - touch.StartTime >= TimeToPress) { done = true; SetState(GestureState.Recognized); }
        }
    }

    // Began once the touch moves past MovementThreshold, Changed on each later move, Ended on touch up.
    public class PanGesture : Gesture
    {
        public float MovementThreshold = 5f;
        public Vector3 WorldTransformCenter { get; private set; }

        internal override void TouchMoved(TouchPoint t)
        {
            if (touch != t) return;
            WorldTransformCenter = t.Position;
            if (State == GestureState.Possible)
            {
                if (Moved(t) > MovementThreshold) SetState(GestureState.Began);
            }
            else SetState(GestureState.Changed);
        }

        internal override void TouchEnded(TouchPoint t)
        {
            if (touch != t) return;
            touch = null;
            WorldTransformCenter = t.Position;
            if (State != GestureState.Possible) SetState(GestureState.Ended);
        }
    }
}
