/*
 * Displays the player's selected weapon model in a character's right hand, falling back to the
 * first weapon when none is selected. ShowWeapon replaces the held model when the weapon changes.
 * If the weapon's data isn't ready, it requests the data and keeps the weapon as pending, and
 * Update polls until IsReady and then shows it. While enabled, the view follows selection-change
 * events and keeps the download status widget set to the current weapon.
 */
namespace Sniper.UI.Menus
{
    using TelneDor.Util;
    using Person;
    using System.Collections.Generic;
    using UnityEngine;
    using WeaponDatas;

    public class UICharacterView : MonoBehaviour
    {
        private Transform _weaponInstance;
        private WeaponDatas.WeaponData _selectWeapon;
        [SerializeField]
        private Animator _characterAnimator;
        [SerializeField]
        private UIWeaponDownloadStatus _weaponDownloadStatu;
        private WeaponStore _weaponStoreInstance;
        private WeaponDatas.WeaponData _weapon;
        private WeaponDatas.WeaponData _pendingWeapon;
        [SerializeField]
        private GameObject _rocketObject;
        [SerializeField]
        private LayerMask _layer;


        private List<GameObject> _storeAdditionObject = new List<GameObject>();

        void Awake()
        {
            // The attach point comes from the first PersonModel found among the children, so one
            // must exist when Awake runs.
            _weaponInstance = gameObject.GetComponentInChildren<Person.PersonModel>().RightHand;
        }

        void OnEnable()
        {
            // The rocket object is shown only while this view is enabled; OnDisable hides it
            // again.
            Utils.SetActiveFast(_rocketObject, true);
            _selectWeapon = App.User.SelectedWeapon == null ? App.User.FirstWeapon : App.User.SelectedWeapon;
            if (_selectWeapon)
            {
                ShowWeapon(_selectWeapon);
            }
            if (TelneDor.Core.Singleton<App>.IsVaild)
            {
                App.User.SelectedWeaponChanged += OnSelectWeaponChanged;
            }
        }

        void OnDisable()
        {
            if (TelneDor.Core.Singleton<App>.IsVaild)
            {
                App.User.SelectedWeaponChanged -= OnSelectWeaponChanged;
            }
            Utils.SetActiveFast(_rocketObject, false);
        }

        void Update()
        {
            // Polls each frame for the requested weapon's data; once it is ready the weapon is
            // shown and the pending slot cleared.
            if (_pendingWeapon != null && _pendingWeapon.IsReady)
            {
                ShowWeapon(_pendingWeapon);
                _pendingWeapon = null;
            }
        }

        public void ShowWeapon(WeaponDatas.WeaponData weapon)
        {
            // A different weapon cancels any earlier pending request, so a slow download can't
            // replace a newer choice.
            if (weapon != _weapon)
            {
                _pendingWeapon = null;
            }

            // Null clears the hand: the model and extra objects are destroyed, and the status
            // widget is cleared.
            if (weapon == null)
            {
                // Destroy prev weapon
                if (_weaponStoreInstance != null)
                {
                    DestroyImmediate(_weaponStoreInstance.gameObject);
                }
                if (this._storeAdditionObject != null && _storeAdditionObject.Count > 0)
                {
                    foreach (GameObject go in _storeAdditionObject)
                    {
                        DestroyImmediate(go.gameObject);
                    }
                }
                _weaponStoreInstance = null;
                _storeAdditionObject.Clear();
                _weapon = null;
                _weaponDownloadStatu.SelectedWeapon = null;
                return;
            }
            // Check if current is diff 
            if (weapon != _weapon)
            {
                // Destroy prev weapon
                if (_weaponStoreInstance != null)
                {
                    DestroyImmediate(_weaponStoreInstance.gameObject);
                }
                if (this._storeAdditionObject != null && _storeAdditionObject.Count > 0)
                {
                    foreach (GameObject go in _storeAdditionObject)
                    {
                        DestroyImmediate(go.gameObject);
                    }
                }
                _weaponStoreInstance = null;
                _storeAdditionObject.Clear();

                // _weapon stays null while the data is pending, so when Update passes the same
                // weapon back it still differs from _weapon and gets built. Passing the weapon
                // already shown does nothing.
                _weapon = null;

                // Safe check if data is here
                if (weapon.IsReady)
                {
                    _weapon = weapon;
                    // Make new instance -- update new data + animato PrefabStore
                    _weaponStoreInstance = GameObject.Instantiate(weapon.PrefabCharacter).GetComponent<WeaponStore>();
                    _weaponStoreInstance.transform.SetParent(_weaponInstance);
                   TelneDor.Util.Utils.ResetLocal(_weaponStoreInstance.transform);
                    UpdateData();
                    NGUITools.SetChildLayer(_weaponStoreInstance.transform, LayerMask.NameToLayer("Character"));
                }
                else
                {
                    _pendingWeapon = weapon;
                    weapon.Request();
                }

                // The status widget gets the weapon whether it is ready or still downloading.
                _weaponDownloadStatu.SelectedWeapon = weapon;
            }
        }

        public void UpdateData()
        {
            if (_weaponStoreInstance != null)
            {
                _weaponStoreInstance.Data = _weapon;
            }
        }

        /// <summary>
        /// Ignores null and unchanged selections, so a null selection leaves the current model in
        /// place.
        /// </summary>
        private void OnSelectWeaponChanged(WeaponDatas.WeaponData oldWeapon, WeaponDatas.WeaponData newWeapon)
        {
            if (oldWeapon != newWeapon && newWeapon != null)
            {
                ShowWeapon(newWeapon);
            }
        }
    }
}
