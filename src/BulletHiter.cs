/*
 * Marks a collider as a bullet target of a given type. It removes itself in Awake unless the type
 * is set, the manager exists and is enabled, and an asset exists for that type. On a hit it spawns
 * the type's effect at the hit point, facing back along the bullet's path. It also plays the hit
 * sounds on a pooled source from the manager, and both are despawned after 3 seconds.
 */
using Framework;
using TelneDor.Core.Pool;
using UnityEngine;

public class BulletHiter : MonoBehaviour {
    private int _currentSoundIndex;
    [SerializeField]
    private BulletHiterType _hiterType;
    private BulletHiterAsset _hiterAsset;
    
    private AudioClipInfo[] HitSounds {
        get {
            if (_hiterAsset != null) {
                return _hiterAsset.HitSounds;
            }
            return null;
        }
    }

    protected GameObject HitFX {
        get {
            if (_hiterAsset != null) {
                return _hiterAsset.HitFX;
            }
            return null;
        }
    }

    private void Awake() {
        if (_hiterType == BulletHiterType.None || App.BulletHiterManager == null || !App.BulletHiterManager.Enable) {
            // Removing the component right away means Bullet's GetComponent finds nothing here, so
            // hits on this collider produce no effect or sound.
            DestroyImmediate(this);
            return;
        }
        _hiterAsset = App.BulletHiterManager.GetAsset(_hiterType);
        if (_hiterAsset == null) {
            DestroyImmediate(this);
            return;
        }
    }

    public virtual void OnHit(Vector3 forward, Vector3 hitPosition) {
        if (HitFX != null) {
            // LookRotation of the reversed bullet direction points the effect back toward where
            // the bullet came from.
            var fx = LeanPool.Spawn(HitFX, hitPosition, Quaternion.LookRotation(-forward));
            LeanPool.Despawn(fx, 3);
        }

        if (HitSounds != null && HitSounds.Length > 0) {
            AudioSource source = App.BulletHiterManager.GetSource(hitPosition);
            if (source != null) {
                _currentSoundIndex = (_currentSoundIndex + 1) % HitSounds.Length;
                source.PlayOneShot(HitSounds, 1);
                // The source goes back to the pool after 3 seconds, as the effect does.
                LeanPool.Despawn(source.gameObject, 3);
            }
        }
    }
}
