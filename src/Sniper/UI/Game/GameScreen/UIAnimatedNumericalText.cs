using System;
using System.Collections;
using TelneDor.Util;
using UnityEngine;
using UnityEngine.UI;

namespace Sniper.UI.Game.GameScreen
{
	/// <summary>
	/// A number on the text of its object that counts up or down to the value it is given.
	/// </summary>
	[RequireComponent(typeof(Text))]
	public class UIAnimatedNumericalText : MonoBehaviour
	{
		private int _value;
		private Coroutine _counting;

		public void SetNonAnimatedValue(int value)
		{
			StopCounting();
			Show(value);
		}

		/// <summary>
		/// Counts from the value shown to value over duration seconds after delay, in real time when
		/// unscaledTime; then calls completed.
		/// </summary>
		public void SetValue(int value, float duration, float delay = 0f, bool unscaledTime = false, Action completed = null)
		{
			StopCounting();
			_counting = StartCoroutine(Count(_value, value, duration, delay, unscaledTime, completed));
		}

		private IEnumerator Count(int from, int to, float duration, float delay, bool unscaledTime, Action completed)
		{
			float time = -delay;
			while (time < duration)
			{
				Show(from + (int)((to - from) * Mathf.Clamp01(time / duration)));
				yield return null;
				time += unscaledTime ? Time.unscaledDeltaTime : Time.deltaTime;
			}
			Show(to);
			_counting = null;
			if (completed != null)
			{
				completed();
			}
		}

		private void StopCounting()
		{
			if (_counting != null)
			{
				StopCoroutine(_counting);
				_counting = null;
			}
		}

		private void Show(int value)
		{
			_value = value;
			GetComponent<Text>().text = ((long)value).FormattedString();
		}
	}
}
