/*
 * Counts down a random start delay, but only while the level is in the Sniping state. At zero it
 * kills a random entry of the level's target list and restarts the countdown from a random
 * interval.
 */
using TelneDor.Util;
using TelneDor.Util.Utils;
using UnityEngine;

namespace Person
{
    public class KillRandomTarget : MonoBehaviour
    {
        [SerializeField]
        private Range _interval;

        [SerializeField]
        private Range _startDelay;

        private float _currentCount;

        private KillerOfPerson _killer;


        // Use this for initialization
        void Start()
        {
            _currentCount = _startDelay.RandomValue;

            _killer = GetComponent<KillerOfPerson>();
        }

        // Update is called once per frame
        void Update()
        {
            if (LevelController.Instance.State == LevelController.LevelState.Sniping)
            {
                _currentCount -= Time.deltaTime;
                if (_currentCount <= 0)
                {
                    KillSomeone();
                    // Any overshoot below zero is dropped, and the wait restarts even when the
                    // list was empty.
                    _currentCount = _interval.RandomValue;
                }
            }
        }

        private void KillSomeone()
        {
            var activePersons = LevelController.Instance.TargetList;

            if (activePersons == null || activePersons.Count == 0)
            {
                return;
            }

            // The int overload excludes the maximum, so a count of 3 picks index 0, 1 or 2.
            var randomTarget = activePersons[Random.Range(0, activePersons.Count)];

            var tournamentTargetReward = randomTarget.GetComponent<TournamentTargetReward>();
            if (tournamentTargetReward != null)
            {
                // Called before the kill so the victim's reward ignores points.
                tournamentTargetReward.IgnorePoints();
            }

            _killer.KillTarget(randomTarget);
        }
    }
}
