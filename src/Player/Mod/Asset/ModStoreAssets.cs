/*
 * Loads three store textures, the store, bottom bar and popup backgrounds, by inspector-set names
 * from App.Bundles on a coroutine run by App.ModManager. The loads run strictly in sequence: each
 * is polled once per frame until non-null before the next starts, so WasLoaded only turns true
 * after the popup texture arrives.
 */
using System.Collections;
using UnityEngine;

namespace Player.Mod.Asset
{
    [System.Serializable]
    public class ModStoreAssets
    {
        [SerializeField, UnityObjectPicker(typeof(Texture))] private string _storeBgName;
        [SerializeField, UnityObjectPicker(typeof(Texture))] private string _bottomBarBgName;
        [SerializeField, UnityObjectPicker(typeof(Texture))] private string _storePopupBgName;

        private Texture _loadedStoreBg;
        private Texture _loadedBottomBarBg;
        private Texture _loadedPopupBg;

        public bool WasLoaded => _loadedBottomBarBg != null && _loadedPopupBg != null && _loadedStoreBg != null;

        /// <summary>
        /// Each property reads null until its texture has loaded, so WasLoaded tells whether all
        /// three can be used.
        /// </summary>
        public Texture StoreBg => _loadedStoreBg;
        public Texture BottomBarBg => _loadedBottomBarBg;
        public Texture PopupBg => _loadedPopupBg;


        public void LoadTextures()
        {
            // A second call while loading is still under way starts another coroutine, since
            // WasLoaded stays false until all three are set.
            if (WasLoaded == false)
                App.ModManager.StartCoroutine(LoadTextureAssets());
        }

        private IEnumerator LoadTextureAssets()
        {
            while (_loadedStoreBg == null)
            {
                _loadedStoreBg =App.Bundles.LoadAsset<Texture>(_storeBgName);

                yield return null;
            }

            while (_loadedBottomBarBg == null)
            {
                _loadedBottomBarBg = App.Bundles.LoadAsset<Texture>(_bottomBarBgName);

                yield return null;
            }

            while (_loadedPopupBg == null)
            {
                _loadedPopupBg = App.Bundles.LoadAsset<Texture>(_storePopupBgName);
                yield return null;
            }
        }
    }
}
