using UnityEngine;

namespace DailyObjective
{
    /// <summary>
    /// The abstract class for all the fixed daily objectives
    /// </summary>
    public abstract class FixedDailyObjective : DailyObjectiveData
    {
        /// <summary>
        /// Fixed objectives carry no pick weight, unlike the random ones, and are expected to be
        /// offered every day.
        /// </summary>
        protected FixedDailyObjective()
            : base()
        {
        }
    }
}
