/*
 * The gate stays valid while elapsed time, either total playing time or time since the account was
 * created, is still below the configured span.
 */
using System;
using TelneDor.Core;
using TelneDor.Util;
using UnityEngine;
using static TelneDor.Util.Utils;

[Serializable]
public class TimeGate
{
	[SerializeField] private TimeSpanWrapper _timeSpan;
	public TimeSpan TimeSpan { get { return _timeSpan;} }

	[SerializeField] private bool _usePlayingTime = false;
	public TimeSpan PassedTime {
		get {
			return _usePlayingTime
				? App.User.TotalPlayingTime
				: AppDateTime.UtcNow - App.User.CreationDateTime;
		}
	}

	public bool IsVaild {
		// The test is strictly less than, so the gate closes once elapsed time equals the span.
		get { return PassedTime < TimeSpan; }
	}
}
