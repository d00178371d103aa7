// Stand-in for the Unity engine (UnityEngine): AnimationCurve and Keyframe, evaluated as Hermite splines.
using System.Collections.Generic;

namespace UnityEngine
{
    public struct Keyframe
    {
        public float time, value, inTangent, outTangent;

        public Keyframe(float time, float value, float inTangent, float outTangent)
        {
            this.time = time; this.value = value; this.inTangent = inTangent; this.outTangent = outTangent;
        }
    }

    public class AnimationCurve
    {
        List<Keyframe> list = new List<Keyframe>();

        public AnimationCurve(params Keyframe[] keys) { this.keys = keys; }

        public Keyframe[] keys
        {
            get { return list.ToArray(); }
            set
            {
                list.Clear();
                if (value != null) foreach (Keyframe k in value) AddKey(k);
            }
        }

        // Keeps the keys sorted by time; returns the new key's index.
        public int AddKey(Keyframe key)
        {
            // A key at the same time as an existing key is inserted ahead of it here, unlike
            // Unity, whose AddKey refuses such a key and returns -1.
            int i = 0;
            while (i < list.Count && list[i].time < key.time) i++;
            list.Insert(i, key);
            return i;
        }

        // Hermite between neighbouring keys using their tangents; held outside the keys; 0 when empty.
        public float Evaluate(float time)
        {
            int n = list.Count;
            if (n == 0) return 0f;
            if (time <= list[0].time) return list[0].value;
            if (time >= list[n - 1].time) return list[n - 1].value;
            int i = 1;
            while (list[i].time < time) i++;
            Keyframe k0 = list[i - 1], k1 = list[i];
            float dt = k1.time - k0.time;
            if (dt <= 0f) return k1.value;
            if (float.IsInfinity(k0.outTangent) || float.IsInfinity(k1.inTangent)) return k0.value;
            float t = (time - k0.time) / dt, t2 = t * t, t3 = t2 * t;
            return (2f * t3 - 3f * t2 + 1f) * k0.value + (t3 - 2f * t2 + t) * k0.outTangent * dt
                + (-2f * t3 + 3f * t2) * k1.value + (t3 - t2) * k1.inTangent * dt;
        }
    }
}
