/*
 * Serializable entry that pairs a hit type with its effect prefab and sound set, exposed
 * read-only; the collector looks entries up by HiterType.
 */
using Framework;
using System;
using UnityEngine;

[Serializable]
public class BulletHiterAsset {

    [SerializeField]
    private BulletHiterType _hiterType;
    [SerializeField]
    private GameObject _hitFX;
    [SerializeField]
    private AudioClipInfo[] _hitSounds;

    public BulletHiterType HiterType {
        get {
            return _hiterType;
        }
    }

    public GameObject HitFX {
        get {
            return _hitFX;
        }
    }

    public AudioClipInfo[] HitSounds {
        get {
            return _hitSounds;
        }
    }
}
