/*
 * Slows game time for a while after a headshot, but only while the player is aiming. The
 * HeadshotScored handler rolls the chance, arms _mustSlowDown and resets the timer. The in-level
 * coroutine runs each frame: it advances that timer with clamped real time and eases
 * GameTime.TimeScale toward the slow-motion scale or back to 1. It also shows or dismisses UI
 * feedback at set thresholds. Finalize unsubscribes, forces the time scale back to 1 and dismisses
 * any feedback still on screen.
 */
using System.Collections;
using UnityEngine;
using App.Data;

namespace Player.Mod
{
    [CreateAssetMenu(menuName = "FUG/Mod/ModData/Upgradable/Slow Down")]
    public class SlowMotionMod : UpgradableModData
    {
        /// <summary>
        /// This is the target scale during slow motion. The two speeds below are Lerp rates, per
        /// second of real time, for slowing down and for returning.
        /// </summary>
        [SerializeField]
        [Header("Slow Motion Mod Config")]
        private float _slowMotionTimeScale;
        [SerializeField]
        [Range(0f, 2f)]
        private float _slowDownTransSpeed;
        [SerializeField]
        [Range(0f, 3f)]
        private float _slowDownReturnSpeed;

        private float _successRate;
        private float _slowDownTime;

        private float _successRateMax;
        private float _slowDownTimeMax;

        /// <summary>
        /// A successful roll arms _mustSlowDown and the loop never clears it; the effect ends once
        /// _timeElapsed passes _slowDownTime.
        /// </summary>
        private bool _mustSlowDown;
        private float _timeElapsed;
        private bool _resetTimer;
        /// <summary>
        /// Keeps Show and Dismiss paired, so each is called once per slow-down.
        /// </summary>
        private bool _isShowingFeedback;

        public override bool UseInAppAction
        {
            get { return false; }
        }

        public override bool UseInLevelAction
        {
            get { return true; }
        }

        public override string GetModDescription()
        {
            return string.Format(Description, _successRate * 100, _slowDownTime);
        }

        public override string GetModMaxDescription()
        {
            return string.Format(Description, _successRateMax * 100, _slowDownTimeMax);
        }

        protected override void CalcSpecificModStat(int modLevel)
        {
            float[] SICloseQuarter = new[] { 4.85f, 0.1575f };
            // Rounded to one decimal: 5.27 becomes 52.7, rounds to 53 and gives 5.3 seconds.
            _slowDownTime = Mathf.Round(CalcStat(modLevel, SICloseQuarter) *10) / 10f;
            _slowDownTimeMax = Mathf.Round(CalcStat(MaxLevel, SICloseQuarter) *10) / 10f;

            //PROB awareness SC when reach max lvl = 99.99%
            float[] SIAwareness = new[] { 0.2737f, 0.0263f };
            _successRate = Mathf.Round(CalcStat(modLevel, SIAwareness)*100) / 100f;
            _successRateMax = Mathf.Round(CalcStat(MaxLevel, SIAwareness)*100) / 100f;
        }

        protected override void FinalizeInAppAction()
        {

        }

        protected override void FinalizeInLevelAction()
        {
            // Remove listener
            LevelController.Instance.HeadshotScored -= RollSlowdownChance;

            _mustSlowDown = false;
            // The time scale is restored unconditionally, so leaving the level never keeps the
            // game slowed.
            GameTime.TimeScale = 1;
            if (_isShowingFeedback)
            {
                DismissGameUIFeedback(false);
                _isShowingFeedback = false;
            }
        }

        private void RollSlowdownChance()
        {
            // Strictly less than. Each success restarts the timer, so several headshots in a row
            // extend the slow-down.
            if (Random.value < _successRate)
            {
                _mustSlowDown = true;
                _timeElapsed = 0f;
            }
        }

        protected override IEnumerator ModInAppAction()
        {
            yield return null;
        }

        protected override IEnumerator ModInLevelAction()
        {
            _mustSlowDown = false;
            _timeElapsed = 0f;
            _isShowingFeedback = false;

            // Add listener
            LevelController.Instance.HeadshotScored += RollSlowdownChance;

            // Extra hack cos we cannot just check if aimming
            CameraMovement playerCam = LevelController.Instance.Player.CameraMovement;

            // Real time is used because it keeps advancing regardless of the reduced game time
            // scale.
            float lastTime = Time.realtimeSinceStartup;

            yield return null;

            while (IsExcutingInLevel)
            {
                // The frame delta is clamped to 0–0.02 s, so a long frame advances the timer and
                // the Lerp by at most 0.02. For example, a 0.1 s hitch counts as 0.02.
                float dt = Mathf.Clamp(Time.realtimeSinceStartup - lastTime, 0, 0.02f);
                lastTime = Time.realtimeSinceStartup;
                _timeElapsed += dt;

                // When the player is not aiming, time snaps straight back to 1 and the feedback is
                // dropped. The timer keeps running meanwhile.
                if (!playerCam.IsAiming)
                {
                    GameTime.TimeScale = 1;

                    if (_isShowingFeedback)
                    {
                        DismissGameUIFeedback(false);
                        _isShowingFeedback = false;
                    }
                }
                else
                {
                    if (_mustSlowDown && _timeElapsed < _slowDownTime)
                    {
                        // A Lerp factor of speed times dt eases exponentially. With speed 2 and dt
                        // 0.02, each frame closes 4% of the remaining gap.
                        GameTime.TimeScale = Mathf.Lerp(GameTime.TimeScale, _slowMotionTimeScale, _slowDownTransSpeed * dt);

                        // Feedback appears once the scale reaches 0.9 or lower during the
                        // slow-down. The return branch dismisses it once the scale climbs back to
                        // 0.8.
                        if (GameTime.TimeScale <= 0.9f && !_isShowingFeedback)
                        {
                            ShowGameUIFeedback(true);
                            _isShowingFeedback = true;
                        }
                    }
                    else
                    {
                        // Outside the slow-down window, or with nothing armed, the scale eases
                        // back toward 1 at the return speed.
                        GameTime.TimeScale = Mathf.Lerp(GameTime.TimeScale, 1, dt * _slowDownReturnSpeed);

                        if (GameTime.TimeScale >= 0.8f && _isShowingFeedback)
                        {
                            DismissGameUIFeedback(false);
                            _isShowingFeedback = false;
                        }
                    }
                }

                yield return null;
            }
        }
    }
}
