/*
 * Builds the win, loss and briefing texts for a timed mission from localization entries keyed by
 * MissionCode plus a suffix. A target type and a prop are each chosen once at random from a
 * '|'-separated localized list and then reused, so the full and short briefs name the same ones.
 * The time limit is read from the serialized timer.
 */
using TelneDor.Util;
using UnityEngine;

namespace RandomMission
{
    public class BarrelShootBriefing : MissionBriefing
    {
        [SerializeField] private TimedEventThrower _timer;

        private string _selectedProp;
        private string _selectedTargetType;

        private string SelectedTargetType
        {
            get
            {
                if (_selectedTargetType == null)
                {
                    // For an entry such as "crates|drums" the split gives two choices and Sample
                    // returns one; the pick is kept for every later read.
                    var assetValues = Localization.Get(MissionCode + "TargetTypes").Split('|');

                    _selectedTargetType = assetValues.Sample();
                }

                return _selectedTargetType;
            }
        }

        private string SelectedProp
        {
            get
            {
                // Unlike the target type, an empty cached value counts as unset, so an empty list
                // entry is drawn again on the next read.
                if (string.IsNullOrEmpty(_selectedProp))
                {
                    var assetValues = Localization.Get(MissionCode + "Props").Split('|');

                    _selectedProp = assetValues[RandomLevelController.Random.Range(0, assetValues.Length)];
                }

                return _selectedProp;
            }
        }

        public override string GetLostMessage()
        {
            return Localization.Get(MissionCode + "Lost");
        }

        public override string GetLostTipMessage(int index)
        {
            // Indexes 0 and 1 share the first tip text; any index of 2 or more gets the second.
            if (index >= 2)
            {
                return Localization.Get(MissionCode + "LostTip2");
            }
            return Localization.Get(MissionCode + "LostTip");
        }

        public override string GetWinMessage()
        {
            return Localization.Get(MissionCode + "Win").ToUpper();
        }

        protected override string CreateBriefFull()
        {
            // GetTime(0) is truncated to whole seconds, e.g. 45.9 becomes 45, and fills the third
            // slot after target type and prop.
            var seconds = (int) _timer.GetTime(0);

            return
                string.Format(Localization.Get(MissionCode + "BriefFull"), SelectedTargetType, SelectedProp, seconds);
        }

        protected override string CreateBriefShort()
        {
            var seconds = (int) _timer.GetTime(0);

            return string.Format(Localization.Get(MissionCode + "Brief"), SelectedTargetType, seconds).ToUpper();
        }
    }
}
