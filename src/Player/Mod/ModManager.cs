/*
 * Keeps the player's owned and equipped mods and writes them to, and reads them from, the save.
 * Equipping adds a mod to the equipped list and starts its asset's expire timer; unequipping a
 * temporary mod also drops it from the owned list. Save writes each owned mod under its index,
 * with its equipped position as the slot. Load rebuilds both lists from that, the equipped ones
 * ordered by slot. Start starts the timers of whatever is equipped at that point.
 */
using System.Collections.Generic;
using Player.Mod.UI;
using TelneDor.Core;
using UnityEngine;

namespace Player.Mod
{
    /// <summary>
    /// The player's mods, saved with the game: those owned, and those equipped, one a slot. A
    /// temporary mod is gone once unequipped.
    /// </summary>
    public class ModManager : MonoBehaviour, ISaveable
    {
        /// <summary>
        /// Keys of the save: Owned holds the list and the others hold each mod's fields; Slot is
        /// written only for an equipped mod.
        /// </summary>
        private enum SaveTag
        {
            Owned,
            Mod,
            Level,
            Xp,
            ExpireTime,
            ExpireTimeDirty,
            Slot
        }

        /// <summary>
        /// Mod assets load from this folder under Resources, by the asset name that Save stores.
        /// </summary>
        private const string ModsPath = "Mods/";
        private const int ModSlotCount = 3;

        private readonly List<ModItem> _ownedMods = new List<ModItem>();
        private readonly List<ModItem> _equippedMods = new List<ModItem>();

        public List<ModItem> OwnedMods
        {
            get { return _ownedMods; }
        }

        public List<ModItem> EquippedMods
        {
            get { return _equippedMods; }
        }

        public int AvailableModSlotCount
        {
            get { return ModSlotCount; }
        }

        private void Start()
        {
            // Loops over a copy, so a timer call that changes the equipped list doesn't break the
            // loop.
            foreach (var item in _equippedMods.ToArray())
            {
                item.ModInfo.InitExpireTimer(item, this);
            }
        }

        public void EquipMod(ModItem item)
        {
            // Appends the mod, so it takes the next position.
            _equippedMods.Add(item);
            item.ModInfo.InitExpireTimer(item, this);
        }

        public void EquipMod(ModItem item, ModSlot slot)
        {
            EquipMod(item, GetModSlotIndex(slot));
        }

        /// <summary>
        /// The mod in that slot is unequipped.
        /// </summary>
        public void EquipMod(ModItem item, int slot)
        {
            // The replaced mod is read first, so slot must already hold a mod. After the insert it
            // sits one place further on, where UnequipMod still finds it.
            var replaced = _equippedMods[slot];
            _equippedMods.Insert(slot, item);
            UnequipMod(replaced);
            item.ModInfo.InitExpireTimer(item, this);
        }

        public void UnequipMod(ModItem item)
        {
            _equippedMods.Remove(item);
            // A temporary mod isn't kept once it leaves its slot, so it goes from the owned list
            // too.
            if (item.ModType == ModType.Temporary)
            {
                _ownedMods.Remove(item);
            }
        }

        public int GetModSlotIndex(ModSlot slot)
        {
            return slot.Index;
        }

        #region Implementation of ISaveable

        public SaveValue Save(SaveDocument document)
        {
            var owned = new SaveObject();
            for (int i = 0; i < _ownedMods.Count; i++)
            {
                var item = _ownedMods[i];
                var mod = new SaveObject
                {
                    [SaveTag.Mod] = new SaveString(item.ModInfo.name),
                    [SaveTag.Level] = item.CurrentLevel,
                    [SaveTag.Xp] = item.CurrentXp,
                    [SaveTag.ExpireTime] = item.ExpireTime,
                    [SaveTag.ExpireTimeDirty] = item.ExpireTimeDirty
                };
                // The saved slot is the mod's position in the equipped list; for example, the
                // second equipped mod gets 1.
                if (_equippedMods.Contains(item))
                {
                    mod[SaveTag.Slot] = _equippedMods.IndexOf(item);
                }
                // Keys are the indexes as strings from 0, which Load reads back until one is
                // missing.
                owned[i.ToString()] = mod;
            }
            return new SaveObject { [SaveTag.Owned] = owned };
        }

        public void Load(SaveValue saveValue, SaveDocument document)
        {
            var reader = saveValue as SaveObject;
            var owned = reader != null ? reader[SaveTag.Owned] as SaveObject : null;
            // Without an owned list the save is ignored and both lists stay as they are.
            if (owned == null)
                return;

            _ownedMods.Clear();
            // Keeps equipped mods ordered by saved slot; a slot number used twice makes Add throw.
            var equipped = new SortedList<int, ModItem>();
            SaveObject mod;
            // Stops at the first index with no entry, so a gap in the keys ends loading there.
            for (int i = 0; (mod = owned[i.ToString()] as SaveObject) != null; i++)
            {
                var item = new ModItem(Resources.Load<ModData>(ModsPath + (string)mod[SaveTag.Mod]), mod[SaveTag.Level])
                {
                    CurrentXp = mod[SaveTag.Xp],
                    ExpireTime = mod[SaveTag.ExpireTime],
                    ExpireTimeDirty = mod[SaveTag.ExpireTimeDirty]
                };
                _ownedMods.Add(item);
                if (mod.Has(SaveTag.Slot))
                {
                    equipped.Add(mod[SaveTag.Slot], item);
                }
            }
            _equippedMods.Clear();
            // Slots become list positions in order: mods saved at slots 2 and 0 end up as the slot
            // 0 mod, then the slot 2 mod, so a gap closes.
            _equippedMods.AddRange(equipped.Values);
        }

        #endregion
    }
}
