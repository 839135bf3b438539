using UnityEngine;

namespace DailyObjective
{
    /// <summary>
    /// A daily objective as its banner announces it: its text and icon, and whether the player has
    /// been told of it.
    /// </summary>
    public class DailyObjectiveItem
    {
        public string ObjectiveDescription { get; set; }

        public Sprite ObjectiveSprite { get; set; }

        public bool ClaimedNotified { get; set; }
    }
}
