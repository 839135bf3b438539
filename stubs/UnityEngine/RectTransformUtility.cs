// Stand-in for UnityEngine.RectTransformUtility: a screen point cast onto a RectTransform's plane, by the camera's ray or, without a camera, straight in.
namespace UnityEngine
{
    public static class RectTransformUtility
    {
        public static bool ScreenPointToWorldPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector3 worldPoint)
        {
            worldPoint = Vector2.zero;
            var ray = cam != null ? cam.ScreenPointToRay(screenPoint) : new Ray(new Vector3(screenPoint.x, screenPoint.y, -100f), Vector3.forward);
            var normal = rect.rotation * -Vector3.forward;
            float along = Vector3.Dot(ray.direction, normal);
            if (Mathf.Abs(along) < 1e-6f) return false;
            float distance = Vector3.Dot(rect.position - ray.origin, normal) / along;
            if (distance <= 0) return false;
            worldPoint = ray.origin + ray.direction * distance;
            return true;
        }
    }
}
