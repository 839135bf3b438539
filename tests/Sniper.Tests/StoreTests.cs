/*
 * Exercises App.Store through a buy panel built in code and through direct Buy calls. Each test
 * first calls Start, which boots the game and records every ItemBought as "name quantity currency"
 * in _bought, so the tests can assert exactly which purchases went through. IAP purchases fail
 * until UnityPurchasing.PayPurchases is called. The last test reads the logged FB app events that
 * the startup banners produce.
 */
using System.Collections.Generic;
using System.Linq;
using Facebook.Unity;
using Sniper.UI.Menus.Buy;
using Store;
using Store.Offer.StartupBanner;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.UI;
using Xunit;

namespace Sniper.Tests
{
    /// <summary>App.Store: buying a pack with a currency and by IAP through the buy panel, the store's rules, the startup banners' analytics.</summary>
    public class StoreTests : EngineTest
    {
        /// <summary>
        /// For Transform, the GameObject already has one, so GetComponent returns it and
        /// AddComponent is never reached.
        /// </summary>
        internal static T Child<T>(string name, Transform parent) where T : Component
        {
            var go = new GameObject(name);
            go.transform.SetParent(parent);
            return go.GetComponent<T>() ?? go.AddComponent<T>();
        }

        /// <summary>The buy panel prefab: a cost object with its label per currency.</summary>
        internal static UIBuyPanel BuyPanel(Transform parent)
        {
            var panel = Child<UIBuyPanel>("BuyPanel", parent);
            foreach (var currency in new[] { "soft", "hard" })
            {
                var cost = Child<Transform>(currency, panel.transform);
                // Inspector.Set fills the panel's serialized fields by name, here
                // _softCurrencyObject and _hardCurrencyObject, then the matching
                // ...CurrencyCostLabel fields with the Cost text.
                Inspector.Set(panel, "_" + currency + "CurrencyObject", cost.gameObject);
                Inspector.Set(panel, "_" + currency + "CurrencyCostLabel", Child<Text>("Cost", cost));
            }
            return panel;
        }

        /// <summary>
        /// Loaded from Resources on every access, not cached in the test.
        /// </summary>
        static StoreItemPackData CoinPack
        {
            get { return Resources.Load<StoreItemPackData>("Store/CoinPack1"); }
        }

        List<string> _bought = new List<string>();

        void Start()
        {
            StartGame();
            // For example, one pack bought with hard currency is recorded as "CoinPack1 1 Hard".
            App.Store.ItemBought += (item, quantity, currency) => _bought.Add(((Object)item).name + " " + quantity + " " + currency);
        }

        [Fact]
        public void BuyingAPackWithHardCurrencyPaysItsCostAndGivesItsCoins()
        {
            Start();
            var panel = BuyPanel(null);
            var results = new List<bool>();
            // All options are asked for, but the panel allows only Hard, hides the soft cost
            // object and shows 100: the pack has only a hard-currency price.
            panel.Set(CoinPack, results.Add, 1, UIBuyPanel.Options.All);
            Assert.Equal(UIBuyPanel.Options.Hard, panel.AllowedOptions);
            Assert.False(panel.transform.Find("soft").gameObject.activeSelf);
            Assert.Equal("100", panel.transform.Find("hard/Cost").GetComponent<Text>().text);
            App.User.HardCurrency = 150;
            long soft = App.User.SoftCurrency;

            // Traced: 150 hard minus the 100 price leaves 50, and the pack gives 1000 soft.
            panel.BuyHard();
            Assert.Equal(new[] { true }, results);
            Assert.Equal(50, App.User.HardCurrency);
            Assert.Equal(soft + 1000, App.User.SoftCurrency);
            Assert.Equal(new[] { "CoinPack1 1 Hard" }, _bought);

            BuyResult result = 0;
            // With 50 left against a price of 100, Buy reports FailedNotEnoughCurrency and changes
            // nothing, so _bought keeps its single entry.
            App.Store.Buy(CoinPack, r => result = r, Currency.Hard, 1);
            Assert.Equal(BuyResult.FailedNotEnoughCurrency, result);
            Assert.Equal(50, App.User.HardCurrency);
            Assert.Equal(soft + 1000, App.User.SoftCurrency);
            Assert.Single(_bought);
        }

