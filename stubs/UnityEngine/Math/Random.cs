// Stand-in for UnityEngine's Random (backed by System.Random, seedable with InitState).
namespace UnityEngine
{
    public static class Random
    {
        static System.Random _random = new System.Random();

        public static void InitState(int seed)
        {
            _random = new System.Random(seed);
        }

        // 0..1, both ends included.
        public static float value
        {
            get { return _random.Next(16777217) / 16777216f; }
        }

        // Both ends included.
        public static float Range(float min, float max)
        {
            return min + (max - min) * value;
        }

        // max excluded; when min > max the result lies in (max, min], as in Unity.
        public static int Range(int min, int max)
        {
            if (min < max)
            {
                return _random.Next(min, max);
            }
            if (min > max)
            {
                return (int)(min - _random.NextInt64((long)min - max));
            }
            return min;
        }

        public static Vector2 insideUnitCircle
        {
            get
            {
                Vector2 p;
                do
                {
                    p = new Vector2(value * 2f - 1f, value * 2f - 1f);
                }
                while (p.sqrMagnitude > 1f);
                return p;
            }
        }

        public static Vector3 insideUnitSphere
        {
            get
            {
                Vector3 p;
                do
                {
                    p = new Vector3(value * 2f - 1f, value * 2f - 1f, value * 2f - 1f);
                }
                while (p.sqrMagnitude > 1f);
                return p;
            }
        }
    }
}
