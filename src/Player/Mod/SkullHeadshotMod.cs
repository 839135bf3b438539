/*
 * Sets a point award equal to the mod level and a duration taken from the default duration curve.
 * GainPoints scores that award through a tournament controller and shows UI feedback. Both
 * coroutines only wait one frame, and both finalizers do nothing.
 */
using System.Collections;
using UnityEngine;
using App.Data;

namespace Player.Mod
{
    [CreateAssetMenu(menuName = "FUG/Mod/ModData/Temporary/Skull Headshot")]
    public class SkullHeadshotMod : TemporaryModData
    {
        private int _pointAward;
        private int _pointAwardMax;
        private TournamentInGameController _tourControl;

        public override bool UseInAppAction
        {
            get { return false; }
        }

        public override bool UseInLevelAction
        {
            get { return true; }
        }

        private void GainPoints()
        {
            // Passes 0.75 and true as Scored's extra arguments, then shows the UI feedback.
            _tourControl.Scored(_pointAward, 0.75f, true);
            ShowGameUIFeedback(true);
        }

        public override string GetModDescription()
        {
            return string.Format(Description, _pointAward);
        }

        public override string GetModMaxDescription()
        {
            return string.Format(Description, _pointAwardMax);
        }

        protected override void CalcSpecificModStat(int modLevel)
        {
            // The award equals the level, so level 4 gives 4 points. The max description uses
            // MaxLevel directly.
            _pointAward = modLevel;
            _pointAwardMax = MaxLevel;
            // DurationMinutes comes from the shared default duration curve at this level.
            DurationMinutes = CalcStat(modLevel, ModStatCurve.DefaultDurationCurve);
        }

        protected override void FinalizeInAppAction()
        {
        }

        protected override void FinalizeInLevelAction()
        {
        }

        protected override IEnumerator
            ModInAppAction()
        {
            yield return null;
        }

        protected override IEnumerator ModInLevelAction()
        {
            yield return null;
        }

    }
}
