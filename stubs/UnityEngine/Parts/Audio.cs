// Stand-in for the Unity engine (UnityEngine): AudioSource and AudioClip, plain (no sound is played).
using System;

namespace UnityEngine
{
    public class AudioClip : Object { }

    // isPlaying stays true from Play until Stop; PlayOneShot counts its shots in `oneShots`.
    public class AudioSource : Behaviour
    {
        public bool loop;
        public float pitch = 1f;
        [NonSerialized] bool playing;
        [NonSerialized] public int oneShots;

        public bool isPlaying { get { return playing; } }

        public void Play() { playing = true; }
        public void Stop() { playing = false; }
        public void PlayOneShot(AudioClip clip) { PlayOneShot(clip, 1f); }
        public void PlayOneShot(AudioClip clip, float volumeScale) { oneShots++; }
    }
}
