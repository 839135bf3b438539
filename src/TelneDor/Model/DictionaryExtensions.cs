using System;
using System.Collections.Generic;
using System.Globalization;

namespace TelneDor.Model
{
	/// <summary>
	/// Typed reads of a parsed JSON object's values, with a default for a missing or mistyped key.
	/// </summary>
	public static class DictionaryExtensions
	{
		public static int FetchInt(this Dictionary<string, object> dict, string key, int defaultValue)
		{
			object value;
			int result;
			return dict.TryGetValue(key, out value) && int.TryParse(Convert.ToString(value, CultureInfo.InvariantCulture), NumberStyles.Integer, CultureInfo.InvariantCulture, out result) ? result : defaultValue;
		}

		public static string FetchString(this Dictionary<string, object> dict, string key, string defaultValue)
		{
			object value;
			return dict.TryGetValue(key, out value) && value != null ? Convert.ToString(value, CultureInfo.InvariantCulture) : defaultValue;
		}
	}
}
