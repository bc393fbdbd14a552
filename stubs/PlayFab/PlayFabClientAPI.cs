// Stand-in for the PlayFab client SDK (PlayFabClientAPI, PlayFabSettings, PlayFabError): each call is answered on a later frame by PlayFabBackend.
using System;
using System.Collections.Generic;
using System.Linq;
using PlayFab.ClientModels;
using UnityEngine;
using B = PlayFab.PlayFabBackend;

namespace PlayFab
{
    public static class PlayFabSettings
    {
        /// <summary>
        /// Nothing in this stub reads TitleId, while the SDK needs it set before any call can reach
        /// the service.
        /// </summary>
        public static string TitleId;
    }

    public enum PlayFabErrorCode
    {
        /// <summary>
        /// The enum holds only the codes this stub raises, and a member without a value takes the
        /// one after the member before it.
        /// </summary>
        Success = 0, InternalServerError = 2, NotAuthenticated = 3,
        InvalidParams = 1000, AccountNotFound = 1001, AccountBanned = 1002, LinkedAccountAlreadyClaimed, ItemNotFound,
        NameNotAvailable = 1058, InsufficientFunds, WrongVirtualCurrency, WrongPrice, NoRemainingUses,
        UsersAlreadyFriends = 1183
    }

    /// <summary>
    /// This error carries only the code and message, whereas the SDK's error also has the HTTP
    /// status, the details and GenerateErrorReport.
    /// </summary>
    public class PlayFabError
    {
        public PlayFabErrorCode Error;
        public string ErrorMessage;
    }

    /// <summary>Thrown inside the backend to answer a call with an error.</summary>
    class PlayFabException : Exception
    {
        public PlayFabErrorCode Code;
        public PlayFabException(PlayFabErrorCode code, string message) : base(message) { Code = code; }
    }

    public static class PlayFabClientAPI
    {
        static bool hooked;

        #region Queue
        /// <summary>Queues a call; the next frame runs it against the backend as the logged-in account and calls back.</summary>
        static void Call<T>(Action<T> ok, Action<PlayFabError> fail, Func<B.Account, T> run, bool login = false)
        {
            if (!hooked) { hooked = true; PlayerLoop.OnReset += Reset; }
            // Every call waits for a later frame even though no request goes over a network, so
            // callbacks never run inside the call, as with the SDK.
            PlayerLoop.After(0, () =>
            {
                T result = default;
                PlayFabError error = null;
                try
                {
                    // A call made before login answers through the error callback with
                    // NotAuthenticated, whereas the SDK throws at once.
                    if (!login && B.Caller == null) throw B.Fail(PlayFabErrorCode.NotAuthenticated, "Must be logged in to call this method");
                    result = run(B.Caller);
                    B.Save();
                }
                catch (PlayFabException e) { error = new PlayFabError { Error = e.Code, ErrorMessage = e.Message }; }
                catch (Exception e) { Debug.LogException(e); error = new PlayFabError { Error = PlayFabErrorCode.InternalServerError, ErrorMessage = e.Message }; }
                try { if (error == null) ok?.Invoke(result); else fail?.Invoke(error); }
                catch (Exception e) { Debug.LogException(e); }
            });
        }

        static void Reset()
        {
            B.Reset();
            PlayerLoop.OnReset -= Reset;
            hooked = false;
        }
        #endregion

        #region Login and account
        public static void LoginWithCustomID(LoginWithCustomIDRequest r, Action<LoginResult> ok, Action<PlayFabError> fail) =>
            Call(ok, fail, _ => B.Login(r.CustomId, r.CreateAccount, r.InfoRequestParameters, a => a.CustomId, (a, id) => a.CustomId = id), true);

        public static void LoginWithAndroidDeviceID(LoginWithAndroidDeviceIDRequest r, Action<LoginResult> ok, Action<PlayFabError> fail) =>
            Call(ok, fail, _ => B.Login(r.AndroidDeviceId, r.CreateAccount, r.InfoRequestParameters, a => a.AndroidDeviceId, (a, id) => a.AndroidDeviceId = id), true);

        public static void LoginWithGameCenter(LoginWithGameCenterRequest r, Action<LoginResult> ok, Action<PlayFabError> fail) =>
            Call(ok, fail, _ => B.Login(r.PlayerId, r.CreateAccount, r.InfoRequestParameters, a => a.GameCenterId, (a, id) => a.GameCenterId = id), true);

        public static void LinkAndroidDeviceID(LinkAndroidDeviceIDRequest r, Action<LinkAndroidDeviceIDResult> ok, Action<PlayFabError> fail) =>
            Call(ok, fail, a => { B.Link(a, r.AndroidDeviceId, r.ForceLink == true, x => x.AndroidDeviceId, (x, id) => x.AndroidDeviceId = id); return new LinkAndroidDeviceIDResult(); });

        public static void LinkGameCenterAccount(LinkGameCenterAccountRequest r, Action<LinkGameCenterAccountResult> ok, Action<PlayFabError> fail) =>
            Call(ok, fail, a => { B.Link(a, r.GameCenterId, r.ForceLink == true, x => x.GameCenterId, (x, id) => x.GameCenterId = id); return new LinkGameCenterAccountResult(); });

