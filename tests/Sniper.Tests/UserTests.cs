/*
 * Checks the user's currencies and energy: their change events, the caps on their amounts, and
 * that their values survive a restart. Each property change raises the user's own event and then
 * the inventory's ItemAmountChanged for the matching item. Values are read back after App.Restart
 * or after Reset and a new start, which shows that they were saved.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

namespace Sniper.Tests
{
    /// <summary>App.User: currencies and energy as inventory items, saved with the game.</summary>
    public class UserTests : EngineTest
    {
        [Fact]
        public void CurrenciesAndEnergyRaiseTheirEventsAndANewStartReadsThemBack()
        {
            StartGame();
            var user = App.User;
            var changes = new List<string>();
            // Changes are recorded as "name old>new". The expected list shows each property's own
            // event firing before the inventory event.
            user.SoftCurrencyChanged += (o, n) => changes.Add("soft " + o + ">" + n);
            user.HardCurrencyChanged += (o, n) => changes.Add("hard " + o + ">" + n);
            user.EnergyChanged += (o, n) => changes.Add("energy " + o + ">" + n);
            user.Inventory.ItemAmountChanged += (item, o, n) => changes.Add(item.name + " " + o + ">" + n);
            long soft = user.SoftCurrency;
            int hard = user.HardCurrency;

            user.HardCurrency += 10;
            user.SoftCurrency += 500;
            // A fresh start has 10 energy, so subtracting 3 gives "10>7".
            user.Energy -= 3;
            Assert.Equal(new[]
            {
                "hard " + hard + ">" + (hard + 10), "HardCurrency " + hard + ">" + (hard + 10),
                "soft " + soft + ">" + (soft + 500), "SoftCurrency " + soft + ">" + (soft + 500),
                "energy 10>7", "Energy 10>7"
            }, changes);

            // Restart(0) followed by 0.5 s of engine time builds a new User, which reads the saved
            // values.
            App.Restart(0);
            EngineLoop.Run(0.5f);
            Assert.NotSame(user, App.User);
            Assert.Equal(hard + 10, App.User.HardCurrency);
            Assert.Equal(soft + 500, App.User.SoftCurrency);
            Assert.Equal(7, App.User.Energy);
        }

        [Fact]
        public void AnAmountStopsAtItsItemsCapAndAnUnchangedAmountRaisesNothing()
        {
            StartGame();
            var user = App.User;
            int raised = 0;
            user.Inventory.ItemAmountChanged += (item, o, n) => raised++;

            // Soft currency stops at 99999999. Energy stops at MaxEnergy, 10, which a fresh start
            // already has, so setting 15 changes nothing. Only the soft change is counted, and
            // setting 10 again still raises nothing.
            user.SoftCurrency = 200000000;
            Assert.Equal(99999999, user.SoftCurrency);
            user.Energy = 15;
            Assert.Equal(user.MaxEnergy, user.Energy);
            Assert.Equal(10, user.MaxEnergy);
            Assert.Equal(1, raised);

            user.Energy = 10;
            Assert.Equal(1, raised);
            // An id that is not in the inventory gives null.
            Assert.Null(user.Inventory.FindUniqueId("unknown"));
        }

        [Fact]
        public void ARewardAddsItsCurrenciesAndEnergyAndIsSavedAtOnce()
        {
            StartGame();
            var user = App.User;
            user.Energy = 5;
            long soft = user.SoftCurrency;
            int hard = user.HardCurrency;

            // The reward adds 500 soft, 10 hard and 1 energy (5 to 6). The values survive Reset
            // without a quit, so passing true saves at once.
            user.ApplyReward(new RewardsData.Info(500, 10, 1, 0), true);
            Assert.Equal(soft + 500, user.SoftCurrency);
            Assert.Equal(hard + 10, user.HardCurrency);
            Assert.Equal(6, user.Energy);

            EngineLoop.Reset();
            StartGame();
            Assert.Equal(soft + 500, App.User.SoftCurrency);
            Assert.Equal(6, App.User.Energy);
        }
    }
}
