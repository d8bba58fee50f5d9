/*
 * Resets the in-memory PlayFab title and fills it with fixed data; Scene.Build calls Fill before
 * building anything. Item ids here must match those the scene refers to, such as the store views'
 * three SKUs.
 */
using System.Collections.Generic;
using PlayFab;
using PlayFab.ClientModels;

namespace TELVEZO.Host
{
    /// <summary>
    /// Fills a fresh in-memory PlayFab title as the title's owner would: title data, a catalog with a "Default" and a
    /// "Local" store, news with tips, a starting amount of the game's currency and a welcome coupon.
    /// </summary>
    public static class Title
    {
        public static void Fill()
        {
            // Reset comes first, so a second Fill starts from an empty title instead of adding
            // duplicate catalog and news entries.
            PlayFabTitle.Reset();
            PlayFabSettings.TitleId = "5EA1";
            PlayFabTitle.Data["MaxLevel"] = "10";
            // With 100 GC a player can buy the laser (60) and four fuel cells (4 × 10 = 40); after
            // the shield (45), 55 is left, short of the laser.
            PlayFabTitle.InitialCurrency["GC"] = 100;
            // Laser and shield have no consumable info and are not stackable, so
            // CatalogItemPlayfab marks them single-purchase; fuel and crate have a usage count and
            // are not.
            PlayFabTitle.Catalog.Add(new CatalogItem { ItemId = "laser", DisplayName = "Laser Cannon" });
            PlayFabTitle.Catalog.Add(new CatalogItem { ItemId = "shield", DisplayName = "Shield Booster" });
            PlayFabTitle.Catalog.Add(new CatalogItem { ItemId = "fuel", DisplayName = "Fuel Cell", Consumable = new CatalogItemConsumableInfo { UsageCount = 1 } });
            // Opening the crate grants two fuel cells and 20 GC.
            PlayFabTitle.Catalog.Add(new CatalogItem
            {
                ItemId = "crate", DisplayName = "Supply Crate", Consumable = new CatalogItemConsumableInfo { UsageCount = 1 },
                Container = new CatalogItemContainerInfo { ItemContents = { "fuel", "fuel" }, VirtualCurrencyContents = { ["GC"] = 20 } }
            });
            PlayFabTitle.Stores["Default"] = new List<StoreItem>
            {
                new StoreItem { ItemId = "laser", VirtualCurrencyPrices = { ["GC"] = 60 } },
                new StoreItem { ItemId = "shield", VirtualCurrencyPrices = { ["GC"] = 45 } },
                new StoreItem { ItemId = "fuel", VirtualCurrencyPrices = { ["GC"] = 10 } },
            };
            PlayFabTitle.Stores["Local"] = new List<StoreItem> { new StoreItem { ItemId = "crate", VirtualCurrencyPrices = { ["GC"] = 25 } } };
            PlayFabTitle.News.Add(new TitleNewsItem { Title = "Tip", Body = "Grab the shield power-up before a big wave." });
            PlayFabTitle.News.Add(new TitleNewsItem { Title = "Tip", Body = "Fuel cells refill your boost." });
            PlayFabTitle.News.Add(new TitleNewsItem { Title = "News", Body = "Season one has started." });
            // The WELCOME coupon grants one crate, which the "Local" store also sells for 25 GC.
            PlayFabTitle.Coupons["WELCOME"] = new List<string> { "crate" };
        }
    }
}
