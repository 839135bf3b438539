using System.Collections.Generic;
using System.IO;
using System.Text.Json.Nodes;
using UnityEngine;

namespace TelneDor.Core
{
	/// <summary>
	/// The save file: each part is kept under its own name. A part added after the load gets its value
	/// at once, and values of parts not added this run are written back untouched.
	/// </summary>
	public class SaveDocument
	{
		private readonly Dictionary<string, ISaveable> _parts = new Dictionary<string, ISaveable>();
		private SaveObject _root = new SaveObject();

		public string FilePath { get; private set; }

		public SaveDocument(string filePath)
		{
			FilePath = filePath;
		}

		public void Add(string name, ISaveable part)
		{
			_parts[name] = part;
			var value = _root[name];
			if (value != null)
			{
				part.Load(value, this);
			}
		}

		public void Load()
		{
			_root = new SaveObject();
			if (File.Exists(FilePath))
			{
				var json = JsonNode.Parse(File.ReadAllText(FilePath)) as JsonObject;
				if (json != null)
				{
					_root = SaveObject.FromJson(json);
				}
				else
				{
					Debug.LogWarning("Save file is not a document, starting anew: " + FilePath);
				}
			}

			foreach (var part in _parts)
			{
				var value = _root[part.Key];
				if (value != null)
				{
					part.Value.Load(value, this);
				}
			}
		}

		public void Save()
		{
			foreach (var part in _parts)
			{
				_root[part.Key] = part.Value.Save(this);
			}
			Directory.CreateDirectory(Path.GetDirectoryName(FilePath));
			File.WriteAllText(FilePath, _root.ToJson().ToJsonString());
		}
	}
}
