// Stand-in for the Unity engine (UnityEngine): Vector2, a 2D vector.
using System;

namespace UnityEngine
{
    /// <summary>
    /// Unlike Unity's Vector2, this has no == or != operator.
    /// </summary>
    public struct Vector2
    {
        public float x, y;

        public Vector2(float x, float y) { this.x = x; this.y = y; }

        public static Vector2 zero { get { return new Vector2(0f, 0f); } }

        public float magnitude { get { return (float)Math.Sqrt(x * x + y * y); } }

        public override bool Equals(object o) { return o is Vector2 v && x.Equals(v.x) && y.Equals(v.y); }
        public override string ToString() { return string.Format("({0:F1}, {1:F1})", x, y); }
    }
}
