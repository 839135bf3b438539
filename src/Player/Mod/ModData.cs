using System.Collections;
using UnityEngine;

namespace Player.Mod
{
    /// <summary>
    /// A mod's asset: its title and description, its kind, the actions it runs in the menus and in
    /// the level, and its stats by level.
    /// </summary>
    public abstract class ModData : ScriptableObject
    {
        [SerializeField]
        private string _title;

        [SerializeField]
        private string _description;

        [SerializeField]
        private int _maxLevel;

        public string Title
        {
            get { return Localization.Get(_title); }
        }

        public string Description
        {
            get { return Localization.Get(_description); }
        }

        public int MaxLevel
        {
            get { return _maxLevel; }
        }

        public abstract ModType ModType { get; }

        public virtual string ModTypeString
        {
            get { return ModType.ToString(); }
        }

        public abstract bool UseInAppAction { get; }

        public abstract bool UseInLevelAction { get; }

        /// <summary>
        /// Set while the level's mod control runs the mod.
        /// </summary>
        public bool IsExcutingInLevel { get; private set; }

        protected abstract IEnumerator ModInAppAction();

        protected abstract IEnumerator ModInLevelAction();

        protected abstract void FinalizeInAppAction();

        protected abstract void FinalizeInLevelAction();

        /// <summary>
        /// A mod that never expires has no timer.
        /// </summary>
        public virtual void InitExpireTimer(ModItem modItem, MonoBehaviour modManagerObj)
        {
        }

        public abstract void CheckExpired(ModItem modItem);

        public abstract void UpdateAllModStats(ModItem modItem);

        public void CalcSpecificModStatForMax()
        {
            CalcSpecificModStat(MaxLevel);
        }

        protected abstract void CalcSpecificModStat(int modLevel);

        public abstract string GetModDescription();

        public abstract string GetModMaxDescription();

        /// <summary>
        /// The curve's first value is the base, its second the gain per level.
        /// </summary>
        protected float CalcStat(int level, float[] curve)
        {
            return curve[0] + curve[1] * level;
        }

        protected int CalcStat(int level, ModStatCurve curve)
        {
            return curve.Evaluate(level);
        }
    }
}
