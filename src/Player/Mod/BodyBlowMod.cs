/*
 * Makes a killing shot on a tournament target sometimes set off an explosion at the dead target's
 * position. The in-level coroutine subscribes RollExplosionChance to the player's ShotHit event;
 * that handler only records the target and raises _mustExplode. The coroutine checks the flag once
 * per frame and spawns the air or ground explosion prefab. It then either shows the feedback at
 * once or, when the level is in kill cam, hands the feedback to WaitKillCam and leaves the loop.
 * FinalizeInLevelAction removes both handlers only after setup has finished.
 */
using Person;
using System.Collections;
using UnityEngine;
using App.Data;

namespace Player.Mod
{
    [CreateAssetMenu(menuName = "FUG/Mod/ModData/Upgradable/Body Blow")]
    public class BodyBlowMod : UpgradableModData
    {
        [SerializeField]
        [Header("Body Blow Mod Config")]
        private GameObject _explosionGroundPrefab;
        [SerializeField]
        private GameObject _explosionAirPrefab;

        /// <summary>
        /// _successRate is the chance, from 0 to 1, that a kill explodes, rounded to two decimals.
        /// _successRateMax is the same value at MaxLevel and is used only for the max-level
        /// description.
        /// </summary>
        private float _successRate;
        private float _successRateMax;

        /// <summary>
        /// Set only after the ShotHit listener is added. FinalizeInLevelAction checks it so that it
        /// skips unsubscribing when the coroutine stopped early.
        /// </summary>
        private bool _hasInitialized;

        /// <summary>
        /// RollExplosionChance writes _targetHit and _mustExplode from the shot event, and the loop
        /// in ModInLevelAction reads them. _curExplosion holds the spawned explosion until its
        /// feedback runs.
        /// </summary>
        private GameObject _targetHit;
        private bool _mustExplode;
        private Explosion _curExplosion;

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
            // Description's {0} receives a percentage, so a rate of 0.23 shows as 23.
            return string.Format(Description, _successRate * 100);
        }

        public override string GetModMaxDescription()
        {
            return string.Format(Description, _successRateMax * 100);
        }

        protected override void CalcSpecificModStat(int modLevel)
        {
            float[] weaponDamages = new[] { 0.18f, 0.021f };
            // Multiplying by 100, rounding, then scaling by 0.01 keeps two decimals. For example,
            // 0.4567 becomes 45.67, rounds to 46 and is stored as 0.46.
            _successRate = Mathf.Round(CalcStat(modLevel, weaponDamages) * 100) * 0.01f;
            _successRateMax = Mathf.Round(CalcStat(MaxLevel, weaponDamages) * 100) * 0.01f;
        }

        protected override void FinalizeInAppAction()
        {

        }

        protected override void FinalizeInLevelAction()
        {
            // Unsubscribing needs a live LevelController. The flag is false when the coroutine
            // exited before adding any listener.
            if (_hasInitialized && LevelController.Instance != null)
            {
                LevelController.Instance.Player.ShotHit -= RollExplosionChance;
                EventManager.Instance.NotifyEvent -= WaitKillCam;
            }
        }

        protected override IEnumerator ModInAppAction()
        {
            yield return null;
        }

