/*
 * Plays a one-time first-person death sequence when the event manager reports a Killed event. It
 * fires the weapon animator's die trigger, enables the camera image effects and plays a death
 * sound, then rolls the camera along a curve while the Die animation runs. The handler is
 * subscribed in Start and removed in OnDestroy, and _died stops a later Killed event from
 * restarting the sequence.
 */
using Framework;
using TelneDor.Util;
using System.Collections.Generic;
using UnityEngine;

namespace Player
{
    public class CharacterDeathAnimation : MonoBehaviour
    {
        [SerializeField] private CharacterShooter _player;

        /// <summary>
        /// Maps the Die clip's normalized time, up to 0.9, to the camera's Z roll in degrees.
        /// </summary>
        [SerializeField] private AnimationCurve _cameraDeathZCure;
        [SerializeField] private ImageEffectBase[] _cameraEffect;

        [SerializeField] private AudioClipInfo[] _deathSound;
        [SerializeField] private AudioSource _audioSource;

        /// <summary>
        /// Set when the coroutine starts and never reset, so the sequence runs at most once per
        /// component.
        /// </summary>
        private bool _died;

        private void Start()
        {
            if (EventManager.Instance != null)
            {
                EventManager.Instance.NotifyEvent += HandleNotifyEvent;
            }
        }

        private void OnDestroy()
        {
            if (EventManager.Instance != null)
            {
                EventManager.Instance.NotifyEvent -= HandleNotifyEvent;
            }
        }

        private void HandleNotifyEvent(EventManager.Event evt)
        {
            if (evt.eventType == EventManager.EventType.Killed && _died == false)
            {
                StartCoroutine(DoCharacterDeath());
            }
        }

        private System.Collections.IEnumerator DoCharacterDeath()
        {
            _died = true;

            _player.WeaponAnimation.SetTrigger("die");
            if (_cameraEffect.Length > 0)
            {
                for (int i = 0; i < _cameraEffect.Length; i++)
                {
                    _cameraEffect[i].enabled = true;
                }
            }

            PlayDeathSound();

            AnimatorStateInfo state = _player.WeaponAnimation.GetCurrentAnimatorStateInfo(0);
            // Waits one frame so the animator can act on the die trigger before its state is
            // polled.
            yield return null;
            // Pitch and yaw are captured once and kept; only the roll changes afterwards.
            Quaternion playerRotation = _player.CameraMovement.transform.localRotation;

            while (true)
            {
                // Polls layer 0 each frame until the animator has entered the Die state.
                state = _player.WeaponAnimation.GetCurrentAnimatorStateInfo(0);

                if (state.IsName("Die") == true)
                    break;

                yield return null;
            }

            while (true)
            {
                state = _player.WeaponAnimation.GetCurrentAnimatorStateInfo(0);
                // Stops at 90% of the clip, so the camera keeps the last roll evaluated; at
                // normalizedTime 0.5 the roll is the curve value at 0.5.
                if (state.normalizedTime > 0.9f)
                {
                    break;
                }

                float roll = _cameraDeathZCure.Evaluate(state.normalizedTime);
                _player.CameraMovement.transform.localRotation = Quaternion.Euler(playerRotation.eulerAngles.x, playerRotation.eulerAngles.y, roll);
                yield return null;
            }
        }

        private void PlayDeathSound()
        {
            if (_audioSource != null && _deathSound.Length > 0)
            {
                // A single clip is played directly; with more than one, Utils.Sample chooses which
                // one plays.
                if (_deathSound.Length == 1)
                {
                    _audioSource.PlayOneShot(_deathSound[0]);
                }
                else
                {
                    _audioSource.PlayOneShot(Utils.Sample(_deathSound));
                }
            }
        }
    }
}
