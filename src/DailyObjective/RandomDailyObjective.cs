using UnityEngine;

namespace DailyObjective
{
    /// <summary>
    /// The abstract class for all the Random Daily Objectives
    /// </summary>
    public abstract class RandomDailyObjective: DailyObjectiveData
    {
        /// <summary>
        /// Pick weight used when random objectives are drawn. The inspector limits it to 0..50, and
        /// a weight of 0 gives the objective no share of the draw.
        /// </summary>
        [SerializeField]
        [Range(0, 50)]
        private float _rate;

        protected RandomDailyObjective()
            : base()
        {
        }

        public float Rate
        {
            get
            {
                return _rate;
            }
        }
    }
}
