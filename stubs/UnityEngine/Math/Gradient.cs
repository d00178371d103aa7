// Stand-in for the Unity engine (UnityEngine): Gradient and its keys, evaluated by linear blending.
namespace UnityEngine
{
    public struct GradientColorKey
    {
        public Color color;
        public float time;
        public GradientColorKey(Color col, float time) { color = col; this.time = time; }
    }

    public struct GradientAlphaKey
    {
        public float alpha, time;
        public GradientAlphaKey(float alpha, float time) { this.alpha = alpha; this.time = time; }
    }

    public class Gradient
    {
        // A new gradient is white and opaque, as in Unity.
        public GradientColorKey[] colorKeys = { new GradientColorKey(Color.white, 0f), new GradientColorKey(Color.white, 1f) };
        public GradientAlphaKey[] alphaKeys = { new GradientAlphaKey(1f, 0f), new GradientAlphaKey(1f, 1f) };

        // Keys are expected in increasing time.
        public void SetKeys(GradientColorKey[] colorKeys, GradientAlphaKey[] alphaKeys)
        {
            this.colorKeys = colorKeys;
            this.alphaKeys = alphaKeys;
        }

        // Colour and alpha blended linearly between their neighbouring keys; held before the first and after the last.
        public Color Evaluate(float time)
        {
            Color c = Color.white;
            for (int i = 0; i < colorKeys.Length; i++)
            {
                GradientColorKey k = colorKeys[i];
                if (i > 0 && time < k.time)
                {
                    GradientColorKey p = colorKeys[i - 1];
                    c = Color.Lerp(p.color, k.color, (time - p.time) / (k.time - p.time));
                    break;
                }
                c = k.color;
                if (time <= k.time) break;
            }
            float a = 1f;
            for (int i = 0; i < alphaKeys.Length; i++)
            {
                GradientAlphaKey k = alphaKeys[i];
                if (i > 0 && time < k.time)
                {
                    GradientAlphaKey p = alphaKeys[i - 1];
                    a = Mathf.Lerp(p.alpha, k.alpha, (time - p.time) / (k.time - p.time));
                    break;
                }
                a = k.alpha;
                if (time <= k.time) break;
            }
            c.a = a;
            return c;
        }
    }
}
