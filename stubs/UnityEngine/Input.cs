// Stand-in for UnityEngine.Input: keys, mouse buttons and the mouse position are set by the caller (a test or the host), never read from a device.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum KeyCode { Escape = 27, C = 99, H = 104, V = 118 }

    public static class Input
    {
        static readonly Dictionary<KeyCode, int> UpFrames = new Dictionary<KeyCode, int>();
        static readonly Dictionary<KeyCode, int> DownFrames = new Dictionary<KeyCode, int>();
        static readonly Dictionary<int, int> ButtonDownFrames = new Dictionary<int, int>();
        static readonly HashSet<int> ButtonsHeld = new HashSet<int>();

        /// <summary>Where the caller has put the mouse.</summary>
        public static Vector3 mousePosition { get; set; }

        /// <summary>True in the frame in which the key was released.</summary>
        public static bool GetKeyUp(KeyCode key) { return UpFrames.TryGetValue(key, out var frame) && frame == Time.frameCount; }

        /// <summary>True in the frame in which the key was pressed.</summary>
        public static bool GetKeyDown(KeyCode key) { return DownFrames.TryGetValue(key, out var frame) && frame == Time.frameCount; }

        public static bool GetMouseButtonDown(int button) { return ButtonDownFrames.TryGetValue(button, out var frame) && frame == Time.frameCount; }

        public static bool GetMouseButton(int button) { return ButtonsHeld.Contains(button); }

        /// <summary>The player lets go of the key: GetKeyUp answers true during the next frame.</summary>
        public static void ReleaseKey(KeyCode key) { UpFrames[key] = Time.frameCount + 1; }

        /// <summary>The player presses the key: GetKeyDown answers true during the next frame.</summary>
        public static void PressKey(KeyCode key) { DownFrames[key] = Time.frameCount + 1; }

        /// <summary>The player presses a mouse button: down during the next frame, held until released.</summary>
        public static void PressMouseButton(int button) { ButtonDownFrames[button] = Time.frameCount + 1; ButtonsHeld.Add(button); }

        /// <summary>The player lets go of a mouse button: no longer held from now on.</summary>
        public static void ReleaseMouseButton(int button) { ButtonsHeld.Remove(button); }

        internal static void Reset() { UpFrames.Clear(); DownFrames.Clear(); ButtonDownFrames.Clear(); ButtonsHeld.Clear(); mousePosition = Vector3.zero; }
    }
}
