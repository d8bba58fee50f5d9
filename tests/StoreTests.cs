/*
 * Runs the store flow against PlayFabTitle's test title. The constructor seeds a starting
 * currency, a catalog, two stores and a store screen with a prototype item view, and adds one
 * button per store. Start signs in a new player and then loads the catalog, the local store and
 * the inventory in turn, and Run lets the queued calls finish. The tests click store buttons,
 * press Buy on the listed views, and check currency, inventory, the purchase announcements
 * gathered in purchased, and alerts. A second class plays the example host's own scene from
 * startup through to a purchase.
 */
using System.Collections.Generic;
using System.Linq;
using PlayFab;
using PlayFab.ClientModels;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace TELVEZO.Tests
{
    /// <summary>
    /// Stores opened from their buttons, purchases with virtual currency, coupons, containers and receipts.
    /// </summary>
    public class StoreTests : BackendTest
    {
        /// <summary>
        /// This is the one screen that both store buttons open. Its listed item views are
        /// StoreItemViews made for each shown item.
        /// </summary>
        readonly StoreScreen storeScreen;
        /// <summary>
        /// Item ids announced through OnItemPurchased, in order. A purchase that fails adds nothing
        /// here.
        /// </summary>
        readonly List<string> purchased = new List<string>();

        public StoreTests()
        {
            // The player starts with 100 GC. Fuel and the crate are consumable, and opening a
            // crate grants fuel, a laser and 25 GC.
            PlayFabTitle.InitialCurrency["GC"] = 100;
            PlayFabTitle.Catalog.Add(new CatalogItem { ItemId = "laser", DisplayName = "Laser Cannon" });
            PlayFabTitle.Catalog.Add(new CatalogItem { ItemId = "fuel", DisplayName = "Fuel Cell", Consumable = new CatalogItemConsumableInfo { UsageCount = 1 } });
            PlayFabTitle.Catalog.Add(new CatalogItem { ItemId = "crate", DisplayName = "Supply Crate", Consumable = new CatalogItemConsumableInfo { UsageCount = 1 },
                Container = new CatalogItemContainerInfo { ItemContents = { "fuel", "laser" }, VirtualCurrencyContents = { ["GC"] = 25 } } });
            // The Default store also prices a shield, but the catalog has no shield entry, and the
            // listing test expects only the laser and the fuel cell.
            PlayFabTitle.Stores["Default"] = new List<StoreItem>
            {
                new StoreItem { ItemId = "laser", VirtualCurrencyPrices = { ["GC"] = 60 } },
                new StoreItem { ItemId = "fuel", VirtualCurrencyPrices = { ["GC"] = 15 } },
                new StoreItem { ItemId = "shield", VirtualCurrencyPrices = { ["GC"] = 10 } },
            };
            PlayFabTitle.Stores["Local"] = new List<StoreItem> { new StoreItem { ItemId = "crate", VirtualCurrencyPrices = { ["GC"] = 5 } } };

            // Gives the prototype view name and price labels and a Buy button, which Shown and Buy
            // read back from each listed view.
            storeScreen = ScreenTests.AddScreen<StoreScreen>(canvas, "StoreScreen");
            var prototype = Child(storeScreen.gameObject, "Item").AddComponent<StoreItemView>();
            prototype.nameText = Label(prototype, "Name");
            prototype.priceText = Label(prototype, "Price");
            prototype.buyButton = ScreenTests.AddButton(prototype.gameObject, "Buy");
            storeScreen.prototype = prototype.gameObject;
            AddStore<PlayfabStore>("Default", "Store");
            AddStore<LocalItemStore>("Local", "Supplies");
            // Registered in the constructor so that purchases made in any test are recorded.
            EventManager.RegisterEvent<ItemInstanceBase>(HelperEventTypes.OnItemPurchased, i => purchased.Add(i.itemId));
        }

        static Text Label(Component parent, string name) => Child(parent.gameObject, name).AddComponent<Text>();

        /// <summary>
        /// Each store is a scene object that carries its storeName. Its canvas button opens the
        /// store of that name in storeScreen.
        /// </summary>
        void AddStore<T>(string storeName, string buttonName) where T : Store
        {
            Child(scene, storeName + " store").AddComponent<T>().storeName = storeName;
            var button = ScreenTests.AddButton(canvas, buttonName).gameObject.AddComponent<StoreButton>();
            button.storeName = storeName;
            button.storeScreen = storeScreen;
        }

        /// Signs in, loads the catalog and the local store, and the inventory, as the startup does.
        void Start()
        {
            Open();
            SignInNewPlayer();
            // Each load starts inside the previous call's callback, so the inventory is read only
            // after the catalog and the local store have loaded.
            backend.GetItemsCatalog(() => backend.GetLocalStoreItems(() => backend.GetPlayerInventory()));
            Run();
        }

        /// <summary>
        /// Each listed view as "name price", for example "Laser Cannon 60 GC".
        /// </summary>
        IEnumerable<string> Shown => storeScreen.GetComponentsInChildren<StoreItemView>().Select(v => v.nameText.text + " " + v.priceText.text);

        /// <summary>
        /// Presses Buy on the first view with that name. LINQ's First throws if no such view is
        /// listed.
        /// </summary>
        void Buy(string name) => storeScreen.GetComponentsInChildren<StoreItemView>().First(v => v.nameText.text == name).buyButton.onClick.Invoke();

        static PlayerInventory Inventory => GameData.Instance.inventory;

        [Fact]
        public void StoreButtonsOpenTheirStoresWithTheItemsOfTheCatalog()
        {
            Start();
            UnityHost.Click("Store");
            Run();
            Assert.True(storeScreen.isVisible);
            Assert.Equal(new[] { "Laser Cannon 60 GC", "Fuel Cell 15 GC" }, Shown);

            UnityHost.Click("Supplies");
            Run();
            Assert.Equal(new[] { "Supply Crate 5 GC" }, Shown);
        }

        [Fact]
        public void BuyingTakesThePriceGrantsTheItemAndAnnouncesIt()
        {
            Start();
            UnityHost.Click("Store");
            Run();
            // 100 GC minus 60 leaves 40, and the laser is then owned and announced once.
            Buy("Laser Cannon");
            Run();
            Assert.Equal(40, Inventory.currencies["GC"]);
            Assert.True(Inventory.OwnsItem("laser"));
            Assert.Equal(new[] { "laser" }, purchased);

            // A second laser costs 60 but only 40 is left, so the alert reads Insufficient funds
            // and the balance, the inventory and the announcements all stay the same.
            Buy("Laser Cannon");
            Run();
            Assert.Equal("Insufficient funds", Alert);
            Assert.Equal(40, Inventory.currencies["GC"]);
            Assert.Single(Inventory.items);
            Assert.Single(purchased);

            // Once the laser is owned it is no longer listed, while the consumable fuel cell still
            // is.
            UnityHost.Click("Store");
            Run();
            Assert.Equal(new[] { "Fuel Cell 15 GC" }, Shown);
            // Two fuel cells at 15 each take 40 down to 10, and they are kept as two separate
            // inventory entries.
            Buy("Fuel Cell");
            Buy("Fuel Cell");
            Run();
            Assert.Equal(10, Inventory.currencies["GC"]);
            Assert.Equal(2, Inventory.items.Count(i => i.itemId == "fuel"));
        }

        [Fact]
        public void ItemPurchasedListenerAnswersItsOwnSkuOnly()
        {
            var listener = new GameObject("Laser unlock");
            // The object stays inactive while sku is set, so the listener already has its sku when
            // it wakes.
            listener.SetActive(false);
            var laser = listener.AddComponent<ItemPurchasedEventListener>();
            laser.sku = "laser";
            listener.SetActive(true);
            var heard = new List<ItemInstanceBase>();
            laser.OnItemPurchased.AddListener(heard.Add);
            Start();
            UnityHost.Click("Store");
            Run();
            Buy("Fuel Cell");
            Run();
            Assert.Empty(heard);
            Buy("Laser Cannon");
            Run();
            Assert.Equal("laser", heard.Single().itemId);
        }

        [Fact]
        public void CouponsAndContainersGrantTheirItems()
        {
            // The WELCOME coupon grants a single crate.
            PlayFabTitle.Coupons["WELCOME"] = new List<string> { "crate" };
            Start();
            List<ItemInstanceBase> granted = null;
            backend.RedeemCoupon("WELCOME", items => granted = items);
            Run();
            Assert.Equal("crate", granted.Single().itemId);
            Assert.True(Inventory.OwnsItem("crate"));
            // A second redemption fails with "Coupon code not found" and does not run its
            // callback, so granted keeps the first result.
            backend.RedeemCoupon("WELCOME", items => granted = null);
            Run();
            Assert.Equal("Coupon code not found", Alert);
            Assert.NotNull(granted);

            ContainerContentsBase contents = null;
            // Opening the crate uses it up, so only fuel and laser remain in the inventory, and it
            // adds its 25 GC: 100 + 25 = 125.
            backend.OpenContainter("crate", null, c => contents = c);
            Run();
            Assert.Equal(new[] { "fuel", "laser" }, contents.grantedItems.Select(i => i.itemId));
            Assert.Equal(new[] { "fuel", "laser" }, Inventory.items.Select(i => i.itemId));
            Assert.Equal(125, Inventory.currencies["GC"]);
        }

        [Fact]
        public void RealMoneyReceiptsAreNotFoundPaid()
        {
            Start();
            bool paid = false;
            // Neither receipt is found paid. Both verification calls are recorded as failed, the
            // success callbacks never run and the balance stays at 100.
            backend.VerifyReceiptAndroid(new GooglePurchase { PayloadData = { json = "{\"orderId\":\"GPA.1\"}", signature = "c2ln" } }, () => paid = true);
            backend.VerifyReceiptIOS("TUlJVE5R", () => paid = true);
            Run();
            Assert.False(paid);
            Assert.Equal(new[] { APIMethod.VerifyReceiptIAP, APIMethod.VerifyReceiptIAP }, failed);
            Assert.Equal(100, Inventory.currencies["GC"]);
        }
    }
}

