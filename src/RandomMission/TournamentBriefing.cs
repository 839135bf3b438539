/*
 * Builds a tournament mission's briefing, win and loss texts by appending fixed suffixes to
 * MissionCode and looking the results up with Localization.Get.
 */
namespace RandomMission
{
	using UnityEngine;

	public class TournamentBriefing : MissionBriefing
	{
		public override string GetLostMessage()
		{
			return Localization.Get( MissionCode + "Lost", true );
		}

		public override string GetLostTipMessage( int index )
		{
			// Index 0 or 1 gives the "LostTip" text; 2 or more gives "LostTip2".
			return index >= 2 ? string.Format( Localization.Get( MissionCode + "LostTip2", true ) ) : Localization.Get( MissionCode + "LostTip", true );
		}

		public override string GetWinMessage()
		{
			// The win text and the full brief are uppercased, but the short brief is not.
			return string.Format( Localization.Get( MissionCode + "Win", true ) ).ToUpper();
		}

		protected override string CreateBriefFull()
		{
			return string.Format( Localization.Get(MissionCode + "BriefsFull", true) ).ToUpper();
		}

		protected override string CreateBriefShort()
		{
			return string.Format( Localization.Get( MissionCode + "Briefs", true ) );
		}
	}
}
