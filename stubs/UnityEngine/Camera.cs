// Stand-in for UnityEngine's Camera and Canvas: plain holders of their values; nothing is rendered.
namespace UnityEngine
{
    public enum RenderMode { ScreenSpaceOverlay, ScreenSpaceCamera, WorldSpace }

    public class Camera : Behaviour
    {
        public static Camera main { get { return FindObjectOfType<Camera>(); } }
        public float fieldOfView { get; set; } = 60f;
        public float orthographicSize { get; set; } = 5f;
        public bool orthographic { get; set; }
        public Rect rect { get; set; } = new Rect(0, 0, 1, 1);
        public int cullingMask { get; set; } = -1;
        public float depth { get; set; }
        public RenderTexture targetTexture { get; set; }
    }

    public sealed class Canvas : Behaviour
    {
        public RenderMode renderMode { get; set; }
        public Camera worldCamera { get; set; }
        public int sortingOrder { get; set; }
        public bool overrideSorting { get; set; }
        public float scaleFactor { get; set; } = 1f;
        public static void ForceUpdateCanvases() { }
    }

    public sealed class CanvasGroup : Behaviour
    {
        public float alpha { get; set; } = 1f;
        public bool interactable { get; set; } = true;
        public bool blocksRaycasts { get; set; } = true;
    }

    public static class Screen
    {
        public static int width { get; set; } = 1280;
        public static int height { get; set; } = 720;
        public static float dpi { get; set; } = 160f;
        public static int sleepTimeout { get; set; }
    }
}
