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
    }
}
