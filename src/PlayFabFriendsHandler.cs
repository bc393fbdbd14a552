/*
 * Keeps the player's PlayFab friends list and adds or removes friends. A list fetch rebuilds
 * FriendsInfo and asks PlayFab to remove entries with no display name before notifying
 * PlayfabManager. An add from the main menu first looks up the typed name, then reads that
 * player's stored region under the key this client uses for its own region. The friend is added
 * only if that region matches the local preferred region, while post-game adds skip the check.
 * Each successful add triggers the MakeFriends achievement counter, logs an analytics event and
 * fetches the list again.
 */
using PlayFab;
using PlayFab.ClientModels;
using System;
using System.Collections.Generic;
using UnityEngine;
[System.Serializable]
public class PlayFabFriendsHandler
{
    /// <summary>
    /// Maps display name to PlayFab ID; cleared and refilled on every list fetch.
    /// </summary>
    public Dictionary<string, string> FriendsInfo = new Dictionary<string, string>();

    #region Get Friends List
    public void GetPlayfabFriendsList()
    {
        PlayFabClientAPI.GetFriendsList(new GetFriendsListRequest { IncludeFacebookFriends = false, IncludeSteamFriends = false },
            OnReceivedFriendsList, OnFriendsListFailed);
    }

    public void ProcessFriendsList(List<FriendInfo> friends)
    {
        FriendsInfo.Clear();
        string[] allIds = new string[friends.Count];
        for (int i = 0; i < friends.Count; i++)
        {
            // Friends with no title display name are removed on PlayFab instead of being listed;
            // the removal runs asynchronously and only logs its outcome.
            if (friends[i].TitleDisplayName == null || friends[i].TitleDisplayName == string.Empty)
            {
                ForcedFriendRemove(friends[i].FriendPlayFabId);
            }
            else
            {
                allIds[i] = friends[i].TitleDisplayName;
                // Dictionary.Add throws on a repeated key, so each display name must appear only
                // once in the list.
                FriendsInfo.Add(friends[i].TitleDisplayName, friends[i].FriendPlayFabId);
            }
        }
        // Signalled once per fetch, even while forced removals are still pending.
        Singleton<PlayfabManager>.Instance.PlayFabFriendsSuccessful();
    }

    private void OnReceivedFriendsList(GetFriendsListResult result)
    {
        ProcessFriendsList(result.Friends);
    }

    private void OnFriendsListFailed(PlayFabError error)
    {
        Debug.LogError("Friends List failed! Error message : " + error.ErrorMessage + ", trying again..");
    }
    #endregion

    #region Add Friend

    public void AddFriendToPlayfabList()
    {
        // Looks the friend up by lowercased display name, the same form in which
        // SendTextNameToPlayfab stores names.
        PlayFabClientAPI.GetAccountInfo(new GetAccountInfoRequest { TitleDisplayName = Singleton<UIManager>.Instance.NewFriendTextField.text.ToLower() }, FriendInfoSuccess, FriendInfoFailed);
    }

    private void FriendInfoFailed(PlayFabError obj)
    {
        // Passes null, which OnFailedFriendAdd's null check treats as user not found.
        OnFailedFriendAdd(null);
    }

    private void FriendInfoSuccess(GetAccountInfoResult obj)
    {
        GetUserDataRequest req = new GetUserDataRequest();
        req.PlayFabId = obj.AccountInfo.PlayFabId;
        req.Keys = new List<string>();
        // Reads the friend's value under the key this client uses for its own region.
        // CurrentPlayerData must contain a PhotonRegion entry, because Find would return null and
        // reading DataID would throw.
        req.Keys.Add(Singleton<PlayfabManager>.Instance.PlayerData.CurrentPlayerData.Find(item => item.TypeOfData == PlayerDataType.PhotonRegion).DataID);
        PlayFabClientAPI.GetUserData(req, FriendDataSuccess, FriendDataFailed);
    }

    private void FriendDataSuccess(GetUserDataResult obj)
    {
        int val = -1;
        string dataToCheck = Singleton<PlayfabManager>.Instance.PlayerData.CurrentPlayerData.Find(item => item.TypeOfData == PlayerDataType.PhotonRegion).DataID;
        // Adds only if the key exists, its value parses as an int and it equals the local
        // preferred region. A stored "3" against region 3 adds the friend, while a missing key or
        // a non-numeric value counts as a different region.
        if (obj.Data.ContainsKey(dataToCheck) && int.TryParse(obj.Data[dataToCheck].Value, out val) && val == (int)PhotonNetwork.PhotonServerSettings.PreferredRegion)
        {
            AddFriend();
        }
        else
        {
            OnFriendDifferentRegion();
        }
    }

    private void FriendDataFailed(PlayFabError obj)
    {
        OnFriendDifferentRegion();
    }

    private void AddFriend()
    {
        var request = new AddFriendRequest();
        // The text is read before the next line clears it; swapping the two would send an empty
        // name.
        request.FriendTitleDisplayName = Singleton<UIManager>.Instance.NewFriendTextField.text.ToLower();
        Singleton<UIManager>.Instance.NewFriendTextField.text = string.Empty;
        PlayFabClientAPI.AddFriend(request, OnSuccessfulFriendAddMainMenu, OnFailedFriendAdd);
    }

