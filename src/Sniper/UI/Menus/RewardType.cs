/*
 * Kinds of reward: currencies, energy, an extra spin, powers, a weapon.
 */
namespace Sniper.UI.Menus
{
  public enum RewardType
  {
    softCurrency,
    hardCurrency,
    energy,
    extraSpin,
    powerPrecision,
    powerSlowMotion,
    powerSpotter,
    weapon
  }
}