        [Fact]
        public void BuyingAPackByIapFailsUnpaidAndGivesItsCoinsOncePaidKeptInTheSave()
        {
            Start();
            var panel = BuyPanel(null);
            panel.Set(CoinPack, null, 1, UIBuyPanel.Options.All);
            long soft = App.User.SoftCurrency;
            int hard = App.User.HardCurrency;
            var results = new List<BuyResult>();

            // The purchase has not been paid yet, so this attempt gives FailedIap and no coins.
            panel.BuyIAP(results.Add);
            Assert.Equal(soft, App.User.SoftCurrency);
            Assert.Empty(_bought);

            UnityPurchasing.PayPurchases();
            panel.BuyIAP(results.Add);
            Assert.Equal(new[] { BuyResult.FailedIap, BuyResult.Succeeded }, results);
            Assert.Equal(soft + 1000, App.User.SoftCurrency);
            Assert.Equal(hard, App.User.HardCurrency);
            Assert.Equal(new[] { "CoinPack1 1 Iap" }, _bought);

            // The 1000 coins are still there after Reset and a new start, so the IAP purchase was
            // saved.
            EngineLoop.Reset();
            StartGame();
            Assert.Equal(soft + 1000, App.User.SoftCurrency);
        }

        [Fact]
        public void TheStorePaysPerUnitAndRefusesACurrencyOrProductItDoesntSellOrAnItemThatCantTakeIt()
        {
            Start();
            var results = new List<BuyResult>();
            App.User.HardCurrency = 250;
            long soft = App.User.SoftCurrency;

            // The price is per unit: 250 minus 2 × 100 leaves 50, and the soft currency grows by 2
            // × 1000.
            App.Store.Buy(CoinPack, results.Add, Currency.Hard, 2);
            Assert.Equal(50, App.User.HardCurrency);
            Assert.Equal(soft + 2000, App.User.SoftCurrency);

            // Purchases are paid from here on, so the IAP failures below come from the store's own
            // checks.
            UnityPurchasing.PayPurchases();
            App.Store.Buy(CoinPack, results.Add, Currency.Soft, 1);
            // A pack whose IAP id is "unknown" is not offered by the store, so it fails with
            // FailedIAPNotAvailable.
            App.Store.Buy(JsonUtility.FromJson<StoreItemPackData>("{\"_iapId\":{\"id\":\"unknown\"}}"), results.Add, Currency.Iap, 1);
            // The piggy bank tier is refused with FailedCantBuyApply even though purchases are
            // paid, and it is not broken: TimesBroken stays 0.
            App.Store.Buy(App.PiggyBankIndicator.GetCurrentTier(), results.Add, Currency.Iap, 1);
            Assert.Equal(new[] { BuyResult.Succeeded, BuyResult.FailedCurrencyNotAvailable, BuyResult.FailedIAPNotAvailable, BuyResult.FailedCantBuyApply }, results);
            Assert.Equal(new[] { "CoinPack1 2 Hard" }, _bought);
            Assert.Equal(0, App.PiggyBankIndicator.TimesBroken);
        }

        [Fact]
        public void EachStartupBannerShownCountsTheSeqAndItsAnswerCarriesTheLast()
        {
            StartGame();
            // Each BannerShown raises seq (1, then 2), and the accept and decline that follow both
            // carry the latest value, 2, whichever banner they answer. A null parameter dictionary
            // leaves only the product and seq. The show events use the key Product and the answers
            // use product. Parameters are sorted by key to make each string stable.
            App.StartupBanners.BannerShown(StartupBannerType.Currency, new Dictionary<string, object> { { "Item_Id", "coinpack1" } });
            App.StartupBanners.BannerShown(StartupBannerType.Weapon, null);
            App.StartupBanners.AcceptBanner(StartupBannerType.Weapon, null);
            App.StartupBanners.DeclineBanner(StartupBannerType.Currency, new Dictionary<string, object> { { "Item_Id", "coinpack1" } });

            Assert.Equal(new[]
            {
                "PopupPromo_Show Item_Id=coinpack1 Product=Currency seq=1",
                "PopupPromo_Show Product=Weapon seq=2",
                "PopupPromo_Accept product=Weapon seq=2",
                "PopupPromo_Cancel Item_Id=coinpack1 product=Currency seq=2"
            }, FB.AppEvents.Where(e => e.Key.StartsWith("PopupPromo")).Select(e => e.Key + " " + string.Join(" ", e.Value.OrderBy(p => p.Key).Select(p => p.Key + "=" + p.Value))));
        }
    }
}
