/*
 * Fires pooled projectiles from a muzzle toward a target. ShootOnce and KeepShooting only set
 * state; the next Update starts the Shooting coroutine. That coroutine fires bursts with a
 * per-shot delay and a reload pause between bursts, until repeat is off and the duration has
 * passed. A sniper weapon hands KeepShooting to a SniperLaser instead, and while a coroutine runs,
 * _shooting makes new shoot requests return at once.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using Framework;
using TelneDor.Util.Utils;

namespace Person {
    public class Weapon : MonoBehaviour {
        [SerializeField] private Transform _muzzle;
        [SerializeField] private GameObject _projectile;
        [SerializeField] private float _projectileLifeTime;
        [SerializeField] private Range _shootRate;
        [SerializeField] private float _projectileSpeed;
        [SerializeField] private Range _burstSize;
        [SerializeField] private Range _burstInterval;
        [SerializeField] private GameObject _shootFX;
        /// <summary>
        /// Spread per metre of distance to the target.
        /// </summary>
        [SerializeField] private float _shootInaccuracy = 0;
        [SerializeField] private Framework.AudioClipInfo[] _shotSound;

        [SerializeField] private bool _sniper;

        private Vector3 _target;
        private bool _shoot;
        private bool _repeat;
        private float _duration;
        private float _killDelay;

        private bool _shooting;
        private Queue<GameObject> _queue = new Queue<GameObject>();
        /// <summary>
        /// Shots left in the current burst before a reload pause.
        /// </summary>
        private int _currentBrust;

        private Framework.AudioClipInfo _currentShotSound;

        private float _currentShootRate;


        public void ShootOnce(Vector3 target, float duration) {
            if (_shooting) {
                return;
            }
            _target = target;
            _shoot = true;
            _repeat = false;
            _duration = duration;
            // With no burst size set, a huge count means no reload pause in practice.
            if (_burstSize.IsZero) {
                _currentBrust = 100000000;
            } else {
                _currentBrust = (int)_burstSize.RandomValue;
            }
        }

        public void HitShot() {
            // These settings on the AudioSource persist, so later shots from ShootProjectile play
            // with this pitch and distance too.
            GetComponent<AudioSource>().pitch = 0.7f;
            GetComponent<AudioSource>().minDistance = 500f;
            if (_currentShotSound.Clip != null) {
                GetComponent<AudioSource>().PlayOneShot(_currentShotSound);
            }

        }

        public void KeepShooting(Vector3 target, float killDelay) {
            if (_shooting) {
                return;
            }
            _killDelay = killDelay;


            _target = target;
            // A sniper neither starts the Shooting coroutine nor sets _shooting.
            if (_sniper) {
                var sniperLaser = GetComponent<SniperLaser>();
                if (sniperLaser) {
                    sniperLaser.SnipeTarget(target, killDelay);
                }
            } else {
                _shoot = true;
                _repeat = true;
                if (_burstSize.IsZero) {
                    _currentBrust = 10000000;
                } else {
                    _currentBrust = (int)_burstSize.RandomValue;
                }
            }
        }


        public void StopShooting() {
            // Clearing repeat and duration ends the loop after its current wait; the coroutine
            // itself is not stopped at once.
            _repeat = false;
            if (_shootFX) {
                _shootFX.SetActive(false);
            }
            if (GetComponent<SniperLaser>()) {
                GetComponent<SniperLaser>().StopSnipe();
            }
            _duration = 0;
            _killDelay = 0;
        }

        // Use this for initialization
        void Start() {
            if (_shootFX) {
                _shootFX.SetActive(false);
            }
            // One sound and one fire rate are picked per weapon at start and kept for every shot.
            _currentShotSound = _shotSound.Length > 0 ? _shotSound.Sample() : new Framework.AudioClipInfo();
            _currentShootRate = _shootRate.RandomValue;
        }

        // Update is called once per frame
        void Update() {
            if (_shoot) {
                StartCoroutine(Shooting());
                // The flag is cleared so that only one coroutine starts per request.
                _shoot = false;
                _shooting = true;
            }
        }

        IEnumerator Shooting() {
            var startTime = Time.timeSinceLevelLoad;
            // A do-while loop, so the body runs at least once even with zero duration.
            do {
                Utils.SetActiveFast(_shootFX, true);
                if (_projectile != null) {
                    ShootProjectile();
                    _currentBrust--;
                    if (_currentBrust <= 0) {
                        float switchBulletTime = _burstInterval.RandomValue;
                        var animator = GetComponentInParent<Animator>();
                        if (animator) {
                            animator.SetFloat("ReloadDuration", switchBulletTime);
                            animator.SetTrigger("ReloadBullet");
                        }
                        Utils.SetActiveFast(_shootFX, false);
                        yield return new WaitForSeconds(switchBulletTime);
                        _currentBrust = (int)_burstSize.RandomValue;
                    } else {
                        // Example: a rate of 4 waits 0.25 seconds between shots.
                        yield return new WaitForSeconds(1 / _currentShootRate);
                    }
                } else {
                    // Without a projectile prefab, the loop ends after turning the effect on once.
                    break;
                }
            } while (_repeat || Time.timeSinceLevelLoad - startTime < _duration);
            Utils.SetActiveFast(_shootFX, false);
            _shooting = false;
        }

        void ShootProjectile() {
            Transform projectile = InstantiateProjectile().transform;
            projectile.position = _muzzle.position;
            projectile.rotation = _muzzle.rotation;
            projectile.gameObject.SetActive(true);

            float lifetime = _projectileLifeTime;
            float targetDistance = (_target - _muzzle.position).magnitude;
            // The aim point is pushed off by up to distance times _shootInaccuracy: at 20 metres
            // with 0.05, it can be up to 1 metre off.
            Vector3 inaccurateTarget = _target + targetDistance * UnityEngine.Random.insideUnitSphere * _shootInaccuracy;
            Vector3 aim = (inaccurateTarget - _muzzle.position).normalized;
            projectile.forward = aim;
            if (_currentShotSound.Clip != null) {
                GetComponent<AudioSource>().PlayOneShot(_currentShotSound);
            }

        }

        private GameObject InstantiateProjectile() {
            return LevelController.Instance.BulletPool.Instantiate(_projectile) as GameObject;
        }
        private void DestoryProjectile(GameObject projectile) {
            // Keeps at most ten detached, hidden projectiles queued; any more are destroyed.
            if ( _queue.Count < 10) {
                projectile.transform.parent = null;

                var trail = projectile.GetComponent<TrailRenderer>();
                if (trail) {
                    trail.enabled = false;
                }

                projectile.gameObject.SetActive(false);
                _queue.Enqueue(projectile);
            } else {
                Destroy(projectile);
                print("Queue over");
            }
        }
    }
}
