/*
 * Popup window holding serialized title and award labels, award-type objects, a _fireWalk object,
 * and wheel and feedback type fields, with no behaviour of its own.
 */
using TelneDor.Menu;
using TelneDor.Services.Wheel;
using Sniper.Services.Wheel;
using Sniper.UI.Menus.Wheel;
using UnityEngine;
using UnityEngine.UI;

namespace Sniper.UI.Menus.Wheel
{
    public class UIFeedBackPopup : UIPopupWindow
    {
        [SerializeField] Text _titleLabel;
        [SerializeField] Text _awardLabel;
        [SerializeField] GameObject[] _awardType;
        [SerializeField] GameObject _fireWalk;

        WheelType _wheelType;
        FeedBackType _feedBackType;
    }
}
