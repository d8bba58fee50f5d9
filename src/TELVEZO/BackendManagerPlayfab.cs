/*
 * Implements the game's backend on the PlayFab client API: content and store fetches, player data,
 * inventory and statistics, purchases, leaderboards, cloud functions, events and sign-in. Most
 * remote calls open a loading entry with ShowApiLoadingScreen and send the request. On success
 * they store results in the GameData or PlayerManager singletons, run the caller's callback and
 * call CallbackSuccess; on failure they call CallbackError, then OnPlayFabError or OnAuthError.
 * With no connection, several fetches read DataCache entries instead, and player data saves keep a
 * "pdv" version so the newer copy wins later. Logout sets wasLoggedOut, which makes the next
 * Authenticate show the sign-in choice.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PlayFab;
using PlayFab.ClientModels;
using UnityEngine;

namespace TELVEZO
{
    /// <summary>
    /// Derives from BackendManager and overrides its operations; useSteamLogin and
    /// useFacebookLogin, which steer sign-in below, are inherited rather than declared here.
    /// </summary>
    public class BackendManagerPlayfab : BackendManager
    {
        /// <summary>
        /// Copied into PlayFabSettings.LogLevel only at the start of Authenticate, so a change made
        /// afterwards applies from the next Authenticate on.
        /// </summary>
        public PlayFabLogLevel logLevel;

        /// <summary>
        /// Set to true by Logout. While it is true, Authenticate shows AuthModeSelectScreen instead
        /// of signing in silently with the device ID, so a player who logged out is not put
        /// straight back into the same account.
        /// </summary>
        protected bool wasLoggedOut;

        public BackendManagerPlayfab()
        {
        }

        /// <summary>
        /// Loads the title's key/value configuration into GameData. The loading entry is opened
        /// before the offline check, so the cached path also has to close it with CallbackSuccess.
        /// On both paths the caller's callback runs before the entry is closed.
        /// </summary>
        public override void GetTitleData(Action callback = null)
        {
            APIMethod apiN = SingletonInstance <UIManager>.Instance.ShowApiLoadingScreen(APIMethod.GetTitleData_General);
            Dictionary<string, string> localTitleData = new Dictionary<string, string>();
            // Offline with a cached "TitleData" entry, the cache is used without looking at
            // allowOfflinePlay. Offline without a cache, the code falls through and the request is
            // still sent.
            if (ConnectionMonitor.NotConnected() && SingletonInstance <DataCache>.Instance.TryGetData("TitleData", out localTitleData, true))
            {
                DebugLogger.Log("Using Local Title Data", GetType().Name);
                SingletonInstance <GameData>.Instance.SetTitleData(localTitleData);
                callback?.Invoke();
                CallbackSuccess(apiN);
                return;
            }
            var request = new GetTitleDataRequest();
            PlayFabClientAPI.GetTitleData(request, result =>
                {
                    SingletonInstance <GameData>.Instance.SetTitleData(result.Data);
                    callback?.Invoke();
                    CallbackSuccess(apiN);
                }, error =>
                {
                    CallbackError(apiN);
                    OnPlayFabError(error);
                });
        }

        /// <summary>
        /// Fills GameData with the whole catalog, each item wrapped in CatalogItemPlayfab so the
        /// rest of the game only sees CatalogItemBase. Offline, a cached "ItemsCatalog" list is
        /// used instead, again without checking allowOfflinePlay.
        /// </summary>
        public override void GetItemsCatalog(Action callback = null)
        {
            APIMethod apiN = SingletonInstance <UIManager>.Instance.ShowApiLoadingScreen(APIMethod.GetCatalogMain);
            List<CatalogItemBase> localCatalog = new List<CatalogItemBase>();
            if (ConnectionMonitor.NotConnected() && SingletonInstance <DataCache>.Instance.TryGetData("ItemsCatalog", out localCatalog, true))
            {
                DebugLogger.Log("Using Local Catalog", GetType().Name);
                SingletonInstance <GameData>.Instance.SetAllItems(localCatalog);
                callback?.Invoke();
                CallbackSuccess(apiN);
                return;
            }
            var request = new GetCatalogItemsRequest();
            PlayFabClientAPI.GetCatalogItems(request,
                result =>
                {
                    DebugLogger.Log("Fetched Catalog " + SingletonInstance <Serializer>.Instance.Serialize(result.Catalog));
                    // Select wraps each PlayFab CatalogItem, and Cast widens the wrappers to
                    // CatalogItemBase so the list type matches SetAllItems. A catalog of 3 items
                    // gives a list of 3 wrappers in the order the server sent.
                    SingletonInstance <GameData>.Instance.SetAllItems(result.Catalog.Select(i => new CatalogItemPlayfab(i)).Cast <CatalogItemBase>().ToList());
                    callback?.Invoke();
                    CallbackSuccess(apiN);
                },
                error =>
                {
                    CallbackError(apiN);
                    OnPlayFabError(error);
                });
        }

        /// <summary>
        /// Returns the items of one named store through the callback instead of storing them;
        /// GetLocalStoreItems is the caller here that saves them. Offline with allowOfflinePlay,
        /// the callback gets an empty list at once and no loading entry is opened, so there is
        /// nothing to close.
        /// </summary>
        public override void GetStoreItems(string storeName, Action <List <StoreItemBase> > callback = null)
        {
            if (ConnectionMonitor.NotConnected() && SingletonInstance <GameData>.Instance.allowOfflinePlay)
            {
                callback?.Invoke(new List <StoreItemBase>());
                return;
            }
            APIMethod apiN   = SingletonInstance <UIManager>.Instance.ShowApiLoadingScreen(APIMethod.GetStoreItems);
            var request = new GetStoreItemsRequest {StoreId = storeName};
            PlayFabClientAPI.GetStoreItems(request,
                result =>
                {
                    DebugLogger.Log("Store " + storeName + " Items " + SingletonInstance <Serializer>.Instance.Serialize(result.Store), GetType().Name);
                    // The callback runs before CallbackSuccess, so any request the caller starts
                    // inside it is opened while this loading entry is still open.
                    callback?.Invoke(result.Store.Select(i => new StoreItemPlayfab(i)).Cast <StoreItemBase>().ToList());
                    CallbackSuccess(apiN);
                },
                error =>
                {
                    CallbackError(apiN);
                    OnPlayFabError(error);
                });
        }

        /// <summary>
        /// Fills GameData's local store list from the store named "Local". Offline, a cached
        /// "LocalStore" list wins. Offline without one, GetStoreItems is still called; with
        /// allowOfflinePlay set it answers with an empty list, and that empty list is what gets
        /// stored.
        /// </summary>
        public override void GetLocalStoreItems(Action callback = null)
        {
            List <StoreItemBase> localStoreItems = new List <StoreItemBase>();
            if (ConnectionMonitor.NotConnected() && SingletonInstance <DataCache>.Instance.TryGetData("LocalStore", out localStoreItems, true))
            {
                SingletonInstance <GameData>.Instance.SetLocalStoreItems(localStoreItems);
                callback?.Invoke();
                return;
            }
            // No loading entry is opened here, because GetStoreItems opens and closes its own.
            GetStoreItems("Local", result =>
                {
                    SingletonInstance <GameData>.Instance.SetLocalStoreItems(result);
                    callback?.Invoke();
                });
        }

        /// <summary>
        /// Loads title news into GameData, with each entry converted to TitleNewsPlayfab. Offline,
        /// a cached "TitleNews" list is used without checking allowOfflinePlay, and the already
        /// opened loading entry is closed with CallbackSuccess.
        /// </summary>
        public override void GetTitleNews(Action callback = null)
        {
            APIMethod apiN = SingletonInstance <UIManager>.Instance.ShowApiLoadingScreen(APIMethod.GetTitleNews);
            List <TitleNewsBase> localTitleNews = new List <TitleNewsBase>();
            if (ConnectionMonitor.NotConnected() && SingletonInstance <DataCache>.Instance.TryGetData("TitleNews", out localTitleNews, true))
            {
                SingletonInstance <GameData>.Instance.SetTitleNews(localTitleNews);
                callback?.Invoke();
                CallbackSuccess(apiN);
                return;
            }
            var request = new GetTitleNewsRequest();
            PlayFabClientAPI.GetTitleNews(request,
                result =>
                {
                    SingletonInstance <GameData>.Instance.SetTitleNews(result.News.Select(n => new TitleNewsPlayfab(n)).Cast <TitleNewsBase>().ToList());
                    callback?.Invoke();
                    CallbackSuccess(apiN);
                },
                error =>
                {
                    CallbackError(apiN);
                    OnPlayFabError(error);
                });
        }

        /// <summary>
        /// Fetches player data, inventory and virtual currencies in one request. The cached
        /// "PlayerData" and its "pdv" version are read first even when online, because they take
        /// part in the version comparison on the reply. The cache ends the call early only when
        /// offline with allowOfflinePlay set.
        /// </summary>
        public override void GetPlayerCombinedInfo(Action callback = null)
        {
            APIMethod apiN = SingletonInstance <UIManager>.Instance.ShowApiLoadingScreen(APIMethod.GetAccountInfo);
            Dictionary <string, string> localData    = new Dictionary <string, string>();
            // Stays 0 when nothing is cached under "PlayerData", because "pdv" is only read inside
            // that branch, so any server copy with a version above 0 is taken.
            int                          localDataVersion = 0;
            if (SingletonInstance <DataCache>.Instance.TryGetData("PlayerData", out localData, false))
            {
                SingletonInstance <DataCache>.Instance.TryGetData("pdv", out localDataVersion, false);
                if (ConnectionMonitor.NotConnected() && SingletonInstance <GameData>.Instance.allowOfflinePlay)
                {
                    SingletonInstance <GameData>.Instance.SetPlayerData(localData, localDataVersion);
                    callback?.Invoke();
                    CallbackSuccess(apiN);
                    return;
                }
            }
            var request = new GetPlayerCombinedInfoRequest();
            request.InfoRequestParameters = new GetPlayerCombinedInfoRequestParams();
            // Each flag adds one part to the reply's InfoResultPayload; the handler checks each
            // part for null before using it, so a missing part leaves that piece of GameData as it
            // was.
            request.InfoRequestParameters.GetUserData = true;
            request.InfoRequestParameters.GetUserInventory = true;
            request.InfoRequestParameters.GetUserVirtualCurrency = true;
            PlayFabClientAPI.GetPlayerCombinedInfo(request,
                result =>
                {
                    if (result.InfoResultPayload.UserData != null)
                    {
                        DebugLogger.Log("Player Data loc: " + localDataVersion + " ser: " + result.InfoResultPayload.UserDataVersion + " Using Server Version: " + (result.InfoResultPayload.UserDataVersion > localDataVersion), GetType().Name);
                        DebugLogger.Log("Retrieved Player Data  " + SingletonInstance <Serializer>.Instance.Serialize(result), GetType().Name);
                        // Keeps whichever copy has the higher version, and ties go to the cache.
                        // Example: cache at 8 after an offline save and server at 7 gives 7 > 8
                        // false, so the cached dictionary and 8 are kept; a server at 9 would
                        // replace both.
                        if (result.InfoResultPayload.UserDataVersion > localDataVersion)
                        {
                            // Each UserDataRecord is reduced to its Value string, dropping the
                            // record's other fields such as its permission. The server's version
                            // is narrowed to int for GameData.
                            SingletonInstance <GameData>.Instance.SetPlayerData(result.InfoResultPayload.UserData.ToDictionary(d => d.Key, d => d.Value.Value), (int) result.InfoResultPayload.UserDataVersion);
                        }
                        else
                        {
                            SingletonInstance <GameData>.Instance.SetPlayerData(localData, localDataVersion);
                        }
                    }
                    if (result.InfoResultPayload.UserInventory != null)
                    {
                        // Each PlayFab ItemInstance is wrapped in ItemInstancePlayfab before the
                        // inventory is replaced through UpdatePlayerInventory.
                        List <ItemInstanceBase> items = result.InfoResultPayload.UserInventory.Select(i => (ItemInstanceBase) new ItemInstancePlayfab(i)).ToList();
                        SingletonInstance <GameData>.Instance.inventory.UpdatePlayerInventory(items);
                    }
                    if (result.InfoResultPayload.UserVirtualCurrency != null)
                    {
                        // The currency map goes to the inventory as received, keyed by currency
                        // code with balances as values.
                        SingletonInstance <GameData>.Instance.inventory.UpdatePlayerCurrencies(result.InfoResultPayload.UserVirtualCurrency);
                    }
                    callback?.Invoke();
                    CallbackSuccess(apiN);
                },
                error =>
                {
                    CallbackError(apiN);
                    OnPlayFabError(error);
                });
        }

        /// <summary>
        /// Uses the same cache and version rule as GetPlayerCombinedInfo but goes through
        /// GetUserData, so only player data is refreshed and inventory and currencies are not
        /// touched.
        /// </summary>
        public override void GetAllPlayerData(Action callback = null)
        {
            APIMethod apiN = SingletonInstance <UIManager>.Instance.ShowApiLoadingScreen(APIMethod.GetUserData);
            Dictionary <string, string> localData    = new Dictionary <string, string>();
            int                          localDataVersion = 0;
            if (SingletonInstance <DataCache>.Instance.TryGetData("PlayerData", out localData, false))
            {
                SingletonInstance <DataCache>.Instance.TryGetData("pdv", out localDataVersion, false);
                if (ConnectionMonitor.NotConnected() && SingletonInstance <GameData>.Instance.allowOfflinePlay)
                {
                    SingletonInstance <GameData>.Instance.SetPlayerData(localData, localDataVersion);
                    callback?.Invoke();
                    CallbackSuccess(apiN);
                    return;
                }
            }
            var request = new GetUserDataRequest();
            PlayFabClientAPI.GetUserData(request,
                result =>
                {
                    DebugLogger.Log("Player Data loc: " + localDataVersion + " ser: " + result.DataVersion + " Using Server Version: " + (result.DataVersion > localDataVersion), GetType().Name);
                    DebugLogger.Log("Retrieved Player Data  " + SingletonInstance <Serializer>.Instance.Serialize(result), GetType().Name);
                    // Example: cache 5 with server 5 keeps the cache; cache 5 with server 6 takes
                    // the server's dictionary and passes 6 to SetPlayerData.
                    if (result.DataVersion > localDataVersion)
                    {
                        SingletonInstance <GameData>.Instance.SetPlayerData(result.Data.ToDictionary(d => d.Key, d => d.Value.Value), (int) result.DataVersion);
                    }
                    else
                    {
                        SingletonInstance <GameData>.Instance.SetPlayerData(localData, localDataVersion);
                    }
                    callback?.Invoke();
                    CallbackSuccess(apiN);
                },
                error =>
                {
                    CallbackError(apiN);
                    OnPlayFabError(error);
                });
        }

        /// <summary>
        /// Returns only the requested keys through the callback and leaves GameData untouched.
        /// Offline, the filter runs over the cached "PlayerData" without checking allowOfflinePlay
        /// and without any version comparison.
        /// </summary>
        public override void GetPlayerData(List <string> keys, Action <Dictionary <string, string> > callback = null)
        {
            APIMethod apiN = SingletonInstance <UIManager>.Instance.ShowApiLoadingScreen(APIMethod.GetUserData);
            Dictionary <string, string> localData = new Dictionary <string, string>();
            if (ConnectionMonitor.NotConnected() && SingletonInstance <DataCache>.Instance.TryGetData("PlayerData", out localData, false))
            {
                DebugLogger.Log("Using Local Player Data", GetType().Name);
                // Example: keys ["gold"] over a cache of {gold: "5", level: "2"} gives {gold:
                // "5"}. A requested key that is missing from the cache is simply absent from the
                // result.
                callback?.Invoke(localData.Where(d => keys.Contains(d.Key)).ToDictionary(d => d.Key, d => d.Value));
                CallbackSuccess(apiN);
                return;
            }
            var request = new GetUserDataRequest();
            // Keys limits the server reply to these entries, so the online result covers the same
            // keys as the offline filter.
            request.Keys = keys;
            PlayFabClientAPI.GetUserData(request, result =>
                {
                    // Each record's Value string becomes the dictionary value, as in the full
                    // fetch.
                    callback?.Invoke(result.Data.ToDictionary(d => d.Key, d => d.Value.Value));
                    CallbackSuccess(apiN);
                },
                error =>
                {
                    CallbackError(apiN);
                    OnPlayFabError(error);
                });
        }

        /// <summary>
        /// Writes the whole GameData.playerData to the cache first, so the local copy is current
        /// whether or not the server call later succeeds. It then either bumps the version offline
        /// or sends everything to the server.
        /// </summary>
        public override void SaveAllPlayerData(Action callback = null)
        {
            APIMethod apiN = SingletonInstance <UIManager>.Instance.ShowApiLoadingScreen(APIMethod.UpdateUserData);
            SingletonInstance <DataCache>.Instance.SetData("PlayerData", SingletonInstance <GameData>.Instance.playerData, false);
            // Offline without allowOfflinePlay, this branch is skipped and the request is still
            // sent.
            if (ConnectionMonitor.NotConnected() && SingletonInstance <GameData>.Instance.allowOfflinePlay)
            {
                // Saved here only: one version ahead of the server's, so the next fetch keeps it.
                SingletonInstance <DataCache>.Instance.SetData("pdv", ++SingletonInstance <GameData>.Instance.playerDataVersion, false);
                callback?.Invoke();
                CallbackSuccess(apiN);
                return;
            }
            // The full dictionary is sent with no Permission set, unlike SavePlayerData, which
            // sets one.
            var request = new UpdateUserDataRequest {Data = SingletonInstance <GameData>.Instance.playerData};
            PlayFabClientAPI.UpdateUserData(request,
                result =>
                {
                    // The assignment stores the server's new version in GameData, and the same
                    // value is cached as "pdv", so memory and cache agree for the next version
                    // comparison.
                    SingletonInstance <DataCache>.Instance.SetData("pdv", SingletonInstance <GameData>.Instance.playerDataVersion = (int) result.DataVersion, false);
                    callback?.Invoke();
                    CallbackSuccess(apiN);
                },
                error =>
                {
                    CallbackError(apiN);
                    OnPlayFabError(error);
                });
        }

        /// <summary>
        /// Merges only the given entries into GameData and caches the merged dictionary. Online it
        /// sends just these entries, with the permission chosen by privateData.
        /// </summary>
        public override void SavePlayerData(Dictionary <string, string> data, bool privateData = true, Action callback = null)
        {
            APIMethod apiN = SingletonInstance <UIManager>.Instance.ShowApiLoadingScreen(APIMethod.UpdateUserData);
            // UpdatePlayerData runs before the cache write, so the cache holds the full merged
            // dictionary and not only this call's entries.
            SingletonInstance <GameData>.Instance.UpdatePlayerData(data);
            SingletonInstance <DataCache>.Instance.SetData("PlayerData", SingletonInstance <GameData>.Instance.playerData, false);
            if (ConnectionMonitor.NotConnected() && SingletonInstance <GameData>.Instance.allowOfflinePlay)
            {
                // Saved here only: one version ahead of the server's, so the next fetch keeps it.
                SingletonInstance <DataCache>.Instance.SetData("pdv", ++SingletonInstance <GameData>.Instance.playerDataVersion, false);
                callback?.Invoke();
                CallbackSuccess(apiN);
                return;
            }
            var request = new UpdateUserDataRequest();
            request.Data = data;
            // privateData picks the permission applied to the entries in this request: Private by
            // default, Public when false.
            if (privateData)
            {
                request.Permission = UserDataPermission.Private;
            }
            else
            {
                request.Permission = UserDataPermission.Public;
            }
            PlayFabClientAPI.UpdateUserData(request,
                result =>
                {
                    SingletonInstance <DataCache>.Instance.SetData("pdv", SingletonInstance <GameData>.Instance.playerDataVersion = (int) result.DataVersion, false);
                    callback?.Invoke();
                    CallbackSuccess(apiN);
                },
                error =>
                {
                    CallbackError(apiN);
                    OnPlayFabError(error);
                });
        }

        /// <summary>
        /// Refreshes inventory and currencies together from one reply. Offline with
        /// allowOfflinePlay, it runs the callback at once without a loading entry and leaves the
        /// current inventory as it is. RedeemCoupon, BuyItem and OpenContainter continue only from
        /// inside this callback.
        /// </summary>
        public override void GetPlayerInventory(Action callback = null)
        {
            if (ConnectionMonitor.NotConnected() && SingletonInstance <GameData>.Instance.allowOfflinePlay)
            {
                callback?.Invoke();
                return;
            }
            APIMethod apiN = SingletonInstance <UIManager>.Instance.ShowApiLoadingScreen(APIMethod.GetUserInventory);
            var request = new GetUserInventoryRequest();
            PlayFabClientAPI.GetUserInventory(request,
                result =>
                {
                    DebugLogger.Log("Player Inventory " + SingletonInstance <Serializer>.Instance.Serialize(result));
                    List <ItemInstanceBase> items = result.Inventory.Select(i => (ItemInstanceBase) new ItemInstancePlayfab(i)).ToList();
                    SingletonInstance <GameData>.Instance.inventory.UpdatePlayerInventory(items);

                    // Currencies come from the same reply as the items, so items and balances are
                    // updated from one server snapshot.
                    Dictionary <string, int> currencies = result.VirtualCurrency;
                    SingletonInstance <GameData>.Instance.inventory.UpdatePlayerCurrencies(currencies);
                    callback?.Invoke();
                    CallbackSuccess(apiN);
                },
                error =>
                {
                    CallbackError(apiN);
                    OnPlayFabError(error);
                });
        }

        /// <summary>
        /// Replaces GameData's statistics with a name-to-value map built from the reply. There is
        /// no offline branch, so a request is sent on every call.
        /// </summary>
        public override void GetPlayerStats(Action callback = null)
        {
            APIMethod apiN = SingletonInstance <UIManager>.Instance.ShowApiLoadingScreen(APIMethod.GetUserStatistics);
            var request = new GetPlayerStatisticsRequest();
            PlayFabClientAPI.GetPlayerStatistics(request,
                result =>
                {
                    // Example: statistics [{StatisticName "wins", Value 12}] become {"wins": 12}.
                    SingletonInstance <GameData>.Instance.SetPlayerStatistics(result.Statistics.ToDictionary(s => s.StatisticName, s => s.Value));
                    callback?.Invoke();
                    CallbackSuccess(apiN);
                },
                error =>
                {
                    CallbackError(apiN);
                    OnPlayFabError(error);
                });
        }

        public override void GetPlayerStats(List <string> keys, Action <Dictionary <string, int> > callback = null)
        {
            callback?.Invoke(null);
        }

        public override void SavePlayerStats(Action callback = null)
        {
        }

        /// <summary>
        /// Each dictionary pair becomes one StatisticUpdate, with the key as the statistic name:
        /// {"wins": 13} sends one update named "wins" with value 13. GameData's statistics are not
        /// changed here.
        /// </summary>
        public override void SavePlayerStats(Dictionary <string, int> dict, Action callback = null)
        {
            APIMethod apiN = SingletonInstance <UIManager>.Instance.ShowApiLoadingScreen(APIMethod.UpdateUserStatistics);
            PlayFabClientAPI.UpdatePlayerStatistics(
                new UpdatePlayerStatisticsRequest {Statistics = dict.Select(s => new StatisticUpdate {StatisticName = s.Key, Value  = s.Value}).ToList()},
                result =>
                {
                    callback?.Invoke();
                    CallbackSuccess(apiN);
                },
                error =>
                {
                    CallbackError(apiN);
                    OnPlayFabError(error);
                });
        }

        #region Highscore

        public void GetHighscoreForCurrentPlayer()
        {
        }

        #endregion

        #region Store
        /// <summary>
        /// Redeems a coupon, then reloads the inventory before reporting the granted items, so when
        /// the callback runs GameData's inventory already reflects the grant. If the refresh takes
        /// its offline shortcut, the callback still runs straight away.
        /// </summary>
        public override void RedeemCoupon(string couponCode, Action <List <ItemInstanceBase> > callback)
        {
            APIMethod apiN = SingletonInstance <UIManager>.Instance.ShowApiLoadingScreen(APIMethod.RedeemCoupon);
            var request = new RedeemCouponRequest {CouponCode = couponCode};
            PlayFabClientAPI.RedeemCoupon(request, result =>
                {
                    GetPlayerInventory(() =>
                    {
                        // Logs each granted item's display name; the list given to the callback
                        // wraps the same items as ItemInstancePlayfab.
                        result.GrantedItems.ForEach(i => DebugLogger.Log("Redeemed: "+ i.DisplayName));
                        callback?.Invoke(result.GrantedItems.Select(i => new ItemInstancePlayfab(i)).Cast <ItemInstanceBase>().ToList());
                        CallbackSuccess(apiN);
                    });
                },
                error =>
                {
                    CallbackError(apiN);
                    OnPlayFabError(error);
                });
        }

        /// <summary>
        /// Buys one store item with virtual currency. The request carries the item's id, price and
        /// currency code together with the store name, and the inventory is reloaded before the
        /// callback receives the bought items.
        /// </summary>
        public override void BuyItem(StoreItemBase item, string storeName, Action <List <ItemInstanceBase> > callback = null)
        {
            APIMethod apiN = SingletonInstance <UIManager>.Instance.ShowApiLoadingScreen(APIMethod.BuyItem);
            var request = new PurchaseItemRequest
            {
                ItemId = item.itemId, Price = (int) item.price, VirtualCurrency = item.currencyCode, StoreId = storeName
            };
            PlayFabClientAPI.PurchaseItem(request, result =>
                {
                    GetPlayerInventory(() =>
                    {
                        result.Items.ForEach(i => DebugLogger.Log("Bought: "+ i.DisplayName));
                        callback?.Invoke(result.Items.Select(i => new ItemInstancePlayfab(i)).Cast <ItemInstanceBase>().ToList());
                        CallbackSuccess(apiN);
                    });
                },
                error =>
                {
                    CallbackError(apiN);
                    OnPlayFabError(error);
                });
        }

        /// <summary>
        /// Unlocks a container item by its instance id and reloads the inventory. It then passes
        /// the unlock reply, wrapped in ContainerContentsPlayfab, to the callback.
        /// </summary>
        public override void OpenContainter(string containerdId, string containterKey, Action <ContainerContentsBase> callback = null)
        {
            APIMethod apiN = SingletonInstance <UIManager>.Instance.ShowApiLoadingScreen(APIMethod.OpenContainer);
            var request = new UnlockContainerItemRequest
            {
                ContainerItemId = containerdId
            };
            PlayFabClientAPI.UnlockContainerItem(request, result =>
            {
                GetPlayerInventory(() =>
                {
                    ContainerContentsPlayfab container = new ContainerContentsPlayfab(result);
                    callback?.Invoke(container);
                    CallbackSuccess(apiN);
                });
            },
                error =>
                {
                    CallbackError(apiN);
                    OnPlayFabError(error);
                });
        }

        /// <summary>
        /// Sends the Google Play receipt JSON and its signature, both taken from
        /// purchase.PayloadData, for validation. The callback carries no result and runs only when
        /// validation succeeds.
        /// </summary>
        public override void VerifyReceiptAndroid(GooglePurchase purchase, Action callback = null)
        {
            APIMethod apiN = SingletonInstance <UIManager>.Instance.ShowApiLoadingScreen(APIMethod.VerifyReceiptIAP);
            var request = new ValidateGooglePlayPurchaseRequest
            {
                ReceiptJson = purchase.PayloadData.json, Signature = purchase.PayloadData.signature
            };
            PlayFabClientAPI.ValidateGooglePlayPurchase(request, result =>
                {
                    callback?.Invoke();
                    CallbackSuccess(apiN);
                },
                error =>
                {
                    CallbackError(apiN);
                    OnPlayFabError(error);
                });
        }

        /// <summary>
        /// Sends the raw receipt string for validation. As with Android, the callback takes no
        /// result and runs only on success.
        /// </summary>
        public override void VerifyReceiptIOS(string receipt, Action callback = null)
        {
            APIMethod apiN = SingletonInstance <UIManager>.Instance.ShowApiLoadingScreen(APIMethod.VerifyReceiptIAP);
            var request = new ValidateIOSReceiptRequest {ReceiptData = receipt};
            PlayFabClientAPI.ValidateIOSReceipt(request, result =>
                {
                    callback?.Invoke();
                    CallbackSuccess(apiN);
                },
                error =>
                {
                    CallbackError(apiN);
                    OnPlayFabError(error);
                });
        }

        #endregion

        #region Leaderboards
        /// <summary>
        /// Requests up to 100 entries around the current player for one statistic and passes them
        /// through ProcessLeaderboard.
        /// </summary>
        public override void GetLeaderboard(string statName, Action <string, List <LeaderboardEntryBase> > callback = null)
        {
            APIMethod apiN = SingletonInstance <UIManager>.Instance.ShowApiLoadingScreen(APIMethod.GetPlayerLeaderboard);
            var      request = new GetLeaderboardAroundPlayerRequest {MaxResultsCount = 100, StatisticName = statName};
            PlayFabClientAPI.GetLeaderboardAroundPlayer(request, result =>
            {
                // The statistic name is read back from the request attached to the result instead
                // of the captured statName. The callback receives it, which lets one callback tell
                // several boards apart.
                var sentRequest = (GetLeaderboardAroundPlayerRequest) result.Request;
                ProcessLeaderboard(sentRequest.StatisticName, result.Leaderboard, callback);
                CallbackSuccess(apiN);
            },
            error =>
            {
                CallbackError(apiN);
                OnPlayFabError(error);
            });
        }

        /// <summary>
        /// Same as GetLeaderboard, but the entries around the player come only from the player's
        /// friends.
        /// </summary>
        public override void GetFriendLeaderboard(string statName, Action <string, List <LeaderboardEntryBase> > callback = null)
        {
            APIMethod apiN = SingletonInstance <UIManager>.Instance.ShowApiLoadingScreen(APIMethod.GetFriendsLeaderboard);
            var      request = new GetFriendLeaderboardAroundPlayerRequest {MaxResultsCount = 100, StatisticName = statName};
            PlayFabClientAPI.GetFriendLeaderboardAroundPlayer(request, result =>
                {
                    var sentRequest = (GetFriendLeaderboardAroundPlayerRequest) result.Request;
                    ProcessLeaderboard(sentRequest.StatisticName, result.Leaderboard, callback);
                    CallbackSuccess(apiN);
                },
                error =>
                {
                    CallbackError(apiN);
                    OnPlayFabError(error);
                });
        }
        #endregion

        /// <summary>
        /// Keeps only entries whose profile exists, has a non-empty display name and has a
        /// statistic value above 0. It wraps them as LeaderboardEntryPlayfab, orders them by
        /// position and hands them to the callback with the statistic name.
        /// </summary>
        private void ProcessLeaderboard(string statName, List <PlayerLeaderboardEntry> lb, Action <string, List <LeaderboardEntryBase> > callback = null)
        {
            DebugLogger.Log("Process Leaderboard " + SingletonInstance <Serializer>.Instance.Serialize(lb), GetType().Name);
            // Example: three named entries with values 30, 0 and 12 leave two entries; the 0 entry
            // is dropped even if it belongs to the current player.
            List <LeaderboardEntryBase> leaderboard = lb.Where(l => l.Profile != null && !string.IsNullOrEmpty(l.Profile.DisplayName) && l.StatValue > 0).Select(l => new LeaderboardEntryPlayfab(l)).Cast <LeaderboardEntryBase>().OrderBy(e => e.position).ToList();
            leaderboard = leaderboard.OrderBy(e => e.position).ToList();
            callback?.Invoke(statName, leaderboard);
        }

        /// <summary>
        /// Runs a named cloud script with args as its parameter and hands FunctionResult to the
        /// callback as an untyped object. GeneratePlayStreamEvent asks the server to record an
        /// event for each call.
        /// </summary>
        public override void CallFunction(string functionName, object args, Action <object> callback = null)
        {
            APIMethod apiN    = SingletonInstance <UIManager>.Instance.ShowApiLoadingScreen(APIMethod.ExecuteCloudScript);
            var       request = new ExecuteCloudScriptRequest {FunctionName = functionName, FunctionParameter = args, GeneratePlayStreamEvent = true};
            PlayFabClientAPI.ExecuteCloudScript(request,
                result =>
                {
                    callback?.Invoke(result.FunctionResult);
                    CallbackSuccess(apiN);
                }, error =>
                {
                    CallbackError(apiN);
                    OnPlayFabError(error);
                });
        }

        /// <summary>
        /// Fire-and-forget: no loading entry is opened and the success handler is empty. Offline,
        /// the event is dropped, not queued. Errors go through CallbackError with APIMethod.None,
        /// since no entry was opened.
        /// </summary>
        public override void LogPlayerEvent(string evName, Dictionary <string, object> data)
        {
            if (ConnectionMonitor.NotConnected())
                return;

            var request = new WriteClientPlayerEventRequest {EventName = evName, Body = data};
            PlayFabClientAPI.WritePlayerEvent(request, result => { },
                error =>
                {
                    CallbackError(APIMethod.None);
                    OnPlayFabError(error);
                });
        }

        /// <summary>
        /// Works like LogPlayerEvent, but writes a title-wide event instead of one attached to the
        /// player.
        /// </summary>
        public override void LogGlobalEvent(string evName, Dictionary <string, object> data)
        {
            if (ConnectionMonitor.NotConnected())
                return;

            var request = new WriteTitleEventRequest {EventName = evName, Body = data};
            PlayFabClientAPI.WriteTitleEvent(request, result => { },
                error =>
                {
                    CallbackError(APIMethod.None);
                    OnPlayFabError(error);
                });
        }

        /// <summary>
        /// Shared error path for calls other than sign-in. It logs the error code, message and full
        /// report, then shows error.ErrorMessage in an alert. Callers call CallbackError first, so
        /// the loading entry is closed before the alert appears.
        /// </summary>
        public void OnPlayFabError(PlayFabError error)
        {
            DebugLogger.LogError("Playfab error: " + error.Error + ":  " + error.ErrorMessage, GetType().Name);
            DebugLogger.LogError(error.GenerateErrorReport(), GetType().Name);
            SingletonInstance <UIManager>.Instance.Alert(error.ErrorMessage);

            switch (error.Error)
            {
                case PlayFabErrorCode.AccountAlreadyLinked:
                    break;
                case PlayFabErrorCode.AccountBanned:
                    break;
            }
        }

        #region Authentication
        /// <summary>
        /// Entry point for sign-in. Offline with allowOfflinePlay, a cached profile and account
        /// info restore the player without any request. Otherwise the platform decides the online
        /// route: Steam or device ID on desktop and editor, a saved Facebook token or device ID on
        /// Android and iOS, and device ID elsewhere. After Logout, the device ID routes are
        /// replaced by AuthModeSelectScreen.
        /// </summary>
        public override void Authenticate()
        {
            // Set before any request, so the chosen log level also applies to the sign-in calls.
            PlayFabSettings.LogLevel = logLevel;

            //offline login if enabled offline play
            if (ConnectionMonitor.NotConnected() && SingletonInstance <GameData>.Instance.allowOfflinePlay)
            {
                APIMethod apiN = SingletonInstance <UIManager>.Instance.ShowApiLoadingScreen(APIMethod.GenericLogin);
                PlayerProfileBase localProfile;
                // Both "PlayerProfile" and "AccountInfo" must be cached for an offline sign-in. A
                // cached profile alone is still set on PlayerManager, but it does not stop the
                // online attempt that follows.
                if (SingletonInstance <DataCache>.Instance.TryGetData("PlayerProfile", out localProfile, false))
                {
                    SingletonInstance <PlayerManager>.Instance.SetPlayerProfile(localProfile);
                    PlayerAccountInfoBase localAccountInfo;
                    if (SingletonInstance <DataCache>.Instance.TryGetData("AccountInfo", out localAccountInfo, false))
                    {
                        SingletonInstance <PlayerManager>.Instance.SetPlayerAccountInfo(localAccountInfo);
                        ScheduleManager.Schedule(1.0f, () => { CallbackSuccess(apiN); }); // in case some scripts are not loaded yet
                        return;
                    }
                }
                // Nothing cached: the offline login's loading entry is closed before the online paths are tried.
                CallbackError(apiN);
            }

            //full login
            if (Application.platform == RuntimePlatform.WindowsPlayer ||
                Application.platform == RuntimePlatform.OSXPlayer ||
                Application.platform == RuntimePlatform.WindowsEditor ||
                Application.platform == RuntimePlatform.OSXEditor)
            {
                // Steam sign-in runs even after Logout, because wasLoggedOut is only checked on
                // the other branch.
                if (useSteamLogin)
                {
                    LoginWithSteam();
                }
                else
                {
                    if (wasLoggedOut)
                        SingletonInstance <MasterCanvas>.Instance.ShowScreen <AuthModeSelectScreen>();
                    else
                        LoginWithDeviceId();
                }
            }
            else if (Application.platform == RuntimePlatform.Android ||
                     Application.platform == RuntimePlatform.IPhonePlayer)
            {
                // Reads the token saved by LogIntoFacebook. When a token is present and
                // useFacebookLogin is on, sign-in happens silently with it, even after Logout.
                string token = PlayerPrefs.GetString("fbtoken", string.Empty);

                if (useFacebookLogin && !string.IsNullOrEmpty(token))
                {
                    LoginPlayFabWithFacebook(null, token);
                }
                else
                {
                    if (wasLoggedOut)
                        SingletonInstance <MasterCanvas>.Instance.ShowScreen <AuthModeSelectScreen>();
                    else
                        LoginWithDeviceId();
                }
            }
            else
            {
                // Any other player platform, such as Linux, takes the device ID route.
                if (wasLoggedOut)
                    SingletonInstance <MasterCanvas>.Instance.ShowScreen <AuthModeSelectScreen>();
                else
                    LoginWithDeviceId();
            }
        }

        /// <summary>
        /// Unlike the silent route in Authenticate, this passes createAccount true, so a device
        /// without an account gets a new one instead of being sent back to AuthModeSelectScreen by
        /// AccountNotFound.
        /// </summary>
        public override void LoginAnonymous()
        {
            SingletonInstance <UIManager>.Instance.ShowLoadingScreen();
            LoginWithDeviceId(null, true);
        }

        /// <summary>
        /// Signs in with PlayerManager.DeviceUniqueId through the request that matches the
        /// platform: Android device ID, iOS device ID, or a custom ID everywhere else. Every branch
        /// asks for account info and profile in the same reply, which OnLoginSuccess reads.
        /// </summary>
        void LoginWithDeviceId(Action callback = null, bool createAccount = false)
        {
            APIMethod apiN           = SingletonInstance <UIManager>.Instance.ShowApiLoadingScreen(APIMethod.LoginWithDeviceId);
            string    deviceUniqueId = SingletonInstance <PlayerManager>.Instance.DeviceUniqueId;
            var       combinedInfoRequestParams = new GetPlayerCombinedInfoRequestParams();
            combinedInfoRequestParams.GetUserAccountInfo = true;
            combinedInfoRequestParams.GetPlayerProfile   = true;
            if (Application.platform == RuntimePlatform.Android)
            {
                var request = new LoginWithAndroidDeviceIDRequest();
                request.TitleId                = PlayFabSettings.TitleId;
                request.AndroidDeviceId        = deviceUniqueId;
                request.OS                     = SystemInfo.operatingSystem;
                request.AndroidDevice          = SystemInfo.deviceModel;
                request.CreateAccount          = createAccount;
                request.InfoRequestParameters  = combinedInfoRequestParams;
                PlayFabClientAPI.LoginWithAndroidDeviceID(request, result =>
                    {
                        CallbackSuccess(apiN);
                        OnLoginSuccess(result);
                    },
                    error =>
                    {
                        // With createAccount false, an unknown device comes back as
                        // AccountNotFound. That case shows AuthModeSelectScreen without the alert
                        // that OnAuthError would raise.
                        if (error.Error == PlayFabErrorCode.AccountNotFound)
                        {
                            CallbackError(apiN);
                            SingletonInstance <MasterCanvas>.Instance.ShowScreen <AuthModeSelectScreen>();
                        }
                        else
                        {
                            CallbackError(apiN);
                            OnAuthError(error);
                        }
                    });
            }
            else if (Application.platform == RuntimePlatform.IPhonePlayer)
            {
                var request = new LoginWithIOSDeviceIDRequest();
                request.TitleId                = PlayFabSettings.TitleId;
                request.DeviceId               = deviceUniqueId;
                request.OS                     = SystemInfo.operatingSystem;
                request.DeviceModel            = SystemInfo.deviceModel;
                request.CreateAccount          = createAccount;
                request.InfoRequestParameters  = combinedInfoRequestParams;
                PlayFabClientAPI.LoginWithIOSDeviceID(request, result =>
                    {
                        CallbackSuccess(apiN);
                        OnLoginSuccess(result);
                    },
                    error =>
                    {
                        if (error.Error == PlayFabErrorCode.AccountNotFound)
                        {
                            CallbackError(apiN);
                            SingletonInstance <MasterCanvas>.Instance.ShowScreen <AuthModeSelectScreen>();
                        }
                        else
                        {
                            CallbackError(apiN);
                            OnAuthError(error);
                        }
                    });
            }
            else
            {
                // Any platform other than Android and iOS sends the same id as a custom ID.
                var request = new LoginWithCustomIDRequest();
                request.TitleId                = PlayFabSettings.TitleId;
                request.CustomId               = deviceUniqueId;
                request.CreateAccount          = createAccount;
                request.InfoRequestParameters  = combinedInfoRequestParams;
                PlayFabClientAPI.LoginWithCustomID(request, result =>
                    {
                        CallbackSuccess(apiN);
                        OnLoginSuccess(result);
                    },
                    error =>
                    {
                        if (error.Error == PlayFabErrorCode.AccountNotFound)
                        {
                            CallbackError(apiN);
                            SingletonInstance <MasterCanvas>.Instance.ShowScreen <AuthModeSelectScreen>();
                        }
                        else
                        {
                            CallbackError(apiN);
                            OnAuthError(error);
                        }
                    });
            }
        }

        /// <summary>
        /// Password sign-in by username. It asks for account info and profile with the login,
        /// because OnLoginSuccess reads account info from the reply.
        /// </summary>
        public override void LoginWithUsername(string username, string password)
        {
            APIMethod apiN = SingletonInstance <UIManager>.Instance.ShowApiLoadingScreen(APIMethod.LoginWithPassword);
            var       request = new LoginWithPlayFabRequest {TitleId = PlayFabSettings.TitleId, Username = username, Password = password};
            var       combinedInfoRequestParams = new GetPlayerCombinedInfoRequestParams();
            combinedInfoRequestParams.GetUserAccountInfo = true;
            combinedInfoRequestParams.GetPlayerProfile   = true;
            request.InfoRequestParameters                = combinedInfoRequestParams;
            PlayFabClientAPI.LoginWithPlayFab(request,
                result =>
                {
                    CallbackSuccess(apiN);
                    OnLoginSuccess(result);
                }, error =>
                {
                    CallbackError(apiN);
                    OnAuthError(error);
                });
        }

        /// <summary>
        /// Same as LoginWithUsername, but the account is identified by email; both use the
        /// LoginWithPassword loading entry type.
        /// </summary>
        public override void LoginWithEmail(string email, string password)
        {
            APIMethod apiN = SingletonInstance <UIManager>.Instance.ShowApiLoadingScreen(APIMethod.LoginWithPassword);
            var       request = new LoginWithEmailAddressRequest {TitleId = PlayFabSettings.TitleId, Email = email, Password = password};
            var       combinedInfoRequestParams = new GetPlayerCombinedInfoRequestParams();
            combinedInfoRequestParams.GetUserAccountInfo = true;
            combinedInfoRequestParams.GetPlayerProfile   = true;
            request.InfoRequestParameters                = combinedInfoRequestParams;
            PlayFabClientAPI.LoginWithEmailAddress(request,
                result =>
                {
                    CallbackSuccess(apiN);
                    OnLoginSuccess(result);
                }, error =>
                {
                    CallbackError(apiN);
                    OnAuthError(error);
                });
        }

        /// <summary>
        /// Signs in to Facebook first, and only then to PlayFab with the token LogIntoFacebook has
        /// just saved.
        /// </summary>
        public override void LoginWithFacebook()
        {
            // A cancelled Facebook sign-in brings the sign-in choice back, which the Facebook button hid.
            LogIntoFacebook(() => { LoginPlayFabWithFacebook(null, PlayerPrefs.GetString("fbtoken")); }, () => SingletonInstance <MasterCanvas>.Instance.ShowScreen <AuthModeSelectScreen>());
        }

	    /// <summary>
	    /// CreateAccount is true, so a Facebook account the title does not know yet gets a new
	    /// PlayFab account. AccessToken is set only when token is non-empty.
	    /// </summary>
	    private void LoginPlayFabWithFacebook(Action callback, string token = "")
	    {
	        APIMethod apiN = SingletonInstance <UIManager>.Instance.ShowApiLoadingScreen(APIMethod.LoginWithFacebook);
	        var request = new LoginWithFacebookRequest();
	        if (!string.IsNullOrEmpty(token))
	        {
	            request.AccessToken = token;
	        }
	        request.TitleId = PlayFabSettings.TitleId;
	        request.CreateAccount = true;
	        request.InfoRequestParameters = new GetPlayerCombinedInfoRequestParams
	        {
	            GetUserAccountInfo = true,
	            GetPlayerProfile = true,
	        };
	        PlayFabClientAPI.LoginWithFacebook(request,
	                result =>
	                {
	                    CallbackSuccess(apiN);
	                    OnLoginSuccess(result);
	                },
	                error =>
	                {
	                    CallbackError(apiN);
	                    OnAuthError(error);
	                });
	    }

	    /// <summary>
	    /// Signs in to Facebook and keeps its token under "fbtoken" for the silent sign-in at the next start.
	    /// </summary>
	    private void LogIntoFacebook(Action callback, Action cancelled = null)
	    {
	        Facebook.Unity.FB.LogInWithReadPermissions(null, result =>
	        {
	            // An error is treated the same as a cancel: cancelled runs, and neither the token
	            // nor callback is touched.
	            if (result.Cancelled || !string.IsNullOrEmpty(result.Error))
	            {
	                DebugLogger.Log("Facebook sign-in cancelled " + result.Error, GetType().Name);
	                cancelled?.Invoke();
	                return;
	            }
	            // Saved before callback runs, because the callers read the token back from
	            // PlayerPrefs instead of receiving it as a parameter; PlayerPrefs.Save writes it
	            // to storage now.
	            PlayerPrefs.SetString("fbtoken", result.AccessToken.TokenString);
	            PlayerPrefs.Save();
	            callback();
	        });
	    }

        
	    /// <summary>
	    /// Signs in to Facebook, then links that account to the current player with the saved
	    /// token. It reloads account info before the callback, so PlayerManager's account info
	    /// reflects the link.
	    /// </summary>
	    public override void LinkFacebook(Action callback = null)
	    {
            LogIntoFacebook(() =>
            {
                APIMethod apiN   = SingletonInstance <UIManager>.Instance.ShowApiLoadingScreen(APIMethod.LinkFacebookId);
                var       request = new LinkFacebookAccountRequest {AccessToken = PlayerPrefs.GetString("fbtoken")};
                PlayFabClientAPI.LinkFacebookAccount(request,
                    result =>
                    {
                        GetUserAccountInfo(() =>
                        {
                            callback?.Invoke();
                            CallbackSuccess(apiN);
                        });
                    },
                    error =>
                    {
                        print("LINK ERROR " + error.Error+ "  "+error.ErrorMessage);
                        // An identifier already claimed by another player closes the loading entry
                        // without calling OnPlayFabError, so no alert is shown, and the callback
                        // does not run.
                        if (error.Error == PlayFabErrorCode.LinkedIdentifierAlreadyClaimed)
                        {
                            CallbackError(apiN);
                        }
                        else
                        {
                            CallbackError(apiN);
                            OnPlayFabError(error);
                        }
                    });
            });
        }

        /// <summary>
        /// Unlinks Facebook on the server, then updates the local account info by removing the
        /// "FacebookInfo" entry from linkedLoginMethods instead of reloading it.
        /// </summary>
        public override void UnlinkFacebook(Action calback = null)
        {
            APIMethod apiN   = SingletonInstance <UIManager>.Instance.ShowApiLoadingScreen(APIMethod.UnlinkFacebookId);
            var       request = new UnlinkFacebookAccountRequest();
            PlayFabClientAPI.UnlinkFacebookAccount(request, result =>
                {
                    SingletonInstance <PlayerManager>.Instance.currentPlayerAccountInfo.linkedLoginMethods.Remove("FacebookInfo");
                        if (calback != null)
                        {
                            DebugLogger.Log("Unlinked Facebook Account");
                            calback.Invoke();
                        }
                    CallbackSuccess(apiN);
                },
            error =>
                {
                    CallbackError(apiN);
                    OnPlayFabError(error);
                    
                });
        }

        public override void GetFacebookPhoto(string userid, Action<Sprite> callback)
	    {
	    }

        /// <summary>
        /// Gets a Steam session ticket, hex-encodes it and signs in with CreateAccount true, so a
        /// Steam user new to the title gets an account.
        /// </summary>
        void LoginWithSteam(Action callback = null)
        {
            APIMethod apiN    = SingletonInstance <UIManager>.Instance.ShowApiLoadingScreen(APIMethod.LoginWithSteam);
            // The ticket is written into a 1024-byte buffer and then trimmed to pcbTicket, the
            // length that Steam reports.
            byte[]    pTicket = new byte[1024];
            uint      pcbTicket;
            Steamworks.HAuthTicket authTicket = Steamworks.SteamUser.GetAuthSessionTicket(pTicket, pTicket.Length, out pcbTicket);
            Array.Resize(ref pTicket, (int) pcbTicket);
            System.Text.StringBuilder sb = new System.Text.StringBuilder();
            // Each byte becomes two lowercase hex digits: bytes 10 and 255 give "0aff".
            foreach (byte b in pTicket)
            {
                sb.AppendFormat("{0:x2}", b);
            }
            DebugLogger.Log("Logging in with STEAM user: " + Steamworks.SteamFriends.GetPersonaName());
            DebugLogger.Log("Steam ticket length " + pcbTicket);
            var request = new LoginWithSteamRequest
            {
                TitleId = PlayFabSettings.TitleId, SteamTicket = sb.ToString(), CreateAccount = true, InfoRequestParameters = new GetPlayerCombinedInfoRequestParams
                {
                    GetUserAccountInfo = true,
                    GetPlayerProfile   = true,
                }
            };
            PlayFabClientAPI.LoginWithSteam(request,
                result =>
                {
                    CallbackSuccess(apiN);
                    OnLoginSuccess(result);
                },
                error =>
                {
                    CallbackError(apiN);
                    OnAuthError(error);
                });
        }

        /// <summary>
        /// Creates a username/password account and uses username as the display name too. When a
        /// client is already logged in, it returns at once without opening a loading entry or
        /// running the callback. Success runs only the callback; it does not go through
        /// OnLoginSuccess.
        /// </summary>
        public override void Register(string username, string email, string password, Action callback = null)
        {
            if (PlayFabClientAPI.IsClientLoggedIn())
            {
                return;
            }
            APIMethod apiN   = SingletonInstance <UIManager>.Instance.ShowApiLoadingScreen(APIMethod.RegisterUser);
            var       request = new RegisterPlayFabUserRequest {TitleId = PlayFabSettings.TitleId, Username = username, DisplayName = username, Email = email, Password = password};
            PlayFabClientAPI.RegisterPlayFabUser(request,
                result =>
                {
                    callback?.Invoke();
                    CallbackSuccess(apiN);
                }, error =>
                {
                    CallbackError(apiN);
                    OnAuthError(error);
                });
        }

        /// <summary>
        /// Adds username, email and password to the current account, then reloads account info
        /// before the callback so PlayerManager holds the new login details.
        /// </summary>
        public override void AddUsernamePassword(string username, string email, string password, Action callback = null)
        {
            APIMethod apiN   = SingletonInstance <UIManager>.Instance.ShowApiLoadingScreen(APIMethod.AddUsernamePassword);
            var       request = new AddUsernamePasswordRequest {Username = username, Email = email, Password = password};
            PlayFabClientAPI.AddUsernamePassword(request,
                result =>
                {
                    GetUserAccountInfo(() =>
                    {
                        callback?.Invoke();
                        CallbackSuccess(apiN);
                    });
                },
                error =>
                {
                    CallbackError(apiN);
                    OnPlayFabError(error);
                });
        }

        /// <summary>
        /// Asks the server to send account recovery instructions to email; the callback runs only
        /// on success.
        /// </summary>
        public override void SendRecoveryEmail(string email, Action callback = null)
        {
            APIMethod apiN   = SingletonInstance <UIManager>.Instance.ShowApiLoadingScreen(APIMethod.SendAccountRecoveryEmail);
            var       request = new SendAccountRecoveryEmailRequest {Email = email};
            PlayFabClientAPI.SendAccountRecoveryEmail(request,
                result =>
                {
                    callback?.Invoke();
                    CallbackSuccess(apiN);
                },
                error =>
                {
                    CallbackError(apiN);
                    OnPlayFabError(error);
                });
        }

        /// <summary>
        /// Links this device to the signed-in account using PlayerManager.DefaultDeviceId, not the
        /// DeviceUniqueId used for device sign-in. Only Android and iOS send a request; on other
        /// platforms no request or loading entry is made. OnLoginSuccess calls it after each
        /// sign-in.
        /// </summary>
        public override void LinkDeviceId(Action callback = null)
        {
            if (Application.platform == RuntimePlatform.Android)
            {
                APIMethod apiN   = SingletonInstance <UIManager>.Instance.ShowApiLoadingScreen(APIMethod.LinkDeviceID);
                var       request = new LinkAndroidDeviceIDRequest();
                request.AndroidDeviceId = SingletonInstance <PlayerManager>.Instance.DefaultDeviceId;
                request.AndroidDevice   = SystemInfo.deviceModel;
                request.OS              = SystemInfo.operatingSystem;
                DebugLogger.Log("Link Device: " + SingletonInstance <Serializer>.Instance.Serialize(request));
                PlayFabClientAPI.LinkAndroidDeviceID(request, result => { CallbackSuccess(apiN); },
                    error =>
                    {
                        CallbackError(apiN);
                        OnPlayFabError(error);
                    });
            }
            else if (Application.platform == RuntimePlatform.IPhonePlayer)
            {
                APIMethod apiN = SingletonInstance <UIManager>.Instance.ShowApiLoadingScreen(APIMethod.LinkDeviceID);
                PlayFabClientAPI.LinkIOSDeviceID(
                    new LinkIOSDeviceIDRequest {DeviceId = SingletonInstance <PlayerManager>.Instance.DefaultDeviceId, DeviceModel = SystemInfo.deviceModel, OS = SystemInfo.operatingSystem},
                    result => { CallbackSuccess(apiN); },
                    error =>
                    {
                        CallbackError(apiN);
                        OnPlayFabError(error);
                    });
            }
        }

        /// <summary>
        /// Clears local player state in order: account info, profile, stored PlayFab credentials,
        /// player data with version 0, then inventory. It sets wasLoggedOut and moves the game to
        /// GameState_Initializing, and the callback runs after that change. Nothing is sent to the
        /// server.
        /// </summary>
        public override void Logout(Action callback = null)
        {
            SingletonInstance <PlayerManager>.Instance.SetPlayerAccountInfo(null);
            SingletonInstance <PlayerManager>.Instance.SetPlayerProfile(null);
            PlayFabClientAPI.ForgetAllCredentials();
            SingletonInstance <GameData>.Instance.SetPlayerData(null, 0);
            SingletonInstance <GameData>.Instance.inventory.Clear();
            wasLoggedOut = true;
            SingletonInstance <GameManager>.Instance.ChangeGameState <GameState_Initializing>();
            callback?.Invoke();
        }

        /// <summary>
        /// Common end of each successful sign-in. It stores account info, which must be in the
        /// reply because each login request asks for it, and stores the profile when present. It
        /// renames a Steam player whose display name differs from the persona name, links the
        /// device id, then signals success for GenericLogin.
        /// </summary>
        void OnLoginSuccess(LoginResult result)
        {
            DebugLogger.Log("Playfab logged in player: " + result.InfoResultPayload.AccountInfo.PlayFabId + " " + result.InfoResultPayload.AccountInfo.Username);
            SingletonInstance <PlayerManager>.Instance.SetPlayerAccountInfo(new PlayerAccountInfoPlayfab(result.InfoResultPayload.AccountInfo));
            if (result.InfoResultPayload.PlayerProfile != null)
            {
                SingletonInstance <PlayerManager>.Instance.SetPlayerProfile(new PlayerProfilePlayfab(result.InfoResultPayload.PlayerProfile));
            }
            if (useSteamLogin)
            {
                // A missing profile, or a display name that differs from the Steam persona name,
                // triggers ChangeUsername with the persona name; an equal name sends nothing.
                if (result.InfoResultPayload.PlayerProfile == null ||
                    result.InfoResultPayload.PlayerProfile.DisplayName != Steamworks.SteamFriends.GetPersonaName())
                    ChangeUsername(Steamworks.SteamFriends.GetPersonaName());
            }
            // LinkDeviceId only starts its request, so CallbackSuccess for GenericLogin is called
            // right after it without waiting for the link to finish.
            LinkDeviceId();
            CallbackSuccess(APIMethod.GenericLogin);
        }

        /// <summary>
        /// Error path for sign-in and registration. It logs through print instead of DebugLogger
        /// and alerts error.ErrorMessage; of the listed codes, only AccountDeleted adds a log line.
        /// </summary>
        void OnAuthError(PlayFabError error)
        {
            print("Playfab AUTH error: " + error.Error + ":  " + error.ErrorMessage);
            print(error.GenerateErrorReport());
            SingletonInstance <UIManager>.Instance.Alert(error.ErrorMessage);

            switch (error.Error)
            {
                case PlayFabErrorCode.AccountAlreadyLinked:
                    break;
                case PlayFabErrorCode.AccountNotFound:
                    break;
                case PlayFabErrorCode.AccountNotLinked:
                    break;
                case PlayFabErrorCode.DuplicateEmail:
                    break;
                case PlayFabErrorCode.AccountBanned:
                    break;
                case PlayFabErrorCode.AccountDeleted:
                    print("Account being deleted");
                    break;
            }
        }
        #endregion

        /// <summary>
        /// Exchanges the PlayFab session for a Photon custom authentication token for the given
        /// Photon application id and hands the token string to the callback.
        /// </summary>
        public override void GetMultiplayerConnectionToken(string multiplayerApplicationId, Action <string> callback = null)
        {
            APIMethod api = SingletonInstance <UIManager>.Instance.ShowApiLoadingScreen(APIMethod.GetMuliplayerConnectionToken);
            PlayFabClientAPI.GetPhotonAuthenticationToken(new GetPhotonAuthenticationTokenRequest {PhotonApplicationId = multiplayerApplicationId},
                result =>
                {
                    callback?.Invoke(result.PhotonCustomAuthenticationToken);
                    CallbackSuccess(api);
                },
                error =>
                {
                    CallbackError(api);
                    OnPlayFabError(error);
                });
        }

        /// <summary>
        /// Sets the title display name, then reloads the profile before the callback so
        /// PlayerManager's profile shows the new name.
        /// </summary>
        public override void ChangeUsername(string newName, Action callback = null)
        {
            APIMethod apiN = SingletonInstance <UIManager>.Instance.ShowApiLoadingScreen(APIMethod.UpdateDisplayName);
            PlayFabClientAPI.UpdateUserTitleDisplayName(new UpdateUserTitleDisplayNameRequest {DisplayName = newName}, result =>
                {
                    GetPlayerProfile(() =>
                    {
                        DebugLogger.Log("User name updated. New name: " + result.DisplayName);
                        callback?.Invoke();
                        CallbackSuccess(apiN);
                    });
                },
                error =>
                {
                    CallbackError(apiN);
                    OnPlayFabError(error);
                });
        }

        /// <summary>
        /// Replaces PlayerManager's account info with a fresh copy. LinkFacebook and
        /// AddUsernamePassword call it after changing the account's logins.
        /// </summary>
        public override void GetUserAccountInfo(Action callback = null)
        {
            APIMethod apiN = SingletonInstance <UIManager>.Instance.ShowApiLoadingScreen(APIMethod.GetAccountInfo);
            var       request = new GetAccountInfoRequest();
            PlayFabClientAPI.GetAccountInfo(request, result =>
                {
                    SingletonInstance <PlayerManager>.Instance.SetPlayerAccountInfo(new PlayerAccountInfoPlayfab(result.AccountInfo));
                    callback?.Invoke();
                    CallbackSuccess(apiN);
                },
                error =>
                {
                    CallbackError(apiN);
                    OnPlayFabError(error);
                });
        }

        /// <summary>
        /// Replaces PlayerManager's profile with a fresh one; ChangeUsername calls it after
        /// renaming.
        /// </summary>
        public override void GetPlayerProfile(Action callback = null)
        {
            APIMethod apiN   = SingletonInstance <UIManager>.Instance.ShowApiLoadingScreen(APIMethod.GetPlayerProfile);
            var       request = new GetPlayerProfileRequest();
            PlayFabClientAPI.GetPlayerProfile(request, result =>
                {
                    SingletonInstance <PlayerManager>.Instance.SetPlayerProfile(new PlayerProfilePlayfab(result.PlayerProfile));
                    callback?.Invoke();
                    CallbackSuccess(apiN);
                },
                error =>
                {
                    CallbackError(apiN);
                    OnPlayFabError(error);
                });
        }
    }
}
