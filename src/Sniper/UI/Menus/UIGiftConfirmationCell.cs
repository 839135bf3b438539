/*
 * Reward row in a gift confirmation that shows the icon and amount for one reward type and can
 * open an info popup about it. SetData activates only the icon matching the type, formats the
 * amount, and remembers the ItemData for that type. ShowInfo later uses that data, or _dataNow
 * when it is set, to fill the "ShopItemInfoPopup" window, and it raises the target's canvas while
 * that popup is open.
 */
using TelneDor.Menu;
using TelneDor.Util;
using Player.Mod.UI;
using UnityEngine;
using UnityEngine.UI;

namespace Sniper.UI.Menus
{
  public class UIGiftConfirmationCell : MonoBehaviour
  {
    [SerializeField]
    private GameObject _iconCoin;
    [SerializeField]
    private GameObject _iconDiamonds;
    [SerializeField]
    private GameObject _iconEnergy;
    [SerializeField]
    private GameObject _iconSpin;
    [SerializeField]
    private GameObject _iconPowerSlowMotion;
    [SerializeField]
    private GameObject _iconPowerPrecision;
    [SerializeField]
    private GameObject _iconPowerSpotter;
    [SerializeField]
    private GameObject _iconWeapon;
    [SerializeField]
    private Text _attachmentCount;

    [SerializeField]
    private ItemData _dataSoftCurrency;
    [SerializeField]
    private ItemData _dataHardCurrency;
    [SerializeField]
    private ItemData _energyData;
    [SerializeField]
    private ItemData _PowerPrecisionData;
    [SerializeField]
    private ItemData _PowerSlowMotionData;
    [SerializeField]
    private ItemData _PowerSpotterData;
    [SerializeField]
    private ItemData _dataNow;

    private ItemData _itemData;

    public void SetData(RewardType type, float amount)
    {
      _iconCoin.SetActiveFast(type == RewardType.softCurrency);
      _iconDiamonds.SetActiveFast(type == RewardType.hardCurrency);
      _iconEnergy.SetActiveFast(type == RewardType.energy);
      _iconSpin.SetActiveFast(type == RewardType.extraSpin);
      _iconPowerPrecision.SetActiveFast(type == RewardType.powerPrecision);
      _iconPowerSlowMotion.SetActiveFast(type == RewardType.powerSlowMotion);
      _iconPowerSpotter.SetActiveFast(type == RewardType.powerSpotter);
      _iconWeapon.SetActiveFast(type == RewardType.weapon);
      gameObject.SetActiveFast(true);


      _itemData = FindData(type);
      if (type == RewardType.energy)
      {
        // Energy amounts of 10 or more show the localized refill label instead of a number: 12
        // shows the label, while 4 shows "4".
        _attachmentCount.text = amount >= 10 ? Localization.Get("LvlupEnergyRefill") : amount.ToString();
      }
      else
      {
        // The float is cast to long, so any fractional part is dropped before formatting: 2.7
        // becomes 2.
        _attachmentCount.text = Utils.FormattedString((long)amount);
      }
    }

    public void ShowInfo(GameObject target)
    {
      if (_dataNow)
      {
        _itemData = _dataNow;
      }

      if (_itemData != null)
      {
        var wm = FindObjectOfType<UIWindowManager>();
        var menu = (UIModNotownedPopup)wm.GetPopup("ShopItemInfoPopup");
        if (menu)
        {
          menu.SetupInfo(_itemData.Title, _itemData.Description);

          //local hightlight
          Highlight(target);

          // The highlight is removed in the popup's close callback, pairing with the Highlight
          // call above.
          menu.Show(target.transform.position, (window) =>
          {

            HideHighlight(target);
          });
        }
      }
    }

    public void Highlight(GameObject target)
    {
      // Moves the target's canvas to the "UI After Particle" layer and adds 10 to its order.
      // HideHighlight subtracts the same 10, so a matched pair restores the original order.
      target.GetComponent<Canvas>().overrideSorting = true;
      target.GetComponent<Canvas>().sortingLayerName = "UI After Particle";
      target.GetComponent<Canvas>().sortingOrder += 10;
    }

    public void HideHighlight(GameObject target)
    {
      target.GetComponent<Canvas>().overrideSorting = false;
      target.GetComponent<Canvas>().sortingOrder -= 10;
    }

    private ItemData FindData(RewardType type)
    {
      switch (type)
      {
        case RewardType.softCurrency:
          return _dataSoftCurrency;
        case RewardType.hardCurrency:
          return _dataHardCurrency;
        case RewardType.energy:
          return _energyData;
        case RewardType.powerPrecision:
          return _PowerPrecisionData;
        case RewardType.powerSlowMotion:
          return _PowerSlowMotionData;
        case RewardType.powerSpotter:
          return _PowerSpotterData;
      }
      // extraSpin, weapon and any other type have no ItemData here, so ShowInfo does nothing for
      // them unless _dataNow is set.
      return null;
    }
  }
}
