using System;

namespace TelneDor.Core
{
	/// <summary>
	/// The time that the game's timers, offers and dates count by.
	/// </summary>
	public static class AppDateTime
	{
		public static DateTime UtcNow
		{
			get { return DateTime.UtcNow; }
		}

		public static DateTime LocalNow
		{
			get { return DateTime.Now; }
		}
	}
}
