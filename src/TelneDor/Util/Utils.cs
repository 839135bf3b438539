using System;
using System.Collections;
using System.Globalization;
using UnityEngine;

namespace TelneDor.Util
{
	public static class Utils
	{
		/// <summary>
		/// Changes the active state only when it differs, so OnEnable and OnDisable don't run for nothing;
		/// a missing object is skipped.
		/// </summary>
		public static void SetActiveFast(this GameObject go, bool active)
		{
			if (go != null && go.activeSelf != active)
			{
				go.SetActive(active);
			}
		}

		public static void SetActiveSafe(this Component component, bool active)
		{
			if (component != null)
			{
				component.gameObject.SetActiveFast(active);
			}
		}

		/// <summary>
		/// Waits in real time, so the wait also ends while the game is paused or slowed.
		/// </summary>
		public static IEnumerator WaitForSecondsNoTimeScale(float seconds)
		{
			yield return new WaitForSecondsRealtime(seconds);
		}

		/// <summary>
		/// The amount with its thousands grouped: 12345 gives "12,345".
		/// </summary>
		public static string FormattedString(this long value)
		{
			return value.ToString("N0", CultureInfo.InvariantCulture);
		}

		/// <summary>
		/// A span set in the inspector in days, hours, minutes and seconds.
		/// </summary>
		[Serializable]
		public class TimeSpanWrapper
		{
			[SerializeField]
			private int _days;
			[SerializeField]
			private int _hours;
			[SerializeField]
			private int _minutes;
			[SerializeField]
			private int _seconds;

			public static implicit operator TimeSpan(TimeSpanWrapper wrapper)
			{
				return new TimeSpan(wrapper._days, wrapper._hours, wrapper._minutes, wrapper._seconds);
			}
		}

		/// <summary>
		/// Puts the transform at its parent's origin, unrotated and unscaled.
		/// </summary>
		public static void ResetLocal(this Transform transform)
		{
			transform.localPosition = Vector3.zero;
			transform.localRotation = Quaternion.identity;
			transform.localScale = Vector3.one;
		}
	}
}
