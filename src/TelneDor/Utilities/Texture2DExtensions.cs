using System.IO;
using UnityEngine;

namespace TelneDor.Utilities
{
	/// <summary>
	/// Writes a texture to a PNG file, creating its folder.
	/// </summary>
	public static class Texture2DExtensions
	{
		public static void SaveTo(this Texture2D texture, string path)
		{
			Directory.CreateDirectory(Path.GetDirectoryName(path));
			File.WriteAllBytes(path, texture.EncodeToPNG());
		}
	}
}
