/*
 * Sends tournament analytics events. Each public method fills a new string-keyed parameter
 * dictionary and passes it to the AnalysticManager singleton's LogEvent, with false as the last
 * argument. The event name comes from the private enum's ToString. The mission events also attach
 * the selected weapon text and a level description, both read from SniperAnalystics at the moment
 * of the call.
 */
using System.Collections.Generic;
using TelneDor.Core;
using TelneDor.Services.Analystics;

namespace Analystics
{
	public static class TournamentAnalystics
	{
		private static void Log(string msg)
		{
		}

		/// <summary>
		/// Reports the end of a tournament under the TournamentFinished event name, sending the
		/// mission count under the PlayCount key.
		/// </summary>
		public static void TournamentEventEnded(string tournamentId, int numberOfMissionPlayed)
		{
			Dictionary<string, object> parameters = new Dictionary<string, object>();
			parameters.Add("TournamentId", tournamentId);
			parameters.Add("PlayCount", numberOfMissionPlayed);
			Singleton<AnalysticManager>.Instance.LogEvent(TournamentEventType.TournamentFinished.ToString(), parameters, false);
			Log("TournamentFinished:" + tournamentId + "|" + numberOfMissionPlayed);
		}

		public static void TournamentRegisteredName(string tournamentId, string playerName)
		{
			Dictionary<string, object> parameters = new Dictionary<string, object>();
			parameters.Add("TournamentId", tournamentId);
			parameters.Add("PlayerName", playerName);
			Singleton<AnalysticManager>.Instance.LogEvent(TournamentEventType.TournamentRegisteredName.ToString(), parameters, false);
			Log("TournamentRegister:" + tournamentId + "|" + playerName);
		}

		public static void TournamentEventStart(string tournamentId)
		{
			Dictionary<string, object> parameters = new Dictionary<string, object>();
			parameters.Add("TournamentId", tournamentId);
			Singleton<AnalysticManager>.Instance.LogEvent(TournamentEventType.TournamentStarted.ToString(), parameters, false);
			Log("TournamentStarted:" + tournamentId);
		}

		/// <summary>
		/// Logs the start of one mission. playCount and playCountTotal are sent under the level
		/// order keys, and userTotalScore is sent as Points.
		/// </summary>
		public static void TournamentMissionStarted(TournamentRepetitionLevelData level, string tournamentId, string levelDesc, int difficultyLevel, int playCount, int playCountTotal, int userTotalScore, int rankPosition)
		{
			Dictionary<string, object> parameters = new Dictionary<string, object>();
			// This is read when the method runs, so the logged weapon is whatever SniperAnalystics
			// holds as selected when the mission starts.
			parameters.Add("Weapon", SniperAnalystics.SelectedWeaponText);
			parameters.Add("TournamentId", tournamentId);
			parameters.Add("DifficultyLevel", difficultyLevel);
			parameters.Add("Points", userTotalScore);
			parameters.Add("RankingPosition", rankPosition);
			parameters.Add("LevelDesc", SniperAnalystics.GetTournamentLevelDesc(level));
			parameters.Add("LevelOrder", playCount);
			parameters.Add("LevelOrderTotoal", playCountTotal);
			Singleton<AnalysticManager>.Instance.LogEvent(TournamentEventType.TournamentMissionStarted.ToString(), parameters, false);
		}

		/// <summary>
		/// Dictionary.Add throws on a repeated key, so any parameter added here needs a key this
		/// method has not already used.
		/// </summary>
		public static void TournamentMissionFinished(TournamentRepetitionLevelData level, int difficultyLevel, int score, int time, string failMessage, string tournamentId, bool status, int points, int rankPosition, int playCount, int playCountTotal)
		{
			Dictionary<string, object> parameters = new Dictionary<string, object>();
			parameters.Add("Weapon", SniperAnalystics.SelectedWeaponText);
			parameters.Add("LevelDesc", SniperAnalystics.GetTournamentLevelDesc(level));
			parameters.Add("DifficultyLevel", difficultyLevel);
			parameters.Add("Score", score);
			parameters.Add("TimeLeftForCurrentSubEvent", time);
			parameters.Add("FailMessage", failMessage);
			// The flag becomes text: true is logged as Won and false as Lose.
			parameters.Add("Status", (!status) ? "Lose" : "Won");
			parameters.Add("TournamentId", tournamentId);
			parameters.Add("Points", points);
			parameters.Add("RankingPosition", rankPosition);
			parameters.Add("LevelOrder", playCount);
			parameters.Add("LevelOrderTotal", playCountTotal);
			Singleton<AnalysticManager>.Instance.LogEvent(TournamentEventType.TournamentMissionFinished.ToString(), parameters, false);
			Log("TournamentMissionFinished:" + difficultyLevel + "|" + score + "|" + time);
		}

		/// <summary>
		/// Each member's name is the event name sent to the manager, so renaming a member changes
		/// the name recorded for that event.
		/// </summary>
		private enum TournamentEventType
		{
			TournamentMissionStartedClicked,
			TournamentMissionStarted,
			TournamentMissionFinished,
			TournamentPinClicked,
			TournamentDifficultyChanged,
			TournamentFinished,
			TournamentStarted,
			TournamentWeaponRewardReceived,
			TournamentRegisteredName,
			DestroyTournamentMod,
			TournamentEnterModStore
		}
	}
}
