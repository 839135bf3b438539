using DG.Tweening;
using TelneDor.Menu;
using Player.Mod.UI;
using Sniper.Services.Wheel;
using Sniper.UI.Menus;
using UnityEngine;
using UnityEngine.UI;

namespace Sniper.UI.Menus.Wheel
{
    /// <summary>
    /// One prize slot. It shows an icon and an amount, drives a glow image, and opens an info
    /// popup.
    /// </summary>
    public class SpinItem : MonoBehaviour
    {
        [SerializeField] Image _clickEffect;
        [SerializeField] Image _icon;
        [SerializeField] Text _mount;
        [SerializeField] UIModNotownedPopup _modPopup;

        [SerializeField] float _tweenTime = 0.5f;

        ItemData _itemData;

        Tween tweens;
        Tween tweens2;

        public void ShowItem(ItemData itemData, int mount)
        {
            // A null item leaves the slot showing its previous icon and amount.
            if (itemData == null)
            {
                return;
            }


            _itemData = itemData;

            // With no sprite, the previous icon stays.
            if(itemData.Icon)
            {
                _icon.sprite = itemData.Icon;
                _icon.preserveAspect = true;
            }

            _mount.text = mount.ToString();
        }

        public void ShowLight(bool isShow, bool tween = false)
        {
            if (isShow) App.MenuMusic.PlayWheelRoSound();

            // The one-shot fade runs only in non-pulse mode; pulse mode starts looping tweens
            // instead.
            if(!tween) _clickEffect.DOFade(isShow ? 1f : 0, _tweenTime).SetEase(Ease.InOutQuad);

            // Earlier pulse loops are rewound so alpha and scale (up to 1.2x) return to their
            // start values, then killed.
            if (tweens != null && tweens2 != null)
            {
                tweens.Rewind(true);
                tweens2.Rewind(true);
                tweens.Kill();
                tweens2.Kill();
                tweens = tweens2 = null;
            }

            if (tween)
            {
                // These loops repeat until the next ShowLight call rewinds and kills them.
                tweens = _clickEffect.DOFade(1f, 0.5f).SetLoops(-1, LoopType.Restart).SetEase(Ease.Linear);
                tweens2 = _clickEffect.transform.DOScale(1.2f, 0.5f).SetLoops(-1, LoopType.Restart).SetEase(Ease.Linear);
            }
        }

        public void ShowInfo(GameObject obj)
        {
            if(_itemData != null)
            {
               _modPopup.SetupInfo( _itemData.Title, _itemData.Description);

               Highlight(obj);

                // The raised sorting is undone only when the popup closes.
                _modPopup.Show( obj.transform.position, (window) => {

                    HideHighlight(obj);

                });
            }
        }

        public void Highlight(GameObject obj)
        {
            // Adds 10 to the sorting order on every call, so each call must be paired with
            // HideHighlight.
            obj.GetComponent<Canvas>().overrideSorting = true;
			obj.GetComponent<Canvas>().sortingLayerName = "UI After Particle";
			obj.GetComponent<Canvas>().sortingOrder += 10;
        }

        public void HideHighlight(GameObject obj)
        {
            obj.GetComponent<Canvas>().overrideSorting = false;
			obj.GetComponent<Canvas>().sortingOrder -= 10;
        }
    }
}
