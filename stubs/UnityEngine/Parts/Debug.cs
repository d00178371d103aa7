// Stand-in for the Unity engine (UnityEngine): Debug (prints to the console) and Resources.
using System;

namespace UnityEngine
{
    public static class Debug
    {
        public static bool isDebugBuild { get { return true; } }

        public static void LogError(object message) { Host.errors++; Console.WriteLine("Error: " + message); }
    }

    // The result of an asynchronous engine operation; done at once here.
    public class AsyncOperation : YieldInstruction { }

    public static class Resources
    {
        public static AsyncOperation UnloadUnusedAssets() { return new AsyncOperation(); }
    }
}
