// Host-facing side of the PlayFab stand-in (not part of the SDK): the in-memory title, which a host or test fills as the title's owner would, and the accounts the calls make.
using System;
using System.Collections.Generic;
using PlayFab.ClientModels;

namespace PlayFab
{
    public static class PlayFabTitle
    {
        internal class Account
        {
            public string id, customId, androidId, iosId, username, email, password, facebookId, steamId, displayName;
            public readonly Dictionary<string, UserDataRecord> data = new Dictionary<string, UserDataRecord>();
            public uint dataVersion;
            public readonly List<ItemInstance> inventory = new List<ItemInstance>();
            public readonly Dictionary<string, int> currency = new Dictionary<string, int>(InitialCurrency);
            public readonly Dictionary<string, int> stats = new Dictionary<string, int>();
            public readonly HashSet<string> friends = new HashSet<string>();
        }

        internal static readonly List<Account> accounts = new List<Account>();

        public static readonly Dictionary<string, string> Data = new Dictionary<string, string>();
        public static readonly List<CatalogItem> Catalog = new List<CatalogItem>();
        public static readonly Dictionary<string, List<StoreItem>> Stores = new Dictionary<string, List<StoreItem>>();
        public static readonly List<TitleNewsItem> News = new List<TitleNewsItem>();
        /// The title's virtual currencies and the amount each new account starts with.
        public static readonly Dictionary<string, int> InitialCurrency = new Dictionary<string, int>();
        /// Coupon code to the catalog items it grants; each code redeems once.
        public static readonly Dictionary<string, List<string>> Coupons = new Dictionary<string, List<string>>();
        /// Cloud functions by name, given the caller's PlayFabId and the argument.
        public static readonly Dictionary<string, Func<string, object, object>> CloudScript = new Dictionary<string, Func<string, object, object>>();
        /// Player events (with the player's id) and title events (id null) as written.
        public static readonly List<(string PlayFabId, string EventName, Dictionary<string, object> Body)> Events = new List<(string, string, Dictionary<string, object>)>();
        /// Addresses that account-recovery e-mails were sent to.
        public static readonly List<string> RecoveryEmails = new List<string>();

        internal static Account NewAccount()
        {
            var a = new Account { id = (0x1000000000000000L + accounts.Count + 1).ToString("X") };
            accounts.Add(a);
            return a;
        }

        /// Makes two players friends, as each adding the other would.
        public static void AddFriends(string playFabIdA, string playFabIdB)
        {
            accounts.Find(a => a.id == playFabIdA).friends.Add(playFabIdB);
            accounts.Find(a => a.id == playFabIdB).friends.Add(playFabIdA);
        }

        /// An empty title with no accounts, and no one signed in.
        public static void Reset()
        {
            accounts.Clear();
            Data.Clear(); Catalog.Clear(); Stores.Clear(); News.Clear(); InitialCurrency.Clear(); Coupons.Clear(); CloudScript.Clear(); Events.Clear(); RecoveryEmails.Clear();
            PlayFabClientAPI.ForgetAllCredentials();
        }
    }
}
