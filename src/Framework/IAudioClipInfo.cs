using UnityEngine;

namespace Framework
{
	/// <summary>
	/// A sound and the volume to play it at.
	/// </summary>
	public interface IAudioClipInfo
	{
		AudioClip Clip { get; }

		float Volume { get; }
	}
}