namespace TELVEZO.Tests
{
    /// <summary>
    /// The example host's scene on its PlayFab title.
    /// </summary>
    public class HostStoreTests : GameTest
    {
        [Fact]
        public void HostSignsInLoadsItsTitleAndSellsFromItsStoreButton()
        {
            // The host scene's startup signs the player in and loads title data with MaxLevel 10,
            // two tip news items and a balance of 100 GC.
            StartToMainMenu();
            var data = GameData.Instance;
            Assert.True(PlayerManager.Instance.isLoggedIn);
            Assert.Equal("10", data.titleData["MaxLevel"]);
            Assert.Equal(2, data.gameNews.Count(n => n.type == TitleNewsType.Tip));
            Assert.Equal(100, data.inventory.currencies["GC"]);

            UnityHost.Step();
            Assert.True(UnityHost.Click("UIB - Store"));
            // Waits until the store screen holds the view for the laser, named after its item id.
            // It then presses that view's Buy button: 100 − 60 leaves 40 GC.
            RunUntil(() => GameObject.Find("Scene/MasterCanvas/StoreScreen/Item laser") != null);
            Assert.True(UnityHost.Click("UIB - Buy laser"));
            RunUntil(() => data.inventory.OwnsItem("laser"));
            Assert.Equal(40, data.inventory.currencies["GC"]);
        }
    }
}
