// Stand-in for the Unity engine (UnityEngine): PlayerPrefs, kept in memory only.
using System.Collections.Generic;

namespace UnityEngine
{
    public static class PlayerPrefs
    {
        static Dictionary<string, object> prefs = new Dictionary<string, object>();

        // A key read with the wrong type gives the default, as in Unity.
        public static int GetInt(string key, int defaultValue = 0) { object v; return prefs.TryGetValue(key, out v) && v is int ? (int)v : defaultValue; }

        public static void SetInt(string key, int value) { prefs[key] = value; }

        public static void DeleteAll() { prefs.Clear(); }
    }
}
