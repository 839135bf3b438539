/*
 * Shows one mod's details in a popup and lets the player equip or unequip it. SetupInfo fills the
 * labels from the given mod and records whether it is equipped. OnPressedEquipButton then branches
 * on that flag, on an already equipped mod with the same info, and on the free slot count. When
 * every slot is taken it hides the container so a slot can be picked. SelectSlot or
 * OnPressedUnequipYes then finishes the swap, and _pressedSlot carries the chosen slot between
 * them. MustDismiss undoes the back-navigation block that SetupInfo adds during the tutorial,
 * hides any overlays and closes the popup when allowed.
 */
using DG.Tweening;
using TelneDor.Menu;
using Player.Mod;
using Sniper.UI.Menus;
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace Player.Mod.UI
{
    public class UIModPopup : UIModPopupEx
    {
        private ModItem _modObj;
        /// <summary>
        /// Set only in SetupInfo, so it reflects the equip state at the time the popup was filled,
        /// not any change made afterwards.
        /// </summary>
        private bool    _isEquipped;
        [SerializeField] private UIModStore _modStore;
        [SerializeField] private UIControl  _control;
        [SerializeField] private Text       _equipBtnLbl;
        [SerializeField] private Text       _modNameLbl;
        [SerializeField] private Text       _modTypeLbl;
        [SerializeField] private Text       _modDescLbl;
        [SerializeField] private Text       _modMaxDescLbl;
        [SerializeField] private Text       _modLvlLbl;
        [SerializeField] private Text       _tempModDuration;
        [SerializeField] private Slider     _upgrModXpProgressBar;
        [SerializeField] private Text       _upgrModXpLbl;
        [SerializeField] private GameObject _unequipConfirm;
        [SerializeField] private GameObject _tutorial;
        [SerializeField] private GameObject _sameKindError;
        [SerializeField] private DOTweenAnimation _sameKindErrorAnimation;
        [SerializeField] private AudioSource      _sameKindErrorAudio;
        [SerializeField] private GameObject _selectSlotGo;

        /// <summary>
        /// -1 means no slot was picked, and OnPressedUnequipYes then equips into a free slot
        /// instead of replacing one.
        /// </summary>
        private int _pressedSlot = -1;


        public void OnCancel()
        {
            App.MenuMusic.PlayBackButtonClip();
            Dismiss();
        }

        /// <summary>
        /// Sets up the Mod Info Popup with the mod's information
        /// This also sets up the Mod types accordingly
        /// </summary>
        /// <param name="modItem"></param>
        public void SetupInfo(ModItem modItem, bool showTutorial)
        {
            // Hide a confirmation left open from an earlier use, so each setup starts on the main
            // view.
            if (_unequipConfirm)
                _unequipConfirm.SetActive(false);

            // Clear the previous slot choice so it cannot carry over into this mod's equip flow.
            _pressedSlot = -1;

            if (modItem == null)
            {
                throw new UnityEngine.UnityException("ModInfoPopUp.SetUpInfo: null reference of mod!");
            }

            _modObj     = modItem;
            _isEquipped = App.ModManager.EquippedMods.Contains(_modObj);

            _modNameLbl.text    = _modObj.ModInfo.Title;
            _modLvlLbl.text     = string.Format(Localization.Get("ModLvl", true).ToUpper(), _modObj.CurrentLevel);
            _modDescLbl.text    = _modObj.ModDescription;
            _modMaxDescLbl.text = Localization.Get("ModLvlMax", true) + _modObj.ModMaxDescriptionDontUpdate;

            if (_modObj.ModType == ModType.Permanent)
            {
                _modTypeLbl.text = _modObj.ModInfo.ModTypeString;

                _tempModDuration.gameObject.SetActive(false);
                _upgrModXpProgressBar.gameObject.SetActive(true);

                _modObj.UpdateStat();

                // Worked example: 1 of 200 XP gives 0.005, which is below 0.01 and is shown as an
                // empty bar. 50 of 200 gives 0.25, and the label reads "25.00%".
                float progressRate = (float)_modObj.CurrentXp / _modObj.XpToNextLvl;
                if (progressRate > 0 && progressRate < 0.01f)
                    progressRate = 0f;
                
                _upgrModXpProgressBar.value = progressRate;

                if (_upgrModXpLbl != null)
                {
                    _upgrModXpLbl.gameObject.SetActive(true);
                    progressRate = progressRate * 100;
                    _upgrModXpLbl.text = string.Format("{0:0.00}%", progressRate);
                }

                // At max level the bar is forced full and the label reads MAX, whatever the XP
                // values are.
                if (_modObj.CurrentLevel == _modObj.ModInfo.MaxLevel)
                {
                    if (_upgrModXpLbl != null)
                        _upgrModXpLbl.text = "MAX";

                    _upgrModXpProgressBar.value = 1f;
                }
            }
            else if (_modObj.ModType == ModType.Temporary)
            {
                _modTypeLbl.text = _modObj.ModInfo.ModTypeString;

                _tempModDuration.gameObject.SetActive(true);
                _upgrModXpProgressBar.gameObject.SetActive(false);

                if (_upgrModXpLbl != null)
                    _upgrModXpLbl.gameObject.SetActive(false);

                _modObj.UpdateStat();
                // Temporary mods are expected to carry TemporaryModData, the only info type here
                // that provides DurationString.
                _tempModDuration.text =  (_modObj.ModInfo as TemporaryModData).DurationString;
            }

            _equipBtnLbl.text = _isEquipped ? Localization.Get("UnequipButton", true).ToUpper() : Localization.Get("EquipButton", true).ToUpper();

            if(_tutorial)
                _tutorial.SetActive(showTutorial);
          
            // Back navigation is blocked only while the tutorial is shown.
            if (!showTutorial)
                return;

            //if new remove the block called before so we dont block it doble
            _control.CanGoBack -= BlockBack;
            _control.CanGoBack += BlockBack;
        }

        /// <summary>
        /// Subscribed to CanGoBack. Returning false vetoes going back until MustDismiss
        /// unsubscribes it.
        /// </summary>
        private bool BlockBack()
        {
            return false;
        }

        public void Show(Vector3 pos)
        {
            Show(pos, null);
        }

        /// <summary>
        /// Reset the sub-views, because slot selection or the same-kind error may have left the
        /// container hidden or the error visible.
        /// </summary>
        public override void Show(Vector3 pos, Action<UIWindow> callback)
        {
            _container.gameObject.SetActive(true);
            _selectSlotGo.SetActive(false);
            _sameKindError.SetActive(false);
            base.Show(pos, callback);
        }

        public void OnPressedEquipButton()
        {
            if (_isEquipped)
            {
                // An equipped temporary mod needs confirmation first. OnPressedUnequipYes logs it
                // as destroyed when it is unequipped.
                if (_modObj.ModType == ModType.Temporary
                    && _unequipConfirm != null)
                {
                    _unequipConfirm.SetActive(true);
                    return;
                }
                else
                {
                    App.ModManager.UnequipMod(_modObj);
                    MustDismiss();
                }
            }
            else
            {
                // Matching is on ModInfo, so a different item with the same info counts as a
                // duplicate. Rewinding restarts the error animation on repeated presses.
                if (App.ModManager.EquippedMods.FirstOrDefault((m)=>m.ModInfo == _modObj.ModInfo) != null)
                {
                    _sameKindError.SetActive(true);
                    _sameKindErrorAnimation.DORewind();
                    _sameKindErrorAnimation.DOPlayForward();
                    
                    if(_sameKindErrorAudio != null)
                        _sameKindErrorAudio.Play();
                    return;
                }
                
                // Full slots lead to slot selection, and any free slot equips directly.
                if (App.ModManager.EquippedMods.Count == App.ModManager.AvailableModSlotCount)
                {
                    ShowSelectSlot();
                }
                else if (App.ModManager.EquippedMods.Count < App.ModManager.AvailableModSlotCount)
                {
                    App.ModManager.EquipMod(_modObj);
                    MustDismiss();
                }
                else if (App.ModManager.EquippedMods.Count > App.ModManager.AvailableModSlotCount)
                {
                    throw new UnityException("ModInfoPopUp: Error more Mods equipped than Available Slots!!!!");
                }
            }
            // Reached after a direct unequip, an equip or the switch to slot selection. The
            // confirmation and duplicate paths return before it.
            App.MenuMusic.PlayEquipWeaponSound();

        }

        /// <summary>
        /// The popup stays open with its info hidden while the store highlights slots. SelectSlot
        /// completes this step.
        /// </summary>
        private void ShowSelectSlot()
        {
            _container.gameObject.SetActive(false);
            _selectSlotGo.gameObject.SetActive(true);
            _modStore.HighlightSlotForSelected();
        }

        public void SelectSlot(ModSlot slot)
        {
            // The index is kept so OnPressedUnequipYes can replace the same slot after
            // confirmation.
            _pressedSlot = App.ModManager.GetModSlotIndex(slot);

            // Replacing a temporary mod destroys it, so that case asks for confirmation instead of
            // swapping at once.
            if (App.ModManager.EquippedMods[_pressedSlot].ModType != ModType.Temporary)
            {
                App.ModManager.EquipMod(_modObj, slot);
                MustDismiss();
            }
            else
            {
                _container.gameObject.SetActive(false);
                _unequipConfirm.SetActive(true);
            }
        }

        /// <summary>
        /// Three cases. If this mod is equipped, it is unequipped. If no slot was picked, it is
        /// equipped into a free slot. Otherwise it replaces the mod at _pressedSlot. Each case logs
        /// a destroyed mod.
        /// </summary>
        public void OnPressedUnequipYes()
        {
            _unequipConfirm.gameObject.SetActive(false);
            if (App.ModManager.EquippedMods.Contains(_modObj))
            {
                App.ModManager.UnequipMod(_modObj);
                ModAnalystics.LogDestroyMod(_modObj);
            }
            else if (_pressedSlot < 0)
            {
                App.ModManager.EquipMod(_modObj);
                ModAnalystics.LogDestroyMod(App.ModManager.EquippedMods.Last());
            }
            else
            {
                // Read before EquipMod overwrites the slot, so the log receives the replaced mod
                // rather than the new one.
                var destroyed = App.ModManager.EquippedMods[_pressedSlot];
                App.ModManager.EquipMod(_modObj, _pressedSlot);
                ModAnalystics.LogDestroyMod(destroyed);
            }
            
            MustDismiss();
        }

        public void MustDismiss()
        {
            // Removing a handler that was never added does nothing, so this is harmless when no
            // tutorial was shown.
            _control.CanGoBack -= BlockBack;

            if (_unequipConfirm != null &&                                          
                _unequipConfirm.gameObject.activeInHierarchy)
                _unequipConfirm.gameObject.SetActive(false);

            if (_tutorial != null &&                                          
                _tutorial.gameObject.activeInHierarchy)
                _tutorial.gameObject.SetActive(false);
            
            if (_sameKindError != null &&                                          
                _sameKindError.gameObject.activeInHierarchy)
                _sameKindError.gameObject.SetActive(false);

            // Overlays are cleared even when the window cannot be dismissed.
            if (CanDismiss)
            {
                Dismiss();
            }
        }
    }
}