        protected override IEnumerator ModInLevelAction()
        {
            // Cleared before the one-frame wait, so a finalize during that frame skips
            // unsubscribing.
            _hasInitialized = false;
            yield return null;

            // Remove first cos we do not need to put this in every level
            if (!LevelController.Data.IsTournament)
                yield break;

            if (!IsExcutingInLevel)
                yield break;

            // Add listener
            LevelController.Instance.Player.ShotHit -= RollExplosionChance;
            // Removing the handler before adding it prevents a double subscription, which would
            // roll the chance twice per hit.
            LevelController.Instance.Player.ShotHit += RollExplosionChance;

            _mustExplode = false;
            _curExplosion = null;
            _hasInitialized = true;

            // The event handler only flags the explosion; spawning and feedback happen here, with
            // one check per frame.
            while (IsExcutingInLevel)
            {
                yield return null;
                if (_mustExplode)
                {
                    // A raised flag with no recorded target throws, which ends this coroutine.
                    if (_targetHit == null)
                        throw new UnityException("BodyBlowMod : Tried to explode but _targetHit is null !");

                    if (_targetHit.GetComponent<TournamentTargetReward>() != null)
                    {
                        TournamentTargetType targetType = _targetHit.GetComponent<TournamentTargetReward>().TargetType;

                        GameObject explosionGo = null;
                        // Special Mod for Jetpack Man
                        if (targetType == TournamentTargetType.JetpackMan)
                        {
                            // JetpackMan targets get the air explosion and every other type gets
                            // the ground one. Both spawn at the target's position with no
                            // rotation.
                            explosionGo = Instantiate(_explosionAirPrefab, _targetHit.transform.position, Quaternion.identity);
                        }
                        else
                        {
                            explosionGo = Instantiate(_explosionGroundPrefab, _targetHit.transform.position, Quaternion.identity);
                        }
                        explosionGo.transform.localScale = Vector3.one;

                        _curExplosion = explosionGo.GetComponent<Explosion>();
                        _curExplosion.Explode();

                        // Waits one frame after Explode, then checks whether the level has entered
                        // kill cam.
                        yield return null;

                        if (LevelController.Instance.State == LevelController.LevelState.KillCam)
                        {
                            // Wait to kill cam to end and then show feedback
                            EventManager.Instance.NotifyEvent -= WaitKillCam;
                            // Remove-then-add leaves exactly one WaitKillCam subscription. The
                            // break ends this coroutine, and the explosion's feedback is left to
                            // WaitKillCam.
                            EventManager.Instance.NotifyEvent += WaitKillCam;
                            break;
                        }

                        DoExplosionFeedBack();
                        _mustExplode = false;
                    }
                }
            }
        }

        /// <summary>
        /// Shows the UI feedback and lets the explosion run its own feedback on the target, then
        /// clears the flag and the explosion reference. It is called from the loop or, after a kill
        /// cam, from WaitKillCam.
        /// </summary>
        private void DoExplosionFeedBack()
        {
            ShowGameUIFeedback(true);
            _curExplosion.DoFeedback(_targetHit);

            _mustExplode = false;
            _curExplosion = null;
        }

        private void WaitKillCam(EventManager.Event evt)
        {
            // Null events are ignored. Only KillCamEnded triggers the deferred feedback; other
            // event types pass through.
            if (evt == null)
                return;

            // Kill cam ended
            if (evt.eventType == EventManager.EventType.KillCamEnded)
            {
                DoExplosionFeedBack();
            }
        }

        /// <summary>
        /// Runs on each player hit and looks only at the first entry of hits.
        /// </summary>
        private void RollExplosionChance(Weapon.HitInfo[] hits)
        {
            // Cannot explode bomber man
            if (hits[0].Person == null || CheckBomber(hits[0].Person.gameObject))
            {
                _mustExplode = false;
                return;
            }

            // Should not explode if target is not a tournament target
            if (!CheckForTournamentTarget(hits[0].Person.gameObject))
            {
                _mustExplode = false;
                return;
            }

            // Only a hit that left the target dead can trigger. Random.value lies between 0 and 1
            // inclusive, so with a rate of 0.23 roughly 23% of kills raise the flag. A failed roll
            // leaves the flag as it was.
            if (!hits[0].Person.IsAlive && (Random.value <= _successRate))
            {
                _targetHit = hits[0].Person.gameObject;
                _mustExplode = true;
            }
        }

        private bool CheckForTournamentTarget(GameObject go)
        {
            return go.GetComponent<TournamentTargetReward>() != null;
        }

        private bool CheckBomber(GameObject go)
        {
            return go.GetComponent<Explosion>() != null;
        }
    }
}
