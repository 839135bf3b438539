using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace Player.Mod.UI
{
    /// <summary>
    /// The mod screen: the slots of the equipped mods and the list of owned mods.
    /// </summary>
    public class UIModStore : MonoBehaviour
    {
        [SerializeField] private List<ModSlot> _modSlots;
        [SerializeField] private Text          _ownedModsLbl;

        /// <summary>
        /// The slots light up while the player picks the one to replace.
        /// </summary>
        public void HighlightSlotForSelected()
        {
            foreach (var slot in _modSlots)
                slot.SetHighlight(true);
        }

        /// <summary>
        /// Draws the owned mods anew, and the slots unlit.
        /// </summary>
        public void MustUpdateOwnedModsUI()
        {
            foreach (var slot in _modSlots)
                slot.SetHighlight(false);

            var level = Localization.Get("ModLvl", true).ToUpper();
            _ownedModsLbl.text = string.Join("\n", App.ModManager.OwnedMods.Select(m => m.ModInfo.Title + " " + string.Format(level, m.CurrentLevel)));
        }
    }
}
