/*
 * Listens for PlayerHited events from EventManager, subscribing in Start and unsubscribing in
 * OnDestroy. Each event shakes the assigned camera movement and plays a hit sound, unless the
 * source is already playing.
 */
using Framework;
using TelneDor.Util;
using Player;
using UnityEngine;

public class PlayerBulletHiter : MonoBehaviour {

    [SerializeField]
    private CameraMovement _player;

    [SerializeField]
    private AudioSource _audioSource;

    [SerializeField]
    private AudioClipInfo[] _hitSound;

    [SerializeField]
    private float _shakeFoce = 5;

    private void Start() {
        // If no EventManager exists when Start runs, this component never subscribes and ignores
        // all hits.
        if (EventManager.Instance) {
            EventManager.Instance.NotifyEvent += OnNotify;
        }
    }

    private void OnDestroy() {
        if (EventManager.Instance != null) {
            EventManager.Instance.NotifyEvent -= OnNotify;
        }
    }

    private void OnNotify(EventManager.Event evt) {
        if (evt.eventType == EventManager.EventType.PlayerHited) {
            OnPlayerHited();
        }
    }

    private void OnPlayerHited() {
        if (_player != null) {
            // The shake has the size of _shakeFoce and a random sign.
            _player.Shake(_shakeFoce * (Random.value > 0.5f ? 1 : -1));
        }
        // Skipping while the source is still playing keeps rapid hits from stacking their sounds.
        if (_audioSource != null && !_audioSource.isPlaying && _hitSound != null && _hitSound.Length > 0) {
            // With a single clip, that clip is played directly; with more than one, Sample picks
            // the clip.
            if (_hitSound.Length == 1) {
                _audioSource.PlayOneShot(_hitSound[0]);
            } else {
                _audioSource.PlayOneShot(_hitSound.Sample());
            }
        }
    }
}
