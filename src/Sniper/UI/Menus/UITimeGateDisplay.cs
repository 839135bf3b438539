/*
 * Shows its content only while a configured time window is still open. The window is measured
 * either by the user's total playing time or from the user's CreationDateTime to now in UTC. Each
 * frame it refreshes the optional remaining-time label. Once the window has elapsed, it hides the
 * content and deactivates its own GameObject, which stops Update until something re-enables it.
 */
using UnityEngine;
using UnityEngine.UI;
using TelneDor.Core;
using TelneDor.Util;

namespace Sniper.UI.Menus
{
    public class UITimeGateDisplay : MonoBehaviour
    {
        [SerializeField]
        GameObject _containObject;

        [SerializeField]
        Utils.TimeSpanWrapper _timeSpan;

        [SerializeField]
        bool _usePlayingTime = false;

        [SerializeField]
        GameObject _remainingTimeObject;

        [SerializeField]
        Text _remainingTimeLabel;

        public System.TimeSpan TimeSpan
        {
            get
            {
                return _timeSpan;
            }
        }

        public System.TimeSpan PassedTime
        {
            get
            {
                return _usePlayingTime ? App.User.TotalPlayingTime : AppDateTime.UtcNow - App.User.CreationDateTime;
            }
        }

        public bool IsVaild
        {
            get
            {
                // The comparison is strict, so when the passed time equals the span exactly, the
                // gate already counts as closed.
                return PassedTime < TimeSpan;
            }
        }

        void Update()
        {
            if (IsVaild)
            {
                _containObject.SetActive(true);
                if (_remainingTimeObject)
                    _remainingTimeObject.SetActive(true);
                if (_remainingTimeLabel)
                    _remainingTimeLabel.text = TimeUtils.FormatTimeSpan2(TimeSpan - PassedTime);
            }
            else
            {
                _containObject.SetActive(false);
                gameObject.SetActive(false);
            }
        }
    }
}
