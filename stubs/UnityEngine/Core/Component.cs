// Stand-in for the Unity engine (UnityEngine): Component, Behaviour and MonoBehaviour (scripts: coroutines, invokes).
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Component : Object
    {
        internal GameObject go;

        public GameObject gameObject => go;
        public Transform transform => go.transform;
        public override string name { get { return go.name; } set { go.name = value; } }
        public string tag { get { return go.tag; } set { go.tag = value; } }

        public Component GetComponent(Type type) => go.GetComponent(type);
        public T GetComponent<T>() => go.GetComponent<T>();
        public T[] GetComponents<T>() => go.GetComponents<T>();

        public void SendMessage(string methodName) => go.SendMessage(methodName);
        public void SendMessage(string methodName, object value) => go.SendMessage(methodName, value);
        public void SendMessage(string methodName, SendMessageOptions options) => go.SendMessage(methodName, options);
        public void SendMessage(string methodName, object value, SendMessageOptions options) => go.SendMessage(methodName, value, options);
        public void BroadcastMessage(string methodName, SendMessageOptions options) => go.BroadcastMessage(methodName, options);

        // Unity 4 shortcuts.
        public Camera camera => go.camera;
        public Renderer renderer => go.renderer;
        public Rigidbody rigidbody => go.rigidbody;
        public AudioSource audio => go.audio;
        public Light light => go.light;
        public Collider collider => go.collider;
        public ParticleEmitter particleEmitter => go.particleEmitter;
    }

    public class Behaviour : Component
    {
        // awoken: Awake ran; running: OnEnable ran without OnDisable since; pending: created inside a build.
        internal bool m_enabled = true, awoken, running, pending;

        public bool enabled
        {
            get { return m_enabled; }
            set
            {
                if (m_enabled == value) return;
                m_enabled = value;
                Engine.RefreshBehaviour(this);
            }
        }
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool started;
        internal readonly List<Coroutine> routines = new List<Coroutine>();

        public Coroutine StartCoroutine(IEnumerator routine) => Engine.StartRoutine(this, routine, null);
        public Coroutine StartCoroutine(string methodName) => StartCoroutine(methodName, null);
        public Coroutine StartCoroutine(string methodName, object value)
        {
            Engine.Call(this, methodName, value, value != null, out object result);
            // Here a name with no such method just returns null, while Unity logs an error that
            // the coroutine couldn't be started.
            return result is IEnumerator e ? Engine.StartRoutine(this, e, methodName) : null;
        }
        public void StopCoroutine(string methodName)
        {
            foreach (Coroutine c in routines.ToArray()) if (c.name == methodName) Engine.EndRoutine(c);
        }

        public void InvokeRepeating(string methodName, float time, float repeatRate) => Engine.AddInvoke(this, methodName, time, repeatRate);
        public void CancelInvoke(string methodName) => Engine.CancelInvokes(this, methodName);
    }
}
