/*
 * Popup offering rewarded videos that grant hard or soft currency, plus a free-spin countdown
 * driven by the wheel manager. On enable and after each rewarded view, each video button is
 * interactable and fully opaque only when an incentivized video can be shown; otherwise it is
 * dimmed to 0.3 alpha. Every frame, Update refreshes the spin timer text and the clock icon from
 * WheelManager state.
 */
using TelneDor.Menu;
using TelneDor.Util;
using System;
using UnityEngine;
using UnityEngine.UI;
using TelneDor.Core;
using TelneDor.Services.Wheel;



namespace Sniper.UI.Menus
{
  public class UIFreeVideoPopUp : UIPopupWindow
  {

    [SerializeField]
    private GameObject _hardCurrencyWatchVideoButton;
    [SerializeField]
    private GameObject _softCurrencyWatchVideoButton;

    [SerializeField]
    private UIGiftConfirmationPopup _giftPopup;
    [SerializeField]
    private int _freeDiamondNum = 1;
    [SerializeField]
    private int _freeCoinNum = 500;
    // For Free Spin

    [SerializeField]
    [Header("Wheel")]
    private GameObject _freeSpinObj;
    [SerializeField]
    private GameObject _clockObject;
    [SerializeField]
    private Text _freeSpinText;
    [SerializeField]
    private string _freeFormat;

    private void OnEnable()
    {

      if (_hardCurrencyWatchVideoButton)
      {
        _hardCurrencyWatchVideoButton.GetComponentInChildren<Button>().interactable = App.Ads.CanShowIncentivizedVideo;
        _hardCurrencyWatchVideoButton.GetComponent<CanvasGroup>().alpha = App.Ads.CanShowIncentivizedVideo ? 1f : 0.3f;
      }
      if (_softCurrencyWatchVideoButton)
      {
        _softCurrencyWatchVideoButton.GetComponentInChildren<Button>().interactable = App.Ads.CanShowIncentivizedVideo;
        _softCurrencyWatchVideoButton.GetComponent<CanvasGroup>().alpha = App.Ads.CanShowIncentivizedVideo ? 1f : 0.3f;
      }
    }

    protected override void Update()
    {
      base.Update();
      UpdateTimerText();
      RefreshSpinUI();
    }

    /// <summary>
    /// index selects the reward: 0 adds _freeDiamondNum hard currency and 1 adds _freeCoinNum soft
    /// currency, each showing the gift popup. Any other index grants nothing, though a watched
    /// video is still reported through OnWatchedVideo.
    /// </summary>
    public void WatchVideo(int index)
    {
      App.Ads.ShowIncentivizedVideo(Ads.Video.VideoLocation.Home, (watched) =>
      {

        if (watched)
        {
          if (index == 0)
          {
            // The button is disabled first, then re-enabled according to current ad availability.
            _hardCurrencyWatchVideoButton.GetComponentInChildren<Button>().interactable = false;
            App.User.HardCurrency += _freeDiamondNum;
            _giftPopup.Show(new RewardsData.Info(0, _freeDiamondNum, 0, 0));
            _hardCurrencyWatchVideoButton.GetComponentInChildren<Button>().interactable = App.Ads.CanShowIncentivizedVideo;
            _hardCurrencyWatchVideoButton.GetComponent<CanvasGroup>().alpha = App.Ads.CanShowIncentivizedVideo ? 1f : 0.3f;
          }
          else if (index == 1)
          {
            _softCurrencyWatchVideoButton.GetComponentInChildren<Button>().interactable = false;
            App.User.SoftCurrency += _freeCoinNum;
            _giftPopup.Show(new RewardsData.Info(_freeCoinNum, 0, 0, 0));
            _softCurrencyWatchVideoButton.GetComponentInChildren<Button>().interactable = App.Ads.CanShowIncentivizedVideo;
            _softCurrencyWatchVideoButton.GetComponent<CanvasGroup>().alpha = App.Ads.CanShowIncentivizedVideo ? 1f : 0.3f;
          }
          App.Ads.OnWatchedVideo();
        }
      });
    }

    public void OnCancel()
    {
      _dismissing = false;
      App.MenuMusic.PlayBackButtonClip();
      Dismiss();
    }


    private void RefreshSpinUI()
    {
      _clockObject.SetActive(!Singleton<WheelManager>.Get().BonusSpinAvailable);
    }
    private void UpdateTimerText()
    {
      // MinValue and MaxValue mean no bonus time is set, so the text is hidden.
      if (Singleton<WheelManager>.Get().NextSpinBonusDate != DateTime.MinValue && Singleton<WheelManager>.Get().NextSpinBonusDate != DateTime.MaxValue)
      {
        _freeSpinText.gameObject.SetActive(true);
        // Example: a bonus date 90 seconds after AppDateTime.UtcNow gives a 90-second span, which
        // is formatted and followed by the localized _freeFormat suffix.
        var timeRest = Singleton<WheelManager>.Get().NextSpinBonusDate - AppDateTime.UtcNow;
        if (timeRest.TotalSeconds > 0)
        {
          _freeSpinText.text = TimeUtils.FormatTimeSpan2(timeRest) + Localization.Get(_freeFormat);
        }
        else {
          // Once the time is reached, the text keeps its last value and the wheel manager is asked
          // to recheck the daily bonus, every frame until its date changes.
          Singleton<WheelManager>.Get().CheckDailyBonus();
        }
      }
      else
      {
        _freeSpinText.gameObject.SetActive(false);
      }
    }
  }
}
