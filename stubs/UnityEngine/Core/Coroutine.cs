// Stand-in for the Unity engine (UnityEngine): coroutine handles and yield instructions, SendMessageOptions.
using System.Collections;

namespace UnityEngine
{
    public class YieldInstruction { }

    // Waits for scaled game time (never ends while Time.timeScale is 0).
    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) => this.seconds = seconds;
    }

    // A running coroutine.
    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal string name;
        internal bool done;
        internal int frame;        // frame of the last step: resumes in a later frame only
        internal double until;     // WaitForSeconds end (scaled time)
    }

    public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }
}
