/*
 * Shows a shop card for the piggy bank that deactivates its own GameObject when the bank cannot be
 * opened or holds nothing. Otherwise it shows the stored amount, the time left before that amount
 * expires, and a looping colour pulse while the bank is full. OnEnable subscribes to three
 * indicator events, primes the buy panel with the current tier and draws once; OnDisable
 * unsubscribes. Each event handler simply reruns UpdateUI, so any change in amount, expiry or a
 * broken bank redraws the whole card. Awake caches the indicator, and the refresh methods read
 * that field, while the lazy property serves the subscription code.
 */
using System;
using TelneDor.Core;
using TelneDor.Util;
using Sniper.UI.Menus.Buy;
using Store.PriceTest;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

namespace Store.PiggyBank
{
    public class UIPiggyBankCard : MonoBehaviour
    {
        [SerializeField] private UIBuyPanel _buyPanel;
        [SerializeField] private Text _expireTimeLabel;
        [SerializeField] private GameObject _expireTimeContainer;
        [SerializeField] private Image _piggyIsFullAnimator;
        [SerializeField] private GameObject _clock;
        [SerializeField] private Color _fullColor;
        [SerializeField] private string _titleKey;
        [SerializeField] private Text _piggyNum;

        PiggyBankIndicator _piggyBankIndicator;

        /// <summary>
        /// Falls back to App.PiggyBankIndicator whenever the cached field is still null, so
        /// subscribing and unsubscribing do not depend on Awake having run first.
        /// </summary>
        public PiggyBankIndicator PiggyBankIndicator
        {
            get
            {
                if(this._piggyBankIndicator == null)
                {
                    this._piggyBankIndicator = App.PiggyBankIndicator;
                }
                return this._piggyBankIndicator;
            }
        }

        public string TitleKey
        {
            get
            {
                return this._titleKey;
            }
        }

        void Awake ()
        {
            this._piggyBankIndicator = App.PiggyBankIndicator;
        }

        void OnEnable()
        {
            // Events are connected before the first UpdateUI, so a change arriving after enabling
            // still triggers a redraw.
            this.ConnectEvents ();
            if(this._buyPanel)
            {
                // The buy panel is optional; when assigned it gets the indicator's current tier
                // and no purchase callback, so buying does not close or refresh the card from
                // here.
                this._buyPanel.Set(this._piggyBankIndicator.GetCurrentTier(), null, 1, UIBuyPanel.Options.All);
            }

            this.UpdateUI ();
        }

        void OnDisable()
        {
            this.UnconnectEvents ();
        }


        private void ConnectEvents ()
        {
            this.PiggyBankIndicator.BrokenPiggyBank += this.OnBrokePiggyBank;
            this.PiggyBankIndicator.StoredAmountChanged += this.OnStoreAmountChanged;
            this.PiggyBankIndicator.AmountExpirationChanged += this.OnAmountExpirationChanged;
        }

        private void UnconnectEvents ()
        {
            // The indicator is only touched while App.IsVaild holds; otherwise the handlers are
            // left as they are.
            if (App.IsVaild)
            {
                this.PiggyBankIndicator.BrokenPiggyBank -= this.OnBrokePiggyBank;
                this.PiggyBankIndicator.StoredAmountChanged -= this.OnStoreAmountChanged;
                this.PiggyBankIndicator.AmountExpirationChanged -= this.OnAmountExpirationChanged;
            }
        }

        private void OnAmountExpirationChanged(DateTime expireDate)
        {
            this.UpdateUI ();
        }

        private void OnBrokePiggyBank()
        {
            this.UpdateUI ();
        }

        private void OnStoreAmountChanged(int oldAmount, int newAmount)
        {
            this.UpdateUI ();
        }

        private void UpdateUI()
        {
            // A closed bank, or an amount of 0 or below, deactivates the card and stops, so no
            // label or animation is updated in that case.
            if(!this._piggyBankIndicator.IsPiggyBankCanOpen || this._piggyBankIndicator.CurrentAmount <= 0)
            {
                this.gameObject.SetActiveFast (false);
                return;
            }

            if(this._piggyNum)
            {
                // The int amount is widened to long before FormattedString is called on it.
                this._piggyNum.text = ((long)this._piggyBankIndicator.CurrentAmount).FormattedString();
            }

            this.UpdateExpireTime ();

            if(this._piggyBankIndicator.IsFull)
            {
                // An earlier pulse is rewound and dropped first, so refreshes never stack pulses.
                this._piggyIsFullAnimator.DORewind(true);
                this._piggyIsFullAnimator.DOKill();
                // Half-second colour tween looping forever in yoyo, so the image swings between
                // its own colour and _fullColor; SetUpdate(true) keeps it running while
                // Time.timeScale is 0.
                this._piggyIsFullAnimator.DOColor(this._fullColor, 0.5f)
                    .SetLoops(-1,LoopType.Yoyo).SetUpdate(true);
            }
            else
            {
                // When not full, any running pulse is rewound to its start so the image shows its
                // original colour again.
                this._piggyIsFullAnimator.DORewind(true);
            }
        }

        /// <summary>
        /// Runs only when both the container and the label are assigned; the container's visibility
        /// follows UseTimeout. Once the expiry date has passed, the label shows the upper-cased
        /// "PiggyBankLastChance" text and the clock is hidden. Otherwise the label shows the
        /// remaining time; for example, an expiry 90 seconds ahead formats a 90-second TimeSpan and
        /// the clock is shown.
        /// </summary>
        protected void UpdateExpireTime()
        {
            if(this._expireTimeContainer && this._expireTimeLabel)
            {
                this._expireTimeContainer.SetActiveFast(this._piggyBankIndicator.UseTimeout);

                if(this._piggyBankIndicator.AmountExpireDate < AppDateTime.UtcNow)
                {
                    this._expireTimeLabel.text = Localization.Get ("PiggyBankLastChance").ToUpper();
                    this._expireTimeLabel.color = Color.white;

                    this._clock.SetActiveFast(false);
                }
                else
                {
                    this._expireTimeLabel.text = TimeUtils.FormatTimeSpanShorter(this._piggyBankIndicator.AmountExpireDate - AppDateTime.UtcNow);
                    this._expireTimeLabel.color = UnityEngine.Color.white;
                    this._clock.SetActiveFast (true);
                }
            }
        }
    }
}
