/*
 * Refreshes one region's mission map card from a RegionData. It shows only the pins the region
 * has, marks each pin locked and selected, and sets the background, progress sliders, lock overlay
 * and start-pack button. UpdateUI drives all of this and asks IsLocked about each pin. IsLocked in
 * turn calls the static CanPlayFirst checks, which read the user's first region and selected
 * weapon through App.User. The progress values are read from App.User.Regions.Selected, not from
 * the RegionData argument.
 */
using UnityEngine;
using System.Collections.Generic;
using Sniper.UI.Menus.Mission;
using System;
using DG.Tweening;
using UnityEngine.UI;
using Sniper;
using TelneDor.Util;

namespace Sniper.UI.Menus.Mission
{
    public class UITaskRegionType : MonoBehaviour
    {
        [SerializeField]
        private UIMapMissionPin[] _missionPins;
        [SerializeField]
        private RawImage _bg;
        [SerializeField]
        private Material _lockedMaterial;
        [SerializeField]
        private GameObject _content;
        [SerializeField]
        private GameObject _lock;
        [SerializeField]
        private Slider _levelProgress;
        /// <summary>
        /// Receives the same value as _levelProgress, so the two sliders always show the same fill.
        /// </summary>
        [SerializeField]
        private Slider _levelProgressCopy;
        /// <summary>
        /// These are segments of the special-level progress bar, each toggled by its own index. The
        /// copy list below gets the same pattern.
        /// </summary>
        [SerializeField]
        private List<GameObject> _specialSliderList;
        [SerializeField]
        private List<GameObject> _specialSliderListCopy;
        [SerializeField]
        private GameObject _startPackButton;

        public void UpdateUI(RegionData selected)
        {
            // With no pins assigned, nothing is refreshed, including the sliders and lock overlay
            // below.
            if (_missionPins != null && _missionPins.Length > 0)
            {
                LevelData.Type? selectedType = selected.SelectedLevelType;
                int selectedRepetitionIndex = selected.SelectedRepetitionIndex;

                for (int i = 0; i < _missionPins.Length; i++)
                {
                    if (_missionPins[i] != null)
                    {
                        // A pin is matched to the region by its type and repetition index. Pins
                        // for missions the region lacks are hidden and skipped.
                        if (!selected.HasType(_missionPins[i].Type, _missionPins[i].RepetitionIndex))
                        {
                            _missionPins[i].SetActiveSafe(false);
                            continue;
                        }

                        _missionPins[i].SetActiveSafe(true);
                        // The region's own lock state is passed in, and IsLocked may override it
                        // for repetition and special missions.
                        _missionPins[i].SetLocked(IsLocked(!selected.IsUnlocked, _missionPins[i].Type, _missionPins[i].RepetitionIndex, selected));
                        _missionPins[i].SetSelected(selectedType, selectedRepetitionIndex);
                    }
                }

                // The Unity object check keeps the current texture when the region has no
                // portrait.
                if (selected.RegionPreviewPortrait)
                    _bg.texture = selected.RegionPreviewPortrait;


                // Progress counts levels up to the top one, plus one when all are done. Example:
                // top level number 4 of 20, not all completed, gives 4 / 20 = 0.2. When Top is
                // null, the fill is 0.
                float levelFill = (App.User.Regions.Selected.NormalLevels.Top == null ? 0 : App.User.Regions.Selected.NormalLevels.Top.Number + (App.User.Regions.Selected.NormalLevels.IsAllCompleted ? 1 : 0)) / (float)App.User.Regions.Selected.NormalLevelsData.Count;
                _levelProgressCopy.value = levelFill;
                _levelProgress.value = levelFill;

                float specialLevelFil = (App.User.Regions.Selected.SpecialLevels.Top == null ? 0 : App.User.Regions.Selected.SpecialLevels.Top.Number + (App.User.Regions.Selected.SpecialLevels.IsAllCompleted ? 1 : 0)) / (float)App.User.Regions.Selected.SpecialLevels.Count;
                for (int i = 0; i < _specialSliderList.Count; i++)
                {
                    // The fill is scaled to five steps, and segment i shows while 5 × fill exceeds
                    // i. Example: a fill of 0.5 gives 2.5, so segments 0, 1 and 2 show and 3
                    // onward hide.
                    if (5f * specialLevelFil > i)
                    {
                        _specialSliderList[i].SetActiveFast(true);
                    }
                    else
                    {
                        _specialSliderList[i].SetActiveFast(false);
                    }
                }
                for (int i = 0; i < _specialSliderListCopy.Count; i++)
                {
                    if (5f * specialLevelFil > i)
                    {
                        _specialSliderListCopy[i].SetActiveFast(true);
                    }
                    else
                    {
                        _specialSliderListCopy[i].SetActiveFast(false);
                    }
                }

                // A locked region shows the lock, hides its content and swaps the background to
                // the locked material. An unlocked region clears the material back to the default.
                if (!selected.IsUnlocked)
                {
                    _lock.SetActiveFast(true);
                    _content.SetActiveFast(false);
                    _bg.material = _lockedMaterial;
                }
                else
                {
                    _lock.SetActiveFast(false);
                    _content.SetActiveFast(true);
                    _bg.material = null;
                }

                // The start-pack button shows only on the card for the user's first region,
                // compared by reference.
                if (_startPackButton)
                    _startPackButton.SetActiveFast(selected == App.User.Regions[0]);
            }
        }

