/*
 * Converts between plain values and save values in both directions, and builds the value tree from
 * parsed JSON. Numbers and bools are kept as SaveNumber doubles, and dates and text as SaveString.
 * Each read checks the kind first, so a value of the wrong kind reads the same as a missing one.
 */
using System;
using System.Globalization;
using System.Text.Json.Nodes;

namespace TelneDor.Core
{
	/// <summary>
	/// A value in the save document. Reads of a missing value (null) give the type's default.
	/// </summary>
	public abstract class SaveValue
	{
		public static implicit operator SaveValue(int value)
		{
			return new SaveNumber(value);
		}

		public static implicit operator SaveValue(bool value)
		{
			// A bool is stored as 1 or 0, and the bool read takes any nonzero number as true.
			return new SaveNumber(value ? 1 : 0);
		}

		public static implicit operator SaveValue(float value)
		{
			return new SaveNumber(value);
		}

		public static implicit operator SaveValue(long value)
		{
			return new SaveNumber(value);
		}

		/// <summary>
		/// A date is kept as its round-trip text, so it comes back to the tick.
		/// </summary>
		public static implicit operator SaveValue(DateTime value)
		{
			return new SaveString(value.ToString("o", CultureInfo.InvariantCulture));
		}

		public static implicit operator long(SaveValue value)
		{
			var number = value as SaveNumber;
			// The cast truncates toward zero, so a stored 2.9 reads back as 2 and -2.9 as -2; the
			// int read behaves the same.
			return number != null ? (long)number.Value : 0;
		}

		public static implicit operator DateTime(SaveValue value)
		{
			var text = value as SaveString;
			// A missing or non-text value reads as DateTime.MinValue. RoundtripKind keeps the Kind
			// that the "o" text carries, so a UTC date comes back as UTC.
			return text != null ? DateTime.Parse(text.Value, CultureInfo.InvariantCulture, DateTimeStyles.RoundtripKind) : DateTime.MinValue;
		}

		public static implicit operator int(SaveValue value)
		{
			var number = value as SaveNumber;
			return number != null ? (int)number.Value : 0;
		}

		public static implicit operator float(SaveValue value)
		{
			var number = value as SaveNumber;
			return number != null ? (float)number.Value : 0;
		}

		public static implicit operator bool(SaveValue value)
		{
			var number = value as SaveNumber;
			return number != null && number.Value != 0;
		}

		public static implicit operator string(SaveValue value)
		{
			var text = value as SaveString;
			return text != null ? text.Value : null;
		}

		internal abstract JsonNode ToJson();

		internal static SaveValue FromJson(JsonNode node)
		{
			if (node is JsonObject json)
			{
				return SaveObject.FromJson(json);
			}
			var value = node as JsonValue;
			if (value == null)
			{
				return null;
			}
			string text;
			// A JSON string becomes a SaveString, and any other value is read as a double. A JSON
			// null or an array gives null.
			return value.TryGetValue(out text) ? new SaveString(text) : new SaveNumber(value.GetValue<double>());
		}
	}
}
