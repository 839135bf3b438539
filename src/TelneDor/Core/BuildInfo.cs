using UnityEngine;

namespace TelneDor.Core
{
	/// <summary>
	/// The version shown to the player: the application's version and the build number that the build
	/// writes into Resources/BuildInfo (none in a development build).
	/// </summary>
	public static class BuildInfo
	{
		public static string AppVersion
		{
			get { return Application.version; }
		}

		public static string BuildNumber
		{
			get
			{
				var asset = Resources.Load<TextAsset>("BuildInfo");
				return asset != null ? asset.text.Trim() : null;
			}
		}
	}
}
