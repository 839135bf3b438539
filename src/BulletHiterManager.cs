/*
 * Scene component through which BulletHiter reaches the asset collector. It reports whether hit
 * effects are enabled, looks up an asset by type, and spawns a pooled audio source at a hit
 * position.
 */
using TelneDor.Core.Pool;
using UnityEngine;

public class BulletHiterManager : MonoBehaviour {

    [SerializeField]
    private bool _enable;
    [SerializeField]
    private BulletHiterAssetCollector _bulletHiterAssetCollector;

    public BulletHiterAssetCollector BulletHiterAssetCollector {
        get { return _bulletHiterAssetCollector; }
    }

    public bool Enable {
        // The flag alone is not enough; if no collector is assigned, effects count as disabled.
        get { return _enable && _bulletHiterAssetCollector != null; }
    }

    public BulletHiterAsset GetAsset(BulletHiterType hiterType) {
        if (_bulletHiterAssetCollector == null) {
            return null;
        }
        return _bulletHiterAssetCollector.GetAsset(hiterType);
    }

    public AudioSource GetSource(Vector3 position) {
        AudioSource source = null;
        if (_bulletHiterAssetCollector != null && _bulletHiterAssetCollector.SourcePrefab != null) {
            // Returns null when the collector or its prefab is missing, or when the spawned prefab
            // has no AudioSource; the caller despawns the spawned object.
            var go = LeanPool.Spawn(_bulletHiterAssetCollector.SourcePrefab, position, Quaternion.identity);
            source = go.GetComponent<AudioSource>();
        }
        return source;
    }
}
