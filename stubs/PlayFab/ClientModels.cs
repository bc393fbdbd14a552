// Stand-in for the PlayFab client SDK's models (PlayFab.ClientModels): the requests the game sends and the results it reads.
using System;
using System.Collections.Generic;

namespace PlayFab.ClientModels
{
    #region Login and account
    public class GetPlayerCombinedInfoRequestParams
    {
        public bool GetPlayerStatistics, GetTitleData, GetUserAccountInfo, GetUserData, GetUserInventory, GetUserVirtualCurrency;
    }

    public class GetPlayerCombinedInfoResultPayload
    {
        public UserAccountInfo AccountInfo;
        public List<ItemInstance> UserInventory;
        public Dictionary<string, int> UserVirtualCurrency;
        public Dictionary<string, string> TitleData;
        public Dictionary<string, UserDataRecord> UserData;
        public List<StatisticValue> PlayerStatistics;
    }

    public class LoginWithCustomIDRequest { public string TitleId, CustomId; public bool? CreateAccount; public GetPlayerCombinedInfoRequestParams InfoRequestParameters; }
    public class LoginWithAndroidDeviceIDRequest { public string TitleId, AndroidDeviceId; public bool? CreateAccount; public GetPlayerCombinedInfoRequestParams InfoRequestParameters; }
    public class LoginWithGameCenterRequest { public string TitleId, PlayerId; public bool? CreateAccount; public GetPlayerCombinedInfoRequestParams InfoRequestParameters; }
    public class LoginResult { public string PlayFabId; public GetPlayerCombinedInfoResultPayload InfoResultPayload; }

    public class LinkAndroidDeviceIDRequest { public string AndroidDeviceId; public bool? ForceLink; }
    public class LinkAndroidDeviceIDResult { }
    public class LinkGameCenterAccountRequest { public string GameCenterId; public bool? ForceLink; }
    public class LinkGameCenterAccountResult { }

    public class UserAccountInfo { public string PlayFabId; public UserTitleInfo TitleInfo; }
    public class UserTitleInfo { public string DisplayName; }
    public class GetAccountInfoRequest { public string PlayFabId, TitleDisplayName; }
    public class GetAccountInfoResult { public UserAccountInfo AccountInfo; }
    public class UpdateUserTitleDisplayNameRequest { public string DisplayName; }
    public class UpdateUserTitleDisplayNameResult { public string DisplayName; }
    #endregion

    #region User data and statistics
    public enum UserDataPermission { Private, Public }
    public class UserDataRecord { public string Value; public UserDataPermission? Permission; }
    public class GetUserDataRequest { public string PlayFabId; public List<string> Keys; }
    public class GetUserDataResult { public Dictionary<string, UserDataRecord> Data; }
    public class UpdateUserDataRequest { public Dictionary<string, string> Data; public UserDataPermission? Permission; }
    public class UpdateUserDataResult { }

    public class StatisticValue { public string StatisticName; public int Value; }
    public class StatisticUpdate { public string StatisticName; public int Value; }
    public class GetPlayerStatisticsRequest { }
    public class GetPlayerStatisticsResult { public List<StatisticValue> Statistics; }
    public class UpdatePlayerStatisticsRequest { public List<StatisticUpdate> Statistics; }
    public class UpdatePlayerStatisticsResult { }
    #endregion

    #region Catalog, inventory and currency
    public class CatalogItemConsumableInfo { public uint? UsageCount; }
    public class CatalogItemBundleInfo { public Dictionary<string, uint> BundledVirtualCurrencies; }
    public class CatalogItem
    {
        public string ItemId, ItemClass, CatalogVersion, DisplayName, Description, CustomData;
        public Dictionary<string, uint> VirtualCurrencyPrices;
        public CatalogItemConsumableInfo Consumable;
        public CatalogItemBundleInfo Bundle;
    }
    public class ItemInstance { public string ItemId, ItemInstanceId, ItemClass, CatalogVersion, DisplayName; public int? RemainingUses; }

    public class GetCatalogItemsRequest { public string CatalogVersion; }
    public class GetCatalogItemsResult { public List<CatalogItem> Catalog; }
    public class GetUserInventoryRequest { }
    public class GetUserInventoryResult { public List<ItemInstance> Inventory; public Dictionary<string, int> VirtualCurrency; }
    public class PurchaseItemRequest { public string ItemId, VirtualCurrency, CatalogVersion; public int Price; }
    public class PurchaseItemResult { public List<ItemInstance> Items; }
    /// <summary>
    /// ConsumeCount starts at 1 here; in the PlayFab SDK it starts at 0 and has to be set by the
    /// caller.
    /// </summary>
    public class ConsumeItemRequest { public string ItemInstanceId; public int ConsumeCount = 1; }
    public class ConsumeItemResult { public string ItemInstanceId; public int RemainingUses; }
    public class AddUserVirtualCurrencyRequest { public string VirtualCurrency; public int Amount; }
    public class ModifyUserVirtualCurrencyResult { public string PlayFabId, VirtualCurrency; public int Balance; }
    #endregion

    #region Friends and leaderboards
    public class FriendInfo { public string FriendPlayFabId, TitleDisplayName; }
    public class GetFriendsListRequest { public bool? IncludeFacebookFriends, IncludeSteamFriends; }
    public class GetFriendsListResult { public List<FriendInfo> Friends; }
    public class AddFriendRequest { public string FriendPlayFabId, FriendTitleDisplayName; }
    public class AddFriendResult { }
    public class RemoveFriendRequest { public string FriendPlayFabId; }
    public class RemoveFriendResult { }

    public class PlayerLeaderboardEntry { public string PlayFabId, DisplayName; public int StatValue, Position; }
    public class GetLeaderboardRequest { public string StatisticName; public int StartPosition; public int? MaxResultsCount; }
    public class GetLeaderboardResult { public List<PlayerLeaderboardEntry> Leaderboard; }
    public class GetLeaderboardAroundPlayerRequest { public string StatisticName; public int? MaxResultsCount; }
    public class GetLeaderboardAroundPlayerResult { public List<PlayerLeaderboardEntry> Leaderboard; }
    public class GetFriendLeaderboardRequest { public string StatisticName; public int StartPosition; public int? MaxResultsCount; public bool? IncludeFacebookFriends, IncludeSteamFriends; }
    #endregion

    #region CloudScript
    public class ExecuteCloudScriptRequest { public string FunctionName; public object FunctionParameter; public bool? GeneratePlayStreamEvent; }
    public class LogStatement { public string Level, Message; }
    public class ScriptExecutionError { public string Error, Message; }
    public class ExecuteCloudScriptResult { public string FunctionName; public object FunctionResult; public List<LogStatement> Logs; public ScriptExecutionError Error; }
    #endregion
}
