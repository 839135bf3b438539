/*
 * Types out a Text component's existing content one character at a time, at least _fSpeed seconds
 * of real time apart. It rewinds the close-button tween on enable and plays it forward on the
 * final step.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class TypeEffect : MonoBehaviour 
{
	[SerializeField] float		_fSpeed = 0.1f;
	[SerializeField] DOTweenAnimation		_CloseBtn;
	Text		_showText = null;
	string		_sContent;
	int			_curPos;
	float		_startTime;
	bool		_canType;

	void OnEnable()
	{
		_showText = GetComponent<Text>();
		_startTime = Time.realtimeSinceStartup;
		
		SetContent();
	}

	void OnDisable()
	{
		_canType = false;
	}
	
	void SetContent()
	{
		_curPos = 0;
		_sContent = _showText.text;
		_showText.text = string.Empty;
		_canType = true;

		if( _CloseBtn ) _CloseBtn.DORewind();
	}
	
	void Update()
	{
		// If something else replaces the text so it is no longer a substring of the captured
		// content, typing stops until the component is re-enabled.
		if( !_sContent.Contains(_showText.text) )
			_canType = false;
		
		if( _canType )
		{
			float fCurTime = Time.realtimeSinceStartup;
			float fPassedTime = fCurTime - _startTime;

			if( fPassedTime >= _fSpeed )
			{
				Typing();
				_startTime = fCurTime;
			}
		}
	}

	void Typing()
	{
		// This fires on the step that appends the last character. For "abc", _curPos 2 sets the
		// flag and 'c' is still appended below; an empty string stops at once without appending.
		if( _sContent.Length-1 <= _curPos )
		{
			_canType = false;

			if( _CloseBtn ) _CloseBtn.DOPlayForward();
		}

		if( _curPos < _sContent.Length )
		{
			_showText.text += _sContent.Substring(_curPos, 1);
			++_curPos;
		}
	}
}
