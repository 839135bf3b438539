/*
 * Holds text in the save document, written as a JSON string value.
 */
using System.Text.Json.Nodes;

namespace TelneDor.Core
{
	public class SaveString : SaveValue
	{
		public string Value { get; private set; }

		public SaveString(string value)
		{
			Value = value;
		}

		internal override JsonNode ToJson()
		{
			return JsonValue.Create(Value);
		}
	}
}
