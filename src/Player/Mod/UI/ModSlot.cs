using UnityEngine;

namespace Player.Mod.UI
{
    /// <summary>
    /// A slot of the equipped mods on the mod screen; its button hands it to the mod popup.
    /// </summary>
    public class ModSlot : MonoBehaviour
    {
        [SerializeField] private int        _index;
        [SerializeField] private GameObject _highlight;

        public int Index
        {
            get { return _index; }
        }

        public void SetHighlight(bool highlighted)
        {
            _highlight.SetActive(highlighted);
        }
    }
}
