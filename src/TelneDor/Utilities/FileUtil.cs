using System.IO;
using UnityEngine;

namespace TelneDor.Utilities
{
	/// <summary>
	/// Reads of files kept on the device.
	/// </summary>
	public static class FileUtil
	{
		/// <summary>
		/// The image file as a texture, or null when there is no such file or it holds nothing.
		/// </summary>
		public static Texture2D GetTexture(string path)
		{
			if (string.IsNullOrEmpty(path) || !File.Exists(path))
			{
				return null;
			}
			var texture = new Texture2D(2, 2);
			return texture.LoadImage(File.ReadAllBytes(path)) ? texture : null;
		}
	}
}
