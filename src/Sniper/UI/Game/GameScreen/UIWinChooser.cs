/*
 * Exposes Next and Retry events for listeners and a LockButtons flag that only code in the same
 * assembly can set.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace Sniper.UI.Game.GameScreen
{
    public class UIWinChooser : MonoBehaviour
    {
        public bool LockButtons { get; internal set; }

        public event System.Action Next;
        public event System.Action Retry;

        public void SetInfo(string v, RewardsData.Info missionReward)
        {
        }
    }
}
