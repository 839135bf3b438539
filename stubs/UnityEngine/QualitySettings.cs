// Stand-in for UnityEngine.QualitySettings: holds the current one of the project's quality levels (Low, Medium, High).
namespace UnityEngine
{
    public static class QualitySettings
    {
        const int LevelCount = 3;
        static int _level = LevelCount - 1;

        public static int GetQualityLevel() { return _level; }
        public static void SetQualityLevel(int index, bool applyExpensiveChanges = true) { _level = Mathf.Clamp(index, 0, LevelCount - 1); }

        internal static void Reset() { _level = LevelCount - 1; }
    }
}
