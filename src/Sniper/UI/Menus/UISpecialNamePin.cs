/*
 * Makes a map name pin visible, labels the city as current or next according to hasPass, and
 * replaces the title with a coming-soon text for the last city.
 */
using TelneDor.Menu;
using TelneDor.Util;
using UnityEngine;
using UnityEngine.UI;

namespace Sniper.UI.Menus
{
    public class UISpecialNamePin : MonoBehaviour
    {
        [SerializeField] Text _titleName;
        [SerializeField] Text _nextCity;

        public void SetValue(string mapName, bool hasPass, bool lastCity = false)
        {
            _nextCity.text = hasPass ? Localization.Get("RegionUlockCurrent") : Localization.Get("RegionUlockNext");
            gameObject.SetActiveFast(true);
            _titleName.text =!lastCity ? mapName : Localization.Get("ComingSoon");
        }
    }
}