        public static void GetAccountInfo(GetAccountInfoRequest r, Action<GetAccountInfoResult> ok, Action<PlayFabError> fail) =>
            Call(ok, fail, a => new GetAccountInfoResult
            {
                AccountInfo = B.Info(r.TitleDisplayName != null ? B.FindByName(r.TitleDisplayName) ?? throw B.Fail(PlayFabErrorCode.AccountNotFound, "User not found")
                    : r.PlayFabId != null ? B.ById(r.PlayFabId) : a)
            });

        public static void UpdateUserTitleDisplayName(UpdateUserTitleDisplayNameRequest r, Action<UpdateUserTitleDisplayNameResult> ok, Action<PlayFabError> fail) =>
            Call(ok, fail, a =>
            {
                string name = r.DisplayName ?? "";
                if (name.Length < 3 || name.Length > 25) throw B.Fail(PlayFabErrorCode.InvalidParams, "DisplayName must be between 3 and 25 characters");
                var owner = B.FindByName(name);
                if (owner != null && owner != a) throw B.Fail(PlayFabErrorCode.NameNotAvailable, "Name not available");
                a.DisplayName = name;
                return new UpdateUserTitleDisplayNameResult { DisplayName = name };
            });
        #endregion

        #region User data and statistics
        /// <summary>Another player's data holds only their Public keys.</summary>
        public static void GetUserData(GetUserDataRequest r, Action<GetUserDataResult> ok, Action<PlayFabError> fail) =>
            Call(ok, fail, a =>
            {
                var who = r.PlayFabId == null || r.PlayFabId == a.PlayFabId ? a : B.ById(r.PlayFabId);
                return new GetUserDataResult
                {
                    Data = B.Copy(who.Data.Where(kv => (r.Keys == null || r.Keys.Contains(kv.Key)) && (who == a || kv.Value.Permission == UserDataPermission.Public))
                        .ToDictionary(kv => kv.Key, kv => kv.Value))
                };
            });

        /// <summary>A null value removes the key; Permission defaults to Private.</summary>
        public static void UpdateUserData(UpdateUserDataRequest r, Action<UpdateUserDataResult> ok, Action<PlayFabError> fail) =>
            Call(ok, fail, a =>
            {
                foreach (var kv in r.Data ?? new Dictionary<string, string>())
                    if (kv.Value == null) a.Data.Remove(kv.Key);
                    else a.Data[kv.Key] = new UserDataRecord { Value = kv.Value, Permission = r.Permission ?? UserDataPermission.Private };
                return new UpdateUserDataResult();
            });

        /// <summary>
        /// The request is ignored, so every statistic of the caller comes back, while PlayFab can
        /// limit the answer to the names asked for.
        /// </summary>
        public static void GetPlayerStatistics(GetPlayerStatisticsRequest r, Action<GetPlayerStatisticsResult> ok, Action<PlayFabError> fail) =>
            Call(ok, fail, a => new GetPlayerStatisticsResult { Statistics = B.Statistics(a) });

        public static void UpdatePlayerStatistics(UpdatePlayerStatisticsRequest r, Action<UpdatePlayerStatisticsResult> ok, Action<PlayFabError> fail) =>
            Call(ok, fail, a =>
            {
                foreach (var s in r.Statistics) a.Statistics[s.StatisticName] = s.Value;
                return new UpdatePlayerStatisticsResult();
            });
        #endregion

        #region Catalog, inventory and currency
        /// <summary>
        /// The request is ignored, so the configured catalog comes back whatever catalog version
        /// the request names.
        /// </summary>
        public static void GetCatalogItems(GetCatalogItemsRequest r, Action<GetCatalogItemsResult> ok, Action<PlayFabError> fail) =>
            Call(ok, fail, a => new GetCatalogItemsResult { Catalog = B.Copy(B.Config.Catalog) });

        public static void GetUserInventory(GetUserInventoryRequest r, Action<GetUserInventoryResult> ok, Action<PlayFabError> fail) =>
            Call(ok, fail, a => new GetUserInventoryResult { Inventory = B.Copy(a.Inventory), VirtualCurrency = new Dictionary<string, int>(a.VirtualCurrency) });

        /// <summary>Checks the price in the catalog and the balance, then takes the price and adds the item.</summary>
        public static void PurchaseItem(PurchaseItemRequest r, Action<PurchaseItemResult> ok, Action<PlayFabError> fail) =>
            Call(ok, fail, a =>
            {
                var item = B.Item(r.ItemId);
                if (r.VirtualCurrency == null || item.VirtualCurrencyPrices == null || !item.VirtualCurrencyPrices.TryGetValue(r.VirtualCurrency, out uint price))
                    throw B.Fail(PlayFabErrorCode.WrongVirtualCurrency, r.ItemId + " is not sold for " + r.VirtualCurrency);
                if (price != r.Price) throw B.Fail(PlayFabErrorCode.WrongPrice, r.ItemId + " costs " + price + " " + r.VirtualCurrency);
                B.Pay(a, r.VirtualCurrency, (int)price);
                return new PurchaseItemResult { Items = new List<ItemInstance> { B.Copy(B.Grant(a, item)) } };
            });

