/*
 * Turns durations into short display strings and parses date strings. Each TimeSpan formatter
 * first adds 999 ms so a partial second rounds up. It then picks its form from the largest whole
 * unit the total reaches. FormatTimeSpanShorter shows at most two units with localized
 * abbreviations, and FormatTimeSpan2 hands spans of a day or more to it.
 */
using System;

using UnityEngine;

public class TimeUtils
{
	public static string FormatTimeSpanShorter( TimeSpan time )
	{
		// Example: 59.2 s becomes 60.199 s, passes the one-minute test and prints as 1 minute with
		// no seconds part.
		time += TimeSpan.FromMilliseconds( 999 );

		string secN = Localization.Get( "SecondsAbbreviation", true );
		string minN = Localization.Get( "MinutesAbbreviation", true );
		string hourN = Localization.Get( "HoursAbbreviation", true );
		string dayN = Localization.Get( "DaysAbbreviation", true );

		if ( time.TotalMinutes < 1 )
			return time.Seconds + secN;

		if ( time.TotalHours < 1 )
			return time.Minutes + minN + ( time.Seconds == 0 ? string.Empty : " " + time.Seconds + secN );

		if ( time.TotalDays < 1 )
			return time.Hours + hourN + ( time.Minutes == 0 ? string.Empty : " " + time.Minutes + minN );

		return time.Days + dayN + ( time.Hours == 0 ? string.Empty : " " + time.Hours + hourN );
	}

	public static DateTime DateTimeParse( string date )
	{
		// On a failed parse, this current UTC time is the base of the far-future fallback.
		DateTime dateTime = DateTime.UtcNow;

		if ( DateTime.TryParse( date, out DateTime parsed ) )
		{
			return parsed;
		}

		// 100000 hours is about 11.4 years past the current time.
		dateTime += new TimeSpan( 100000, 0, 0 );

		return dateTime;
	}

	public static string ConvertToTimer( float time )
	{
		// Example: 125.7 gives 2 and 5, shown as 2:05; 45.3 gives only 45.
		int minutes = (int) ( time / 60 );
		int seconds = (int) ( time % 60 );
		if ( minutes > 0 )
			return minutes.ToString() + ":" + seconds.ToString ( "D2" );

		return seconds.ToString();
	}
	
	public static string FormatTimeSpan( TimeSpan time )
	{
		time += TimeSpan.FromMilliseconds( 999 );


        if (time.TotalMinutes < 1)
            return time.Seconds.ToString() + " s";

		if ( time.TotalHours < 1 )
			return time.Minutes.ToString() + " : " + ( time.Seconds == 0 ? " 00 " : time.Seconds.ToString() + " ");


		if ( time.TotalDays < 1 )
			return time.Hours + " : " + ( time.Minutes == 0 ? string.Empty : time.Minutes + " : " ) + ( time.Seconds == 0 ? string.Empty : time.Seconds + "s" );

		return time.Days + " : " + ( time.Hours == 0 ? string.Empty : time.Hours + " : " ) + ( time.Minutes == 0 ? string.Empty : time.Minutes + " : " ) + ( time.Seconds == 0 ? string.Empty : time.Seconds + "s" );
	}

	public static string FormatTimeSpan2( TimeSpan time )
	{
		time += TimeSpan.FromMilliseconds( 999 );

		// Example: 1 h 1 min 1.2 s reads 01:01:02.
		if ( time.TotalDays < 1 )
			return string.Format("{0:D2}:{1:D2}:{2:D2}",time.Hours, time.Minutes, time.Seconds);

		// FormatTimeSpanShorter adds the 999 ms itself, so they are taken off the time passed on.
		return FormatTimeSpanShorter( time - TimeSpan.FromMilliseconds( 999 ) );
	}
}
