/*
 * Reaches Android through Unity's Java bridge: the current activity, then its package manager,
 * each reference disposed by using.
 */
using UnityEngine;

namespace TelneDor.Utilities
{
	/// <summary>
	/// Asks the device's package manager whether an app is installed.
	/// </summary>
	public static class PackageManager
	{
		public static bool IsPackageInstalled(string id)
		{
			using (var player = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
			using (var activity = player.GetStatic<AndroidJavaObject>("currentActivity"))
			using (var packageManager = activity.Call<AndroidJavaObject>("getPackageManager"))
			{
				// An exception from getPackageInfo, such as the one for an unknown package, reads
				// as not installed.
				try
				{
					using (packageManager.Call<AndroidJavaObject>("getPackageInfo", id, 0))
					{
						return true;
					}
				}
				catch (AndroidJavaException)
				{
					return false;
				}
			}
		}
	}
}