        public static void ConsumeItem(ConsumeItemRequest r, Action<ConsumeItemResult> ok, Action<PlayFabError> fail) =>
            Call(ok, fail, a =>
            {
                var item = a.Inventory.Find(i => i.ItemInstanceId == r.ItemInstanceId) ?? throw B.Fail(PlayFabErrorCode.ItemNotFound, "No item " + r.ItemInstanceId);
                if ((item.RemainingUses ?? 0) < r.ConsumeCount) throw B.Fail(PlayFabErrorCode.NoRemainingUses, "Item has not enough uses left");
                item.RemainingUses -= r.ConsumeCount;
                if (item.RemainingUses == 0) a.Inventory.Remove(item);
                return new ConsumeItemResult { ItemInstanceId = item.ItemInstanceId, RemainingUses = item.RemainingUses.Value };
            });

        /// <summary>
        /// This stub always accepts this call from the client, while PlayFab refuses it unless the
        /// title's API policy allows it.
        /// </summary>
        public static void AddUserVirtualCurrency(AddUserVirtualCurrencyRequest r, Action<ModifyUserVirtualCurrencyResult> ok, Action<PlayFabError> fail) =>
            Call(ok, fail, a => B.Modify(a, r.VirtualCurrency, r.Amount));
        #endregion

        #region Friends and leaderboards
        public static void GetFriendsList(GetFriendsListRequest r, Action<GetFriendsListResult> ok, Action<PlayFabError> fail) =>
            Call(ok, fail, a => new GetFriendsListResult
            {
                Friends = a.Friends.Select(id => new FriendInfo { FriendPlayFabId = id, TitleDisplayName = B.Accounts.Find(x => x.PlayFabId == id)?.DisplayName }).ToList()
            });

        public static void AddFriend(AddFriendRequest r, Action<AddFriendResult> ok, Action<PlayFabError> fail) =>
            Call(ok, fail, a =>
            {
                var friend = (r.FriendPlayFabId != null ? B.Accounts.Find(x => x.PlayFabId == r.FriendPlayFabId) : B.FindByName(r.FriendTitleDisplayName))
                    ?? throw B.Fail(PlayFabErrorCode.AccountNotFound, "User not found");
                if (friend == a) throw B.Fail(PlayFabErrorCode.InvalidParams, "Cannot add yourself as a friend");
                if (a.Friends.Contains(friend.PlayFabId)) throw B.Fail(PlayFabErrorCode.UsersAlreadyFriends, "Users are already friends");
                a.Friends.Add(friend.PlayFabId);
                return new AddFriendResult();
            });

        public static void RemoveFriend(RemoveFriendRequest r, Action<RemoveFriendResult> ok, Action<PlayFabError> fail) =>
            Call(ok, fail, a => a.Friends.Remove(r.FriendPlayFabId) ? new RemoveFriendResult() : throw B.Fail(PlayFabErrorCode.AccountNotFound, "Not a friend"));

        public static void GetLeaderboard(GetLeaderboardRequest r, Action<GetLeaderboardResult> ok, Action<PlayFabError> fail) =>
            Call(ok, fail, a => new GetLeaderboardResult { Leaderboard = B.Board(r.StatisticName, B.Accounts).Skip(r.StartPosition).Take(r.MaxResultsCount ?? 100).ToList() });

        /// <summary>The window of entries that has the player in its middle.</summary>
        public static void GetLeaderboardAroundPlayer(GetLeaderboardAroundPlayerRequest r, Action<GetLeaderboardAroundPlayerResult> ok, Action<PlayFabError> fail) =>
            Call(ok, fail, a =>
            {
                var board = B.Board(r.StatisticName, B.Accounts);
                int max = r.MaxResultsCount ?? 10, me = board.FindIndex(e => e.PlayFabId == a.PlayFabId);
                int start = Math.Max(0, Math.Min((me < 0 ? board.Count : me) - max / 2, board.Count - max));
                return new GetLeaderboardAroundPlayerResult { Leaderboard = board.Skip(start).Take(max).ToList() };
            });

        /// <summary>The player and their friends, ranked among themselves.</summary>
        public static void GetFriendLeaderboard(GetFriendLeaderboardRequest r, Action<GetLeaderboardResult> ok, Action<PlayFabError> fail) =>
            Call(ok, fail, a => new GetLeaderboardResult
            {
                Leaderboard = B.Board(r.StatisticName, B.Accounts.Where(x => x == a || a.Friends.Contains(x.PlayFabId))).Skip(r.StartPosition).Take(r.MaxResultsCount ?? 100).ToList()
            });
        #endregion

        /// <summary>
        /// The CloudScript functions run in this process from PlayFabBackend.RunCloudScript, not on
        /// PlayFab's servers.
        /// </summary>
        public static void ExecuteCloudScript(ExecuteCloudScriptRequest r, Action<ExecuteCloudScriptResult> ok, Action<PlayFabError> fail) =>
            Call(ok, fail, a => B.RunCloudScript(a, r));
    }
}
