using UnityEngine;

namespace Framework
{
	public static class AudioSourceExtensions
	{
		/// <summary>
		/// A sound without a clip plays nothing.
		/// </summary>
		public static void PlayOneShot(this AudioSource source, IAudioClipInfo sound)
		{
			if (sound != null && sound.Clip)
			{
				source.PlayOneShot(sound.Clip, sound.Volume);
			}
		}
	}
}
