/*
 * Holds a prefab name picked in the inspector and loads that GameObject from App.Bundles on a
 * coroutine run by App.ModManager, trying once per frame until LoadAsset returns non-null;
 * Mod3DPrefab reads null until then.
 */
using UnityEngine;

namespace Player.Mod.Asset
{
    [System.Serializable]
    public class Mod3DViewAssets
    {
        [SerializeField, UnityObjectPicker(typeof(GameObject))] private string _mod3DViewPrefabName;

        private GameObject _loadedMod3DViewPrefab;

        private bool WasLoaded => _loadedMod3DViewPrefab != null;
        public GameObject Mod3DPrefab => _loadedMod3DViewPrefab;

        public void LoadMod3DPrefab()
        {
            // Calling again before the first load finishes starts a second coroutine, because
            // WasLoaded only turns true once the prefab arrives.
            if (WasLoaded == false)
                App.ModManager.StartCoroutine(LoadMod3DViewPrefabAssets());
        }

        private System.Collections.IEnumerator LoadMod3DViewPrefabAssets()
        {
            while (_loadedMod3DViewPrefab == null)
            {
                _loadedMod3DViewPrefab = App.Bundles.LoadAsset<GameObject>(_mod3DViewPrefabName);

                yield return null;
            }
        }
    }
}
