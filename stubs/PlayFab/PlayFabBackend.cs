// Stand-in for PlayFab's service: the title's backend in this process. Its store is one file under Application.persistentDataPath;
// the title's configuration (catalog, title data, quests, upgrade costs) is PlayFab/TitleConfig.json beside the program.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;
using PlayFab.ClientModels;
using UnityEngine;

namespace PlayFab
{
    /// <summary>The backend and its store; tests read the store through Accounts, FindByName and Caller.</summary>
    public static partial class PlayFabBackend
    {
        #region Store
        public class Account
        {
            public string PlayFabId, CustomId, AndroidDeviceId, GameCenterId, DisplayName;
            public bool Banned;
            public Dictionary<string, UserDataRecord> Data = new Dictionary<string, UserDataRecord>();
            public Dictionary<string, int> Statistics = new Dictionary<string, int>();
            public List<string> Friends = new List<string>();
            public List<ItemInstance> Inventory = new List<ItemInstance>();
            public Dictionary<string, int> VirtualCurrency = new Dictionary<string, int>();
            public List<Slot> Quests, Achievements;
            public long NextQuestTime;
            public int QuestsIssued;
            public List<TankUpgrade> Tanks;
        }

        /// <summary>A quest or achievement slot.</summary>
        public class Slot { public int Index, Enum, Counter; public bool Completed, Claimed; }
        public class TankUpgrade { public int Level; public Dictionary<string, StatUpgrade> Stats; }
        public class StatUpgrade { public int Level; public List<string> TimeStamps = new List<string>(); }
        class Store { public int NextId; public List<Account> Accounts = new List<Account>(); }

        static readonly JsonSerializerOptions Options = new JsonSerializerOptions { IncludeFields = true, WriteIndented = true };
        static Store store;
        static string storePath;

        static Store Data
        {
            get
            {
                if (store != null) return store;
                // Unlike PlayFab, which keeps player data on its servers, every account of every
                // player sits in one local JSON file that is read once and then kept in memory
                // until Reset.
                storePath = Path.Combine(Application.persistentDataPath, "playfab-store.json");
                store = File.Exists(storePath) ? JsonSerializer.Deserialize<Store>(File.ReadAllText(storePath), Options) : new Store();
                return store;
            }
        }

        public static List<Account> Accounts => Data.Accounts;
        /// <summary>The account logged in this session.</summary>
        public static Account Caller { get; private set; }
        public static Account FindByName(string name) => name == null ? null : Accounts.Find(a => string.Equals(a.DisplayName, name, StringComparison.OrdinalIgnoreCase));

        internal static void Save()
        {
            if (store == null) return;
            Directory.CreateDirectory(Path.GetDirectoryName(storePath));
            File.WriteAllText(storePath, JsonSerializer.Serialize(store, Options));
        }

        internal static void Reset() { store = null; Caller = null; }
        #endregion

        #region Title configuration
        public class QuestDefinition { public string Name; public int Enum, MaxCounter, Reward; }
        public class UpgradeCosts { public float BaseCost, Multiplier, MaxCost; public int MaxTankLevel, MaxStatLevel; }
        public class TitleConfig
        {
            public string CatalogVersion;
            public List<CatalogItem> Catalog;
            public Dictionary<string, int> StartingCurrency;
            public List<string> StartingItems;
            public Dictionary<string, string> TitleData;
            public int QuestSlots, QuestIntervalMinutes;
            public List<QuestDefinition> Quests, Achievements;
            public UpgradeCosts Upgrades;
        }

