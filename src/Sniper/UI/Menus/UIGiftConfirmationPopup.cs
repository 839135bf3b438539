using System;
using System.Collections.Generic;
using TelneDor.Menu;
using TelneDor.Util;
using UnityEngine;

namespace Sniper.UI.Menus
{
  /// <summary>
  /// Shows what the player got: a cell per item of the reward, from the cell the popup holds.
  /// </summary>
  public class UIGiftConfirmationPopup : UIPopupWindow
  {
    [SerializeField]
    private UIGiftConfirmationCell _cellTemplate;

    private readonly List<UIGiftConfirmationCell> _cells = new List<UIGiftConfirmationCell>();

    public void Show(RewardInfo reward, Action<UIWindow> dismissed = null)
    {
      Show(reward.Items, dismissed);
    }

    /// <summary>
    /// Entries of no amount get no cell.
    /// </summary>
    public void Show(ItemDataPack[] items, Action<UIWindow> dismissed = null)
    {
      foreach (var cell in _cells)
      {
        Destroy(cell.gameObject);
      }
      _cells.Clear();
      _cellTemplate.gameObject.SetActiveFast(false);

      foreach (var pack in items)
      {
        if (pack.Amount <= 0)
          continue;

        var cell = Instantiate(_cellTemplate, _cellTemplate.transform.parent);
        cell.SetData(TypeOf(pack.Item), pack.Amount);
        _cells.Add(cell);
      }
      Show(dismissed);
    }

    private static RewardType TypeOf(ItemData item)
    {
      switch (item.UniqueId)
      {
        case RewardInfo.HARDCURRENCYITEMID:
          return RewardType.hardCurrency;
        case RewardInfo.ENERGYCURRENCYITEMID:
          return RewardType.energy;
      }
      return RewardType.softCurrency;
    }
  }
}
