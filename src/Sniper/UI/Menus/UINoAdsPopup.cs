/*
 * Popup offering a no-ads purchase: accepting starts the IAP through the buy panel and declining
 * closes the popup. Both paths dismiss it and log an analytics event with the interstitial count.
 */
using TelneDor.Menu;
using TelneDor.Services.Analystics;
using TelneDor.Core;
using Sniper.UI.Menus.Buy;
using System.Collections.Generic;


namespace Sniper.UI.Menus
{
  public class UINoAdsPopup : UIPopupWindow
  {
    [UnityEngine.SerializeField]
    private UIBuyPanel _buyPanel;

    [UnityEngine.SerializeField]
    private UIBuyThanks _buyThanks;
    [UnityEngine.SerializeField]
    private string _buyThanksText;

    public void OnAccept()
    {
      _buyPanel.BuyIAP(OnBuyCallback);
    }

    /// <summary>
    /// Dismisses and logs whatever the purchase result was, sending the result as a string with the
    /// event.
    /// </summary>
    private void OnBuyCallback(Store.BuyResult result)
    {
      Dismiss();
      LogAccept(result);
    }

    public void OnDecline()
    {
      Dismiss();
      LogDecline();
    }

    public bool IsDismissed
    {
      get
      {
        // Counts as dismissed only when both this popup and the thanks panel are inactive.
        return !this.gameObject.activeSelf && !_buyThanks.gameObject.activeSelf;
      }
    }

    public void LogDecline()
    {
      var custom = new Dictionary<string, object>();
      custom["AdsShowed"] = App.Ads.InterstitialShowedTimes;
      Singleton<AnalysticManager>.Instance.LogEvent("NoAds_Decline", custom);
    }

    public void LogAccept(Store.BuyResult result)
    {
      var custom = new Dictionary<string, object>();
      custom["AdsShowed"] = App.Ads.InterstitialShowedTimes;
      custom["Result"] = result.ToString();
      Singleton<AnalysticManager>.Instance.LogEvent("NoAds_Accept", custom);
    }
  }
}
