/*
 * Whether a mod stays owned or is dropped once unequipped.
 */
namespace Player.Mod
{
    public enum ModType
    {
        Permanent,
        Temporary
    }
}
