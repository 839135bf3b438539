/*
 * Builds the menus' reward popups under a UIWindowManager by hand: a gift popup whose cell
 * template has eight icon children and a count, an item info popup, and a thanks popup. Shown
 * reads a cell back as its single active icon name and count text. GiftPopup reads
 * App.User.Inventory, so StartGame runs first, and InfoPopup uses the _popups that GiftPopup set,
 * so it is called after it.
 */
using System.Linq;
using DG.Tweening;
using Framework;
using Player.Mod.UI;
using Sniper.UI.Menus;
using TelneDor.Menu;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Sniper.Tests
{
    /// <summary>The menus' reward popups as the scene holds them: the gift popup with its cell, the item info, the thanks popup.</summary>
    public class GiftPopupTests : EngineTest
    {
        /// <summary>
        /// Icon children of the cell; Shown requires exactly one active per cell.
        /// </summary>
        static readonly string[] Icons = { "_iconCoin", "_iconDiamonds", "_iconEnergy", "_iconSpin", "_iconPowerSlowMotion", "_iconPowerPrecision", "_iconPowerSpotter", "_iconWeapon" };

        UIWindowManager _popups;

        /// <summary>
        /// Components passed here are added when the object is created.
        /// </summary>
        static GameObject Child(string name, Transform parent, params System.Type[] components)
        {
            var go = new GameObject(name, components);
            go.transform.SetParent(parent);
            return go;
        }

        UIGiftConfirmationPopup GiftPopup()
        {
            _popups = new GameObject("Popups").AddComponent<UIWindowManager>();
            var go = Inspector.Prefab("GiftPopup", typeof(UIGiftConfirmationPopup));
            go.transform.SetParent(_popups.transform);
            var grid = Child("Grid", go.transform).transform;
            // The cell carries a Canvas so the info test can check its sorting being raised and
            // restored.
            var cell = Child("Cell", grid, typeof(Canvas), typeof(UIGiftConfirmationCell)).GetComponent<UIGiftConfirmationCell>();
            foreach (var icon in Icons) Inspector.Set(cell, icon, Child(icon, cell.transform));
            Inspector.Set(cell, "_attachmentCount", Child("Count", cell.transform, typeof(Text)).GetComponent<Text>());
            // The cell is given the inventory's hard-currency item.
            Inspector.Set(cell, "_dataHardCurrency", App.User.Inventory.FindUniqueId(RewardInfo.HARDCURRENCYITEMID));
            var popup = go.GetComponent<UIGiftConfirmationPopup>();
            Inspector.Set(popup, "_cellTemplate", cell);
            return popup;
        }

        static UIGiftConfirmationCell[] Cells(UIGiftConfirmationPopup popup)
        {
            return popup.GetComponentsInChildren<UIGiftConfirmationCell>().ToArray();
        }

        static string Shown(UIGiftConfirmationCell cell)
        {
            var icon = Icons.Single(i => cell.transform.Find(i).gameObject.activeSelf);
            return icon + " " + cell.transform.Find("Count").GetComponent<Text>().text;
        }

        [Fact]
        public void AGiftShowsACellPerItemWithAnAmountAndCallsBackOnceClosed()
        {
            StartGame();
            var popup = GiftPopup();
            int dismissed = 0;

            // Info(0, 10, 0, 0) yields only the diamonds cell; zero amounts make no cell.
            popup.Show(new RewardsData.Info(0, 10, 0, 0), w => dismissed++);
            Assert.True(popup.gameObject.activeSelf);
            Assert.Equal(new[] { "_iconDiamonds 10" }, Cells(popup).Select(Shown));

            popup.Show(new RewardsData.Info(12345, 0, 10, 0));
            EngineLoop.Frame(0.1f);
            // Coins are shown with a thousands separator, and energy as "Full refill" rather than
            // a number.
            Assert.Equal(new[] { "_iconCoin 12,345", "_iconEnergy Full refill" }, Cells(popup).Select(Shown));

            // The zero-amount hard currency pack is dropped, leaving only energy 3.
            popup.Show(new[] { new ItemDataPack(RewardInfo.ENERGYCURRENCYITEMID, 3), new ItemDataPack(RewardInfo.HARDCURRENCYITEMID, 0) }, w => dismissed++);
            EngineLoop.Frame(0.1f);
            Assert.Equal(new[] { "_iconEnergy 3" }, Cells(popup).Select(Shown));

            // Two callbacks were passed over these Shows, yet two Dismiss calls leave the count at
            // 1.
            popup.Dismiss(true);
            popup.Dismiss(true);
            Assert.False(popup.gameObject.activeSelf);
            Assert.Equal(1, dismissed);
        }

        UIModNotownedPopup InfoPopup(out RectTransform container)
        {
            var go = Inspector.Prefab("ShopItemInfoPopup", typeof(UIModNotownedPopup));
            go.transform.SetParent(_popups.transform);
            var popup = go.GetComponent<UIModNotownedPopup>();
            var canvas = new GameObject("Canvas", typeof(RectTransform));
            ((RectTransform)canvas.transform).sizeDelta = new Vector2(800, 600);
            Inspector.Set(popup, "_canvasRect", canvas.transform);
            container = (RectTransform)new GameObject("Container", typeof(RectTransform)).transform;
            Inspector.Set(popup, "_container", container);
            Inspector.Set(popup, "_bgRect", new GameObject("Bg", typeof(RectTransform)).transform);
            // The offset the container settles at, -100, once the show animation ends.
            Inspector.Set(popup, "_offset", new Vector2(0, -100));
            Inspector.Set(popup, "_modNameLbl", Child("Name", go.transform, typeof(Text)).GetComponent<Text>());
            Inspector.Set(popup, "_modDescLbl", Child("Desc", go.transform, typeof(Text)).GetComponent<Text>());
            return popup;
        }

        [Fact]
        public void TappingACellShowsItsItemAtTheCellDrawnAboveUntilTheInfoCloses()
        {
            StartGame();
            var gift = GiftPopup();
            var info = InfoPopup(out var container);
            gift.Show(new RewardsData.Info(0, 10, 0, 0));
            var cell = Cells(gift).Single();
            var canvas = cell.GetComponent<Canvas>();

            // Tapping fills the info name and description and raises the cell's canvas to order 10
            // on the "UI After Particle" layer, so it draws above the info.
            cell.ShowInfo(cell.gameObject);
            Assert.True(info.gameObject.activeSelf);
            Assert.Equal("Diamonds", info.transform.Find("Name").GetComponent<Text>().text);
            Assert.StartsWith("Diamonds buy", info.transform.Find("Desc").GetComponent<Text>().text);
            Assert.Equal(10, canvas.sortingOrder);
            Assert.True(canvas.overrideSorting);
            Assert.Equal("UI After Particle", canvas.sortingLayerName);
            // The container starts at -40 and slides to the -100 offset over half a second,
            // unflipped.
            Assert.Equal(-40f, container.anchoredPosition.y, 3);
            EngineLoop.Run(0.5f);
            Assert.Equal(-100f, container.anchoredPosition.y, 3);
            Assert.Equal(1f, container.localScale.y);

            // After the info closes, the cell's sorting returns to order 0 without override.
            info.OnCancel();
            EngineLoop.Run(0.5f);
            Assert.False(info.gameObject.activeSelf);
            Assert.Equal(0, canvas.sortingOrder);
            Assert.False(canvas.overrideSorting);

            // With the cell lower on screen, the container is flipped (scale y -1) and slides from
            // -210 to -150.
            cell.transform.position = new Vector3(0, -250, 0);
            cell.ShowInfo(cell.gameObject);
            Assert.Equal(-1f, container.localScale.y);
            Assert.Equal(-210f, container.anchoredPosition.y, 3);
            EngineLoop.Run(0.5f);
            Assert.Equal(-150f, container.anchoredPosition.y, 3);
        }

        [Fact]
        public void TheThanksPopupShowsTitleAndNoteReplaysItsTitleAndCallsBackOnceDismissed()
        {
            StartGame();
            var popups = new GameObject("Popups").AddComponent<UIWindowManager>();
            var go = Inspector.Prefab("BuyThanks", typeof(UIBuyThanks));
            go.transform.SetParent(popups.transform);
            var thanks = go.GetComponent<UIBuyThanks>();
            var title = Child("Title", go.transform, typeof(Text)).GetComponent<Text>();
            var note = Child("Note", go.transform, typeof(Text)).GetComponent<Text>();
            var titleBg = Child("TitleBg", go.transform);
            var effect = Child("TitleEffect", go.transform);
            var anim = Child("TitleAnim", go.transform).AddComponent<DOTweenAnimation>();
            // Starting at zero scale lets the test see the title animation grow it to 1.
            anim.transform.localScale = Vector3.zero;
            anim.duration = 0.5f;
            Inspector.Set(thanks, "_itemTitleLabel", title);
            Inspector.Set(thanks, "_itemNoteLabel", note);
            Inspector.Set(thanks, "_titleBg", titleBg);
            Inspector.Set(thanks, "_titleEffect", effect);
            Inspector.Set(thanks, "_titleAim", anim);
            // The second AudioSource on the Music object records the one-shot clips, so the sounds
            // played can be asserted.
            var sounds = Object.FindObjectOfType<Music>().GetComponents<AudioSource>()[1].OneShots;
            int dismissed = 0;

            // Shown without a callback; after a second the title animation reaches full scale.
            thanks.Show("Sniper rifle", "Delivered");
            EngineLoop.Run(1f);
            Assert.Equal("Sniper rifle", title.text);
            Assert.Equal("Delivered", note.text);
            Assert.Equal(Vector3.one, anim.transform.localScale);

            // Showing again restarts the title from zero, hides the empty note and plays GetReward
            // a second time.
            thanks.Show("Coins", "", () => dismissed++);
            Assert.Equal(Vector3.zero, anim.transform.localScale);
            Assert.False(note.gameObject.activeSelf);
            Assert.Equal(new[] { "GetReward", "GetReward" }, sounds.Select(c => c.name));
            EngineLoop.Run(1f);
            Assert.Equal(Vector3.one, anim.transform.localScale);

            // Dismissing hides the popup, its title background and effect, and plays ButtonPress.
            thanks.Dismiss();
            EngineLoop.Run(0.5f);
            Assert.False(thanks.gameObject.activeSelf);
            Assert.False(titleBg.activeSelf || effect.activeSelf);
            Assert.Equal("ButtonPress", sounds.Last().name);
            // Showing "Again" without a callback and dismissing leaves the count at 1.
            thanks.Show("Again");
            thanks.Dismiss(true);
            Assert.Equal(1, dismissed);
        }
    }
}
