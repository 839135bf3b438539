/*
 * Shrinks a Text's font size one point per frame until its preferred height falls below _height,
 * and refits whenever the text changes. OnEnable resets the starting size, which is larger for
 * Chinese languages, and Update does the fitting. Awake must run first to cache the Text.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Sniper.UI.Menus.Mission
{
    public class WordsSizeControl : MonoBehaviour
    {
        private Text _text;
        private string _strText;

        [SerializeField]
        private float _height = 150f;
        [SerializeField]
        private int _maxFontSize = 25;
        [SerializeField]
        private int _minFontSize = 20;

        private int _size = 0;

        void Awake()
        {
            _text = GetComponent<Text>();
            _strText = _text.text;
        }

        void OnEnable()
        {
            // Localization.language is compared with the SystemLanguage names as strings.
            if (Localization.language == SystemLanguage.ChineseSimplified.ToString() || Localization.language == SystemLanguage.ChineseTraditional.ToString())
            {
                _size = _maxFontSize;
            }
            else
            {
                _size = _minFontSize;
            }

            _text.fontSize = _size;
            // The size starts over, so the text is fitted again even when it has not changed.
            _strText = null;
        }

        void Update()
        {
            if (_strText != _text.text)
            {
                // Each frame the text overflows, the size drops by one. The text is remembered
                // only once it fits, which ends fitting. Example: with a 150 limit and a height of
                // 170 at size 20, the size steps to 19, 18 and so on, one per frame, until the
                // height is under 150. A shorter text later does not grow the size back until the
                // component is re-enabled.
                if (_text.preferredHeight >= _height)
                {
                    _size--;
                    _text.fontSize = _size;
                }
                else
                {
                    _strText = _text.text;
                }
            }
        }
    }
}
