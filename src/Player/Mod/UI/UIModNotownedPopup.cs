/*
 * Popup for a mod the player does not own, showing its title and max-level description; cancel
 * plays the back sound and dismisses.
 */
using UnityEngine;
using UnityEngine.UI;
using TelneDor;
using Sniper;
using Player.Mod;

namespace Player.Mod.UI
{
    public class UIModNotownedPopup : UIModPopupEx
    {
        [SerializeField]
        Text _modNameLbl;

        [SerializeField]
        Text _modDescLbl;

        ModData _modInfo;

        public void OnCancel()
        {
            App.MenuMusic.PlayBackButtonClip();

            Dismiss();
        }

        public void SetupInfo(ModData modInfo)
        {
            if (modInfo == null)
            {
                return;
            }

            _modInfo = modInfo;

            _modNameLbl.text = _modInfo.Title;
            // Max stats are computed first so the description below reflects them.
            _modInfo.CalcSpecificModStatForMax();
            _modDescLbl.text = _modInfo.GetModMaxDescription();
        }

        public void SetupInfo(string title, string description)
        {
            // Sets the labels directly and leaves the stored mod unchanged.
            _modNameLbl.text = title;
            _modDescLbl.text = description;
        }

    }
}
