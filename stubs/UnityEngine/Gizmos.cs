// Stand-in for UnityEngine.Gizmos, the editor's scene-view drawing: keeps its colour and matrix; nothing is drawn.
namespace UnityEngine
{
    public static class Gizmos
    {
        public static Color color { get; set; } = Color.white;
        public static Matrix4x4 matrix { get; set; } = Matrix4x4.TRS(Vector3.zero, Quaternion.identity, Vector3.one);

        public static void DrawWireCube(Vector3 center, Vector3 size) { }
    }
}
