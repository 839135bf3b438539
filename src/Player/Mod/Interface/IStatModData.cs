using WeaponDatas;

namespace Player.Mod.Interface
{
    /// <summary>
    /// A mod that changes the weapon's params.
    /// </summary>
    public interface IStatModData
    {
        IParams ApplyMod(IParams param);
    }
}
