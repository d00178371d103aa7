// Stand-in for the Unity engine (UnityEngine): GameObject, a named, tagged, activatable holder of components.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool m_active = true, prefab, keep, fromLevel;
        internal int id;

        /// <summary>
        /// Any string is accepted as a tag here, while Unity throws when the tag is not defined in
        /// its tag manager.
        /// </summary>
        public string tag { get; set; } = "Untagged";
        /// <summary>
        /// Any int is kept as the layer here, while Unity logs an error and ignores values outside
        /// 0 to 31.
        /// </summary>
        public int layer { get; set; }
        public Transform transform { get; private set; }

        public GameObject() : this("New Game Object") { }
        public GameObject(string name)
        {
            this.name = name;
            Engine.Register(this);
            transform = new Transform();
            Attach(transform);
        }

        internal void Attach(Component c)
        {
            c.go = this;
            components.Add(c);
            Engine.Added(c);
        }

        public bool activeSelf => m_active;
        public bool activeInHierarchy
        {
            get
            {
                if (destroyed || prefab || !m_active) return false;
                Transform p = transform.parent;
                return p is null || p.gameObject.activeInHierarchy;
            }
        }

        public void SetActive(bool value)
        {
            if (m_active == value) return;
            m_active = value;
            Engine.Refresh(this);
        }

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
        public Component AddComponent(Type type)
        {
            // Only m_Type0 of each RequireComponent is added here, while Unity also adds the
            // attribute's second and third required types.
            foreach (RequireComponent r in type.GetCustomAttributes(typeof(RequireComponent), true))
                if (!r.m_Type0.IsAbstract && GetComponent(r.m_Type0) is null) AddComponent(r.m_Type0);
            var c = (Component)Activator.CreateInstance(type, true);
            InitSerialized(c);
            Attach(c);
            return c;
        }

        public Component GetComponent(Type type)
        {
            foreach (Component c in components)
                if (!c.destroyed && type.IsInstanceOfType(c)) return c;
            return null;
        }
        public T GetComponent<T>() => (T)(object)GetComponent(typeof(T));

        public Component[] GetComponents(Type type)
        {
            var list = new List<Component>();
            foreach (Component c in components)
                if (!c.destroyed && type.IsInstanceOfType(c)) list.Add(c);
            return list.ToArray();
        }
        public T[] GetComponents<T>() => Array.ConvertAll(GetComponents(typeof(T)), c => (T)(object)c);

        public void SendMessage(string methodName) => Engine.Send(this, methodName, null, false, SendMessageOptions.RequireReceiver, false);
        public void SendMessage(string methodName, object value) => Engine.Send(this, methodName, value, true, SendMessageOptions.RequireReceiver, false);
        public void SendMessage(string methodName, SendMessageOptions options) => Engine.Send(this, methodName, null, false, options, false);
        public void SendMessage(string methodName, object value, SendMessageOptions options) => Engine.Send(this, methodName, value, true, options, false);
        public void BroadcastMessage(string methodName, SendMessageOptions options) => Engine.Send(this, methodName, null, false, options, true);

        // Active scene objects only.
        public static GameObject FindGameObjectWithTag(string tag)
        {
            // An undefined tag just gives null here, while Unity throws for it.
            foreach (GameObject go in Engine.objects)
                if (go.tag == tag && go.activeInHierarchy) return go;
            return null;
        }
        public static GameObject FindWithTag(string tag) => FindGameObjectWithTag(tag);

        // Unity 4 shortcuts.
        public Camera camera => GetComponent<Camera>();
        public Renderer renderer => GetComponent<Renderer>();
        public Rigidbody rigidbody => GetComponent<Rigidbody>();
        public AudioSource audio => GetComponent<AudioSource>();
        public Light light => GetComponent<Light>();
        public Collider collider => GetComponent<Collider>();
        public ParticleEmitter particleEmitter => GetComponent<ParticleEmitter>();
    }
}
