namespace Player.Powerup
{
    /// <summary>
    /// A power-up the player holds in the inventory and uses in a level.
    /// </summary>
    public class PowerupData : ItemData
    {
    }
}
