/*
 * Shows a number followed by its unit on a label, rewriting the text each time Value is set.
 */
using UnityEngine;

public class SightGradElement : MonoBehaviour
{
	[SerializeField]
	private string _unit;

	[SerializeField]
	private bool _usePlus;

	[SerializeField]
	private UILabel _text;

	private float _value;

	public float Value
	{
		get { return _value; }
		set
		{
			_value = value;
			var sign = string.Empty;
			if (_usePlus)
			{
				// Zero counts as non-negative, so it shows as "+0"; negative values keep their own
				// minus sign.
				sign = value < 0 ? string.Empty : "+";
			}

			_text.text = sign + value.ToString() + _unit;
		}
	}
}
