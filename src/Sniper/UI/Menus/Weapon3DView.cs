/*
 * Plays a weapon reveal. ShowWeaponAnimation stores the weapon, activates the view and starts a
 * coroutine. On the next frame, that coroutine replaces any earlier model with a new instance of
 * the weapon's PrefabStore under _wuPin. Events from Weapon3DViewEvent, subscribed in Awake, then
 * play the box sounds and the particle effects, and finally show the end screen with the weapon's
 * title. A click hides the view, and OnDisable stops pending work and hides the end screen, the
 * firework effect and the thanks panel, so each showing starts from a hidden state.
 */
using UnityEngine;
using System.Collections;

using TelneDor.Util;
using UnityEngine.EventSystems;
using Sniper.UI.Menus.Weapon;
using Sniper.UI.Menus.Arsenal;
using UnityEngine.UI;

namespace Sniper.UI.Menus
{
    public class Weapon3DView : MonoBehaviour, IPointerClickHandler
    {
        [SerializeField] UIArsenal _arsenal;
        [SerializeField] UIBuyWeaponThanks _weaponThanks;
        [SerializeField] Transform _wuPin;
        [SerializeField] Weapon3DViewEvent _weaponEvent;
        [SerializeField, Header("Particle")] ParticleSystem _effectLihua;
        [SerializeField] ParticleSystem _effectLightToSky;
        [SerializeField] ParticleSystem _effectSmoke;
        [SerializeField] ParticleSystem _effectShine;
        [SerializeField, Header("AudioClip")] AudioClip _boxShakeClip;
        [SerializeField] AudioClip _boxOpenClip;
        [SerializeField] AudioSource _boxAudio;
        [SerializeField, Header("UI Ref")] GameObject _uiEndScreen;
        [SerializeField] Text _weaponName;
		
        WeaponDatas.WeaponData _weapon;
        WeaponStore _weaponStoreInstance;
     

        
        

        /// <summary>
        /// Hiding the object here triggers OnDisable, which resets the reveal.
        /// </summary>
        public void OnPointerClick(PointerEventData eventData)
        {
            this.gameObject.SetActiveFast(false);
        }

        /// <summary>
        /// Handlers are added in Awake and removed in OnDestroy, so they stay attached while the
        /// view is repeatedly disabled and re-enabled.
        /// </summary>
        void Awake()
        {
            if (_weaponEvent)
            {
                _weaponEvent.WeaponAnimGunJump += this.ShowFirstClip;
                _weaponEvent.WeaponAnimEffect0 += this.ShowEffectShine;
                _weaponEvent.WeaponAnimEffect2 += this.ShowEffectReward;
                _weaponEvent.WeaponAnimShowUI += this.ShowEndUI;
            }
        }

        void OnDestroy()
        {
            if (_weaponEvent)
            {
                _weaponEvent.WeaponAnimGunJump -= this.ShowFirstClip;
                _weaponEvent.WeaponAnimEffect0 -= this.ShowEffectShine;
                _weaponEvent.WeaponAnimEffect2 -= this.ShowEffectReward;
                _weaponEvent.WeaponAnimShowUI -= this.ShowEndUI;
            }
        }

        void OnDisable()
        {
            // Cancels a ShowWeaponProcess still waiting for its next frame, so hiding right after
            // ShowWeaponAnimation spawns no model.
            StopAllCoroutines();
            _effectLihua.gameObject.SetActiveFast(false);
            _uiEndScreen.SetActiveFast(false);
			_weaponThanks.Dismiss();
        }

        public void OnEquiped()
        {
            if (_arsenal)
            {
				_arsenal.Equip();
            }
        }

        public void ShowWeaponAnimation(WeaponDatas.WeaponData weapon)
        {
            _weapon = weapon;

            // Activation must come first, because ShowWeapon starts the coroutine only when the
            // object is active in the hierarchy; if a parent is inactive, no model appears.
            this.gameObject.SetActiveFast(true);
            this.ShowWeapon();
        }

        void ShowEffectReward()
        {
            _effectLihua.gameObject.SetActiveFast(true);
            _effectLihua.Play();
            _effectSmoke.Play();
            _effectLightToSky.Play();

            _boxAudio.PlayOneShot(_boxOpenClip);
        }

        void ShowEffectShine()
        {
            _effectShine.gameObject.SetActiveFast(true);
            _effectShine.Play();
        }

        void ShowFirstClip()
        {
            _boxAudio.PlayOneShot(_boxShakeClip);
        }

        void ShowEndUI()
        {
            _uiEndScreen.SetActiveFast(true);

            // The title label is left unchanged when no weapon has been set.
            if (_weapon)
            {
                _weaponName.text = _weapon.Title;
            }
        }

        void ShowWeapon()
        {
            if (this.gameObject.activeInHierarchy)
            {
                StartCoroutine(this.ShowWeaponProcess());
            }
        }

        IEnumerator ShowWeaponProcess()
        {
            // Waits one frame after activation before swapping the model.
            yield return null;

            // Removes the previous model so that at most one instance from this view remains under
            // _wuPin.
            if (_weaponStoreInstance)
                Destroy(_weaponStoreInstance.gameObject);

            // The prefab must carry a WeaponStore component; if it lacks one, the old model is
            // still removed and the pin is left empty.
            if (_weapon && _weapon.PrefabStore && _weapon.PrefabStore.GetComponent<WeaponStore>())
            {
                var weaponStore = Instantiate(_weapon.PrefabStore).GetComponent<WeaponStore>();
                _weaponStoreInstance = weaponStore;

                // Assigning transform.parent keeps the world pose, and ResetLocal runs only after
                // the pin has become the parent.
                weaponStore.transform.parent = _wuPin;
                weaponStore.ShowGroundClip = false;
                weaponStore.Data = _weapon;
                weaponStore.transform.ResetLocal();
            }

            yield break;
        }
    }
}
