/*
 * Holds a number in the save document as a double, written as a JSON number.
 */
using System.Text.Json.Nodes;

namespace TelneDor.Core
{
	public class SaveNumber : SaveValue
	{
		public double Value { get; private set; }

		public SaveNumber(double value)
		{
			Value = value;
		}

		internal override JsonNode ToJson()
		{
			return JsonValue.Create(Value);
		}
	}
}
