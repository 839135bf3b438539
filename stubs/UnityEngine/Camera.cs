// Stand-in for UnityEngine's Camera and Canvas: plain holders of their values; nothing is rendered.
namespace UnityEngine
{
    public enum RenderMode { ScreenSpaceOverlay }

    public class Camera : Behaviour
    {
        /// <summary>
        /// Any camera found counts, tagged or not; Unity's Camera.main gives only an enabled camera
        /// tagged MainCamera.
        /// </summary>
        public static Camera main { get { return FindObjectOfType<Camera>(); } }
        public float fieldOfView { get; set; } = 60f;
        public float orthographicSize { get; set; } = 5f;
        public bool orthographic { get; set; }
        public Rect rect { get; set; } = new Rect(0, 0, 1, 1);
        public RenderTexture targetTexture { get; set; }

        /// <summary>The screen pixel (x, y) of a world point, and its distance (z) in front of the camera.</summary>
        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            var p = Quaternion.Inverse(transform.rotation) * (position - transform.position);
            var half = HalfExtents(p.z);
            var view = PixelRect;
            return new Vector3(view.x + (p.x / half.x + 1) * 0.5f * view.width, view.y + (p.y / half.y + 1) * 0.5f * view.height, p.z);
        }

        public Ray ScreenPointToRay(Vector3 position)
        {
            var view = PixelRect;
            var half = HalfExtents(1);
            var onView = new Vector3(((position.x - view.x) / view.width * 2 - 1) * half.x, ((position.y - view.y) / view.height * 2 - 1) * half.y, 1);
            if (orthographic) return new Ray(transform.position + transform.rotation * new Vector3(onView.x, onView.y, 0), transform.forward);
            return new Ray(transform.position, transform.rotation * onView);
        }

        Rect PixelRect { get { return new Rect(rect.x * Screen.width, rect.y * Screen.height, rect.width * Screen.width, rect.height * Screen.height); } }

        // Half the width and height of the view at the given distance.
        Vector2 HalfExtents(float distance)
        {
            var view = PixelRect;
            float halfHeight = orthographic ? orthographicSize : distance * System.MathF.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);
            return new Vector2(halfHeight * view.width / view.height, halfHeight);
        }
    }

    [RequireComponent(typeof(RectTransform))]
    public sealed class Canvas : Behaviour
    {
        public RenderMode renderMode { get; set; }
        public int sortingOrder { get; set; }
        public string sortingLayerName { get; set; } = "Default";
        public bool overrideSorting { get; set; }
    }

    public sealed class CanvasGroup : Behaviour
    {
        public float alpha { get; set; } = 1f;
        public bool interactable { get; set; } = true;
    }

    public static class Screen
    {
        /// <summary>
        /// Tests can set the size here; Unity's Screen.width and Screen.height are read-only.
        /// </summary>
        public static int width { get; set; } = 1280;
        public static int height { get; set; } = 720;
    }
}
