/*
 * Drives one toggle on the region map: it shows a region's title, preview image and lock state,
 * and keeps its on/off state matching the user's selected region. Turning the toggle on makes its
 * region the selected one, carrying over the level type and repetition index from the region that
 * was selected before. It listens for selection changes and region unlocks, and refreshes itself
 * on enable, on unlock and whenever Data is set to a different region. Both subscriptions are made
 * in Awake and removed in OnDestroy.
 */
using TelneDor.Core;
using TelneDor.Util;
using UnityEngine;
using UnityEngine.UI;

namespace Sniper.UI.Menus.Mission
{
    public class UIMapRegionItem : UIToggleMove
    {
        [SerializeField]
        RegionData          _data;
        [SerializeField]
        GameObject          _lockedObject;
        [SerializeField]
        Text[]              _titleLabels;
        [SerializeField]
        RawImage            _regionPreviewPortrait;
        [SerializeField]
        Material            _lockedMaterial;

        /// <summary>
        /// Assigning the same region again does nothing; only a different value triggers a refresh.
        /// </summary>
        public RegionData Data
        {
            get
            {
                return _data;
            }
            set
            {
                if (_data != value)
                {
                    _data = value;
                    UpdateUI();
                }
            }
        }

        /// <summary>
        /// Fetched lazily so the property can be used even before Awake has cached the component.
        /// </summary>
        public Toggle Toggle
        {
            get
            {
                if (_toggle == null)
                    _toggle = this.GetComponent< Toggle >();
                return _toggle;
            }
        }
        
        /// <summary>
        /// Reads back from the lock object's active state, so that object is the single source of
        /// truth for the locked flag.
        /// </summary>
        public bool Locked
        {
            get
            {
                return _lockedObject.activeSelf;
            }
            set
            {
                Utils.SetActiveFast(_lockedObject, value);
                // A locked region cannot be toggled on, so the user cannot select it.
                Toggle.interactable = !value;
                
                // Locked previews get the locked material; any other case clears the material back
                // to the default.
                if (value == true && _regionPreviewPortrait != null)
                {
                    _regionPreviewPortrait.material = _lockedMaterial;
                }
                else
                {
                    _regionPreviewPortrait.material = null;
                }
            }
        }

        /// <summary>
        /// Subscribes to the shared region events and to the toggle; OnDestroy removes all three.
        /// </summary>
        public void Awake()
        {
            _toggle = this.GetComponent< Toggle >();
            m_ThisRt = this.GetComponent< RectTransform >();
            App.User.Regions.SelectedRegionChanged += OnSelectedRegionChanged;
            Toggle.onValueChanged.AddListener( OnToggleValueChanged );
            App.User.Regions.RegionUnlocked += OnRegionUnlocked;
        }

        void OnSelectedRegionChanged( RegionData selected, RegionData previous )
        {
            // Turns this toggle off when its region was the one selected before.
            if ( previous == this.Data &&
                 Toggle.isOn == true )
            {
                Toggle.isOn = false;
            }
        }

        /// <summary>
        /// Only the item showing the unlocked region refreshes, which clears its lock overlay and
        /// re-enables its toggle.
        /// </summary>
        void OnRegionUnlocked( RegionData region )
        {
            if ( region == this.Data )
            {
                UpdateUI();
            }
        }

        public void OnEnable()
        {
            UpdateUI();
        }

        public void OnDestroy()
        {
            this.Toggle.onValueChanged.RemoveListener( OnToggleValueChanged );
            // The App singleton may already be gone during shutdown, so the region events are only
            // unsubscribed while it is still valid.
            if ( Singleton< App >.IsVaild )
            {
                App.User.Regions.SelectedRegionChanged -= OnSelectedRegionChanged;
                App.User.Regions.RegionUnlocked -= OnRegionUnlocked;
            }
        }

        /// <summary>
        /// Only the turn-on edge with a region assigned matters; turning off is driven by
        /// OnSelectedRegionChanged on the previously selected item.
        /// </summary>
        public void OnToggleValueChanged( bool isOn )
        {
            if ( Toggle.isOn == true &&
                 this.Data )
            {
                var region = _data;
                // The level type and repetition index are copied from the current selection before
                // switching, so the player's mode choice carries over to the new region.
                region.SelectedLevelType = App.User.Regions.Selected.SelectedLevelType;
                region.SelectedRepetitionIndex = App.User.Regions.Selected.SelectedRepetitionIndex;

                App.User.Regions.Selected = region;
            }
        }

        void UpdateUI()
        {
            if ( this.Data == null )
            {
                return;
            }
            // Setting isOn raises onValueChanged when the value actually changes, so turning this
            // on re-enters OnToggleValueChanged, which assigns the same region as selected again.
            if ( this.Data == App.User.Regions.Selected )
            {
                Toggle.isOn = true;
            }
            else
            {
                Toggle.isOn = false;
            }

            _regionPreviewPortrait.texture = Data.RegionPreviewPortrait;

            // Applied after the texture, so the locked material is used with the new preview.
            Locked = !this.Data.IsUnlocked;

            // Every title label gets the same text, so several styled copies stay in sync.
            foreach ( var item in _titleLabels )
            {
                item.text = this.Data.Title;
            }
        }
    }
}
