// Stand-in for the Unity engine (UnityEngine): Host, the host's API (the engine's part, for the example and tests) — levels, building, prefabs, frames, input.
using System;

namespace UnityEngine
{
    public static class Host
    {
        public static Vector3 acceleration;   // read by Input.acceleration
        public static int errors;             // how many errors Debug.LogError printed (exceptions in scripts among them)

        // Every object destroyed (OnDisable/OnDestroy); levels, time, input,
        // PlayerPrefs, Screen, Physics.gravity back to their defaults.
        public static void Reset()
        {
            Engine.building = 0;
            Engine.pending.Clear();
            for (int pass = 0; pass < 10 && Engine.objects.Count > 0; pass++)
            {
                foreach (GameObject go in Engine.objects.ToArray())
                    if (go.transform.parent is null) Engine.DestroyNow(go);
                Engine.FlushDestroys();
            }
            Engine.Clear();
            Time.Reset();
            Input.Reset();
            Screen.width = 1280;
            Screen.height = 720;
            Application.loadedLevelName = "";
            Application.loadedLevel = 0;
            Application.targetFrameRate = -1;
            PlayerPrefs.DeleteAll();
            Physics.gravity = new Vector3(0f, -9.81f, 0f);
            Camera.current = null;
            errors = 0;
            Random.seed = 0;
        }

        // Levels in build order: the index is the order of registration.
        public static void AddLevel(string name, Action build)
        {
            Engine.levels.Add(new System.Collections.Generic.KeyValuePair<string, Action>(name, build));
        }

        public static void LoadLevel(string name)
        {
            int i = Engine.levels.FindIndex(l => l.Key == name);
            if (i < 0) throw new ArgumentException("No level '" + name + "' was added with Host.AddLevel.");
            LoadLevel(i);
        }

        // Loads now: destroys every root object not kept by DontDestroyOnLoad (prefabs made by an earlier level
        // too), sets Application.loadedLevel/loadedLevelName, builds the level as Build does.
        public static void LoadLevel(int index)
        {
            if (index < 0 || index >= Engine.levels.Count) throw new ArgumentException("No level " + index + " was added with Host.AddLevel.");
            Engine.pendingLevel = -1;
            Engine.FlushDestroys();
            foreach (GameObject go in Engine.objects.ToArray())
                if (go.transform.parent is null && !go.keep && (!go.prefab || go.fromLevel)) Engine.DestroyNow(go);
            Engine.FlushDestroys();
            Application.loadedLevel = index;
            Application.loadedLevelName = Engine.levels[index].Key;
            Engine.loading = true;
            try { Build(Engine.levels[index].Value); }
            finally { Engine.loading = false; }
        }

        // Runs build with Awake/OnEnable held back; then each new script on an active scene object gets Awake
        // and OnEnable, object by object in creation order. Inactive objects get Awake when first activated.
        public static void Build(Action build)
        {
            Engine.building++;
            try { build(); }
            finally { Engine.building--; }
            if (Engine.building == 0) Engine.FlushPending();
        }

        // Marks go and its children as an asset: out of the scene, no messages, not found, never awakened
        // (make it inside Build). Instantiate gives a live scene copy. Returns go.
        public static GameObject Prefab(GameObject go)
        {
            Mark(go.transform);
            Engine.Refresh(go);
            return go;
        }

        static void Mark(Transform t)
        {
            t.gameObject.prefab = true;
            foreach (Transform c in t.children) Mark(c);
        }

        // One frame of dt unscaled seconds: input edges, time, Starts, fixed steps (FixedUpdate, rigidbodies),
        // Update, coroutines and invokes, LateUpdate, camera callbacks, destroys, a pending level load.
        public static void Step(float dt = 1f / 60f)
        {
            Input.BeginFrame();
            Engine.frame++;
            Time.unscaledDeltaTime = dt;
            Time.m_real += dt;
            Time.m_delta = Math.Min(dt, Time.maximumDeltaTime) * Time.timeScale;
            Time.m_time += Time.m_delta;
            Engine.Frame();
        }

        // Steps frames of dt until seconds of unscaled time have passed.
        public static void Run(float seconds, float dt = 1f / 60f)
        {
            for (double t = 0; t < seconds - 1e-6; t += dt) Step(dt);
        }

        // Input for the next Step: GetKeyDown/GetButtonDown in the first frame down, GetKeyUp/GetButtonUp in the first frame up.
        public static void SetKey(string key, bool down) => Input.set["k" + key] = down;
        public static void SetButton(string name, bool down) => Input.set["b" + name] = down;
        public static void SetAxis(string name, float value) => Input.axesSet[name] = value;
    }
}
