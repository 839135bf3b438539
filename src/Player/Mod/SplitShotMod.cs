/*
 * Temporarily swaps the player's weapon for a spread-firing copy in tournament levels, except when
 * the weapon is a shotgun. The in-level coroutine disables the original Weapon and adds a
 * WeaponSpread component cloned from it. It then switches the player's weapon behavior and
 * kill-cam bullet and sets _canApplySplit. While that flag is set, ApplyMod overrides the spread
 * and shot count in the weapon parameters. Finalize disables and destroys the spread component,
 * re-enables the original and switches the behavior back.
 */
using System;
using System.Collections;
using UnityEngine;
using TelneDor.Util;
using App.Data;

namespace Player.Mod
{
    [CreateAssetMenu(menuName = "FUG/Mod/ModData/Temporary/Split Shot")]
    public class SplitShotMod : TempStatModData
    {
        /// <summary>
        /// Kept so that finalize can re-enable the same Weapon that the spread copy replaced.
        /// </summary>
        private Weapon _origWeaponConfig;
        private WeaponSpread _shotConfig;
        /// <summary>
        /// Gates both ApplyMod and FinalizeInLevelAction; it is set only after the swap completes.
        /// </summary>
        private bool _canApplySplit;
        private float _spread;
        private int _shotCount;
        private int _shotCountMax;

        // Mod setting
        [Header("Spread Weapon Config")]
        [SerializeField]
        private GameObject _bulletPrefab;
        [SerializeField]
        private Utils.Range _spreadMaxHits;
        [SerializeField]
        private AnimationCurve _spreadCurve;
        [SerializeField]
        private AnimationCurve _damageOverDistanceCurve;
        [SerializeField]
        private AnimationCurve _damageFalloffCurve;
        [SerializeField]
        private float _spreadRecoverSpeed;
        [SerializeField]
        private float _spreadSensitivity;
        /// <summary>
        /// Passed, together with the raycast mask, into WeaponSpread.Clone.
        /// </summary>
        [SerializeField]
        private float _headshotChance;
        [SerializeField]
        private LayerMask _visibilityMask; //raycast mask

        #region accessors

        public bool CanApplySplit
        {
            get { return _canApplySplit; }
        }

        public Utils.Range SpreadMaxHits
        {
            get { return _spreadMaxHits; }
        }

        public AnimationCurve SpreadCurve
        {
            get { return _spreadCurve; }
        }

        public AnimationCurve DamageOverDistanceCurve
        {
            get { return _damageOverDistanceCurve; }
        }

        public AnimationCurve DamageFalloffCurve
        {
            get { return _damageFalloffCurve; }
        }

        public float SpreadRecoverSpeed
        {
            get { return _spreadRecoverSpeed; }
        }

        public float SpreadSensitivity
        {
            get { return _spreadSensitivity; }
        }

        #endregion accessors
        
        public override bool UseInLevelAction
        {
            get { return true; }
        }

        protected override IEnumerator ModInLevelAction()
        {
            // Cleared first, so a skipped setup leaves ApplyMod returning parameters unchanged and
            // finalize doing nothing.
            _canApplySplit = false;

            // Not yet working for shotgun
            if (LevelController.Instance != null
                && LevelController.Data.IsTournament
                && LevelController.Instance.PlayerWeapon.WeaponCatagory != WeaponDatas.Category.Shotgun
                && IsExcutingInLevel)
            {
                _origWeaponConfig = LevelController.Instance.Player.Weapon;
                GameObject go = _origWeaponConfig.gameObject;

                // The original is disabled before the spread component is added to the same
                // GameObject, so only one of the two is active.
                _origWeaponConfig.enabled = false;

                _shotConfig = go.AddComponent<WeaponSpread>();

                _shotConfig.Clone(_origWeaponConfig, _headshotChance, _visibilityMask);

                // Disable the Original Weapon
                LevelController.Instance.Player.ChangeWeaponBehavior();
                // Set new Bullet for killcam
                LevelController.Instance.Player.ChangeKillCamBullet(_bulletPrefab);
                _canApplySplit = true;
            }

            yield return null;
        }

        protected override void FinalizeInLevelAction()
        {
            if (!_canApplySplit)
                return;
            // Reverses the setup order: spread off, original on, behavior switched back, then the
            // added component destroyed.
            _shotConfig.enabled = false;
            _origWeaponConfig.enabled = true;
            // Enable the Original Weapon
            LevelController.Instance.Player.ChangeWeaponBehavior();

            Destroy(_shotConfig);
        }

        public override WeaponDatas.IParams ApplyMod(WeaponDatas.IParams param)
        {
            if (!_canApplySplit)
                return param;
            // Overwrites only Spread and ShotCount on the incoming parameters and returns that
            // same object.
            param.Spread = _spread;
            param.ShotCount = _shotCount;
            return param;
        }

        public override string GetModDescription()
        {
            return string.Format(Description, _shotCount);
        }

        public override string GetModMaxDescription()
        {
            // The max description starts with a localized max-level label.
            return Localization.Get("ModLvlMax", true) + string.Format(Description, _shotCountMax);
        }

        protected override void CalcSpecificModStat(int modLevel)
        {
            // The shot count is the level plus five, so level 3 fires 8 projectiles. Spread and
            // duration come from CalcStat curves.
            _shotCount = modLevel + 5;
            _shotCountMax = MaxLevel + 5;
            float[] rageHS = new float[] { 0.95f, 0.11f };
            _spread = CalcStat(modLevel, rageHS);
            DurationMinutes = CalcStat(modLevel, ModStatCurve.DefaultDurationCurve);
        }
    }
}
