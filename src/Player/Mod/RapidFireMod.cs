/*
 * A temporary stat mod that speeds up firing and shortens reloads: CalcSpecificModStat derives
 * both multipliers and the duration from the mod level, and ApplyMod scales the weapon parameters
 * it is given.
 */
using UnityEngine;

namespace Player.Mod
{
    [CreateAssetMenu(menuName = "FUG/Mod/ModData/Temporary/Rapid Fire")]
    public class RapidFireMod : TempStatModData
    {
        private float _fireRateMult;
        private float _reloadTimeMult;
        
        private float _fireRateMultMax;
        private float _reloadTimeMultMax;

        public override WeaponDatas.IParams ApplyMod(WeaponDatas.IParams param)
        {
            param.FireRate *= 1 + _fireRateMult;
            // Reload time only shrinks and is clamped at 1; e.g. 2.0 with a multiplier of -0.1
            // gives 1.8, while 1.05 gives 0.945, which is raised to 1.
            param.ReloadTime = Mathf.Clamp(param.ReloadTime * (1 + _reloadTimeMult), 1, param.ReloadTime);

            return param;
        }

        public override string GetModDescription()
        {
            return string.Format(Description, _fireRateMult * 100, Mathf.Abs(_reloadTimeMult) * 100);
        }

        public override string GetModMaxDescription()
        {
            return string.Format(Description, _fireRateMultMax * 100, Mathf.Abs(_reloadTimeMultMax) * 100);
        }

        protected override void CalcSpecificModStat(int modLevel)
        {
            DurationMinutes = CalcStat(modLevel, ModStatCurve.DefaultDurationCurve);

            var mult = new[] { 0f, 0.2f };
            _fireRateMult = CalcStat(modLevel, mult);
            _fireRateMultMax = CalcStat(MaxLevel, mult);
            
            // Reuses the array with a negative second entry, so the reload multiplier comes out
            // negative and the descriptions show it as a positive percent through Mathf.Abs.
            mult[1] = -0.045f;
            _reloadTimeMult = CalcStat(modLevel, mult);
            _reloadTimeMultMax = CalcStat(MaxLevel, mult);
        }
    }
}
