/*
 * Asset created from the editor menu that holds the list of hit entries and the prefab used to
 * spawn hit audio sources.
 */
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(menuName = "FUG/Bullet Hit Asset Collector")]
public class BulletHiterAssetCollector : ScriptableObject {
    [SerializeField]
    private GameObject _soundPrefab;
    [SerializeField]
    private List<BulletHiterAsset> _hiterAssets;

    public BulletHiterAsset GetAsset(BulletHiterType hiterType) {
        // Returns the first entry whose type matches, so with duplicate types the earlier entry
        // wins; it returns null when none match.
        return _hiterAssets.Find(p => p.HiterType == hiterType);
    }

    public GameObject SourcePrefab {
        get { return _soundPrefab; }
    }
}
