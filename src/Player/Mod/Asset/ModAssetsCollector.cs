/*
 * A ScriptableObject asset, made from the FUG/Mod menu, that groups four serialized mod asset sets
 * (background textures, gatcha box audio, store textures and the 3D view prefab) and exposes each
 * through a read-only property.
 */
using UnityEngine;

namespace Player.Mod.Asset
{
    [CreateAssetMenu(menuName = "FUG/Mod/Mod Assets Collector")]
    public class ModAssetsCollector : ScriptableObject
    {
        [SerializeField] private ModBgTextures _modBgTextures;
        [SerializeField] private GatchaBoxAudio _gatchaBoxAudio;
        [SerializeField] private ModStoreAssets _modStoreAssets;
        [SerializeField] private Mod3DViewAssets _mod3DViewAssets;


        public ModBgTextures ModBgTextures => _modBgTextures;
        public GatchaBoxAudio GatchaBoxAudio => _gatchaBoxAudio;
        public ModStoreAssets ModStoreAssets => _modStoreAssets;
        public Mod3DViewAssets Mod3DViewAssets => _mod3DViewAssets;
    }
}
