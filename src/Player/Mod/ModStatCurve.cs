using UnityEngine;

namespace Player.Mod
{
    /// <summary>
    /// A stat of the mods by level, an asset under Resources/ModStatCurves.
    /// </summary>
    public class ModStatCurve : ScriptableObject
    {
        [SerializeField]
        private int[] _values;

        /// <summary>
        /// A temporary mod's duration in minutes.
        /// </summary>
        public static ModStatCurve DefaultDurationCurve
        {
            get { return Resources.Load<ModStatCurve>("ModStatCurves/DefaultDurationCurve"); }
        }

        public int Evaluate(int level)
        {
            return _values[level];
        }
    }
}
