// Stand-in for UnityEngine.Input: keys are set by the caller (a test or the host), never read from a device.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum KeyCode { None = 0, Escape = 27 }

    public static class Input
    {
        static readonly Dictionary<KeyCode, int> UpFrames = new Dictionary<KeyCode, int>();

        /// <summary>True in the frame in which the key was released.</summary>
        public static bool GetKeyUp(KeyCode key) { return UpFrames.TryGetValue(key, out var frame) && frame == Time.frameCount; }

        /// <summary>The player lets go of the key: GetKeyUp answers true during the next frame.</summary>
        public static void ReleaseKey(KeyCode key) { UpFrames[key] = Time.frameCount + 1; }

        internal static void Reset() { UpFrames.Clear(); }
    }
}
