/*
 * Builds the texts for a mission whose goal count comes from the serialized spawner's TotalCount.
 * A target type, chosen from a MissionCode-keyed list, and a location, chosen from the shared
 * "LocationTypes" list, are each sampled once from '|'-separated localized strings and reused. The
 * short brief switches between singular and plural entries by count.
 */
using TelneDor.Util;
using UnityEngine;

namespace RandomMission
{
    public class MultiKillBriefing : MissionBriefing
    {
        [SerializeField] private TimedSpawner _timedSpawner;

        private string _selectedLocation;
        private string _selectedTargetType;

        private string SelectedLocation
        {
            get
            {
                if (string.IsNullOrEmpty(_selectedLocation))
                {
                    // The location list key has no MissionCode prefix, so every mission draws from
                    // the same list.
                    var assetValues = Localization.Get("LocationTypes").Split('|');

                    _selectedLocation = assetValues.Sample();
                }

                return _selectedLocation;
            }
        }

        private string SelectedTargetType
        {
            get
            {
                if (_selectedTargetType == null)
                {
                    var assetValues = Localization.Get(MissionCode + "TargetTypes").Split('|');

                    _selectedTargetType = assetValues.Sample();
                }

                return _selectedTargetType;
            }
        }

        public override string GetLostMessage()
        {
            return Localization.Get(MissionCode + "Lost");
        }

        public override string GetLostTipMessage(int index)
        {
            if (index >= 2)
            {
                // Reads the field rather than the property, so the tip repeats the target type
                // picked for the brief and never makes a new pick.
                return string.Format(Localization.Get(MissionCode + "LostTip2"), _selectedTargetType);
            }
            return Localization.Get(MissionCode + "LostTip");
        }

        public override string GetWinMessage()
        {
            // Likewise uses the location already picked for the brief instead of sampling one.
            return string.Format(Localization.Get(MissionCode + "Win"), _selectedLocation).ToUpper();
        }

        protected override string CreateBriefFull()
        {
            var count = _timedSpawner.TotalCount;

            return string.Format(Localization.Get(MissionCode + "BriefsFull"), count, SelectedTargetType,
                SelectedLocation);
        }

        protected override string CreateBriefShort()
        {
            var count = _timedSpawner.TotalCount;

            // Exactly one uses the singular "Brief" entry with only the target type; any other
            // count, zero included, uses "Briefs" with the count first, e.g. 3 then the target
            // type.
            if (count == 1)
            {
                return string.Format(Localization.Get(MissionCode + "Brief"), SelectedTargetType).ToUpper();
            }
            return string.Format(Localization.Get(MissionCode + "Briefs"), count, SelectedTargetType).ToUpper();
        }
    }
}
