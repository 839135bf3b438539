/*
 * Spawns one child copy of a prefab, named by an asset-bundle path, when this component is
 * enabled, and destroys it again when disabled. The Prefab property resolves the path through
 * App.Bundles on first use and caches the result; outside play mode nothing is loaded, so no copy
 * appears. Setting the static IsInBuild to true stops every PrefabCreator from spawning in
 * OnEnable.
 */
using DG.Tweening;
using TelneDor.Util;
using UnityEngine;


public class PrefabCreator : MonoBehaviour
{
    public static bool IsInBuild = false;

    [UnityObjectPicker] [SerializeField] private string _prefab;
    private GameObject _instance;
    private GameObject _cachedPrefab;

    private GameObject Prefab
    {
        get
        {
            if (_cachedPrefab)
            {
                return _cachedPrefab;
            }

            if (string.IsNullOrEmpty(_prefab))
            {
                return null;
            }

            if (Application.isPlaying)
            {
                _cachedPrefab = App.Bundles.LoadAsset<GameObject>(_prefab);
            }

            return _cachedPrefab;
        }
    }


    private void OnEnable()
    {
        if (!IsInBuild && !HasInstance())
        {
            SpwanInstance();
        }
    }

    public bool HasInstance()
    {
        if (_instance != null)
        {
            return true;
        }

        // Reading Prefab here loads and caches the asset as a side effect.
        if (Prefab == null)
        {
            return false;
        }

        return false;
    }

    private void OnDisable()
    {
        LoggerUtil.Log("DESTORY");
        DestroyInstance();
    }

    public void DestroyInstance()
    {
        if (HasInstance())
        {
            DestroyImmediate(_instance);
        }
    }

    private void SpwanInstance()
    {
        LoggerUtil.Log(" SpwanInstance");
        if (Prefab != null)
        {
            _instance = Instantiate(Prefab);
            // The copy is marked static only when this object is; a non-static creator leaves the
            // prefab's own flag as it was.
            if (gameObject.isStatic)
            {
                _instance.isStatic = true;
            }

            _instance.transform.SetParent(transform);

            // Local position, rotation and scale are reset after parenting so the copy sits
            // exactly on this object; the "__" name prefix marks it as generated.
            _instance.transform.ResetLocal();
            _instance.name = "__" + Prefab.name;
        }
    }
}
