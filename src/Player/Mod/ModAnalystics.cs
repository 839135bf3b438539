/*
 * LogDestroyMod sends one analytics event, named by the enum member's text "DestroyMod", with the
 * mod's name and current level as attributes, through the AnalysticManager singleton.
 */
using System.Collections.Generic;
using TelneDor.Core;
using TelneDor.Services.Analystics;

namespace Player.Mod
{
    public static class ModAnalystics
    {
        private enum EventType
        {
            DestroyMod
        }

        public static void LogDestroyMod(ModItem mod)
        {
            Dictionary<string, object> attributes = new Dictionary<string, object>();
            attributes.Add("Mod", mod.ModInfo.name);
            attributes.Add("Level", mod.CurrentLevel);
            Singleton<AnalysticManager>.Instance.LogEvent(EventType.DestroyMod.ToString(), attributes);
        }
    }
}
