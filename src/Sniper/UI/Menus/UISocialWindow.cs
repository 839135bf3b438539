/*
 * Slide-out social panel that moves between two local X positions with DOTween and swaps open and
 * close sprites. It shows a marker while friend requests are pending or options have not yet been
 * opened. It listens to the gift manager's request updates while enabled and closes itself on
 * disable. A coroutine drives a shader timer on a reward icon in repeating sweeps.
 */
using DG.Tweening;
using TelneDor.Core;
using TelneDor.Menu;
using TelneDor.Util;
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

namespace Sniper.UI.Menus
{
    public class UISocialWindow : UIWindow
    {
        [SerializeField]
        private UIControl _menu;

        [SerializeField]
        private UIScreen _optionScreen;

        [SerializeField]
        private GameObject _mark;
        [SerializeField]
        private GameObject _closeSprite;
        [SerializeField]
        private GameObject _openSprite;

        [SerializeField] float _aniFromXPo;
        [SerializeField] float _aniToXPo;
        [SerializeField] Transform _animation;
        [SerializeField] Image _rewardIconMaterial;

        [SerializeField] float _aniSpeed = 0.4f;
        [SerializeField] float _speed = 1f;


        void Start()
        {
        }

        void OnEnable()
        {
            // The shader sweep starts only if the icon is active in the hierarchy at enable time.
            if (_rewardIconMaterial.gameObject.activeInHierarchy)
                MaterialFlow();
            App.FacebookGiftsManager.RequestsUpdated += OnGiftUpdated;

            UpdateUI();
        }

        protected override void OnDisable()
        {
            StopCoroutine(Flow());
            
            if (App.IsVaild)
            {
                App.FacebookGiftsManager.RequestsUpdated -= OnGiftUpdated;
            }

            // Resets to the closed position and sprites on every disable, so the panel reappears
            // closed.
            CloseSocialWindow();
        }

        void OnGiftUpdated()
        {
            UpdateUI();
        }

        private void UpdateUI()
        {
            _mark.SetActiveFast(App.FacebookGiftsManager.TotalRequestCount > 0 || CustomPrefs.GetInt("OptionAct", 0) == 0);
        }

        public void OpenOptionsWindow()
        {
            if (_menu == null || _optionScreen == null)
            {
                return;
            }

            _menu.ShowScreen(_optionScreen);
            App.MenuMusic.PlayOpenOptionsSound();
        }

        public void OpenClick()
        {
            App.MenuMusic.PlayButtonClick();
            OpenSocialWindow();
        }

        public void CloseClick()
        {
            App.MenuMusic.PlayButtonClick();
            CloseSocialWindow();
        }

        private void OpenSocialWindow()
        {
            // SetUpdate(true) makes the tween ignore Time.timeScale, so the panel still slides
            // when the time scale is zero.
            _animation.DOLocalMoveX(_aniToXPo, _aniSpeed).SetEase(DG.Tweening.Ease.InSine).SetUpdate(true);
            _closeSprite.SetActiveFast(true);
            _openSprite.SetActiveFast(false);
        }

        private void CloseSocialWindow()
        {
            _animation.DOLocalMoveX(_aniFromXPo, _aniSpeed).SetEase(DG.Tweening.Ease.InSine).SetUpdate(true);
            _closeSprite.SetActiveFast(false);
            _openSprite.SetActiveFast(true);
        }

        private void MaterialFlow()
        {
            StartCoroutine(Flow());
        }

        private IEnumerator Flow()
        {
            // Sweeps _Timer from 1 to -1 at _speed per second, then holds for 2 seconds and
            // restarts; with _speed 1 a cycle takes about 4 seconds. The last step can land a
            // little below -1 before the hold.
            float timer = 1f;
            while (timer > -1f)
            {
                yield return new WaitForEndOfFrame();
                timer -= Time.deltaTime * _speed;
                if (_rewardIconMaterial.material && _rewardIconMaterial.gameObject.activeInHierarchy)
                    _rewardIconMaterial.material.SetFloat("_Timer", timer);
                if (timer <= -1)
                {
                    yield return new WaitForSeconds(2f);
                    timer = 1f;
                }
            }
        }
    }
}
