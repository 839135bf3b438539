using System.Collections;
using TelneDor.Core;
using UnityEngine;

namespace Framework
{
	/// <summary>
	/// The game's player of music and interface sounds: one looping source for the music, one for
	/// the sounds, on an object kept across scenes.
	/// </summary>
	public class Music : AutoCreateSingleton<Music>
	{
		private AudioSource _music;
		private AudioSource _sounds;
		private Coroutine _fade;

		private void Awake()
		{
			_music = gameObject.AddComponent<AudioSource>();
			_music.playOnAwake = false;
			_music.loop = true;
			_sounds = gameObject.AddComponent<AudioSource>();
			_sounds.playOnAwake = false;
		}

		/// <summary>
		/// Plays the track from its start at its own volume, ending any fade.
		/// </summary>
		public static void Play(IAudioClipInfo music)
		{
			var player = Instance;
			player.StopFade();
			player._music.clip = music.Clip;
			player._music.volume = music.Volume;
			player._music.Play();
		}

		/// <summary>
		/// Plays an interface sound over the music; a missing clip plays nothing.
		/// </summary>
		public static void Play(AudioClip clip, float volume)
		{
			if (clip)
			{
				Instance._sounds.PlayOneShot(clip, volume);
			}
		}

		public static void Stop()
		{
			Instance.StopFade();
			Instance._music.Stop();
		}

		public static void Pause()
		{
			Instance._music.Pause();
		}

		public static void UnPause()
		{
			Instance._music.UnPause();
		}

		/// <summary>
		/// Moves the music's volume to the given one over the duration, in real time.
		/// </summary>
		public static void FadeVolume(float volume, float duration)
		{
			var player = Instance;
			player.StopFade();
			player._fade = player.StartCoroutine(player.Fade(volume, duration));
		}

		private IEnumerator Fade(float volume, float duration)
		{
			float from = _music.volume;
			for (float time = 0f; time < duration; time += Time.unscaledDeltaTime)
			{
				_music.volume = Mathf.Lerp(from, volume, time / duration);
				yield return null;
			}
			_music.volume = volume;
			_fade = null;
		}

		private void StopFade()
		{
			if (_fade != null)
			{
				StopCoroutine(_fade);
				_fade = null;
			}
		}

		/// <summary>
		/// Mutes or unmutes the music and the sounds, as the player's settings ask.
		/// </summary>
		public static void SetMuted(bool music, bool sounds)
		{
			Instance._music.mute = music;
			Instance._sounds.mute = sounds;
		}
	}
}
