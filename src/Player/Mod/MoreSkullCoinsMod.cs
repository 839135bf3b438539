/*
 * A temporary, level-only tournament mod that raises the score cap. After a one-frame wait,
 * ModInLevelAction sets the tournament controller's CapBonus to the mission's target score times a
 * level-based multiplier, turns UseCapBonus on and sets the kill bar up again with the target
 * points. FinalizeInLevelAction turns the bonus off only if that setup completed.
 */
using System.Collections;
using UnityEngine;

namespace Player.Mod
{
    [CreateAssetMenu(menuName = "FUG/Mod/ModData/Temporary/More Skull Coin")]
    public class MoreSkullCoinsMod : TemporaryModData
    {
        [Header("Extra Points Config")]
        private float _pointMult;

        private float _pointMultMax;

        private Sniper.UI.Menus.UIControl _menuControl;
        private TournamentInGameController _tournamentControl;
        private bool _hasInitialized;

        public float PointMult => _pointMult;

        public override bool UseInAppAction => false;
        public override bool UseInLevelAction => true;

        public override string GetModDescription()
        {
            return string.Format(Description, _pointMult * 100);
        }

        public override string GetModMaxDescription()
        {
            return string.Format(Description, _pointMultMax * 100);
        }

        protected override void CalcSpecificModStat(int modLevel)
        {
            var mult = new[] {0.065f, 0.0367f };
            // Rounded to two decimals; e.g. a CalcStat result of 0.1234 becomes round(12.34) = 12,
            // times 0.01 = 0.12, which the description shows as 12.
            _pointMult = Mathf.Round(CalcStat(modLevel, mult) * 100) * 0.01f;
            _pointMultMax = Mathf.Round(CalcStat(MaxLevel, mult) * 100) * 0.01f;

            DurationMinutes = CalcStat(modLevel, ModStatCurve.DefaultDurationCurve);
        }

        protected override void FinalizeInAppAction()
        {
            
        }

        protected override void FinalizeInLevelAction()
        {
            if (_hasInitialized)
            {
                _tournamentControl.UseCapBonus = false;
                _hasInitialized = false;
            }
        }

        protected override IEnumerator ModInAppAction()
        {
            yield return null;
        }

        protected override IEnumerator ModInLevelAction()
        {
            // Cleared before the wait so a finalize during that frame leaves UseCapBonus alone.
            _hasInitialized = false;

            yield return null;

            if (LevelController.Data.IsTournament == false || IsExcutingInLevel == false)
                yield break;
            
            _tournamentControl = TournamentInGameController.Instance;

            var tournamentData = LevelController.Instance.LevelData as TournamentRepetitionLevelData;
            var difficultyData = tournamentData.GetDifficultyData(tournamentData.CurrentMissionInfo);

            // E.g. a target score of 1000 with a multiplier of 0.12 gives a cap bonus of 120.
            int capBonus = Mathf.RoundToInt((difficultyData.TargetScore * _pointMult));

            _tournamentControl.CapBonus = capBonus;
            _tournamentControl.UseCapBonus = true;

            // Set up again after CapBonus and UseCapBonus change, so the kill bar reads
            // TargetPoints after the bonus is in place.
            LevelController.Instance.HUD.KillBar.Setup(_tournamentControl.TargetPoints);

            _hasInitialized = true;
        }
    }
}
