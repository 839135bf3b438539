using System.Collections.Generic;
using System.Linq;
using System.Text.Json;

namespace TelneDor.Utilities.MiniJson
{
	/// <summary>
	/// JSON text to and from plain values: objects as Dictionary&lt;string, object&gt;, arrays as
	/// List&lt;object&gt;, whole numbers as long; text that is not JSON gives null.
	/// </summary>
	public static class Json
	{
		public static string Serialize(object obj)
		{
			return JsonSerializer.Serialize(obj);
		}

		public static object Deserialize(string json)
		{
			try
			{
				using (var document = JsonDocument.Parse(json))
				{
					return Read(document.RootElement);
				}
			}
			catch (JsonException)
			{
				return null;
			}
		}

		private static object Read(JsonElement element)
		{
			long number;
			switch (element.ValueKind)
			{
				case JsonValueKind.Object:
					return element.EnumerateObject().ToDictionary(p => p.Name, p => Read(p.Value));
				case JsonValueKind.Array:
					return element.EnumerateArray().Select(Read).ToList();
				case JsonValueKind.String:
					return element.GetString();
				case JsonValueKind.Number:
					return element.TryGetInt64(out number) ? (object)number : element.GetDouble();
				case JsonValueKind.True:
					return true;
				case JsonValueKind.False:
					return false;
				default:
					return null;
			}
		}
	}
}
