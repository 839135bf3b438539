using System.IO;
using System.Text.Json.Nodes;
using UnityEngine;

namespace TelneDor.Services
{
	/// <summary>
	/// Values of the remote configuration by key, as last fetched and kept on the device in
	/// remote-config.json; a key that it doesn't know gives the caller's default.
	/// </summary>
	public static class RemoteConfig
	{
		public const string FileName = "remote-config.json";

		public static T Get<T>(string key, T defaultValue)
		{
			var path = Path.Combine(Application.persistentDataPath, FileName);
			if (!File.Exists(path))
			{
				return defaultValue;
			}

			var values = JsonNode.Parse(File.ReadAllText(path)) as JsonObject;
			JsonNode value;
			if (values == null || !values.TryGetPropertyValue(key, out value) || value == null)
			{
				return defaultValue;
			}
			return (T)JsonUtility.FromJson(value.ToJsonString(), typeof(T));
		}
	}
}
