/*
 * Shows one promotion icon at a time and cycles through the apps that Crosspromotion reports as
 * ready, fading between icons with DOTween. It rebuilds its list on each Loaded and BundleLoaded
 * event, advances every _interval seconds of unscaled time while shown, and on a click reports the
 * item and moves on. The current index and timer are static, so all instances share them, and a
 * new instance resumes the rotation where the last one stopped.
 */
using TelneDor.Core;
using TelneDor.Services.Promotion;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class UICrosspromotionIcon : MonoBehaviour
{
	[SerializeField]
	private GameObject _group;
    [SerializeField]
    private RawImage _icon;

    [SerializeField]
    private float _interval = 10;

    private bool _showing = false;

    static int _index = -1;

    static float _timer = 0;

    private CrosspromotionManifestItemState _state;

    List<CrosspromotionManifestItemState> _items = new List<CrosspromotionManifestItemState>();

    private void Start()
    {
        // When Crosspromotion.IsVaild is false, the component logs and destroys its own object
        // before subscribing, and OnDestroy's matching check then skips unsubscribing.
        if (!Crosspromotion.IsVaild)
        {
            Debug.Log("Don't support crosspromotion");
            Destroy(gameObject);
            return;
        }
        _group.SetActive(false);
        Crosspromotion.Instance.Loaded += OnCrosspromotionChanged;
        Crosspromotion.Instance.BundleLoaded += OnCrosspromotionBundleChanged;
        // Covers a manifest that was applied before this component subscribed.
        OnCrosspromotionChanged();
    }

    private void Update()
    {
        if(_showing){
            // Unscaled delta time keeps the rotation running while the game is paused with
            // timeScale 0.
            _timer += Time.unscaledDeltaTime;
            if(_timer >= _interval) {
                UpdateUI(_index + 1);
            }
        }
    }

    void OnDestroy()
    {
        if (Crosspromotion.IsVaild)
        {
            Crosspromotion.Instance.Loaded -= OnCrosspromotionChanged;
            Crosspromotion.Instance.BundleLoaded -= OnCrosspromotionBundleChanged;
        }
    }

    private void OnCrosspromotionChanged()
    {
        GetItems();
        // Keeps the current position on refresh; an index past the end of the new list wraps in
        // UpdateUI.
        UpdateUI(_index == -1 ? 0 : _index);   	
    }

    void OnCrosspromotionBundleChanged(CrosspromotionManifestItemState item, CrosspromotionResType resType)
    {
        OnCrosspromotionChanged();
    }

    private void GetItems()
    {
        if (Crosspromotion.Instance != null)
    	{
    		_items = Crosspromotion.Instance.GetPromotionIcons();
    	}
    }

    private void UpdateUI(int i)
    {
        if(_items.Count == 0){
            _group.SetActive(false);
            _showing = false;
            return;
        }
        // Wraps the requested position: with three items, index 2 plus one becomes 0.
        i %= _items.Count;
        // Returning here avoids restarting the fade on each BundleLoaded refresh that keeps the
        // same icon. With a single item the timer path also lands here, so that icon stays on
        // screen.
        if(i == _index && _showing)
        {
            return;
        }

        _index = i;
        _state = _items[_index];

        if (_state != null && _state.ReadyIcon)
        {
            _group.SetActive(true);
            _showing = true;
            if (_icon.texture != null)
            {
                // The fade-out completion reads _state when it fires, so if another UpdateUI runs
                // during the 0.3 s fade, the newer icon is the one faded in.
                _icon.DOFade(0, 0.3f).OnComplete(() => {
                    _icon.texture = _state.Icon;
                    _icon.DOFade(1f, 0.3f).PlayForward();
                }).PlayForward();
            }
            else
            {
                _icon.texture = _state.Icon;
            }
            _timer = 0;
        }
        else
        {
            _group.SetActive(false);
            _showing = false;
        }
    }

    public void OnClicked()
    {
        if (_state != null)
        {
            Crosspromotion.Instance.Clicked(_state, CrosspromotionType.Icon);
        }
        // Advances right after the click, so the next app's icon is shown.
        UpdateUI(_index + 1);

    }
}
