// Stand-in for the Unity engine (UnityEngine): Time, Input, Screen and Application, fed by the host (see Host).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Time
    {
        internal static double m_time, m_fixed, m_real;
        internal static float m_delta;
        internal static bool inFixed;

        // Inside FixedUpdate deltaTime is the fixed step.
        public static float deltaTime => inFixed ? fixedDeltaTime : m_delta;
        public static float fixedTime => (float)m_fixed;
        public static float realtimeSinceStartup => (float)m_real;
        public static float unscaledDeltaTime { get; internal set; }
        public static int frameCount { get; internal set; }
        public static float fixedDeltaTime { get; set; } = 0.02f;
        public static float maximumDeltaTime { get; set; } = 1f / 3f;
        public static float timeScale { get; set; } = 1f;

        internal static void Reset()
        {
            m_time = m_fixed = m_real = 0;
            m_delta = unscaledDeltaTime = 0f;
            inFixed = false;
            frameCount = 0;
            fixedDeltaTime = 0.02f;
            maximumDeltaTime = 1f / 3f;
            timeScale = 1f;
        }
    }

    public static class Input
    {
        // Set by the host ("k"+key, "b"+button); copied into the frame's state at the start of Host.Step.
        internal static readonly Dictionary<string, bool> set = new Dictionary<string, bool>();
        internal static readonly Dictionary<string, float> axesSet = new Dictionary<string, float>();
        static readonly HashSet<string> held = new HashSet<string>(), down = new HashSet<string>(), up = new HashSet<string>();
        static readonly Dictionary<string, float> axes = new Dictionary<string, float>();

        public static Vector3 acceleration => Host.acceleration;

        /// <summary>
        /// An unknown key or button name just reads false here, while Unity throws
        /// ArgumentException for it.
        /// </summary>
        public static bool GetKeyDown(string name) => down.Contains("k" + name);
        public static bool GetKeyUp(string name) => up.Contains("k" + name);
        public static bool GetButtonDown(string buttonName) => down.Contains("b" + buttonName);
        public static bool GetButtonUp(string buttonName) => up.Contains("b" + buttonName);
        /// <summary>
        /// An axis not set through Host.SetAxis reads 0 here, where Unity throws for an axis that
        /// isn't set up.
        /// </summary>
        public static float GetAxis(string axisName) => axes.TryGetValue(axisName, out float v) ? v : 0f;

        internal static void BeginFrame()
        {
            down.Clear();
            up.Clear();
            foreach (var kv in set)
            {
                if (kv.Value && held.Add(kv.Key)) down.Add(kv.Key);
                else if (!kv.Value && held.Remove(kv.Key)) up.Add(kv.Key);
            }
            foreach (var kv in axesSet) axes[kv.Key] = kv.Value;
        }

        internal static void Reset()
        {
            set.Clear(); held.Clear(); down.Clear(); up.Clear(); axesSet.Clear(); axes.Clear();
            Host.acceleration = Vector3.zero;
        }
    }

    public static class Screen
    {
        /// <summary>
        /// Both are settable here, while in Unity they are read-only.
        /// </summary>
        public static int width { get; set; } = 1280;
        public static int height { get; set; } = 720;
    }

    public static class Application
    {
        public static string loadedLevelName { get; internal set; } = "";
        public static int loadedLevel { get; internal set; }
        public static int targetFrameRate { get; set; } = -1;

        // Loads at the end of the current frame (see Host.Step).
        public static void LoadLevel(string name)
        {
            int i = Engine.levels.FindIndex(l => l.Key == name);
            if (i < 0) Debug.LogError("Level '" + name + "' couldn't be loaded because it has not been added to the build settings.");
            else Engine.pendingLevel = i;
        }
        public static void LoadLevel(int index)
        {
            if (index < 0 || index >= Engine.levels.Count) Debug.LogError("Level " + index + " couldn't be loaded because it has not been added to the build settings.");
            else Engine.pendingLevel = index;
        }

        /// <summary>
        /// This only prints the URL, while Unity opens it.
        /// </summary>
        public static void OpenURL(string url) => Console.WriteLine("OpenURL: " + url);
    }
}
