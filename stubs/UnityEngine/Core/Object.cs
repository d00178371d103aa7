// Stand-in for the Unity engine (UnityEngine): Object, the base of scene objects and assets (null-when-destroyed, Destroy, Find, Instantiate).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        internal bool destroyed;
        string m_name;

        public virtual string name { get { return m_name; } set { m_name = value; } }

        public override string ToString() => name + " (" + GetType().FullName + ")";

        // A destroyed object reads as null (also through old references).
        public static implicit operator bool(Object o) => !(o is null) && !o.destroyed;
        public static bool operator ==(Object a, Object b)
        {
            bool an = !a, bn = !b;
            return an || bn ? an && bn : ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) => !(a == b);

        public static void Destroy(Object obj) => Engine.Destroy(obj);

        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject ?? (target as Component)?.gameObject;
            if (!(go is null)) go.transform.root.gameObject.keep = true;
        }

        public static Object FindObjectOfType(Type type)
        {
            Object[] all = FindObjectsOfType(type);
            return all.Length > 0 ? all[0] : null;
        }

        public static Object[] FindObjectsOfType(Type type)
        {
            var found = new List<Object>();
            foreach (GameObject go in Engine.objects)
            {
                if (!go.activeInHierarchy) continue;
                if (type.IsInstanceOfType(go)) found.Add(go);
                foreach (Component c in go.components)
                    if (!c.destroyed && type.IsInstanceOfType(c)) found.Add(c);
            }
            return found.ToArray();
        }

        public static Object Instantiate(Object original) => Clone(original, false, default(Vector3), default(Quaternion));
        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
        {
            return Clone(original, true, position, rotation);
        }

        // Clones the whole GameObject hierarchy of original; the result has original's type.
        static Object Clone(Object original, bool place, Vector3 position, Quaternion rotation)
        {
            GameObject src = original as GameObject ?? (original as Component)?.gameObject;
            // A null original throws NullReferenceException here, where Unity throws
            // ArgumentException. An object that is neither a GameObject nor a Component gets a
            // shallow MemberwiseClone that shares its reference fields and keeps its name, while
            // Unity makes a serialized deep copy whose name ends in "(Clone)".
            if (src is null) return (Object)original.MemberwiseClone();
            var map = new Dictionary<Object, Object>();
            Engine.building++;
            try
            {
                GameObject root = CopyTree(src, map);
                root.name = src.name + "(Clone)";
                foreach (var kv in map)
                    if (kv.Key is Component c && !(c is Transform)) CopyFields(c, kv.Value, map);
                Transform t = root.transform, s = src.transform;
                t.localPosition = place ? position : s.position;
                t.localRotation = place ? rotation : s.rotation;
                t.localScale = s.localScale;
            }
            finally { Engine.building--; }
            if (Engine.building == 0) Engine.FlushPending();
            return map[original];
        }

        static GameObject CopyTree(GameObject s, Dictionary<Object, Object> map)
        {
            var g = new GameObject(s.name) { tag = s.tag, layer = s.layer, m_active = s.m_active };
            map[s] = g;
            map[s.transform] = g.transform;
            foreach (Component c in s.components)
            {
                if (c is Transform || c.destroyed) continue;
                var n = (Component)Activator.CreateInstance(c.GetType(), true);
                if (c is Behaviour b) ((Behaviour)n).m_enabled = b.m_enabled;
                g.Attach(n);
                map[c] = n;
            }
            Transform st = s.transform, gt = g.transform;
            gt.localPosition = st.localPosition; gt.localRotation = st.localRotation; gt.localScale = st.localScale;
            foreach (Transform child in st.children)
                if (!child.gameObject.destroyed) CopyTree(child.gameObject, map).transform.Attach(gt);
            return g;
        }

        static readonly Dictionary<Type, FieldInfo[]> fieldCache = new Dictionary<Type, FieldInfo[]>();

        static void CopyFields(Object from, Object to, Dictionary<Object, Object> map)
        {
            for (Type t = from.GetType(); t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component); t = t.BaseType)
                foreach (FieldInfo f in Fields(t)) f.SetValue(to, CopyValue(f.GetValue(from), map));
        }

        // Unity serializes public and [SerializeField] fields of scripts; the engine's own parts keep all their state.
        static FieldInfo[] Fields(Type t)
        {
            if (fieldCache.TryGetValue(t, out FieldInfo[] fs)) return fs;
            bool engine = IsEngineType(t);
            var list = new List<FieldInfo>();
            foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                if ((engine || !f.IsInitOnly) && !f.IsDefined(typeof(NonSerializedAttribute), false) && Copyable(f.FieldType)
                    && (engine || f.IsPublic || f.IsDefined(typeof(SerializeField), true)))
                    list.Add(f);
            return fieldCache[t] = list.ToArray();
        }

        // As Unity's serializer: a script's null serialized arrays, lists and strings start empty.
        internal static void InitSerialized(Component c)
        {
            for (Type t = c.GetType(); !IsEngineType(t); t = t.BaseType)
                foreach (FieldInfo f in Fields(t))
                {
                    Type ft = f.FieldType;
                    if (!(f.GetValue(c) is null) || !(ft.IsArray || ft == typeof(string) || ft.IsGenericType && !ft.IsValueType)) continue;
                    f.SetValue(c, ft.IsArray ? Array.CreateInstance(ft.GetElementType(), 0) : ft == typeof(string) ? "" : Activator.CreateInstance(ft));
                }
        }

        static bool IsEngineType(Type t) => t.Assembly == typeof(Object).Assembly && t.Namespace == "UnityEngine";

        static bool Copyable(Type t)
        {
            if (t.IsArray) return Copyable(t.GetElementType());
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return Copyable(t.GetGenericArguments()[0]);
            // A script's own reference types are never copyable here, so a [Serializable] class
            // field keeps the clone's initial value instead of being deep-copied as Unity does.
            // All value types count as copyable, whether or not Unity could serialize them.
            return t.IsValueType || t == typeof(string) || typeof(Object).IsAssignableFrom(t) || (IsEngineType(t) && !t.IsInterface);
        }

        static object CopyValue(object v, Dictionary<Object, Object> map)
        {
            if (v is Object o) return map.TryGetValue(o, out Object r) ? r : o;
            if (v is Array a)
            {
                var n = (Array)a.Clone();
                if (a.Rank == 1 && !a.GetType().GetElementType().IsValueType)
                    for (int i = 0; i < n.Length; i++) n.SetValue(CopyValue(a.GetValue(i), map), i);
                return n;
            }
            if (v is IList l && v.GetType().IsGenericType)
            {
                var n = (IList)Activator.CreateInstance(v.GetType());
                foreach (object x in l) n.Add(CopyValue(x, map));
                return n;
            }
            return v;
        }
    }
}
