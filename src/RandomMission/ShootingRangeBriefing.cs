/*
 * Builds the mission brief and result texts from localization keys formed from MissionCode plus a
 * suffix. The short and full briefs get the target count and time limit from the TargetCounter.
 */
using UnityEngine;

namespace RandomMission
{
	public class ShootingRangeBriefing : MissionBriefing
	{
	    [SerializeField]
	    private TargetCounter _targetCounter;
	
	    protected override string CreateBriefShort()
	    {
			// TotalTargets and TotalTime change as the mission runs, so the brief shows the full
			// values only if it is built before the countdown.
			return string.Format (Localization.Get(MissionCode + "Brief"), _targetCounter.TotalTargets, _targetCounter.TotalTime).ToUpper();
	    }
	
	    protected override string CreateBriefFull()
	    {
			return string.Format(Localization.Get(MissionCode + "BriefFull"), _targetCounter.TotalTargets, _targetCounter.TotalTime);
	    }
	
	    public override string GetWinMessage()
	    {
			return Localization.Get(MissionCode + "Win").ToUpper();
	    }
	
	    public override string GetLostMessage()
	    {
			return Localization.Get(MissionCode + "Lost");
	    }
	
	    public override string GetLostTipMessage(int index)
	    {
			// Index 2 or higher gets the second tip, and lower indices get the first.
			if( index >= 2 )
				return Localization.Get(MissionCode + "LostTip2");
			return Localization.Get(MissionCode + "LostTip");
	    }
	}
}
