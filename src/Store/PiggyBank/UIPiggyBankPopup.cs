/*
 * Drives a purchase popup for breaking the piggy bank, selling the indicator's current tier
 * through the BuyItemIap on the same object. On enable it dismisses itself if the bank cannot be
 * broken or is empty. It then connects amount and expiry events, sets the buy panel with a
 * callback that closes the popup after a successful purchase, draws the UI and starts a
 * once-per-second expiry refresh. OnDisable stops that refresh and the subscriptions. The
 * percentage shown in the text is a random whole number picked in Awake and kept for the
 * component's lifetime.
 */
using System;
using DG.Tweening;
using TelneDor.Core;
using TelneDor.IAP;
using TelneDor.IAP.Component;
using TelneDor.Menu;
using TelneDor.Util;
using Store.PriceTest;
using UnityEngine;
using UnityEngine.UI;

namespace Store.PiggyBank
{
    /// <summary>
    /// RequireComponent makes Unity add a BuyItemIap alongside this popup, so the GetComponent call
    /// in Awake finds one.
    /// </summary>
    [RequireComponent (typeof (BuyItemIap))]
    public class UIPiggyBankPopup : UIPopupWindow
    {
        [SerializeField] private Text _amountLabel;
        [SerializeField] private GameObject _expireTimeContainer;
        [SerializeField] private Text _expireTimeLabel;
        [SerializeField] private GameObject _animatedFlashMask;
        [SerializeField] private Color _expireTimeLabelColor;
        [SerializeField] private Text _piggyTitleLabel;
        [SerializeField] private Image _piggyIsFullAnimator;
        [SerializeField] private Color _fullColor;
        [SerializeField] private string _openPiggyPercent;
        [SerializeField] private Text _openPercentText;

        private BuyItemIap _buyPanel;
        PiggyBankIndicator _piggyBankIndicator;
        double _openPercentNum;

        PiggyBankIndicator PiggyBankIndicator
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


        protected override void Awake ()
        {
            base.Awake ();
            this._piggyBankIndicator = App.PiggyBankIndicator;

            this._buyPanel                  = this.GetComponent<BuyItemIap> ();
            // Random.value lies in [0, 1], so this gives a whole number from 0 to 100; for
            // example, 0.437 becomes 43.
            this._openPercentNum            = Math.Floor (UnityEngine.Random.value * 100.0f);
        }

        private void OnEnable()
        {
            if(!this._piggyBankIndicator.CanBreakPiggy || this._piggyBankIndicator.CurrentAmount <= 0)
            {
                this.Dismiss ();
            }

            this.ConnectEvents ();
            // The callback closes the popup only on a successful purchase; a failed one leaves it
            // open.
            this._buyPanel.Set (this._piggyBankIndicator.GetCurrentTier (), this.BuyCallBack, 1);
            this.UpdateUI ();

            // Refreshes the countdown immediately and then every second until CancelInvoke in
            // OnDisable stops it.
            this.InvokeRepeating ("UpdateExpireTimeCount", 0f, 1f);
        }

        private void BuyCallBack(bool succeed)
        {
            if(succeed)
            {
                this.Dismiss ();
            }
        }

        private void ConnectEvents ()
        {
            this.PiggyBankIndicator.StoredAmountChanged += this.OnStoreAmountChanged;
            this.PiggyBankIndicator.AmountExpirationChanged += this.OnAmountExpirationChanged;
        }

        private void UnconnectEvents ()
        {
            if (App.IsVaild)
            {
                this.PiggyBankIndicator.StoredAmountChanged -= this.OnStoreAmountChanged;
                this.PiggyBankIndicator.AmountExpirationChanged -= this.OnAmountExpirationChanged;
            }
        }

        protected override void OnDisable ()
        {
            // The repeating refresh and the event handlers are removed before the base disable
            // logic runs.
            this.CancelInvoke ();
            this.UnconnectEvents ();
            base.OnDisable ();
        }

        private void OnAmountExpirationChanged(DateTime expireDate)
        {
            this.UpdateUI ();
        }

        private void OnStoreAmountChanged(int oldAmount, int newAmount)
        {
            this.UpdateUI ();
        }

        private void OnBreakPiggyBank()
        {
            this.Dismiss ();
        }

        public void OnPressedClose()
        {
            this.Dismiss ();
        }

        private void UpdateUI()
        {
            // The raw integer is shown with a plus sign and no number formatting; for example, 250
            // becomes "+250".
            this._amountLabel.text = "+"+this._piggyBankIndicator.CurrentAmount;
            // The localized text under the _openPiggyPercent key is used as a format string, with
            // the random percentage as its first argument.
            this._openPercentText.text = String.Format(Localization.Get(this._openPiggyPercent), this._openPercentNum);
            this.UpdateExpireTimeCount ();

            this.ShowPiggyLabel ();

            if(this._piggyBankIndicator.IsFull)
            {
                this._piggyIsFullAnimator.DORewind(true);
                this._piggyIsFullAnimator.DOKill();
                // The pulse is the same as on the shop card: the old tween is rewound and killed,
                // then an endless half-second yoyo to _fullColor starts that ignores
                // Time.timeScale.
                this._piggyIsFullAnimator.DOColor(this._fullColor, 0.5f).SetUpdate(true)
                    .SetLoops(-1,LoopType.Yoyo);
            }
            else
            {
                this._piggyIsFullAnimator.DORewind(true);
            }
        }

        private void ShowPiggyLabel()
        {
            this._piggyTitleLabel.text = 
                Localization
                    .Get(this._piggyBankIndicator.IsFull ? "PiggyBankIsFull" : "PiggyBankTitle");

            // The title is reset to zero scale and popped back to full size over 0.5 s on every
            // UpdateUI, so each amount or expiry change replays the pop-in.
            this._piggyTitleLabel.transform.localScale = Vector3.zero;
            this._piggyTitleLabel.transform.DOScale(1f,0.5f).SetUpdate(true);
        }

        private void UpdateExpireTimeCount()
        {
            this._expireTimeContainer.SetActiveFast(this._piggyBankIndicator.UseTimeout);

            // DateTime.MinValue means no expiry and is kept out of the past-date test. A past date
            // shows red last-chance text, MinValue hides the label, and a future date shows the
            // remaining time in _expireTimeLabelColor.
            if(this._piggyBankIndicator.AmountExpireDate != DateTime.MinValue && this._piggyBankIndicator.AmountExpireDate < AppDateTime.UtcNow)
            {
                this._expireTimeLabel.text = Localization.Get ("PiggyBankLastChance").ToUpper();
                this._expireTimeLabel.color = Color.red;
                return;
            }

            if(this._piggyBankIndicator.AmountExpireDate == DateTime.MinValue)
            {
                this._expireTimeLabel.SetActiveSafe (false);
                return;
            }

            this._expireTimeLabel.text = TimeUtils.FormatTimeSpanShorter(this._piggyBankIndicator.AmountExpireDate - AppDateTime.UtcNow);
            this._expireTimeLabel.color = this._expireTimeLabelColor;
        }
    }
}
