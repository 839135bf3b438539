/*
 * Moves a pooled projectile forward at _speed and returns it to the level's bullet pool once its
 * timer runs out. On its first Update it casts a single ray ahead, as far as the bullet can travel
 * in its lifetime. The ray only hits layers in _ignoreLayer, and a hit shortens the timer to the
 * travel time to the hit point. When the timer expires, the BulletHiter on the hit collider, if
 * there is one, receives OnHit. The bullet also raises PlayerHited once if it passes within 1 unit
 * of the player. PoolReset clears the per-flight flags, and OnEnable restarts the timer and the
 * trail.
 */
using Framework;
using System;
using System.Collections;
using UnityEngine;
using TelneDor.Util;

public class Bullet : MonoBehaviour, GameObjectPool.IPoolable {

    [SerializeField]
    private float _speed;
    [SerializeField]
    private float _liftTime;
    [SerializeField]
    private LayerMask _ignoreLayer;
    [SerializeField]
    private TrailRenderer _trail;
    [SerializeField]
    private bool _destroyWhenHit = true;
    [SerializeField]
    private float _hitDistance = 0.1f;
    [SerializeField]
    private float _trailDelay = 0.1f;
    [SerializeField]
    private AudioClipInfo[] _nearPlayerSounds;
    [SerializeField]
    private float _nearPlayerDistance = 1f;
    [SerializeField]
    private bool _soundSimulation;
    [SerializeField]
    private AudioClipInfo[] _soudSimulationClips;
    [SerializeField, Range(0,1)]
    private float _soudSimulationRate;


    private bool _destroyed;
    private Vector3 _targetPostion;
    private bool _targetDetected;
    private float _timer;
    private BulletHiter _bulletHit;
    private float _trialTime;
    private bool _nearPlayerSounded;
    private bool _hittedPlayer;
    private AudioSource _audioSource;
    private Vector3 _hitPoint;
    private bool _rayed;

    private void Awake() {
        if (_trail == null) {
            _trail = GetComponent<TrailRenderer>();
        }
        _audioSource = GetComponent<AudioSource>();
    }

    private void OnEnable() {
        // The timer starts at the full lifetime, and RayShoot may shorten it on the first frame.
        _timer = _liftTime;
        if (_trail) {
            // The trail is cleared before it is enabled, so points from a bullet's earlier pooled
            // flight do not show.
            if (_trailDelay > 0) {
                StartCoroutine(StartTrail());
            } else {
                _trail.Clear();
                _trail.enabled = true;
            }
        }
    }

    private void Update() {
        if (!_destroyed) {
            if (!_rayed) {
                RayShoot();
            }
            transform.position += transform.forward * _speed * Time.deltaTime;
            // The hit distance is fixed at 1 unit, whatever _nearPlayerDistance is set to.
            if (!_hittedPlayer && Vector3.Distance(transform.position, LevelController.Instance.Player.transform.position) < 1) {
                EventManager.ThrowEvent(EventManager.EventType.PlayerHited);
                _hittedPlayer = true;
            }
            // The hit check above runs first in the same frame, so the near sound needs
            // _nearPlayerDistance above 1. With 3, for example, it plays once the bullet is within
            // 3 units of the player but not yet within 1.
            if (!_nearPlayerSounded && !_hittedPlayer && Vector3.Distance(transform.position, LevelController.Instance.Player.transform.position) < _nearPlayerDistance) {
                PlayNearSound();
            }
            _timer -= Time.deltaTime;
            if (_timer <= 0) {
                HitTarget();
            }
        }
    }

    public IEnumerator StartTrail() {
        yield return new WaitForSeconds(_trailDelay);
        _trail.Clear();
        _trail.enabled = true;
    }

    private void RayShoot() {
        // With a speed of 50 and a lifetime of 2, for example, the ray is 100 units long.
        float length = _speed * _liftTime;
        RaycastHit hit;
        if (Physics.Raycast(transform.position, transform.forward, out hit, length, _ignoreLayer)) {
            _targetDetected = true;
            _targetPostion = hit.point;
            _bulletHit = hit.collider.transform.GetComponent<BulletHiter>();
            // The timer becomes the time needed to reach the hit point; at 30 units away and a
            // speed of 50 that is 0.6 seconds, so HitTarget runs about when the bullet arrives
            // there.
            _timer = Vector3.Distance(transform.position, _targetPostion) / _speed;
        }
        _rayed = true;
    }

    private void DestoryBullet(bool simulate = true) {
        _destroyed = true;
        if (simulate) {
            PlaySimulationSound();
        }
        // Goes back to the pool rather than being destroyed; PoolReset and OnEnable prepare the
        // object for its next flight.
        LevelController.Instance.BulletPool.Destory(gameObject);
    }

    private void HitTarget() {
        // OnHit is called only when the ray found something and that collider has a BulletHiter;
        // otherwise the bullet just returns to the pool when its time is up.
        if (_targetDetected && _bulletHit != null) {
            _bulletHit.OnHit(transform.forward, _targetPostion);
        }
        DestoryBullet(false);
    }

    private void PlayNearSound() {
        // A null pick plays nothing, but the flag is still set, so the near sound is tried only
        // once per flight.
        AudioClipInfo sound = _nearPlayerSounds.Sample();
        if (sound != null) {
            _audioSource.PlayOneShot(sound);
        }
        _nearPlayerSounded = true;
    }

    /// <summary>
    /// When simulation is on and this bullet's own source is silent, the sound plays with
    /// probability _soudSimulationRate (0.3 plays on about 30% of calls). It plays on a new 2D
    /// object placed at the bullet, which is destroyed when the clip ends.
    /// </summary>
    public void PlaySimulationSound() {
        if (_soundSimulation) {
            float value = UnityEngine.Random.Range(0.0f, 1.0f);
            if (value < _soudSimulationRate && !_audioSource.isPlaying) {
                print("PlaySimulationSound");
                AudioClipInfo clip = _soudSimulationClips.Sample();
                var go = new GameObject();
                go.transform.position = this.transform.position;
                var source = go.AddComponent<AudioSource>();
                source.playOnAwake = false;
                source.loop = false;
                source.spatialBlend = 0f;
                source.clip = clip.Clip;
                source.volume = clip.Volume;
                source.dopplerLevel = 0f;
                source.Play();
                Destroy(go, source.clip.length);
            }
        }
    }

    public Framework.GameObjectPool pool {
        set {
        }
    }

    /// <summary>
    /// Only clears the trail and the per-flight flags; the timer and the trail's re-enabling are
    /// handled in OnEnable.
    /// </summary>
    public void PoolReset(GameObject original) {
        if (_trail != null) {
            _trail.enabled = false;
            _trail.Clear();
        }
        _destroyed = false;
        _targetDetected = false;
        _bulletHit = null;
        _nearPlayerSounded = false;
        _hittedPlayer = false;
        _rayed = false;
    }

}
