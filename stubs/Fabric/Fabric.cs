// Stand-in for the Fabric SDK's runtime: records that it was initialized and writes it to the log.
namespace Fabric.Runtime
{
    public static class Fabric
    {
        public static bool Initialized { get; private set; }

        public static void Initialize()
        {
            Initialized = true;
            UnityEngine.Debug.Log("Fabric: initialized");
        }
    }
}
