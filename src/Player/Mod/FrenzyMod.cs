/*
 * A temporary, level-only tournament mod that rewards kill streaks. Once ModInLevelAction has
 * subscribed, it counts kills reported through the player's ShotHit event and clears the count on
 * ShotMiss. Each kill after the first in a streak scores the current count through
 * TournamentInGameController and shows UI feedback. FinalizeInLevelAction unsubscribes and clears
 * the streak state.
 */
using System.Collections;
using UnityEngine;

namespace Player.Mod
{
    [CreateAssetMenu(menuName = "FUG/Mod/ModData/Temporary/Frenzy")]
    public class FrenzyMod : TemporaryModData
    {
        /// <summary>
        /// Upper bound for the streak counter, set to the mod level by CalcSpecificModStat.
        /// </summary>
        private int _frenzyCap;
        private int _frenzyCapMax;
        private int _frenzyCounter;
        /// <summary>
        /// Lets FinalizeInLevelAction unsubscribe only after ModInLevelAction actually subscribed.
        /// </summary>
        private bool _hasInitialized;
        private bool _wasFrenzyHit;

        private TournamentInGameController _tournamentControl;
        public int FrenzyCount => _frenzyCounter;
        public bool WasFrenzyHit => _wasFrenzyHit;
        
        public override bool UseInAppAction => false;
        public override bool UseInLevelAction => true;

        private void ResetFrenzy(Vector3 hitPoint)
        {
            _frenzyCounter = 0;

            // The UI feedback is only swapped when a frenzy score was shown, so a miss without a
            // bonus leaves the UI as it is.
            if (_wasFrenzyHit)
            {
                _wasFrenzyHit = false;
                DismissGameUIFeedback(false);
                ShowGameUIFeedback(false);
            }
        }

        private void CheckFrenzy(Weapon.HitInfo[] hits)
        {
            if (hits == null || hits.Length == 0)
            {
                return;
            }

            // Only the first hit is checked: a killed person, a destroyed TournamentTargetReward,
            // or a Person.Explosion that killed someone.
            bool killedPerson = hits[0].Person != null && hits[0].Killed;
            bool killedBullseye = hits[0].Hitable != null && hits[0].Hitable.gameObject.GetComponent<TournamentTargetReward>() != null && hits[0].Hitable.Destoryed;
            bool killedVisitor = hits[0].Hitable != null && hits[0].Hitable.gameObject.GetComponent<Person.Explosion>() != null && hits[0].Hitable.gameObject.GetComponent<Person.Explosion>().KilledPerson;

            if (killedPerson || killedBullseye || killedVisitor)
            {
                FrenzyHit();
            }
        }

        private void FrenzyHit()
        {
            // The count is read before the clamped increment, so the first kill scores nothing;
            // e.g. with a cap of 3, successive kills score 0, 1, 2, 3, 3, and with a cap of 0 they
            // never score.
            if (_frenzyCounter > 0)
            {
                _tournamentControl.Scored(_frenzyCounter, 0.75f, true);
                _wasFrenzyHit = true;
                DismissGameUIFeedback(false);
                ShowGameUIFeedback(true);
            }

            _frenzyCounter = Mathf.Clamp(_frenzyCounter + 1, 0, _frenzyCap);
        }

        public override string GetModDescription()
        {
            return string.Format(Description, _frenzyCap);
        }

        public override string GetModMaxDescription()
        {
            return string.Format(Description, _frenzyCapMax);
        }

        protected override void CalcSpecificModStat(int modLevel)
        {
            _frenzyCap = modLevel;
            _frenzyCapMax = MaxLevel;
            DurationMinutes = CalcStat(modLevel, ModStatCurve.DefaultDurationCurve);
        }

        protected override void FinalizeInAppAction()
        {
        }

        protected override void FinalizeInLevelAction()
        {
            if (_hasInitialized == false)
            {
                return;
            }

            LevelController.Instance.Player.ShotMiss -= ResetFrenzy;
            LevelController.Instance.Player.ShotHit -= CheckFrenzy;

            _frenzyCounter = 0;
            _wasFrenzyHit = false;
        }

        protected override IEnumerator ModInAppAction()
        {
            yield return null;
        }

        protected override IEnumerator ModInLevelAction()
        {
            // Cleared before the one-frame wait, so a finalize that runs during that frame returns
            // without touching the events.
            _hasInitialized = false;

            yield return null;

            if (LevelController.Data.IsTournament == false || IsExcutingInLevel == false)
                yield break;
            
            _tournamentControl = TournamentInGameController.Instance;

            LevelController.Instance.Player.ShotMiss += ResetFrenzy;
            LevelController.Instance.Player.ShotHit += CheckFrenzy;

            _frenzyCounter = 0;
            _wasFrenzyHit = false;

            _hasInitialized = true;
        }
    }
}
