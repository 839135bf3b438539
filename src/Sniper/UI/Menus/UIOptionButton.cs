/*
 * Shows a marker on the options button until the player first opens options, tracked by the saved
 * OptionAct preference, and forwards each click to the social window's options screen.
 */
using DG.Tweening;
using TelneDor.Core;
using TelneDor.Menu;
using TelneDor.Util;
using UnityEngine;
using UnityEngine.UI;

namespace Sniper.UI.Menus
{
    public class UIOptionButton : MonoBehaviour
    {
        [SerializeField] GameObject _mark;
        [SerializeField] Button _optionBtn;
        [SerializeField] UISocialWindow _socialWindow;

        private void OnEnable()
        {
            _optionBtn.onClick.AddListener(OnOptionClick);
            UpdateUI();
        }

        private void OnDisable()
        {
            _optionBtn.onClick.RemoveListener(OnOptionClick);
        }

        private void UpdateUI()
        {
            _mark.SetActive(CustomPrefs.GetInt("OptionAct", 0) == 0);
        }

        private void OnOptionClick()
        {
            // The first click sets OptionAct to 1, saves and hides the marker; UISocialWindow
            // reads the same key for its own marker.
            if(CustomPrefs.GetInt("OptionAct",0) == 0)
            {
                CustomPrefs.SetInt("OptionAct", 1);
                App.SaveGame();
                UpdateUI();
            }
            _socialWindow.OpenOptionsWindow();
        }
    }
}
