/*
 * Shows one wheel slot: its icon and amount, a glow image, and an info popup. ShowLight fades the
 * glow once or starts repeating pulse tweens, and plays a sound when lit. The pulse tweens are
 * held in fields so the next ShowLight call can stop them. ShowInfo does nothing until ShowItem
 * has stored item data.
 */
using DG.Tweening;
using TelneDor.Menu;
using Player.Mod.UI;
using Sniper.Services.Wheel;
using Sniper.UI.Menus;
using UnityEngine;
using UnityEngine.UI;

namespace Sniper.UI.Menus.Wheel
{
    public class SpinItem : MonoBehaviour
    {
        [SerializeField] Image _clickEffect;
        [SerializeField] Image _icon;
        [SerializeField] Text _mount;
        [SerializeField] UIModNotownedPopup _modPopup;

        [SerializeField] float _tweenTime = 0.5f;

        /// <summary>
        /// Set by ShowItem and read by ShowInfo for the popup text.
        /// </summary>
        ItemData _itemData;

        Tween _fadePulse;
        Tween _scalePulse;

        public void ShowItem(ItemData itemData, int mount)
        {
            // A null item returns early, so the previous icon, amount and stored data remain.
            if (itemData == null)
            {
                return;
            }


            _itemData = itemData;

            // Without an icon the previous sprite stays on the slot.
            if(itemData.Icon)
            {
                _icon.sprite = itemData.Icon;
                _icon.preserveAspect = true;
            }

            _mount.text = mount.ToString();
        }

        /// <summary>
        /// When tween is true the one-shot fade is skipped, and the pulse starts even if isShow is
        /// false.
        /// </summary>
        public void ShowLight(bool isShow, bool tween = false)
        {
            if (isShow) App.MenuMusic.PlayWheelRoSound();

            if(!tween) _clickEffect.DOFade(isShow ? 1f : 0, _tweenTime).SetEase(Ease.InOutQuad);

            // Earlier pulse loops are rewound so alpha and scale (up to 1.2x) return to their
            // start values, then killed.
            if (_fadePulse != null && _scalePulse != null)
            {
                _fadePulse.Rewind(true);
                _scalePulse.Rewind(true);
                _fadePulse.Kill();
                _scalePulse.Kill();
                _fadePulse = _scalePulse = null;
            }

            if (tween)
            {
                // These loops repeat until the next ShowLight call rewinds and kills them.
                _fadePulse = _clickEffect.DOFade(1f, 0.5f).SetLoops(-1, LoopType.Restart).SetEase(Ease.Linear);
                _scalePulse = _clickEffect.transform.DOScale(1.2f, 0.5f).SetLoops(-1, LoopType.Restart).SetEase(Ease.Linear);
            }
        }

        public void ShowInfo(GameObject target)
        {
            if(_itemData != null)
            {
               _modPopup.SetupInfo( _itemData.Title, _itemData.Description);

               // The callback passed to Show undoes this raise through HideHighlight.
               Highlight(target);

                _modPopup.Show( target.transform.position, (window) => {

                    HideHighlight(target);

                });
            }
        }

        /// <summary>
        /// Needs a Canvas on target; for example, sortingOrder 5 becomes 15, and HideHighlight
        /// brings it back to 5. Calls must be paired, because HideHighlight does not restore the
        /// sorting layer.
        /// </summary>
        public void Highlight(GameObject target)
        {
            target.GetComponent<Canvas>().overrideSorting = true;
			target.GetComponent<Canvas>().sortingLayerName = "UI After Particle";
			target.GetComponent<Canvas>().sortingOrder += 10;
        }

        public void HideHighlight(GameObject target)
        {
            target.GetComponent<Canvas>().overrideSorting = false;
			target.GetComponent<Canvas>().sortingOrder -= 10;
        }
    }
}