    public void AddPostGameFriendToPlayfabList()
    {
        // Adds the last opponent by name, without the region check used from the main menu.
        PlayFabClientAPI.AddFriend(new AddFriendRequest { FriendTitleDisplayName = Singleton<GameManager>.Instance.EnemyInfo.Name.ToLower() }, OnSuccessfulFriendAddPostGame, OnFailedFriendAdd);
    }

    private void OnSuccessfulFriendAddMainMenu(AddFriendResult result)
    {
        Singleton<PlayfabManager>.Instance.CloudScript.TriggerAchievementCounter(AchievementTypes.MakeFriends);

        Dictionary<string, object> data = new Dictionary<string, object>();
        data.Add(SocialEvent.MainMenuFriendAdded.ToString(), true);
        Singleton<PlayfabManager>.Instance.RaiseAnalyticsEvent(AnalyticsEvent.Social, data);

        GetPlayfabFriendsList();
    }

    private void OnSuccessfulFriendAddPostGame(AddFriendResult result)
    {
        Singleton<PlayfabManager>.Instance.CloudScript.TriggerAchievementCounter(AchievementTypes.MakeFriends);

        Dictionary<string, object> data = new Dictionary<string, object>();
        data.Add(SocialEvent.PostGameFriendAdded.ToString(), true);
        Singleton<PlayfabManager>.Instance.RaiseAnalyticsEvent(AnalyticsEvent.Social, data);

        GetPlayfabFriendsList();
    }

    private void OnFailedFriendAdd(PlayFabError error)
    {
        // A null error comes from a failed account lookup. Other error codes show no message but
        // still log the unsuccessful analytics event below.
        if (error == null || error.Error == PlayFabErrorCode.AccountNotFound)
        {
            Singleton<UIManager>.Instance.FriendUserNotFoundText.text = "User not found";
            Singleton<UIManager>.Instance.OnUIEvent(UIEventName.FRIENDSLIST_NOTIF_NOFRIENDFOUND_ENTER);
            Debug.Log("Friend not found");
            
        }
        else if (error.Error == PlayFabErrorCode.UsersAlreadyFriends)
        {
            Singleton<UIManager>.Instance.OnUIEvent(UIEventName.FRIENDSLIST_NOTIF_ALREADYAFRIEND_ENTER);
            Debug.Log("You are already friends with them");
            
        }
        else if (error.Error == PlayFabErrorCode.InvalidParams)
        {
            Singleton<UIManager>.Instance.FriendUserNotFoundText.text = "User not found";
            Singleton<UIManager>.Instance.OnUIEvent(UIEventName.FRIENDSLIST_NOTIF_NOFRIENDFOUND_ENTER);
            Debug.Log("Wrong Parameters");
            
        }

        Dictionary<string, object> data = new Dictionary<string, object>();
        data.Add(SocialEvent.FriendAddUnsuccessful.ToString(), true);
        Singleton<PlayfabManager>.Instance.RaiseAnalyticsEvent(AnalyticsEvent.Social, data);
    }

    private void OnFriendDifferentRegion()
    {
        Singleton<UIManager>.Instance.FriendUserNotFoundText.text = "User not in same region";
        Singleton<UIManager>.Instance.OnUIEvent(UIEventName.FRIENDSLIST_NOTIF_NOFRIENDFOUND_ENTER);
        Debug.Log("Friend in different region");
        Singleton<UIManager>.Instance.NewFriendTextField.text = string.Empty;

        Dictionary<string, object> data = new Dictionary<string, object>();
        data.Add(SocialEvent.FriendAddUnsuccessful.ToString(), true);
        Singleton<PlayfabManager>.Instance.RaiseAnalyticsEvent(AnalyticsEvent.Social, data);
    }
    #endregion

    #region Remove Friend
    private void ForcedFriendRemove(string playfabID)
    {
        PlayFabClientAPI.RemoveFriend(new RemoveFriendRequest
        {
            FriendPlayFabId = playfabID
        }, OnSuccessfulFriendRemove, OnFailedFriendRemove);
    }

    public void RemoveFriendFromPlayfabList(string friendName)
    {
        // Removes the first friend whose shown name matches. The list is not fetched again
        // afterwards, so FriendsInfo keeps the entry until the next fetch.
        foreach (KeyValuePair<FriendPanel, CustomFriendInfo> item in Singleton<CustomFriendsList>.Instance.FriendsList)
        {
            if (item.Value.Name == friendName)
            {
                PlayFabClientAPI.RemoveFriend(new RemoveFriendRequest
                {
                    FriendPlayFabId = item.Value.PlayfabID
                }, OnSuccessfulFriendRemove, OnFailedFriendRemove);
                return;
            }
        }
        Debug.Log("Friend not found to remove");
    }

    private void OnSuccessfulFriendRemove(RemoveFriendResult result)
    {
        Debug.Log("Friend Removed");
    }

    private void OnFailedFriendRemove(PlayFabError error)
    {
        // Errors other than these two pass without any log.
        if (error.Error == PlayFabErrorCode.AccountNotFound)
        {
            Debug.Log("Friend not found");
        }
        else if (error.Error == PlayFabErrorCode.InvalidParams)
        {
            Debug.Log("Wrong Parameters");
        }
    }
    #endregion
}
