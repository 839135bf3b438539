/*
 * Maps tags to save values, converts the whole tree to and from JSON objects, and lets enum tags
 * stand for their names.
 */
using System;
using System.Collections.Generic;
using System.Text.Json.Nodes;

namespace TelneDor.Core
{
	/// <summary>
	/// Values kept under tags; a tag is written by its name, so renaming an enum member loses its value.
	/// </summary>
	public class SaveObject : SaveValue
	{
		private readonly Dictionary<string, SaveValue> _values = new Dictionary<string, SaveValue>();

		public SaveValue this[Enum tag]
		{
			// The enum indexer goes through the string one by name, so SaveTag.UserName and
			// "UserName" reach the same entry.
			get { return this[tag.ToString()]; }
			set { this[tag.ToString()] = value; }
		}

		public SaveValue this[string tag]
		{
			get
			{
				SaveValue value;
				// A missing tag reads as null, which the SaveValue conversions turn into the
				// type's default.
				return _values.TryGetValue(tag, out value) ? value : null;
			}
			set { _values[tag] = value; }
		}

		public bool Has(Enum tag)
		{
			return _values.ContainsKey(tag.ToString());
		}

		public IEnumerable<string> Tags
		{
			get { return _values.Keys; }
		}

		internal override JsonNode ToJson()
		{
			var json = new JsonObject();
			foreach (var pair in _values)
			{
				// A null entry is written as JSON null, and FromJson reads that back as null.
				json[pair.Key] = pair.Value != null ? pair.Value.ToJson() : null;
			}
			return json;
		}

		internal static SaveObject FromJson(JsonObject json)
		{
			var obj = new SaveObject();
			foreach (var pair in json)
			{
				// The argument is a JsonNode, so this calls SaveValue.FromJson, which turns nested
				// objects into SaveObjects recursively.
				obj._values[pair.Key] = FromJson(pair.Value);
			}
			return obj;
		}
	}
}
