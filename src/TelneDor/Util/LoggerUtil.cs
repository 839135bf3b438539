/*
 * Writes a message to Unity's console through Debug.Log.
 */
using UnityEngine;

namespace TelneDor.Util
{
	public static class LoggerUtil
	{
		public static void Log(string message)
		{
			Debug.Log(message);
		}
	}
}
