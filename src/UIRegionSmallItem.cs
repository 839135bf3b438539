/*
 * Two-state region indicator: SetValue shows the on object or the off object, hiding the other.
 */
using UnityEngine;
using Sniper.UI.Menus;
using Sniper;

public class UIRegionSmallItem : MonoBehaviour
{
	[SerializeField]
    private GameObject _onItem;
	[SerializeField]
    private GameObject _offItem;


    public void SetValue(bool isOn)
    {
        _onItem.SetActive(isOn);
        _offItem.SetActive(!isOn);
    }
}
