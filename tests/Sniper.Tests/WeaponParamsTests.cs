/*
 * Checks weapon Params: IsBetterThan decides whether a weapon meets a requirement, and
 * DifferenceTo reports which values an upgrade changes and by how much.
 */
using WeaponDatas;
using Xunit;

namespace Sniper.Tests
{
    /// <summary>The rules that weapon requirements and upgrade differences rest on.</summary>
    public class WeaponParamsTests
    {
        [Fact]
        public void AWeaponMeetsARequirementWhenEachValueIsEnoughAndLowerIsBetterForReloadAndSpread()
        {
            var weapon = new Params { Damage = 10, ReloadTime = 2, Spread = 0.5f, Silenced = true };

            // The weapon meets a requirement when damage is at least the required value, reload
            // and spread are at most theirs (equal passes), and it is silenced wherever the
            // requirement asks for it.
            Assert.True(weapon.IsBetterThan(new Params()));
            Assert.True(weapon.IsBetterThan(new Params { Damage = 8, ReloadTime = 3, Spread = 0.5f, Silenced = true }));
            Assert.False(weapon.IsBetterThan(new Params { Damage = 12 }));
            Assert.False(weapon.IsBetterThan(new Params { ReloadTime = 1.5f }));
            Assert.False(weapon.IsBetterThan(new Params { Spread = 0.4f }));
            Assert.False(new Params().IsBetterThan(new Params { Silenced = true }));
        }

        [Fact]
        public void TheDifferenceToAnUpgradeNamesOnlyTheValuesThatChange()
        {
            var current = new Params { Damage = 10, ClipSize = 5, ReloadTime = 2 };
            var upgrade = new Params { Damage = 12, ClipSize = 5, ReloadTime = 1.5f };

            // The difference is the upgrade minus the current weapon: damage 12 − 10 = 2 and
            // reload 1.5 − 2 = −0.5. The unchanged ClipSize is left out, and a clone differs in
            // nothing.
            var difference = current.DifferenceTo(upgrade);
            Assert.Equal(new[] { Param.Damage, Param.ReloadTime }, difference.DifferenceParam());
            Assert.Equal(2f, difference.Damage);
            Assert.Equal(-0.5f, difference.ReloadTime);
            Assert.Empty(current.DifferenceTo(current.Clone()).DifferenceParam());
        }
    }
}
