using System;
using TelneDor.Core;

namespace Player.Mod
{
    /// <summary>
    /// One mod the player owns: its asset, level and experience, and for a temporary mod the time
    /// it expires, set when it is first equipped.
    /// </summary>
    public class ModItem
    {
        public ModItem(ModData modInfo, int level)
        {
            ModInfo = modInfo;
            CurrentLevel = level;
            ExpireTimeDirty = true;
        }

        public ModData ModInfo { get; private set; }

        public ModType ModType
        {
            get { return ModInfo.ModType; }
        }

        public int CurrentLevel { get; set; }

        public int CurrentXp { get; set; }

        public int XpToNextLvl { get; set; }

        public DateTime ExpireTime { get; set; }

        public bool ExpireTimeDirty { get; set; }

        public TimeSpan RemainingTime
        {
            get { return ExpireTime - AppDateTime.UtcNow; }
        }

        /// <summary>
        /// The mod's asset is shared by its items, so its stats are worked out for this item's
        /// level first.
        /// </summary>
        public string ModDescription
        {
            get
            {
                UpdateStat();
                return ModInfo.GetModDescription();
            }
        }

        public string ModMaxDescriptionDontUpdate
        {
            get { return ModInfo.GetModMaxDescription(); }
        }

        public void UpdateStat()
        {
            ModInfo.UpdateAllModStats(this);
        }

        /// <summary>
        /// A mod in use in the level when it expires is checked again once the menus load.
        /// </summary>
        public void SetupEventListeners()
        {
            App.MenusLoaded += OnMenusLoaded;
        }

        public void CleanEventListeners()
        {
            App.MenusLoaded -= OnMenusLoaded;
        }

        private void OnMenusLoaded()
        {
            ModInfo.CheckExpired(this);
        }
    }
}
