// Stand-in for UnityEngine.LayerMask: the names of the engine's built-in layers.
namespace UnityEngine
{
    public struct LayerMask
    {
        static readonly string[] BuiltinLayers = { "Default", "TransparentFX", "Ignore Raycast", null, "Water", "UI" };

        public static int NameToLayer(string layerName)
        {
            return System.Array.IndexOf(BuiltinLayers, layerName);
        }
    }
}
