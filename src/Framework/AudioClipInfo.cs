/*
 * Holds a clip and its volume, set in the inspector, where Range keeps the volume between 0 and 1.
 */
using System;
using UnityEngine;

namespace Framework
{
	[Serializable]
	public class AudioClipInfo : IAudioClipInfo
	{
		[SerializeField]
		private AudioClip _clip;

		[SerializeField]
		[Range(0f, 1f)]
		private float _volume = 1f;

		public AudioClip Clip
		{
			get { return _clip; }
		}

		public float Volume
		{
			get { return _volume; }
		}
	}
}
