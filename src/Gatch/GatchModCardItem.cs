using Player.Mod;

namespace Gatch
{
    /// <summary>
    /// The card of a mod that the player got.
    /// </summary>
    public class GatchModCardItem : GatchCardItem
    {
        private readonly ModItem _mod;

        public GatchModCardItem(ModItem mod)
        {
            _mod = mod;
        }

        public override string Title
        {
            get { return _mod.ModInfo.Title; }
        }
    }
}
