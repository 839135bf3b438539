/*
 * Modal dialog popup that shows a title and body text, plays an open sound and its DOTween
 * animations when enabled, and closes on request. Each SetInfo variant fills the text and locks
 * dismissal. When _minViewTime is positive, the coroutine started on enable holds CanDismiss false
 * for that time and then sets it true. OnClose and OpenArsenal act only while CanDismiss is true:
 * both call Dismiss, then either run the stored callback or switch the menu to the arsenal screen.
 */
using DG.Tweening;
using Framework;
using TelneDor.Menu;
using TelneDor.Util;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Sniper.UI.Menus
{
  public class UIDialogPopup : UIPopupWindow
  {
    [SerializeField]
    private Text _title;
    [SerializeField]
    private Text _content;
    [SerializeField]
    private float _minViewTime;
    [SerializeField]
    private AudioClipInfo _openSound;
    [SerializeField]
    private AudioClipInfo _okSound;
    [SerializeField]
    private UIControl _menu;
    [SerializeField]
    private UIScreen _arsenal;
    [SerializeField]
    private List<DOTweenAnimation> _tween;

    private Action _onClose;

    private void OnEnable()
    {
      this.StartCoroutine(this.PlayTweens());
      if (App.AudioEnabled)
      {
        GetComponent<AudioSource>().PlayOneShot(this._openSound);
      }
      if (_minViewTime > 0)
      {
        StartCoroutine(ViewTimers());
      }
    }

    protected override void OnDisable()
    {
      base.OnDisable();
      foreach (var item in _tween)
      {
        item.DORewind();
      }
    }

    /// <summary>
    /// Waits until the end of the frame, then rewinds each tween to its start and plays it forward,
    /// so every opening replays the animations from the beginning.
    /// </summary>
    private IEnumerator PlayTweens()
    {
      yield return new WaitForEndOfFrame();
      if (this._tween != null)
      {
        foreach (var item in _tween)
        {
          item.DORewind();
          item.DOPlayForward();
        }
      }
    }

    private IEnumerator ViewTimers()
    {
      CanDismiss = false;
      yield return StartCoroutine(Utils.WaitForSecondsNoTimeScale(_minViewTime));
      CanDismiss = true;
    }

    /// <summary>
    /// With split, the localized text is cut at '|': "Title|Body" gives title "Title" and content
    /// "Body". Text with no '|' becomes the title and also stays as the content.
    /// </summary>
    public void SetInfo(string contentKey,bool split=true, Action onClose = null)
    {
      _onClose = onClose;
      var content = Localization.Get(contentKey);
      string title = string.Empty;
      if (split)
      {
        var parts = content.Split('|');
        title = parts[0];
        if (parts.Length > 1)
        {
          content = parts[1];
        }
      }
      _title.text = title;
      _content.text = content;
      CanDismiss = false;
    }
    public void SetInfo(string title, string content)
    {
      _title.text = Localization.Get(title); 
      _content.text = Localization.Get(content);
      CanDismiss = false;
    }

    public void SetInfoManual(string title, string content)
    {
      _title.text = title;
      _content.text = content;
      CanDismiss = false;
    }

    public void OnClose()
    {
      if (CanDismiss)
      {
        Dismiss();
        // The caller's callback runs after Dismiss has already been called.
        if (_onClose != null)
        {
          _onClose();
        }

        if (_okSound.Clip)
        {
          AudioSource.PlayClipAtPoint(_okSound.Clip, transform.position, _okSound.Volume);
        }
      }
    }


    public void OpenArsenal()
    {
      if (CanDismiss)
      {
        Dismiss();
        if (_menu && _arsenal)
        {
          if (_openSound.Clip)
          {
            AudioSource.PlayClipAtPoint(_openSound.Clip, transform.position, _openSound.Volume);
          }
          _menu.ShowScreen(_arsenal);
        }
      }
    }
  }
}
