/*
 * Makes buttons act as mutually exclusive tabs grouped by an integer id. Each enabled button
 * registers itself in a static per-group list and leaves it when disabled. Setting Selected to
 * true shows the selection object, applies the selected text color and sets Selected to false on
 * every other registered member of the group, which restores their normal color. The static
 * GroupState helpers switch interactability for a whole group at once.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Sniper.UI
{
    public class UITabButton : MonoBehaviour
    {
        #region Properties
        public Color TextColor
        {
            get
            {
                if (_text)
                    return _text.color;

                return Color.white;
            }
            set
            {
                if (_text)
                    _text.color = value;
            }
        }

        public bool Interactable
        {
            get
            {
                if (_button)
                    return _button.interactable;

                return false;
            }
            set
            {
                if (_button)
                    _button.interactable = value;
            }
        }

        public bool Selected
        {
            get
            {
                return _isSelected;
            }
            set
            {
                _isSelected = value;
                if (_isSelected)
                    SetSelected();
                else
                    UnSelected();
            }
        }

        public int Group
        {
            get { return _group; }
        }
        #endregion

        #region Unity Functions
        void Awake()
        {
            // The normal color is captured here and restored by UnSelected; if Selected is set
            // before Awake runs, the selected color would be recorded as normal.
            _normalTextColor = TextColor;
            // Replaces the Button's click event with the one configured on this component, so
            // listeners attached to the Button's previous event are no longer invoked.
            _button.onClick = _onClick;
        }

        void OnEnable()
        {
            // The Contains check keeps a button from being listed twice across repeated enables.
            if (!TabsList.ContainsKey(_group))
            {
                TabsList.Add(_group, new List<UITabButton> { this });
            }
            else
            {
                if (!TabsList[_group].Contains(this))
                    TabsList[_group].Add(this);
            }
        }

        void OnDisable()
        {
            // The group's key stays in the dictionary even when its list becomes empty.
            if (TabsList.ContainsKey(_group))
                TabsList[_group].Remove(this);
        }
        #endregion

        #region Private Functions
        private void SetSelected()
        {
            if (_selected)
                _selected.SetActive(true);

            TextColor = _selectedTextColor;

            // Indexing throws KeyNotFoundException if no button of this group has ever been
            // enabled. Turning the others off only reaches UnSelected, so the recursion stops
            // after one level.
            List<UITabButton> tabButtons = TabsList[Group];
            for (int i = 0; i < tabButtons.Count; i++)
            {
                if (tabButtons[i] != this)
                    tabButtons[i].Selected = false;
            }
        }

        private void UnSelected()
        {
            if (_selected)
                _selected.SetActive(false);

            TextColor = _normalTextColor;
        }
        #endregion

        #region Public Functions
        public static void DisableGroup(int group)
        {
            GroupState(group, false);
        }

        public static void EnableGroup(int group)
        {
            GroupState(group, true);
        }

        public static void GroupState(int group, bool state)
        {
            if (TabsList.ContainsKey(group))
            {
                List<UITabButton> tabButtons = TabsList[group];
                for (int i = 0; i < tabButtons.Count; i++)
                {
                    tabButtons[i].Interactable = state;
                }
            }
        }
        #endregion

        #region Private Field
        /// <summary>
        /// Static, so it is shared by every instance; an entry stays listed until its button is
        /// disabled.
        /// </summary>
        static Dictionary<int, List<UITabButton>> TabsList = new Dictionary<int, List<UITabButton>>();

        [SerializeField]
        Button _button;

        [SerializeField]
        GameObject _selected;

        [SerializeField, Header("Text")]
        Text _text;

        [SerializeField]
        Color _selectedTextColor;

        [SerializeField]
        int _group = 0;

        [SerializeField]
        Button.ButtonClickedEvent _onClick;

        Color _normalTextColor;
        
        bool _isSelected;
        #endregion
    }
}
