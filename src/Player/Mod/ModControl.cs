/*
 * A MonoBehaviour that drives mods during a level: it destroys itself unless mods are allowed and
 * the level is a tournament; otherwise it calls Init on every non-null owned mod and listens to
 * level state changes. Moving from Briefing to Sniping runs Execute on each equipped mod that
 * executes in level. Being in KillCam or Ended stops equipped mods, and disabling the component
 * stops owned mods. LevelEnded removes both handlers once.
 */
using TelneDor.Core;
using UnityEngine;

namespace Player.Mod
{
    public class ModControl : MonoBehaviour
    {
        private bool _hasSubscribed;

        private bool _haveModsStarted;

        private void Awake()
        {
            _haveModsStarted = false;
            
            if (App.AllowMod == false || LevelController.Instance.LevelData.IsTournament == false)
            {
                Destroy(this);

                return;
            }

            LevelController.Instance.StateChanged += HandleStateChanged;
            LevelController.Instance.LevelEnded += HandleLevelEnded;
            _hasSubscribed = true;

            foreach (var mod in App.ModManager.OwnedMods)
            {
                if (mod != null)
                {
                    mod.Init();
                    _haveModsStarted = true;
                }
            }
        }

        private void OnDisable()
        {
            // Returns early when the App singleton or its ModManager no longer exists, so no mod
            // is touched.
            if (Singleton<App>.IsVaild == false || App.ModManager == null)
            {
                return;
            }

            if (_haveModsStarted)
            {
                foreach (var mod in App.ModManager.OwnedMods)
                {
                    if (mod != null)
                    {
                        mod.Stop();
                        _haveModsStarted = false;
                    }
                }
            }
        }

        private void HandleStateChanged(LevelController.LevelState oldStat)
        {
            // This stop runs on every state change that leaves the level in KillCam or Ended, not
            // only on the change into those states.
            if (LevelController.Instance.State == LevelController.LevelState.KillCam ||
                LevelController.Instance.State == LevelController.LevelState.Ended)
            {
                foreach (var mod in App.ModManager.EquippedMods)
                {
                    if (mod != null)
                    {
                        mod.Stop();
                        _haveModsStarted = false;
                    }
                }
            }
            
            // Execution needs Sniping as the new state and Briefing as the old one; any other way
            // into Sniping, such as from KillCam, runs nothing.
            if (LevelController.Instance.State != LevelController.LevelState.Sniping ||
                oldStat != LevelController.LevelState.Briefing)
            {
                return;
            }
            
            if(App.ModManager.EquippedMods == null)return;
            foreach (var mod in App.ModManager.EquippedMods)
            {
                if (mod != null && mod.ModInfo.IsExcutingInLevel)
                {
                    mod.Execute(this);
                }
            }
        }

        private void HandleLevelEnded()
        {
            if (_hasSubscribed)
            {
                LevelController.Instance.StateChanged -= HandleStateChanged;
                LevelController.Instance.LevelEnded -= HandleLevelEnded;
                _hasSubscribed = false;
            }
        }
    }
}
