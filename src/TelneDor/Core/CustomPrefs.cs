using System.Collections.Generic;

namespace TelneDor.Core
{
	/// <summary>
	/// The game's own flags by name, kept in the save; the one that App made last is read and written.
	/// </summary>
	public class CustomPrefs : ISaveable
	{
		private static CustomPrefs _current;

		private readonly Dictionary<string, int> _ints = new Dictionary<string, int>();

		public CustomPrefs()
		{
			_current = this;
		}

		public static int GetInt(string key, int defaultValue = 0)
		{
			int value;
			return _current != null && _current._ints.TryGetValue(key, out value) ? value : defaultValue;
		}

		public static void SetInt(string key, int value)
		{
			_current._ints[key] = value;
		}

		#region Implementation of ISaveable

		public SaveValue Save(SaveDocument document)
		{
			var values = new SaveObject();
			foreach (var pair in _ints)
			{
				values[pair.Key] = pair.Value;
			}
			return values;
		}

		public void Load(SaveValue saveValue, SaveDocument document)
		{
			var reader = saveValue as SaveObject;
			if (reader == null)
				return;

			_ints.Clear();
			foreach (var key in reader.Tags)
			{
				_ints[key] = reader[key];
			}
		}

		#endregion
	}
}