        static TitleConfig config;
        /// <summary>
        /// The title configuration is read from a file beside the program on first use and never
        /// reloaded, rather than fetched from the service.
        /// </summary>
        public static TitleConfig Config => config ??= JsonSerializer.Deserialize<TitleConfig>(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "PlayFab", "TitleConfig.json")), Options);
        #endregion

        #region Helpers for the calls
        internal static PlayFabException Fail(PlayFabErrorCode code, string message) => new PlayFabException(code, message);
        internal static T Copy<T>(T value) => JsonSerializer.Deserialize<T>(JsonSerializer.Serialize(value, Options), Options);
        internal static Account ById(string id) => Accounts.Find(a => a.PlayFabId == id) ?? throw Fail(PlayFabErrorCode.AccountNotFound, "User not found");
        internal static UserAccountInfo Info(Account a) => new UserAccountInfo { PlayFabId = a.PlayFabId, TitleInfo = new UserTitleInfo { DisplayName = a.DisplayName } };
        internal static CatalogItem Item(string id) => Config.Catalog.Find(c => c.ItemId == id) ?? throw Fail(PlayFabErrorCode.ItemNotFound, "No catalog item " + id);
        internal static int Balance(Account a, string currency) => a.VirtualCurrency.TryGetValue(currency, out int v) ? v : 0;
        internal static List<StatisticValue> Statistics(Account a) => a.Statistics.Select(kv => new StatisticValue { StatisticName = kv.Key, Value = kv.Value }).ToList();

        /// <summary>Finds the account by the id that get reads, or creates one with set when asked.</summary>
        internal static LoginResult Login(string id, bool? create, GetPlayerCombinedInfoRequestParams info, Func<Account, string> get, Action<Account, string> set)
        {
            if (string.IsNullOrEmpty(id)) throw Fail(PlayFabErrorCode.InvalidParams, "No id to log in with");
            var a = Accounts.Find(x => get(x) == id);
            if (a == null)
            {
                if (create != true) throw Fail(PlayFabErrorCode.AccountNotFound, "User not found");
                // Ids come from a counter kept in the store, so a fresh store hands out the same
                // ids in the same order, unlike the ids PlayFab's servers issue.
                a = new Account { PlayFabId = (++Data.NextId * 0x9E3779B1L).ToString("X16"), VirtualCurrency = new Dictionary<string, int>(Config.StartingCurrency) };
                set(a, id);
                Accounts.Add(a);
                foreach (var item in Config.StartingItems) Grant(a, Item(item));
            }
            if (a.Banned) throw Fail(PlayFabErrorCode.AccountBanned, "The account making this request is currently banned");
            Caller = a;
            info = info ?? new GetPlayerCombinedInfoRequestParams();
            return new LoginResult
            {
                PlayFabId = a.PlayFabId,
                InfoResultPayload = new GetPlayerCombinedInfoResultPayload
                {
                    AccountInfo = info.GetUserAccountInfo ? Info(a) : null,
                    UserInventory = info.GetUserInventory ? Copy(a.Inventory) : null,
                    UserVirtualCurrency = info.GetUserVirtualCurrency ? new Dictionary<string, int>(a.VirtualCurrency) : null,
                    TitleData = info.GetTitleData ? new Dictionary<string, string>(Config.TitleData) : null,
                    UserData = info.GetUserData ? Copy(a.Data) : null,
                    PlayerStatistics = info.GetPlayerStatistics ? Statistics(a) : null
                }
            };
        }

        /// <summary>An id linked to another account moves only when forced.</summary>
        internal static void Link(Account a, string id, bool force, Func<Account, string> get, Action<Account, string> set)
        {
            if (string.IsNullOrEmpty(id)) throw Fail(PlayFabErrorCode.InvalidParams, "No id to link");
            var owner = Accounts.Find(x => get(x) == id);
            if (owner != null && owner != a)
            {
                if (!force) throw Fail(PlayFabErrorCode.LinkedAccountAlreadyClaimed, "This id is already linked to another account");
                set(owner, null);
            }
            set(a, id);
        }

        /// <summary>Adds an instance of the item to the inventory and credits the currencies it bundles.</summary>
        internal static ItemInstance Grant(Account a, CatalogItem item)
        {
            var instance = new ItemInstance
            {
                ItemId = item.ItemId, ItemInstanceId = (++Data.NextId * 0x9E3779B1L).ToString("X16"), ItemClass = item.ItemClass,
                CatalogVersion = Config.CatalogVersion, DisplayName = item.DisplayName, RemainingUses = (int?)item.Consumable?.UsageCount
            };
            a.Inventory.Add(instance);
            foreach (var kv in item.Bundle?.BundledVirtualCurrencies ?? new Dictionary<string, uint>())
                a.VirtualCurrency[kv.Key] = Balance(a, kv.Key) + (int)kv.Value;
            return instance;
        }

        internal static void Pay(Account a, string currency, int amount)
        {
            if (Balance(a, currency) < amount) throw Fail(PlayFabErrorCode.InsufficientFunds, "Insufficient funds: " + amount + " " + currency + " needed");
            a.VirtualCurrency[currency] = Balance(a, currency) - amount;
        }

        internal static ModifyUserVirtualCurrencyResult Modify(Account a, string currency, int change)
        {
            // Only currencies listed in StartingCurrency are known here, whereas PlayFab checks
            // against the currencies defined for the title.
            if (currency == null || !Config.StartingCurrency.ContainsKey(currency)) throw Fail(PlayFabErrorCode.InvalidParams, "Unknown currency " + currency);
            if (change < 0) Pay(a, currency, -change);
            else a.VirtualCurrency[currency] = Balance(a, currency) + change;
            return new ModifyUserVirtualCurrencyResult { PlayFabId = a.PlayFabId, VirtualCurrency = currency, Balance = a.VirtualCurrency[currency] };
        }

        /// <summary>The players who have the statistic, highest first (ties in store order), positions from 0.</summary>
        internal static List<PlayerLeaderboardEntry> Board(string statistic, IEnumerable<Account> players) =>
            players.Where(p => p.Statistics.ContainsKey(statistic)).OrderByDescending(p => p.Statistics[statistic])
                .Select((p, i) => new PlayerLeaderboardEntry { PlayFabId = p.PlayFabId, DisplayName = p.DisplayName, StatValue = p.Statistics[statistic], Position = i }).ToList();
        #endregion
    }
}
