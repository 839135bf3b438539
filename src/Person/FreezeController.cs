/*
 * Keeps an ice smoke object shown while this component exists and hides it when the ice shatters.
 * On shatter it also records the parent object as the hit target and sets off the explosion. A
 * coroutine then plays the explosion feedback on that target, or puts it off until a KillCamEnded
 * event if the level is in the KillCam state.
 */
using System.Collections;
using UnityEngine;

namespace Person
{
    public class FreezeController : MonoBehaviour
    {
        [SerializeField]
        private Explosion _explosion;

        [SerializeField]
        private GameObject _iceSmoke;

        private GameObject _targetHit;

        void Awake()
        {
            if (_iceSmoke != null)
            {
                _iceSmoke.SetActive(true);
            }
        }

        public void ShatterExplosion()
        {
            if (_iceSmoke != null)
            {
                _iceSmoke.SetActive(false);
            }

            // Kept in a field because the feedback may run frames later, after the kill cam ends.
            _targetHit = transform.parent.gameObject;

            // With no explosion assigned, the smoke is still hidden but no feedback is ever
            // scheduled.
            if (_explosion == null)
            {
                return;
            }

            _explosion.Explode();

            StartCoroutine(DoExplosionFeedback());
        }

        IEnumerator DoExplosionFeedback()
        {
            // If either singleton is missing, no feedback plays at all.
            if (LevelController.Instance != null && EventManager.Instance != null)
            {
                yield return null;

                if (LevelController.Instance.State != LevelController.LevelState.KillCam)
                {
                    _explosion.DoFeedback(_targetHit);
                }
                else
                {
                    // Removing before adding keeps a second shatter during the same kill cam from
                    // attaching the handler twice.
                    EventManager.Instance.NotifyEvent -= WaitKillCam;
                    EventManager.Instance.NotifyEvent += WaitKillCam;
                }
            }

        }

        void WaitKillCam(EventManager.Event evt)
        {
            if (evt.eventType != EventManager.EventType.KillCamEnded)
            {
                return;
            }

            // The handler detaches right after the first KillCamEnded, so feedback plays once per
            // wait.
            _explosion.DoFeedback(_targetHit);

            EventManager.Instance.NotifyEvent -= WaitKillCam;
        }
    }

}
