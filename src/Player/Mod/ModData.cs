using UnityEngine;

namespace Player.Mod
{
    /// <summary>
    /// A mod's asset: its title, and its description at the mod's top level.
    /// </summary>
    public abstract class ModData : ScriptableObject
    {
        [SerializeField]
        private string _title;

        public string Title
        {
            get { return Localization.Get(_title); }
        }

        public abstract void CalcSpecificModStatForMax();

        public abstract string GetModMaxDescription();
    }
}
