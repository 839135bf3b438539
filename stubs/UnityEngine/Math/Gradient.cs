// Stand-in for UnityEngine's Gradient with its colour and alpha keys (Evaluate blends for real).
using System;

namespace UnityEngine
{
    [Serializable]
    public struct GradientColorKey
    {
        public Color color;
        public float time;

        public GradientColorKey(Color color, float time)
        {
            this.color = color;
            this.time = time;
        }
    }

    [Serializable]
    public struct GradientAlphaKey
    {
        public float alpha;
        public float time;

        public GradientAlphaKey(float alpha, float time)
        {
            this.alpha = alpha;
            this.time = time;
        }
    }

    // A new gradient is opaque white, as in Unity; keys are expected in time order.
    [Serializable]
    public class Gradient
    {
        public GradientColorKey[] colorKeys = { new GradientColorKey(Color.white, 0f), new GradientColorKey(Color.white, 1f) };
        public GradientAlphaKey[] alphaKeys = { new GradientAlphaKey(1f, 0f), new GradientAlphaKey(1f, 1f) };

        // Linear blend between the keys on each side of time, clamped outside the first and last.
        public Color Evaluate(float time)
        {
            Color c = Color.white;
            if (colorKeys != null && colorKeys.Length > 0)
            {
                int i = Segment(colorKeys.Length, k => colorKeys[k].time, time, out float t);
                Color a = colorKeys[Math.Max(i - 1, 0)].color;
                Color b = colorKeys[i].color;
                c = new Color(a.r + (b.r - a.r) * t, a.g + (b.g - a.g) * t, a.b + (b.b - a.b) * t);
            }
            if (alphaKeys != null && alphaKeys.Length > 0)
            {
                int i = Segment(alphaKeys.Length, k => alphaKeys[k].time, time, out float t);
                float a = alphaKeys[Math.Max(i - 1, 0)].alpha;
                c.a = a + (alphaKeys[i].alpha - a) * t;
            }
            return c;
        }

        // Index of the first key at or after time (clamped to the ends), and the blend from the
        // key before it.
        static int Segment(int count, Func<int, float> timeOf, float time, out float t)
        {
            t = 0f;
            if (time <= timeOf(0))
            {
                return 0;
            }
            int i = 1;
            while (i < count && timeOf(i) < time)
            {
                i++;
            }
            if (i == count)
            {
                t = 1f;
                return count - 1;
            }
            float dt = timeOf(i) - timeOf(i - 1);
            t = dt > 0f ? (time - timeOf(i - 1)) / dt : 1f;
            return i;
        }
    }
}
