using System.IO;

namespace TelneDor.Utilities
{
	/// <summary>
	/// A text file of the given name in a folder, read and written whole.
	/// </summary>
	public class SaveFile
	{
		private readonly string _path;

		public SaveFile(string name, string folder)
		{
			_path = Path.Combine(folder, name);
		}

		public bool Exists
		{
			get { return File.Exists(_path); }
		}

		public string Read()
		{
			return File.ReadAllText(_path);
		}

		public void Write(string text)
		{
			File.WriteAllText(_path, text);
		}

		public void Delete()
		{
			File.Delete(_path);
		}
	}
}
