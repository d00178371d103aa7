// Stand-in for the Unity engine (UnityEngine): the engine's inner workings — object registry, messages by name, activation, destroys, coroutines, invokes, the frame loop.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    internal sealed class Invocation
    {
        internal MonoBehaviour owner;
        internal string name;
        internal double time;
        internal float rate;   // < 0: once
        internal bool done;
    }

    internal static class Engine
    {
        internal static readonly List<GameObject> objects = new List<GameObject>();   // live, creation order (prefabs too)
        internal static readonly List<KeyValuePair<string, Action>> levels = new List<KeyValuePair<string, Action>>();
        internal static readonly List<Behaviour> pending = new List<Behaviour>();
        internal static readonly List<Object> toDestroy = new List<Object>();
        internal static readonly List<Coroutine> routines = new List<Coroutine>();
        internal static readonly List<Invocation> invokes = new List<Invocation>();
        internal static int building, frame, nextId, pendingLevel = -1;
        internal static bool loading;
        const double Eps = 1e-6;

        internal static void Clear()
        {
            objects.Clear(); levels.Clear(); pending.Clear(); toDestroy.Clear();
            routines.Clear(); invokes.Clear();
            building = frame = nextId = 0;
            pendingLevel = -1;
            loading = false;
        }

        internal static void Register(GameObject go)
        {
            go.id = nextId++;
            go.fromLevel = loading;
            objects.Add(go);
        }

        // ---- activation: Awake on first activation, OnEnable/OnDisable as active && enabled changes

        internal static void Added(Component c)
        {
            if (!(c is Behaviour b)) return;
            if (building > 0) { b.pending = true; pending.Add(b); }
            else RefreshBehaviour(b);
        }

        // After a build: Awake/OnEnable object by object in creation order.
        internal static void FlushPending()
        {
            while (pending.Count > 0)
            {
                Behaviour[] list = pending.ToArray();
                pending.Clear();
                var seen = new HashSet<GameObject>();
                var gos = new List<GameObject>();
                foreach (Behaviour b in list) { b.pending = false; if (seen.Add(b.go)) gos.Add(b.go); }
                gos.Sort((x, y) => x.id.CompareTo(y.id));
                foreach (GameObject g in gos) Refresh(g, false);
            }
        }

        internal static void Refresh(GameObject go, bool deep = true)
        {
            if (go.destroyed) return;
            foreach (Component c in go.components.ToArray())
                if (c is Behaviour b) RefreshBehaviour(b);
            if (!go.activeInHierarchy)
                foreach (Component c in go.components)
                    if (c is MonoBehaviour m) StopRoutines(m);
            if (deep)
                foreach (Transform t in go.transform.children.ToArray()) Refresh(t.gameObject);
        }

        internal static void RefreshBehaviour(Behaviour b)
        {
            GameObject go = b.go;
            if (b.destroyed || b.pending || go is null) return;
            if (!b.awoken)
            {
                if (!go.activeInHierarchy) return;
                b.awoken = true;
                if (b is MonoBehaviour a) Send(a, "Awake");
            }
            bool run = b.m_enabled && go.activeInHierarchy && !b.destroyed;
            if (run == b.running) return;
            b.running = run;
            if (b is MonoBehaviour m) Send(m, run ? "OnEnable" : "OnDisable");
        }

        // ---- messages by name: the first type from the most derived upwards that declares the name wins

        sealed class Msg { internal MethodInfo method; internal Type param; }
        static readonly Dictionary<(Type, string), Msg[]> msgCache = new Dictionary<(Type, string), Msg[]>();

        static Msg[] Lookup(Type type, string name)
        {
            if (msgCache.TryGetValue((type, name), out Msg[] ms)) return ms;
            ms = new Msg[0];
            for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
            {
                var found = new List<Msg>();
                foreach (MethodInfo mi in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (mi.Name != name || mi.IsGenericMethodDefinition) continue;
                    ParameterInfo[] ps = mi.GetParameters();
                    if (ps.Length <= 1) found.Add(new Msg { method = mi, param = ps.Length == 1 ? ps[0].ParameterType : null });
                }
                if (found.Count > 0) { ms = found.ToArray(); break; }
            }
            return msgCache[(type, name)] = ms;
        }

        // Calls the method if the script has one (exceptions are logged, as Unity does); false if none.
        internal static bool Call(MonoBehaviour target, string name, object arg, bool hasArg, out object result)
        {
            result = null;
            Msg[] ms = Lookup(target.GetType(), name);
            if (ms.Length == 0) return false;
            Msg pick = ms[0];
            foreach (Msg c in ms)
                if (hasArg ? c.param != null && (arg == null ? !c.param.IsValueType : c.param.IsInstanceOfType(arg)) : c.param == null) { pick = c; break; }
            object[] args = pick.param == null ? null
                : new[] { hasArg ? arg : pick.param.IsValueType ? Activator.CreateInstance(pick.param) : null };
            try { result = pick.method.Invoke(target, args); }
            catch (TargetInvocationException e) { Debug.LogError(e.InnerException); }
            catch (ArgumentException e) { Debug.LogError(name + ": " + e.Message); }
            return true;
        }

        // A message; a method returning IEnumerator (e.g. an IEnumerator Start) runs as a coroutine.
        internal static void Send(MonoBehaviour m, string name)
        {
            if (Call(m, name, null, false, out object r) && r is IEnumerator e) StartRoutine(m, e, null);
        }

        internal static void Send(GameObject go, string name, object arg, bool hasArg, SendMessageOptions options, bool broadcast)
        {
            if (!Deliver(go, name, arg, hasArg, broadcast) && options == SendMessageOptions.RequireReceiver)
                Debug.LogError("SendMessage " + name + " has no receiver!");
        }

        static bool Deliver(GameObject go, string name, object arg, bool hasArg, bool broadcast)
        {
            if (!go.activeInHierarchy) return false;
            bool any = false;
            foreach (Component c in go.components.ToArray())
                if (c is MonoBehaviour m && !m.destroyed && Call(m, name, arg, hasArg, out object r))
                {
                    any = true;
                    if (r is IEnumerator e) StartRoutine(m, e, null);
                }
            if (broadcast)
                foreach (Transform t in go.transform.children.ToArray()) any |= Deliver(t.gameObject, name, arg, hasArg, true);
            return any;
        }

        // ---- coroutines and invokes (scaled game time)

        internal static Coroutine StartRoutine(MonoBehaviour m, IEnumerator e, string name)
        {
            if (!m.go.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + m.name + "' is inactive!");
                return null;
            }
            var c = new Coroutine { owner = m, routine = e, name = name };
            m.routines.Add(c);
            routines.Add(c);
            Resume(c);
            return c;
        }

        static void Resume(Coroutine c)
        {
            c.frame = frame;
            c.until = 0;
            bool more;
            try { more = c.routine.MoveNext(); }
            catch (Exception ex) { Debug.LogError(ex); more = false; }
            if (!more) { EndRoutine(c); return; }
            object y = c.routine.Current;
            // Only WaitForSeconds delays the next step. Any other yielded value, a Coroutine
            // included, resumes the routine in the next frame, whereas Unity waits for a yielded
            // Coroutine to finish.
            if (y is WaitForSeconds w) c.until = Time.m_time + w.seconds;
        }

        internal static void EndRoutine(Coroutine c)
        {
            c.done = true;
            c.owner.routines.Remove(c);
        }

        static void StopRoutines(MonoBehaviour m)
        {
            foreach (Coroutine c in m.routines.ToArray()) EndRoutine(c);
        }

        static void RunRoutines()
        {
            foreach (Coroutine c in routines.ToArray())
                if (!c.done && c.frame < frame && Time.m_time >= c.until - Eps) Resume(c);
            routines.RemoveAll(c => c.done);
        }

        internal static void AddInvoke(MonoBehaviour m, string name, float time, float rate)
        {
            invokes.Add(new Invocation { owner = m, name = name, time = Time.m_time + time, rate = rate });
        }

        internal static void CancelInvokes(MonoBehaviour m, string name)
        {
            foreach (Invocation i in invokes)
                if (ReferenceEquals(i.owner, m) && (name == null || i.name == name)) i.done = true;
        }

        static void RunInvokes()
        {
            foreach (Invocation i in invokes.ToArray())
            {
                if (i.done || Time.m_time < i.time - Eps) continue;
                if (i.rate < 0) i.done = true; else i.time += i.rate;
                Send(i.owner, i.name);
            }
            invokes.RemoveAll(i => i.done);
        }

        // ---- destroying (at the end of the frame)

        internal static void Destroy(Object o)
        {
            if (o && !toDestroy.Contains(o)) toDestroy.Add(o);
        }

        internal static void FlushDestroys()
        {
            while (toDestroy.Count > 0)
            {
                Object o = toDestroy[0];
                toDestroy.RemoveAt(0);
                DestroyNow(o);
            }
        }

        internal static void DestroyNow(Object o)
        {
            if (o is null || o.destroyed) return;
            if (o is GameObject go)
            {
                var all = new List<GameObject>();
                Tree(go, all);
                foreach (GameObject g in all) foreach (Component c in g.components.ToArray()) Disable(c);
                foreach (GameObject g in all)
                    foreach (Component c in g.components.ToArray())
                        if (c is MonoBehaviour m && m.awoken) Send(m, "OnDestroy");
                foreach (GameObject g in all)
                {
                    g.destroyed = true;
                    objects.Remove(g);
                    foreach (Component c in g.components) Gone(c);
                }
                go.transform.Attach(null);
            }
            else if (o is Transform) Debug.LogError("Destroying the transform component is not allowed.");
            else if (o is Component c)
            {
                Disable(c);
                if (c is MonoBehaviour m && m.awoken) Send(m, "OnDestroy");
                Gone(c);
                c.go.components.Remove(c);
            }
            else o.destroyed = true;
        }

        static void Tree(GameObject go, List<GameObject> all)
        {
            all.Add(go);
            foreach (Transform t in go.transform.children) Tree(t.gameObject, all);
        }

        static void Disable(Component c)
        {
            if (!(c is Behaviour b) || !b.running) return;
            b.running = false;
            if (b is MonoBehaviour m) Send(m, "OnDisable");
        }

        static void Gone(Component c)
        {
            c.destroyed = true;
            if (c is MonoBehaviour m) { StopRoutines(m); CancelInvokes(m, null); }
        }

        // ---- the frame (see Host.Step)

        internal static void Frame()
        {
            Phase(null);
            while (Time.fixedDeltaTime > 0f && Time.m_fixed + Time.fixedDeltaTime <= Time.m_time + Eps)
            {
                Time.m_fixed += Time.fixedDeltaTime;
                Time.inFixed = true;
                Phase("FixedUpdate");
                Integrate(Time.fixedDeltaTime);
                Time.inFixed = false;
            }
            Phase("Update");
            RunRoutines();
            RunInvokes();
            Phase("LateUpdate");
            FlushDestroys();
            Render();
            if (pendingLevel >= 0) Host.LoadLevel(pendingLevel);
            Time.frameCount++;
        }

        static List<MonoBehaviour> Scripts()
        {
            var list = new List<MonoBehaviour>();
            foreach (GameObject go in objects)
                if (go.activeInHierarchy)
                    foreach (Component c in go.components)
                        if (c is MonoBehaviour m && m.running) list.Add(m);
            return list;
        }

        // Start once before the first update; message null runs the pending Starts only.
        static void Phase(string message)
        {
            foreach (MonoBehaviour m in Scripts())
            {
                if (!m.running) continue;
                if (!m.started)
                {
                    m.started = true;
                    Send(m, "Start");
                    if (!m.running) continue;
                }
                if (message != null) Send(m, message);
            }
        }

        /// <summary>
        /// This stub moves only the position, by velocity under gravity and linear drag. Unlike
        /// Unity's physics, it has no collisions, no rotation and no angular velocity.
        /// </summary>
        static void Integrate(float h)
        {
            foreach (GameObject go in objects.ToArray())
            {
                if (!go.activeInHierarchy) continue;
                var rb = (Rigidbody)go.GetComponent(typeof(Rigidbody));
                if (rb is null || rb.isKinematic) continue;
                Vector3 v = rb.velocity;
                if (rb.useGravity) v += Physics.gravity * h;
                v *= Mathf.Clamp01(1f - rb.drag * h);
                rb.velocity = v;
                Transform t = go.transform;
                t.position += v * h;
            }
        }

        // Per enabled camera by depth: OnPreRender, OnWillRenderObject on objects it sees with an enabled Renderer, OnPostRender.
        static void Render()
        {
            var cams = new List<Camera>();
            foreach (GameObject go in objects)
                if (go.activeInHierarchy)
                    foreach (Component c in go.components)
                        if (c is Camera cam && cam.m_enabled) cams.Add(cam);
            foreach (Camera cam in cams.OrderBy(c => c.depth).ToArray())
            {
                if (!cam.m_enabled || !cam.gameObject.activeInHierarchy) continue;
                Camera.current = cam;
                SendRunning(cam.gameObject, "OnPreRender");
                foreach (GameObject go in objects.ToArray())
                {
                    // Every active object on a layer in the culling mask counts as seen, with no
                    // test against the view frustum. Unity calls OnWillRenderObject only for
                    // objects visible to the camera.
                    if (!go.activeInHierarchy || (cam.cullingMask & (1 << go.layer)) == 0) continue;
                    foreach (Component c in go.components)
                        if (c is Renderer r && r.enabled && !r.destroyed) { SendRunning(go, "OnWillRenderObject"); break; }
                }
                SendRunning(cam.gameObject, "OnPostRender");
            }
            Camera.current = null;
        }

        static void SendRunning(GameObject go, string name)
        {
            foreach (Component c in go.components.ToArray())
                if (c is MonoBehaviour m && m.running) Send(m, name);
        }
    }
}
