// Stand-in for UnityEngine.Time, advanced by EngineLoop.Frame rather than by a clock.
namespace UnityEngine
{
    public static class Time
    {
        static float _timeScale = 1f;

        public static float time { get; private set; }
        public static float deltaTime { get; private set; }
        public static float unscaledTime { get; private set; }
        public static float unscaledDeltaTime { get; private set; }
        public static float realtimeSinceStartup { get; private set; }
        public static int frameCount { get; private set; }
        public static float timeScale { get { return _timeScale; } set { _timeScale = value < 0 ? 0 : value; } }

        internal static void Advance(float dt)
        {
            frameCount++;
            unscaledDeltaTime = dt;
            unscaledTime += dt;
            // This moves only by the frame's dt, not by the real clock as in Unity.
            realtimeSinceStartup += dt;
            deltaTime = dt * _timeScale;
            time += deltaTime;
        }

        internal static void Reset()
        {
            time = deltaTime = unscaledTime = unscaledDeltaTime = realtimeSinceStartup = 0;
            frameCount = 0;
            _timeScale = 1f;
        }
    }
}
