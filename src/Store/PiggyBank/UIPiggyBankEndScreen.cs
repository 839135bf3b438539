/*
 * Drives a window that reports piggy bank savings, counting the label up from the old amount to
 * the new one or, when the bank is full, playing looping pig animations. CheckAndShow is the entry
 * point: it caches the indicator, subscribes to StoredAmountChanged and shows the window only if
 * the bank can open and ShoundShowOnLevel holds. On late enable the window either opens the piggy
 * popup or draws the amounts and subscribes to BrokenPiggyBank. That subscription is dropped on
 * disable, while the amount subscription lasts until destroy. Exceptions thrown inside UpdateUI
 * are reported as an analytics event instead of propagating.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using TelneDor.Core;
using TelneDor.Menu;
using TelneDor.Services.Analystics;
using TelneDor.Util;
using Sniper.UI.Game.GameScreen;
using Store.PriceTest;
using UnityEngine;
using UnityEngine.UI;

namespace Store.PiggyBank
{
    public class UIPiggyBankEndScreen : UIWindow 
    {
        [SerializeField] private UIAnimatedNumericalText _amountLabel;
        [SerializeField] private UIPiggyBankPopup _piggyBankPopup;
        [SerializeField] private Transform _pigImage;
        [SerializeField] private Color  _animationColor;
        [SerializeField] private CanvasGroup _pigDialog;
        [SerializeField] private Text _expireTimeLabel;
        [SerializeField] private GameObject _expireTimeContainer;
        [SerializeField] private Color _expireTimeLabelColor;
        [SerializeField] private Animator _pigEatGoldAnimation;
        
        PiggyBankIndicator _piggyBankIndicator;
        /// <summary>
        /// Seconds added to the count-up duration and used as the delay of the full-state scale
        /// tween; for example, the count-up lasts 1.5 + 0.6 = 2.1 seconds.
        /// </summary>
        float _offset = 0.6f;
        bool _DoAimAuto = true;

        /// <summary>
        /// Relies on _piggyBankIndicator, which is only assigned in CheckAndShow, so that call must
        /// come before the window is enabled. The popup branch skips the amount drawing and the
        /// BrokenPiggyBank subscription.
        /// </summary>
        protected override void OnLateEnable()
        {
            base.OnLateEnable ();

            if(_piggyBankIndicator.MustShowPiggyPopup)
            {
                this.ShowPiggyPopup ();
            }
            else
            {
                this.UpdateUI (_piggyBankIndicator.CurrentAmount, _piggyBankIndicator.OldAmount);
                this._piggyBankIndicator.BrokenPiggyBank += this.OnPiggyBankBroken;
            }
        }

        protected override void OnDisable ()
        {
            base.OnDisable ();
            // Removing a handler that was never added, as in the popup branch, leaves the event
            // unchanged.
            this._piggyBankIndicator.BrokenPiggyBank -= this.OnPiggyBankBroken;
        }

        private void OnDestroy ()
        {
            // StoredAmountChanged stays subscribed while the window is hidden; UpdateUI then
            // returns early because the GameObject is inactive. CancelInvoke drops a pending
            // DoPiggyAnimations call.
            if(App.IsVaild && this._piggyBankIndicator)
            {
                this._piggyBankIndicator.StoredAmountChanged -= this.OnStoredAmountChanged;
            }
            this.CancelInvoke ();
        }

        private void UpdateUI(int newAmount, int oldAmount)
        {
            try
            {
                if (this._piggyBankIndicator == null)
                {
                    return;
                }

                if(!this.gameObject.activeInHierarchy)
                {
                    return;
                }
                
                // The window closes itself when the bank cannot open, should not show on this
                // level, or holds 0 or less.
                if (!this._piggyBankIndicator.IsPiggyBankCanOpen || !_piggyBankIndicator.ShoundShowOnLevel || this._piggyBankIndicator.CurrentAmount <= 0)
                {
                    this.Dismiss();
                    return;
                }

                // Not full: the eat animation is scheduled 0.4 s later, and the label jumps to
                // oldAmount and then counts to newAmount. For example, old 120 and new 150 shows
                // 120 rising to 150 over 2.1 s.
                if(!this._piggyBankIndicator.IsFull)
                {
                    this.Invoke ("DoPiggyAnimations", 0.4f);
                    if(this._amountLabel != null)
                    {
                        this._amountLabel.SetNonAnimatedValue (oldAmount);
                        this._amountLabel.SetValue (newAmount, 1.5f + _offset, 0, false, null);
                    }
                }
                else
                {
                    // Full: the looping pig animations start and the label is set straight to
                    // newAmount with no count-up.
                    this.DoFullAnimations ();
                    if(this._amountLabel != null)
                    {
                        this._amountLabel.SetNonAnimatedValue (newAmount);
                    }
                }
                
                this.UpdateExpireTimeCount ();
            }
            catch (Exception exception)
            {
                // The exception's stack trace, message and source are sent as a
                // "PiggyBank_Non_Fatal" event and not rethrown, so the window stays up with
                // whatever was already updated.
                Dictionary<string, object> results = new Dictionary<string, object>();
                results ["StackTrace"] = exception.StackTrace;
                results ["Message"] = exception.Message;
                results ["Source"] = exception.Source;
                Singleton<AnalysticManager>.Instance.LogEvent("PiggyBank_Non_Fatal", results, false);
            }
            
        }

        private void OnPiggyBankBroken ()
        {
            // Breaking the bank closes this window and also the popup if it is currently active.
            this.Dismiss ();
            if(this._piggyBankPopup != null && this._piggyBankPopup.gameObject.activeInHierarchy)
            {
                this._piggyBankPopup.Dismiss();
            }
        }

        private void DoFullAnimations()
        {
            if(this._pigImage && this._pigDialog)
            {
                // The negative x scale mirrors the pig horizontally while it grows to 1.1, yoyoing
                // every 0.5 s after the _offset delay. The colour loop starts at once, and both
                // ignore Time.timeScale.
                this._pigImage.DOScale (new Vector3 (-1.1f, 1.1f, 1f), 0.5f)
                    .SetUpdate(true).SetLoops(-1,LoopType.Yoyo).SetDelay(this._offset);
                this._pigImage.GetComponent<Image> ().DOColor (this._animationColor, 0.5f)
                    .SetUpdate(true).SetLoops(-1,LoopType.Yoyo);
                // The dialog fades in once to full opacity and, without SetUpdate, follows
                // Time.timeScale.
                this._pigDialog.DOFade (1f, 0.5f);
            }
        }

        private void DoPiggyAnimations()
        {
            if(this._pigEatGoldAnimation)
            {
                this._pigEatGoldAnimation.SetTrigger("Start");
            }
        }

        public void ShowPiggyPopup ()
        {
            this._piggyBankPopup.Show ();
        }

        void OnStoredAmountChanged (int oldAmount, int currentAmount)
        {
            this.UpdateUI (currentAmount, oldAmount);
        }

        public void CheckAndShow()
        {
            this._piggyBankIndicator = App.PiggyBankIndicator;
            if(this._piggyBankIndicator == null)
            {
                return;
            }

            // The amount subscription is added before the show checks, so it exists even when the
            // window is not shown.
            this._piggyBankIndicator.StoredAmountChanged += this.OnStoredAmountChanged;

            if (!this._piggyBankIndicator.IsPiggyBankCanOpen || !_piggyBankIndicator.ShoundShowOnLevel)
            {
                return;
            }

            this.Show ();
        }
        
        /// <summary>
        /// The container follows UseTimeout when assigned. DateTime.MinValue marks "no expiry", so
        /// it is excluded from the past-date test, which it would otherwise always pass. With no
        /// expiry the label is hidden; a past date gives red last-chance text, and a future one
        /// gives the remaining time in _expireTimeLabelColor.
        /// </summary>
        private void UpdateExpireTimeCount()
        {
            if(this._expireTimeContainer)
            {
                this._expireTimeContainer.SetActiveFast(this._piggyBankIndicator.UseTimeout);
            }

            if(this._expireTimeLabel)
            {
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
}