        /// <summary>
        /// Decides a pin's lock state. A completed first level of the matching group always unlocks
        /// the pin. Otherwise the matching CanPlayFirst check must pass, after which the region
        /// lock applies; if it fails, the pin stays locked. Repetition index 0 uses the multi-kill
        /// check, 1 the wanted check and 2 the biological check. Other indexes and other types
        /// return the region lock unchanged. Example: region unlocked, RepetitionLevels[1] not
        /// completed, top normal level 4: the wanted check passes, so the result is false.
        /// </summary>
        private bool IsLocked(bool locked, LevelData.Type type, int repetitionIndex, RegionData selected)
        {
            switch (type)
            {
                case LevelData.Type.Repetition:
                    if (repetitionIndex == 0)
                        return !selected.RepetitionLevels[0].IsCompleted ? (CanPlayFirstMultiKillMission() ? locked : true) : false;
                    else if (repetitionIndex == 1)
                        return !selected.RepetitionLevels[1].IsCompleted ? (CanPlayFirstWantedMission() ? locked : true) : false;
                    else if (repetitionIndex == 2)
                        return !selected.RepetitionLevels[2].IsCompleted ? (CanPlayFirstBiologicalMission() ? locked : true) : false;
                    break;
                case LevelData.Type.Special:
                    return !selected.SpecialLevels[0].IsCompleted ? (CanPlayFirstSpecOps() ? locked : true) : false;
            }
            return locked;
        }

        /// <summary>
        /// Gate for the first special mission, judged on the first region. No selected weapon or a
        /// top normal level below 5 blocks it, and a level above 20 allows it. From 5 to 20, the
        /// selected weapon's upgrades must beat the first special level's weapon requirements.
        /// Example: top level 12 falls through to the weapon comparison.
        /// </summary>
        public static bool CanPlayFirstSpecOps()
        {
            if (!App.User.SelectedWeapon)
                return false;
            if (App.User.Regions[0].NormalLevels.Top.Number < 5)
                return false;
            if (App.User.Regions[0].NormalLevels.Top.Number > 20)
                return true;
            return App.User.SelectedWeapon.UpgradeParams.IsBetterThan(App.User.Regions[0].SpecialLevels[0].WeaponRequirements);
        }

        /// <summary>
        /// Requires a selected weapon and a top normal level of 19 or higher in the first region.
        /// </summary>
        public static bool CanPlayFirstMultiKillMission()
        {
            if (!App.User.SelectedWeapon)
                return false;
            return App.User.Regions[0].NormalLevels.Top.Number >= 19;
        }

        /// <summary>
        /// Same shape as the multi-kill gate, with a threshold of level 4.
        /// </summary>
        public static bool CanPlayFirstWantedMission()
        {
            if (!App.User.SelectedWeapon)
                return false;
            return App.User.Regions[0].NormalLevels.Top.Number >= 4;
        }

        /// <summary>
        /// Same shape as the multi-kill gate, with a threshold of level 13.
        /// </summary>
        public static bool CanPlayFirstBiologicalMission()
        {
            if (!App.User.SelectedWeapon)
                return false;
            return App.User.Regions[0].NormalLevels.Top.Number >= 13;
        }

        public void UpdateSize(int index)
        {
        }
    }
}
